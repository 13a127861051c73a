/*
 * Pairs an integer status with a message, and the constructor starts them at zero and an empty
 * string, not null.
 */
namespace JalveTix.Library.Class
{
    public class GILOResponse : ObjectBase
    {
        #region Properties

        public int Status { get; set; }
        public string Message { get; set; }
        #endregion Properties

        #region Constructor

        public GILOResponse()
        {
            Status = 0;
            Message = string.Empty;
        }
        #endregion Constructor
    }
}
