namespace JalveTix.Library.Class
{
    #region Clear

    /// <summary>
    /// Display layout settings. All three ints default to 0, and there is no constructor.
    /// </summary>
    public class SequenceDisplayProperties : ObjectBase
    {

        #region Properties
        public int Parallels { get; set; }
        public int LeftPosition { get; set; }
        public int ListPosition { get; set; }
        #endregion

    }

    #endregion
}
