using System;


using JalveTix.Library.Interfase;
using JalveTix.Library.Result;


namespace JalveTix.Library.Class
{
    /// <summary>
    /// Appointment class.
    /// </summary>
    public class Appointment : ObjectBase
    {
        public Appointment()
        {
            ProcessId = 0;
            // new DateTime() is DateTime.MinValue. The three date fields use it to mean "not set",
            // because they are not nullable.
            AppointmentDate = new DateTime();
            AppointmentDuration = 0;
            ArrivalDate = new DateTime();
            DateCalled = new DateTime();
            ServiceId = 0;
            AppointmentTypeId = 0;
            AppointmentTypeName = string.Empty;
            PreventAutoQueue = false;
            IsWalkIn = false;
            CancelationReasonId = 0;
            // CustomerTreatmentPlanId is not assigned here, so it keeps the int default of 0 like
            // the rest.
            TreatmentPlanStepId = 0;
        }
        /// <summary>
        /// ProcessId.
        /// </summary>
        public int ProcessId { get; set; }
        /// <summary>
        /// AppointmentDate.
        /// </summary>
        public DateTime AppointmentDate { get; set; }
        /// <summary>
        /// AppointmentDuration.
        /// </summary>
        public int AppointmentDuration { get; set; }
        /// <summary>
        /// ArrivalDate.
        /// </summary>
        public DateTime ArrivalDate { get; set; }
        /// <summary>
        /// DateCalled.
        /// </summary>
        public DateTime DateCalled { get; set; }
        /// <summary>
        /// ServiceId.
        /// </summary>
        public int ServiceId { get; set; }
        /// <summary>
        /// AppointmentTypeId.
        /// </summary>
        public int AppointmentTypeId { get; set; }
        /// <summary>
        /// AppointmentTypeName.
        /// </summary>
        public string AppointmentTypeName { get; set; }
        /// <summary>
        /// PreventAutoQueue.
        /// </summary>
        public bool PreventAutoQueue { get; set; }
        /// <summary>
        /// IsWalkIn.
        /// </summary>
        public bool IsWalkIn { get; set; }
        /// <summary>
        /// CancelationReasonId.
        /// </summary>
        public int CancelationReasonId { get; set; }

        /// <summary>
        /// CustomerTreatmentPlanId.
        /// </summary>
        public int CustomerTreatmentPlanId { get; set; }

        /// <summary>
        /// TreatmentPlanStepId.
        /// </summary>
        public int TreatmentPlanStepId { get; set; }

        /// <summary>
        /// Flag used in CreateDynamic API call.Yes = 1, No = 2.
        /// </summary>
        public enum AppointmentIsCompositeAppointment : byte
        {
            /// <summary>
            /// Unknown (0) is the default value of an unset field, so a real answer is always 1 or
            /// 2, never 0.
            /// </summary>
            Unknown = 0,
            Yes = 1,
            No = 2
        }
    }

    /// <summary>
    /// AppointmentGetResults class.
    /// </summary>
    public class AppointmentGetResults : Appointment
    {
        public AppointmentGetResults()
        {
            CaseId = 0;
            CaseSubject = string.Empty;
            CustomerId = 0;
            CancelationReasonName = string.Empty;
            IsCurrentAppointment = false;
            QNumber = 0;
            QCode = string.Empty;
            CompositeAppointmentId = 0;
            ReplacingAppointmentRequestsCount = 0;
            // ServiceName is not assigned in this constructor, so it stays null, unlike the other
            // strings, which start empty.
            CurrentEntityStatus = EntityType.EntityStatus.Unknown;
            CusFirstName = string.Empty;
            CusLastName = string.Empty;
            CusEmail = string.Empty;
            CusPersonalId = string.Empty;
        }
        /// <summary>
        /// CaseId.
        /// </summary>
        public int CaseId { get; set; }
        /// <summary>
        /// ServiceName.
        /// </summary>
        public string ServiceName { get; set; }
        /// <summary>
        /// CurrentEntityStatus.
        /// </summary>
        public EntityType.EntityStatus CurrentEntityStatus { get; set; }
        /// <summary>
        /// CustomerId.
        /// </summary>
        public int CustomerId { get; set; }
        /// <summary>
        /// CaseSubject.
        /// </summary>
        public string CaseSubject { get; set; }
        /// <summary>
        /// CancelationReasonName.
        /// </summary>
        public string CancelationReasonName { get; set; }
        /// <summary>
        /// IsCurrentAppointment.
        /// </summary>
        public bool IsCurrentAppointment { get; set; }
        /// <summary>
        /// QNumber.
        /// </summary>
        public int QNumber { get; set; }
        /// <summary>
        /// QCode.
        /// </summary>
        public string QCode { get; set; }
        /// <summary>
        /// CompositeAppointmentId.
        /// </summary>
        public int CompositeAppointmentId { get; set; }
        /// <summary>
        /// ReplacingAppointmentRequestsCount.
        /// </summary>
        public int ReplacingAppointmentRequestsCount { get; set; }
        /// <summary>
        /// CusFirstName.
        /// </summary>
        public string CusFirstName { get; set; }
        /// <summary>
        /// CusLastName.
        /// </summary>
        public string CusLastName { get; set; }
        /// <summary>
        /// CusEmail.
        /// </summary>
        public string CusEmail { get; set; }
        /// <summary>
        /// CusPersonalId.
        /// </summary>
        public string CusPersonalId { get; set; }
    }
}
