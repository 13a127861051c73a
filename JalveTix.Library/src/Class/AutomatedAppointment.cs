/*
 * Carries one appointment's ids, date, customer and queue details as settable properties. The
 * parameterless constructor fills zeros and empty strings. The second constructor takes the ids,
 * date and customer personal id from the caller, leaves case, queue and names blank, and derives
 * ConfirmationId from the appointment id when no custom id is given.
 */
using System;


using JalveTix.Library.Interfase;
using JalveTix.Library.Result;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// AutomatedAppointment class.
    /// </summary>
    public class AutomatedAppointment : ObjectBase 
    {
        /// <summary>
        /// AppointmentId.
        /// </summary>
        public int AppointmentId { get; set; }
        /// <summary>
        /// AppointmentDate.
        /// </summary>
        public DateTime AppointmentDate { get; set; }
        /// <summary>
        /// ServiceId.
        /// </summary>
        public int ServiceId { get; set; }
        /// <summary>
        /// ProcessId.
        /// </summary>
        public int ProcessId { get; set; }
        /// <summary>
        /// CustomerId.
        /// </summary>
        public int CustomerId { get; set; }
        /// <summary>
        /// CPersonalId.
        /// </summary>
        public string CPersonalId { get; set; }
        /// <summary>
        /// CaseId.
        /// </summary>
        public int CaseId { get; set; }
        /// <summary>
        /// QNumber.
        /// </summary>
        public int QNumber { get; set; }
        /// <summary>
        /// QCode.
        /// </summary>
        public string QCode { get; set; }
        /// <summary>
        /// ServiceName.
        /// </summary>
        public string ServiceName { get; set; }
        /// <summary>
        /// UnitName.
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// ConfirmationId.
        /// </summary>
        public string ConfirmationId { get; set; }

        public AutomatedAppointment()
        {
            AppointmentId = 0;
            // new DateTime() is DateTime.MinValue, so an unset appointment date reads as the year
            // 1 at midnight.
            AppointmentDate = new DateTime();
            ServiceId = 0;
            ProcessId = 0;
            CustomerId = 0;
            CPersonalId = string.Empty;
            CaseId = 0;
            QCode = string.Empty;
            QNumber = 0;
            ServiceName = string.Empty;
            UnitName = string.Empty;
            ConfirmationId = string.Empty;
        }
        /// <summary>
        /// Case id, queue code and number, service name and unit name are not parameters here. They
        /// start empty or zero and must be set on the instance afterwards.
        /// </summary>
        public AutomatedAppointment(int appointmentId, DateTime appointmentDate, int serviceId, int processId, int customerId, string customerPersonalId, string customConfirmationId = "")
        {
            AppointmentId = appointmentId;
            AppointmentDate = appointmentDate;
            ServiceId = serviceId;
            ProcessId = processId;
            CustomerId = customerId;
            CPersonalId = customerPersonalId;
            CaseId = 0;
            QCode = string.Empty;
            QNumber = 0;
            ServiceName = string.Empty;
            UnitName = string.Empty;
            // Only an exactly empty string falls back. With appointmentId 4521 and no custom id,
            // ConfirmationId becomes "4521". Passing "X-9" keeps "X-9", and passing null keeps
            // null, because null does not equal string.Empty.
            ConfirmationId = (customConfirmationId == string.Empty ? AppointmentId.ToString() : customConfirmationId);
        }
    }
}
