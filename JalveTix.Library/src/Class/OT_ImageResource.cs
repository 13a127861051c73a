/*
 * Image payload with its file name and display size; the byte array starts empty (length 0) rather
 * than null, and both dimensions start at 0.
 */
namespace JalveTix.Library.Class
{
    public class OT_ImageResource : ObjectBase
    {
        #region Properties

        public byte[] aImageBytes { get; set; }
        public string ObjectFileName { get; set; }
        public int DisplayHigh { get; set; }
        public int DisplayWidth { get; set; }
        #endregion

        #region Constructors
        public OT_ImageResource()
            : base()
        {
            this.aImageBytes = new byte[0];
            this.ObjectFileName = string.Empty;
            this.DisplayHigh = 0;
            this.DisplayWidth = 0;

        }
        #endregion

    }



}
