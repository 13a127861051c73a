/*
 * Holds one calendar's data for a single date as a property bag: owner and creator, service,
 * resource and unit, status and opening settings, display names, access flags and slot statistics.
 * The nested byte-backed enumerations name calendar states, statuses, object types, move results
 * and view modes. No logic runs here, so every value comes from whatever code fills the object.
 */
using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Marked serializable so instances can pass through serializers that require the attribute;
    /// renaming or retyping a property changes the serialized form.
    /// </summary>
    [Serializable]
	public class Calendar : ObjectBase
	{
		#region Properties.
		public int CalendarOwnerUserId { get; set; }
		public int CalendarTemplateId { get; set; }
		public int CreatedByUserId { get; set; }
		public DateTime DateCreated { get; set; }
		public DateTime CalendarDate { get; set; }
		public int ServiceId { get; set; }
		public int ResourceId { get; set; }
		public int UnitId { get; set; }
		public CalendarStatus Status { get; set; }
		public int OpeningDays { get; set; }
        public Service.CalendarOpeningMethodType OpeningMethod { get; set; }
        public string ServiceName { get; set; }
        public string ResourceName { get; set; }
        public string CalendarTemplateName { get; set; }
        public string UserName { get; set; }
        public string SpecialDateDescription { get; set; }
        public string LockReasonName { get; set; }
        public int WHFrom1 { get; set; }
        public int WHTo1 { get; set; }
        public int WHFrom2 { get; set; }
        public int WHTo2 { get; set; }
        public int MaxLockDuration { get; set; }
        public bool CanRead { get; set; }
        public bool CanEdit { get; set; }
        public bool IsFull { get; set; }
        public bool AllowAccessWhenResourceRequired { get; set; }
        public Service.CalendarAccessTypes CalendarAccessType { get; set; }
        public bool HasExceptions { get; set; }
        public bool IsDynamic { get; set; }
        /// <summary>
        /// Nullable so that having no limit (null) stays distinct from a limit of zero.
        /// </summary>
        public int? DailyOverbookingLimit { get; set; }
        #endregion

		#region Enumerations.
		public enum CalendarObjectType : byte
		{
			Service = 0,
			Resource
		}

		/// <summary>
		/// Represents the current state of the calendar.
		/// </summary>
		public enum CalendarState : byte
		{
			Active = 0,
			Closed,
			Locked,
			/// <summary>
			/// ActiveWithExceptions takes 3, which CalendarStatus leaves unnamed, so converting
			/// between the two enums by number does not carry it across.
			/// </summary>
			ActiveWithExceptions
		}

		/// <summary>
		/// Represents the status of the calendar
		/// </summary>
		public enum CalendarStatus : byte
		{
			Active = 0,
			Closed,
			Locked,
			/// <summary>
			/// The explicit 9 leaves 3 to 8 unnamed; a stored byte in that gap casts to an unnamed
			/// CalendarStatus value instead of failing.
			/// </summary>
			Unknown = 9
		}

		public enum StatusMoveCalendar : byte
		{
			Success = 0,
			AppointmentsExists
		}

		public enum ViewType : byte
		{
			FullDay = 0,
			Remaining,
			NextHour,
			Waiting,
			DirectAdmitted,
			Canceled,
			Weekly,
			Monthly,
			Multiple,
			/// <summary>
			/// Values run 0 to 9 in declaration order, so inserting a member shifts the number of
			/// every later view.
			/// </summary>
			DayView
		}
		#endregion

		#region Statistics
		public int VacantSlotsCount { get; set; }
		public int BookedSlotsCount { get; set; }
		public int OccupiedSlotsCount { get; set; }
		public int AppointmentsCount { get; set; }
		public int VacantSlotsMorning { get; set; }
		public int VacantSlotsNoon { get; set; }
		public int VacantSlotsAfternoon { get; set; }
		public int VacantSlotsEvening { get; set; }
		public int VacantSlotsNight { get; set; }
		public int ReservedSlotsCount { get; set; }
		#endregion
	}
}
