/*
 * Holds an SMS template's action type, optional attachment and two linked ids on top of
 * ObjectBase.
 */
namespace JalveTix.Library.Class
{
    public class SMSTemplate : ObjectBase
    {
        public ActionTypes ActionType { get; set; }
        public bool HasAttachment { get; set; }
        public string AttachmentBody { get; set; }
        public int CancelationId { get; set; }
        public int DemandActionId { get; set; }

        /// <summary>
        /// ActionType starts at ActionTypes.None and both ids at 0, while HasAttachment stays false
        /// and AttachmentBody null.
        /// </summary>
        public SMSTemplate()
        {
            ActionType = ActionTypes.None;
            CancelationId = 0;
            DemandActionId = 0;
        }
    }
}
