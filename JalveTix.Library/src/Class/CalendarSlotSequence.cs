/*
 * Describes a run of slots in one calendar on one date: time span, first and last ordinal, slot
 * count, shared status, and the current allocation, appointment, lock and reservation data.
 * Optional extended info and display properties are attached separately.
 */
using System;

namespace JalveTix.Library.Class
{
	public class CalendarSlotSequence : ObjectBase
	{
		#region DB_PROPERTIES
		//Dynamic
		public int ServiceId { get; set; }
		public int ResourceId { get; set; }
		public int CalendarId { get; set; }
		public DateTime Date { get; set; }
		public int StartTime { get; set; }
		public int EndTime { get; set; }
		public int Duration { get; set; }
		public CalendarSlot.CalendarSlotStatus Status { get; set; }

		public int FirstOrdinalNumber { get; set; }
		public int LastOrdinalNumber { get; set; }
		public int SlotsCount { get; set; }

		//current Status.
		public int AllocatedToServiceId { get; set; }
		public string AllocatedToServiceName { get; set; }

		#region =========[Current Appointment Status]=====================
		public int AppointmentId { get; set; }

		//==[Locked]==================
		public int LockedByUserId { get; set; }

		//==[Reserved]==================
		public int SlotReservationReasonId { get; set; }
		public string SlotReservationReasonName { get; set; }
		public byte SlotReservationColorCode { get; set; }

		//=============================================================
		#endregion

		public bool IsServiceCalendar { get { return ServiceId > 0; } }
		#endregion

		#region EXTENDED_PROPRERTIES
		/// <summary>
		/// Nothing here sets this or DisplayProperties, so both stay null until a caller assigns
		/// them.
		/// </summary>
		public CalendarSlotExtendedInfo SlotExtendedInfo { get; set; }
		public SequenceDisplayProperties DisplayProperties { get; set; }
		#endregion
	}
}
