namespace JalveTix.Library.Class
{
    public class FlowTrackerStatusService : ObjectBase
    {
        #region Properties

        /// <summary>
        /// Used by the Get/Detail page to determine if the service is selectable
        /// </summary>
        public bool IsSelectable { get; set; }

        /// <summary>
        /// Used by the Get/Detail page to determine if the service is selected
        /// </summary>
        public bool Checked { get; set; }
        #endregion Properties

        #region Constructor

        public FlowTrackerStatusService()
        {

        }

        #endregion Constructor

        #region Enums
        /// <summary>
        /// calendar type with a static list of time or dynamic based on start and end times
        /// </summary>
        public enum OT_FlowTrackerStatusServiceQueueManagment : int
        {
            FIFO = 0,
            CALENDAR = 1,
            ALL = 3
        }

        #endregion Enums
    }
}
