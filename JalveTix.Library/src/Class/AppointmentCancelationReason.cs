using System;


using JalveTix.Library.Interfase;
using JalveTix.Library.Result;


namespace JalveTix.Library.Class
{
    /// <summary>
    /// AppointmentCancelationReason class.
    /// </summary>
    public class AppointmentCancelationReason : ObjectBase
    {
        public AppointmentCancelationReason()
        {
            ImageSource = string.Empty;
            SingleAppointments = false;
            EntireCalendars = false;
        }
        /// <summary>
        /// ImageSource.
        /// </summary>
        public string ImageSource { get; set; }
        /// <summary>
        /// SingleAppointments.
        /// </summary>
        public bool SingleAppointments { get; set; }
        /// <summary>
        /// EntireCalendars.
        /// </summary>
        public bool EntireCalendars { get; set; }

        /// <summary>
        /// Types of cancellation reasons. Single Appointments = 1, Entire Calendars = 2.
        /// </summary>
        public enum CancelationReasonType : byte
        {
            /// <summary>
            /// Any = 0 matches both SingleAppointments and EntireCalendars, and it is the default
            /// value of the enum.
            /// </summary>
            Any = 0,
            SingleAppointments = 1,
            EntireCalendars = 2
        }
    }
}
