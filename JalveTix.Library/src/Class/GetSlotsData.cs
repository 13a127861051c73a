using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Xml serializable class that contains the various criterias to cunsult the calendars from the
    /// JalveTix Queries class
    /// </summary>
    public class GetSlotsData : ObjectBase
    {
        #region Properties

        public bool IsDynamicCalendar { get; set; }

        public int CalendarId { get; set; }

        public DayPeriod Period { get; set; }

        public int UserId { get; set; }

        public bool ReservedSlotsOnly { get; set; }

        public bool UseCustomResults { get; set; }

        public List<CalendarSlot> CustomSlotList { get; set; }

        public int AppointmentTypeId { get; set; }

        public bool IncludeSequenceStartTime { get; set; }

        /// <summary>
        /// Whether or not unselectable slots should be included, including when the Transfers feature is enabled and a selectable slot is locked.
        /// </summary>
        public bool IncludeUnselectableSlots { get; set; }
        #endregion Properties

        #region Constructor

        public GetSlotsData()
        {
            IsDynamicCalendar = false;
            CalendarId = 0;
            Period = DayPeriod.All;
            UserId = 0;
            ReservedSlotsOnly = false;
            UseCustomResults = false;
            CustomSlotList = new List<CalendarSlot>();
            AppointmentTypeId = 0;
            IncludeSequenceStartTime = false;
            IncludeUnselectableSlots = false;
        }
        #endregion Constructor
    }
}
