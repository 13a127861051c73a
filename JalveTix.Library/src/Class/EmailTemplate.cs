/*
 * Adds to ObjectBase an action type and two ids, which the constructor starts at ActionTypes.None
 * and zero.
 */
namespace JalveTix.Library.Class
{
    public class EmailTemplate : ObjectBase
    {
        #region Properties

        public ActionTypes ActionType { get; set; }

        public int CancelationId { get; set; }

        public int DemandActionId { get; set; }
        #endregion Properties

        #region Constructor

        public EmailTemplate()
        {
            ActionType = ActionTypes.None;
            CancelationId = 0;
            DemandActionId = 0;
        }

        #endregion Constructor

    }
}
