/*
 * Groups calendar slots under one time span, with start, end and duration plus display strings,
 * and holds three slot lists of different element types: query results, calendar slots and dynamic
 * suggested items. Nothing here ties the end to start plus duration. The constructor sets the
 * numbers to zero and the strings to empty, and creates all three lists so callers can add to them
 * without null checks.
 */
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    public class GroupCalendarSlot : ObjectBase
    {
        #region Properties

        public int GroupStartTime { get; set; }

        public string GroupStartTimeDisplay { get; set; }

        public int GroupDuration { get; set; }

        public int GroupEndTime { get; set; }

        public string GroupEntTimeDisplay { get; set; }

        public List<CalendarGetSlotsResults> CalendarSlotsList { get; set; }

        public List<CalendarSlot> CalendarSlotsList2 { get; set; }

        public List<DynamicCalendarSuggestedSlotItem> CalendarDynamicSlotList { get; set; }

        #endregion Properties

        #region Constructor

        public GroupCalendarSlot()
        {
            GroupStartTime = 0;
            GroupEndTime = 0;
            GroupEntTimeDisplay = "";
            GroupStartTimeDisplay = "";
            GroupDuration = 0;
            CalendarSlotsList = new List<CalendarGetSlotsResults>();
            CalendarDynamicSlotList = new List<DynamicCalendarSuggestedSlotItem>();
            CalendarSlotsList2 = new List<CalendarSlot>();
        }

        #endregion Constructor
    }
}
