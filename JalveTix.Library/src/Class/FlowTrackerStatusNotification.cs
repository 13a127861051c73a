namespace JalveTix.Library.Class
{
    /// <summary>
    /// Defaults to Unknown, which is 0.
    /// </summary>
    public class FlowTrackerStatusNotification : ObjectBase
    {
        #region Properties

        public NotifyProcessMethod NotificationProcessMethod { get; set; }

        #endregion Properties

        #region Constructor

        public FlowTrackerStatusNotification()
        {
            this.NotificationProcessMethod = NotifyProcessMethod.Unknown;
        }

        #endregion Constructor

        #region Enums

        /// <summary>
        /// The numbers are stored values. Unknown is 0, so an unset field reads as Unknown.
        /// </summary>
        public enum NotifyProcessMethod
        {
            /// <summary>
            /// Send out an email to a customer.
            /// </summary>
            Email = 1,
            /// <summary>
            /// Send out SMS/Text message to a customer 
            /// </summary>
            SMS = 2,
            /// <summary>
            /// Send out push notification to a customer's mobile device 
            /// </summary>
            PUSH = 3,
            /// <summary>
            /// Unknown type 
            /// </summary>
            Unknown = 0,
        }

        #endregion
    }
}
