/*
 * One row of slot listing data: ordinal position, start and duration in minutes, status, customer
 * contact and reservation details, plus start and end display strings.
 */
namespace JalveTix.Library.Class
{
	public class CalendarGetSlotsResults
	{
		public int OrdinalNumber { get; set; }
		public int CalendarId { get; set; }
		public string CaseSubject { get; set; }
		public string CustomerFirstName { get; set; }
		public int CustomerId { get; set; }
		public string CustomerLastName { get; set; }
		public string CustomerTelNumber1 { get; set; }
		public string CustomerTelNumber2 { get; set; }
		public int Duration { get; set; }
		public int QNumber { get; set; }
		public byte SlotReservationColorCode { get; set; }
		public string SlotReservationReasonName { get; set; }
		public int StartTime { get; set; }
		public CalendarSlot.CalendarSlotStatus Status { get; set; }

		/// <summary>
		/// Both display values are recomputed on every read through Util.MinutesToTimeString; for
		/// example, StartTime 540 and Duration 30 pass 540 for the start and 570 for the end.
		/// </summary>
		public string DisplayStartTime { get { return Util.MinutesToTimeString(StartTime); } }
		public string DisplayEndTime { get { return Util.MinutesToTimeString(StartTime + Duration); } }
		public string ACFDisplayEndTime { get; set; }
		public string ACFDisplayStartTime { get; set; }
	}
}
