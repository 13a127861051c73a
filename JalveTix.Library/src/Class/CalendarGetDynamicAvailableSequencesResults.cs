/*
 * Bundles the slot sequences and segments for one calendar date; the constructor starts both lists
 * empty, LocalTime at the current local time and CalendarDate at today's date.
 */
using System;
using System.Collections.Generic;


namespace JalveTix.Library.Class
{
	public class CalendarGetDynamicAvailableSequencesResults
	{
		public List<CalendarSlotSequence> Sequences { get; set; }
		public List<CalendarSegment> Segments { get; set; }
		public DateTime LocalTime { get; set; }
		public DateTime CalendarDate { get; set; }
		public int AppointmentTypeDuration { get; set; }

		public CalendarGetDynamicAvailableSequencesResults()
		{
			Sequences = new List<CalendarSlotSequence>();
			Segments = new List<CalendarSegment>();
			LocalTime = DateTime.Now;
			CalendarDate = DateTime.Today;
		}
	}
}
