/*
 * Represents one calendar slot with its timing, status, booking, lock, reservation and allocation
 * details. The constructor gives most string properties an empty value, numbers zero and dates
 * DateTime.MinValue, and starts the slot Vacant for DayPeriod.All. Status values are fixed bytes
 * written out of numeric order.
 */
using System;

namespace JalveTix.Library.Class
{
	public class CalendarSlot
	{
		#region Properties.
		public string Address { get; set; }
		public int AllocatedToServiceId { get; set; }
		public string AllocatedToServiceName { get; set; }
		public int AppointmentId { get; set; }
		public DateTime CalendarDate { get; set; }
		public int CalendarId { get; set; }
		public DayPeriod DayPeriod { get; set; }
		public int Duration { get; set; }
		public int LockedByUserId { get; set; }
		public string LockedByUserName { get; set; }
		public DateTime LockExpiration { get; set; }
		public bool MissingRequiredResources { get; set; }
		public int OrdinalNumber { get; set; }
		public int QNumber { get; set; }
		public int ServiceId { get; set; }
		public string ServiceName { get; set; }
		public string ServiceTypeName { get; set; }
		public byte SlotReservationColorCode { get; set; }
		public int SlotReservationReasonId { get; set; }
		public string SlotReservationReasonName { get; set; }
		public int StartTime { get; set; }
		public CalendarSlotStatus Status { get; set; }
		public string TelNumber { get; set; }
		public string UnitName { get; set; }
		public string UnitPath { get; set; }

		public int DynamicSlotRealOrdinalNumber { get; set; }

		/// <summary>
		/// Unlike the other strings, the constructor does not set this one, so it starts null.
		/// </summary>
		public string ACFCalendarDate { get; set; }
		#endregion

		#region Enumerations.
		/// <summary>
		/// Each member has an explicit byte value from 0 to 4, so reordering the lines changes
		/// nothing, but changing a number changes what stored values mean.
		/// </summary>
		public enum CalendarSlotStatus : byte
		{
			Booked = 2, //the customer card and qnumber was locked.
			Locked = 4, //this slot is 'on-input' by the current user.
			Occupied = 3,
			Reserved = 1,
			Vacant = 0
		}
		#endregion

		#region Construction.
		public CalendarSlot()
		{
			Address = string.Empty;
			AllocatedToServiceId = 0;
			AllocatedToServiceName = string.Empty;
			AppointmentId = 0;
			// DateTime.MinValue stands for an unset date, because DateTime cannot be null;
			// LockExpiration uses the same convention.
			CalendarDate = DateTime.MinValue;
			CalendarId = CalendarId;
			DayPeriod = DayPeriod.All;
			Duration = 0;
			LockedByUserId = 0;
			LockedByUserName = string.Empty;
			LockExpiration = DateTime.MinValue;
			MissingRequiredResources = false;
			OrdinalNumber = 0;
			ServiceId = ServiceId;
			ServiceName = string.Empty;
			ServiceTypeName = string.Empty;
			SlotReservationColorCode = 0;
			SlotReservationReasonId = 0;
			SlotReservationReasonName = string.Empty;
			StartTime = 0;
			Status = CalendarSlotStatus.Vacant;
			TelNumber = string.Empty;
			UnitName = string.Empty;
			UnitPath = string.Empty;
		}
		#endregion

	}
}
