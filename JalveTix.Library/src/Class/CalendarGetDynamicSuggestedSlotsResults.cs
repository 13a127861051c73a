/*
 * Pairs available-sequence results with a list of suggested slot items; both start null because
 * nothing here sets them.
 */
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
	public class CalendarGetDynamicSuggestedSlotsResults : ObjectBase
	{
		public CalendarGetDynamicAvailableSequencesResults AvailableSequences { get; set; }
		public List<DynamicCalendarSuggestedSlotItem> SuggestedSlots { get; set; }
	}
}
