/*
 * Localized text entry: a key/value pair tied to a base object id, an object type and a language
 * code, with all strings starting empty and both ids at 0.
 */
namespace JalveTix.Library.Class
{
    public class OT_Resource : ObjectBase
    {
        #region Propities

        public int BaseObjectId { get; set; }
        public int ObjectType { get; set; }
        public string ObjectResourceKey { get; set; }
        public string ObjectResourceValue { get; set; }
        public string LanguageCode { get; set; }

        #endregion

        #region Constructor
        public OT_Resource()
            : base()
        {
            this.BaseObjectId = 0;
            this.ObjectType = 0;
            this.ObjectResourceKey = "";
            this.ObjectResourceValue = "";
            this.LanguageCode = "";
        }
        #endregion

    }
}
