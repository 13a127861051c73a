using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Slots starts empty so callers can enumerate it without a null check.
    /// </summary>
    public class GetSlotsResults : ObjectBase
    {
        #region Properties

        public bool IsDynamicCalendar { get; set; }

        public int ServiceId { get; set; }

        // Determines how many active transaction segments are currently present for the Calendar being returned in the query
        public int TotalCalendarSegmentsReservations { get; set; }

        #region Lists

        public List<CalendarSlot> Slots { get; set; }

        #endregion Lists

        #endregion Properties

        #region Constructor

        public GetSlotsResults()
        {
            this.IsDynamicCalendar = false;
            this.ServiceId = 0;
            this.TotalCalendarSegmentsReservations = 0;
            this.Slots = new List<CalendarSlot>();
        }

        #endregion Constructor
    }
}
