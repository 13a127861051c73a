/*
 * Carries the detailed state of one calendar slot (appointment, customer, occupied time, lock and
 * reservation) and derives times from StartTime and Duration in minutes. The == operator decides
 * whether two slots show the same state. The + operator stretches its left slot to cover the right
 * one, counting each merge in CompressionLevel. Because + changes and returns its left operand,
 * repeated additions grow one object.
 */
using System;

namespace JalveTix.Library.Class
{
    public class CalendarSlotExtendedInfo : ObjectBase
	{
		#region Properties

		public int OrdinalNumber { get; set; }
		public int StartTime { get; set; }
		public int Duration { get; set; }
		public CalendarSlot.CalendarSlotStatus SlotStatus { get; set; }

		public int AppointmentId { get; set; }
		public int CalendarOccupiedTimeId { get; set; }
		public int CustomerId { get; set; }
		public int CaseId { get; set; }
		public int ProcessId { get; set; }
		public string OccupiedTimeNotes { get; set; }
		public string Subject { get; set; }
		public string QCode { get; set; }
		public int QNumber { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string PersonalId { get; set; }
		public bool IsCustomerGroup { get; set; }
        public string CustomerLevelName { get; set; }
		public string SlotReservationReasonName { get; set; }
		public EntityType.EntityStatus CurrentEntityStatus { get; set; }
		public string SlotReservationReasonColorCode { get; set; }
		public string StartTimeText { get { return FormatTimeOfDay(StartTime); } }
		public int EndTime { get { return StartTime + Duration; } }
		public string EndTimeText { get { return FormatTimeOfDay(StartTime + Duration); } }
		/// <summary>
		/// Floor of StartTime / 60, so 615 gives 10; Convert.ToByte throws OverflowException for a
		/// negative StartTime or a result above 255.
		/// </summary>
		public byte HourIndex { get { return Convert.ToByte(Math.Round(Math.Floor((double)StartTime / 60))); } }

		public int CompressionLevel { get; set; }
		public int CompressionLastStartTime { get; set; }
		public bool PreventAutoQueue { get; set; }
		public bool WalkIn { get; set; }
		public int CurrentServiceId { get; set; }
		public string CurrentServiceName { get; set; }
        public string AppointmentTypeName { get; set; }
        public string AppointmentTypeColorHex { get; set; }
        public bool IsTransferred { get; set; }

		//Occupied Time
		public DateTime OccupiedTimeStartDate { get; set; }
		public int OccupiedTimeDuration { get; set; }

		//Locked.
        public int LockedByUserId { get; set; }
        public string LockedByUserName { get; set; }
        public DateTime LockExpiration { get; set; }
		public int AllocatedToServiceId { get; set; }
		public string AllocatedToServiceName { get; set; }

        public int AppointmentServiceId { get; set; }
        #endregion
        #region Methods.
        private string FormatTimeOfDay(int timeInMinutes)
		{
			// Adds the minutes to DateTime.MinValue and formats with the current culture's short
			// time pattern, so 615 shows as 10:15 in a 24-hour culture. 1440 wraps to midnight,
			// and negative minutes throw ArgumentOutOfRangeException.
			DateTime time = DateTime.MinValue.AddMinutes(timeInMinutes);
			return string.Format("{0:t}", time);
		}

		public DateTime GetAbsoluteTime(DateTime calendarDate)
		{
			// Keeps only the date part of calendarDate, so a StartTime of 615 yields 10:15 on that
			// day whatever time calendarDate carried.
			return calendarDate.Date.AddMinutes(this.StartTime);
		}
		#endregion

		#region *****OPERATORS*****.
		/// <summary>
		/// Mutates slot1: if slot2 ends later, Duration grows by the gap, so 540+30 with 570+15
		/// gives 45. CompressionLevel rises by one and CompressionLastStartTime takes slot2's
		/// start, even when slot2 ends earlier.
		/// </summary>
		public static CalendarSlotExtendedInfo operator +(
			CalendarSlotExtendedInfo slot1, CalendarSlotExtendedInfo slot2)
		{
			//increment duration according to how much later slot2 ends than slot1.
			if (slot2.EndTime > slot1.EndTime)
			{
				slot1.Duration += (slot2.EndTime - slot1.EndTime);
			}

			slot1.CompressionLevel += 1;
			slot1.CompressionLastStartTime = slot2.StartTime;

			return slot1;
		}

		/// <summary>
		/// Compares state, not identity: status, appointment and allocated service must match, with
		/// extra checks per status below. Duration is never compared, and StartTime only loosely
		/// for Vacant, so adjacent slots in the same state compare equal. Any null operand,
		/// including two nulls, gives false.
		/// </summary>
		public static bool operator ==(CalendarSlotExtendedInfo slot1, CalendarSlotExtendedInfo slot2)
		{
			if (ReferenceEquals(slot1, null) || ReferenceEquals(slot2, null))
				return false;

			if (slot1.SlotStatus != slot2.SlotStatus)
				return false;

			if (slot1.AppointmentId != slot2.AppointmentId)
				return false;

			if (slot1.AllocatedToServiceId != slot2.AllocatedToServiceId)
				return false;

            if (slot1.SlotStatus == CalendarSlot.CalendarSlotStatus.Vacant)
            {
                // Same hour required: 615 and 650 both fall in hour 10 and pass, while 615 and 660
                // fall in hours 10 and 11 and fail.
                if (Math.Floor(Convert.ToDouble(slot1.StartTime) / 60) != Math.Floor(Convert.ToDouble(slot2.StartTime) / 60))
                {
                    return false;
                }
            }

			//adding more status idiosyncracies here...
			switch(slot1.SlotStatus)
			{
				case CalendarSlot.CalendarSlotStatus.Reserved :
					// Culture-sensitive and case-sensitive comparison; two null names compare
					// equal.
					if(String.Compare(slot1.SlotReservationReasonName, slot2.SlotReservationReasonName, false) != 0)
						return false;
					break;
				case CalendarSlot.CalendarSlotStatus.Occupied :
					if (slot1.CalendarOccupiedTimeId != slot2.CalendarOccupiedTimeId)
						return false;
					break;
				case CalendarSlot.CalendarSlotStatus.Locked :
					if (slot1.LockedByUserId != slot2.LockedByUserId || DateTime.Compare(slot1.LockExpiration, slot2.LockExpiration) != 0)
						return false;
					break;
			}

			return true;
		}

		/// <summary>
		/// "Logical NOT" operator for CalendarSlotExtendedInfo. Not supported.
		/// </summary>
		/// <param name="slot1">The first CalendarSlotExtendedInfo object to compare.</param>
		/// <param name="slot2">The second CalendarSLotExtendedInfo object to compare.</param>
		/// <returns>Never returns; always throws NotSupportedException.</returns>
		public static bool operator !=(CalendarSlotExtendedInfo slot1, CalendarSlotExtendedInfo slot2)
		{
			throw new NotSupportedException();
		}
		#endregion

	}
}
