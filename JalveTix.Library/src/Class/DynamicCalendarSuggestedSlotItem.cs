/*
 * Describes one slot suggested by a dynamic calendar: its start time, its duration, a reservation
 * reason with name and color code, the locking user, the service it is allocated to, and display
 * fields. There are three constructors: an empty one, a seven-argument one for the reservation
 * data, and a ten-argument one that also sets status, ordinal number and appointment duration.
 * None of them sets DisplayStartTime, so it stays null until a caller fills it.
 */
namespace JalveTix.Library.Class
{
    public class DynamicCalendarSuggestedSlotItem : ObjectBase
    {
        #region Properties

        public int StartTime { get; set; }

        public int Duration { get; set; }

        public CalendarSlot.CalendarSlotStatus Status { get; set; }

        public int SlotReservationReasonId { get; set; }

        public string SlotReservationReasonName { get; set; }

        public byte SlotReservationColorCode { get; set; }

        public int LockedByUserId { get; set; }

        public int AllocatedToServiceId { get; set; }

        public string DisplayStartTime { get; set; }

        // Allows the visual display of each time segment in the DC
        public int AppointmentDuration { get; set; }

        public int OrdinalNumber { get; set; }

        #endregion Properties

        #region Constructor

        public DynamicCalendarSuggestedSlotItem() { }

        /// <summary>
        /// Status keeps its zero value, and OrdinalNumber and AppointmentDuration stay zero.
        /// </summary>
        public DynamicCalendarSuggestedSlotItem(int startTime, int duration, int slotReservationReasonId, string slotReservationReasonName, byte slotReservationColorCode, int lockedByUserId, int allocatedToServiceId)
        {
            this.StartTime = startTime;
            this.Duration = duration;
            this.SlotReservationReasonId = slotReservationReasonId;
            this.SlotReservationReasonName = slotReservationReasonName;
            this.SlotReservationColorCode = slotReservationColorCode;
            this.AllocatedToServiceId = allocatedToServiceId;
            this.LockedByUserId = lockedByUserId;
        }

        // Allows the visual display of each time segment in the DC
        public DynamicCalendarSuggestedSlotItem(int startTime, int duration, int slotReservationReasonId, string slotReservationReasonName, byte slotReservationColorCode, int lockedByUserId, int allocatedToServiceId, CalendarSlot.CalendarSlotStatus status, int ordinalNumber, int AppointmentDuration)
        {
            // In both parameter lists lockedByUserId comes before allocatedToServiceId, so callers
            // must pass them in that order even though the body assigns the two the other way
            // round.
            this.StartTime = startTime;
            this.Duration = duration;
            this.SlotReservationReasonId = slotReservationReasonId;
            this.SlotReservationReasonName = slotReservationReasonName;
            this.SlotReservationColorCode = slotReservationColorCode;
            this.AllocatedToServiceId = allocatedToServiceId;
            this.LockedByUserId = lockedByUserId;
            this.OrdinalNumber = ordinalNumber;
            this.Status = status;
            // The parameter has the same name as the property, so without this. the line would
            // assign the parameter to itself and the property would stay zero.
            this.AppointmentDuration = AppointmentDuration;
        }

        #endregion Constructor

    }
}
