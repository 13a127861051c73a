using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// One row of a customer's expected appointments. Every string is set to "" so display code
    /// never meets null.
    /// </summary>
    public class CustomerGetExpectedAppointmentsResults : ObjectBase
    {
        #region Properties

        /// <summary>
        /// The schedule date of the appointment
        /// </summary>
        public DateTime AppointmentDate { get; set; }

        /// <summary>
        /// The number of minutes the customer spent in the appointment
        /// </summary>
        public int AppointmentDuration { get; set; }

        /// <summary>
        /// The ID of the appointment
        /// </summary>
        public int AppointmentId { get; set; }

        /// <summary>
        /// The ID of the appointment type
        /// </summary>
        public int AppointmentTypeId { get; set; }

        /// <summary>
        /// The name of the appointment type
        /// </summary>
        public string AppointmentTypeName { get; set; }

        /// <summary>
        /// The process to which the appointment is associated to.
        /// </summary>
        public int CaseId { get; set; }

        /// <summary>
        /// The customer associated to the appointment
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// A boolean that tells whether the appointment will not be sent to the queue. A group session gets places in the queue, so this flag identifies individual and service appointments only.
        /// </summary>
        public bool PreventAutoQueue { get; set; }

        public int ProcessId { get; set; }

        /// <summary>
        /// The service of the appointment
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// The name of the service
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The unit of the service of the appointment
        /// </summary>
        public string UnitName { get; set; }

        public string UnitPath { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// ProcessId is reset here alongside CaseId, so both read as 0 when the source gives none.
        /// </summary>
        public CustomerGetExpectedAppointmentsResults()
        {
            this.AppointmentDuration = 0;
            this.AppointmentId = 0;
            this.AppointmentTypeId = 0;
            this.AppointmentTypeName = String.Empty;
            this.CaseId = 0;
            this.CustomerId = 0;
            this.PreventAutoQueue = false;
            this.ProcessId = 0;
            this.ServiceId = 0;
            this.ServiceName = String.Empty;
            this.UnitName = String.Empty;
            this.UnitPath = String.Empty;
        }

        #endregion Constructor
    }
}
