using JalveTix.Library.Class.EntityProperties;
using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// One row of a customer's upcoming appointments. IsCustomerGroup is a string here, unlike the
    /// bool in Customer, so it must be compared as text.
    /// </summary>
    public class CustomerGetFutureAppointmentsResults : ObjectBase
    {
        #region Vars

        /// <summary>
        /// A backing field is kept for CurrentEntityStatus while the other members are
        /// auto-properties.
        /// </summary>
        private EntityType.EntityStatus _CurrentEntityStatus;

        #endregion Vars

        #region Properties

        /// <summary>
        /// The date of the appointment
        /// </summary>
        public DateTime AppointmentDate { get; set; }

        /// <summary>
        /// The service profile that is related to the appointment
        /// </summary>
        public int ServiceProfileId { get; set; }

        /// <summary>
        /// The service profile's name that is related to the appointment
        /// </summary>
        public string ServiceProfileName { get; set; }

        /// <summary>
        /// The ID of the service related to the appointment
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// The name of the service related to the appointment
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The service types ID related to the service that is related to the appointment
        /// </summary>
        public int ServiceTypeId { get; set; }

        /// <summary>
        /// The service types name related to the service that is related to the appointment
        /// </summary>
        public string ServiceTypeName { get; set; }

        /// <summary>
        /// The ID of the unit related to the appointment
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// The name of the unit related to the appointment
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// The address of the unit related to the appointment
        /// </summary>
        public string UnitAddress { get; set; }

        /// <summary>
        /// The type of appointment such as group or individual 
        /// </summary>
        public int ApptTypeId { get; set; }

        /// <summary>
        /// The name of the appointment type, such as group or individual
        /// </summary>
        public string ApptTypeName { get; set; }

        /// <summary>
        /// A boolean that represents whether or not the appointment can be edited by an agent/admin
        /// </summary>
        public bool UserCanEditCalendar { get; set; }

        /// <summary>
        /// A string value that differentiates whether the appointment was booked for a business or not
        /// </summary>
        public string IsCustomerGroup { get; set; }

        /// <summary>
        /// The process this appointment is related to
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// A plain pass-through of the backing field, with no validation.
        /// </summary>
        public EntityType.EntityStatus CurrentEntityStatus
        {
            get
            {
                return _CurrentEntityStatus;
            }

            set
            {
                _CurrentEntityStatus = value;
            }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Int ids other than Id and ProcessId, along with AppointmentDate, keep their type
        /// defaults.
        /// </summary>
        public CustomerGetFutureAppointmentsResults()
        {
            this.Id = 0;
            this.IsCustomerGroup = String.Empty;
            this.ProcessId = 0;
            this.ServiceName = String.Empty;
            this.ServiceTypeName = String.Empty;
            this.UnitAddress = String.Empty;
            this.UnitName = String.Empty;
            this.ServiceProfileName = String.Empty;
            this.ApptTypeName = String.Empty;
            this.UserCanEditCalendar = false;
        }

        #endregion Constructor
    }
}
