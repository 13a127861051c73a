/*
 * Pairs a service id with a cancellation flag. A new instance starts at service 0 with
 * AllowedToCancel false, so it denies cancellation until a caller sets otherwise.
 */
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;


namespace JalveTix.Library.Class
{
    /// <summary>
    /// AppointmentCancelAllowance class.
    /// </summary>
    public class AppointmentCancelAllowance
    {
        public AppointmentCancelAllowance()
        {
            ServiceId = 0;
            AllowedToCancel = false;
        }
        /// <summary>
        /// ServiceId.
        /// </summary>
        public int ServiceId { get; set; }
        /// <summary>
        /// AllowedToCancel.
        /// </summary>
        public bool AllowedToCancel { get; set; }
    }
}
