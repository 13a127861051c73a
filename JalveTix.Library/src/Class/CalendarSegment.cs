/*
 * Describes one segment of a calendar by start and end minute, capacity, default duration and
 * availability counters, and derives display strings and used time from them.
 */
using System;

namespace JalveTix.Library.Class
{	
	public class CalendarSegment : DynamicPropertiesBase
	{
		#region Properties.
		public int CalendarSegmentId { get; set; }
		public int CalendarId { get; set; }
		public int StartTime { get; set; }
		/// <summary>
		/// Convert.ToInt16 throws OverflowException for values above 32767 or below -32768;
		/// EndTimeDisplay has the same limit.
		/// </summary>
		public string StartTimeDisplay { get { return Util.MinutesToTimeString(Convert.ToInt16(StartTime)); } }
		public int EndTime { get; set; }
		public string EndTimeDisplay { get { return Util.MinutesToTimeString(Convert.ToInt16(EndTime)); } }
		public int MaxSimultaneousAppointments { get; set; }
		public int TotalAvailableTime { get; set; }
		public int DefaultAppointmentDuration { get; set; }
		public int CurrentDurationAvailable { get; set; }
		public int CurrentTotalSegmentReservation { get; set; }
		/// <summary>
		/// Recomputed on each read; TotalAvailableTime 120 with CurrentDurationAvailable 45 gives
		/// 75.
		/// </summary>
		public int CurrentUsedDuration { get { return TotalAvailableTime - CurrentDurationAvailable; } }
		public int AllocatedToServiceId { get; set; }
		public string AllocatedToServiceName { get; set; }
		#endregion
	}
}
