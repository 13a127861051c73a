/*
 * Declares four enums whose members carry explicit numeric codes, so each value stays fixed
 * whatever order the members are listed in.
 */
namespace JalveTix.Library.Class {
    public enum ActionTypes {
        None = 0,
        CreateAppointment = 1,
        CancelAppointment = 2,
        RescheduleAppointment = 3,
        EnqueueCase = 5,
        CancelCase = 6,
        EnqueueAppointment = 7,
        /// <summary>
        /// OnDemand is listed last but takes 4, between RescheduleAppointment and EnqueueCase.
        /// </summary>
        OnDemand = 4,
    }

    public enum DayPeriod : byte {
        Afternoon = 3,
        /// <summary>
        /// All takes zero, so an unset DayPeriod reads as All.
        /// </summary>
        All = 0,
        Evening = 4,
        Morning = 1,
        Night = 5,
        Noon = 2,
    }

    public enum EventLogEntryType : byte {
        Error = 2,
        Information = 0,
        Warning = 1,
    }

    public enum StatusMessageType : byte {
        Error = 3,
        Information = 0,
        Success = 1,
        Warning = 2,
    }
}
