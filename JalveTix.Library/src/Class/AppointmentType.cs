using System;


using JalveTix.Library.Interfase;
using JalveTix.Library.Result;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Appointment type class.
    /// </summary>
    public class AppointmentType : AppointmentTypeBase
    {
        public AppointmentType()
        {
            ServiceTypeId = 0;            
            ImageId = 0;
            IsLink = false;
            OTAppointmentTypeName = string.Empty;
            OTDescription = string.Empty;
            // ExtRef is set here but not declared in this class, so it must come from the base
            // chain. OTExtRef is left null.
            ExtRef = string.Empty;
            FirstAvailableCalendarId = 0;
            // A null date together with FirstAvailableStartTime = -1 marks that no available slot
            // has been found.
            FirstAvailableCalendarDate = null;
            // Start time is in seconds, so for example 34200 is 9:30; -1 is the "none" marker
            // because 0 would mean midnight.
            FirstAvailableStartTime = -1;
            ServiceTypeName = string.Empty;
            ServiceTypeDescription = string.Empty;
            ServiceTypeExtRef = string.Empty;
        }
        /// <summary>
        /// ServiceTypeId.
        /// </summary>
        public int ServiceTypeId { get; set; }

        /// <summary>
        /// Service Type Name.
        /// </summary>
        public string ServiceTypeName { get; set; }

        /// <summary>
        /// Service Type Description.
        /// </summary>
        public string ServiceTypeDescription { get; set; }

        /// <summary>
        /// Service Type External Reference.
        /// </summary>
        public string ServiceTypeExtRef { get; set; }

        /// <summary>
        /// ImageId.
        /// </summary>
        public int ImageId { get; set; }
        /// <summary>
        /// OTAppointmentTypeName.
        /// </summary>
        public string OTAppointmentTypeName { get; set; }
        /// <summary>
        /// OTDescription.
        /// </summary>
        public string OTDescription { get; set; }
        /// <summary>
        /// OTExtRef.
        /// </summary>
        public string OTExtRef { get; set; }

        /// <summary>
        /// First Available Calendar Id.
        /// </summary>
        public int FirstAvailableCalendarId { get; set; }

        /// <summary>
        /// First Available Calendar Date.
        /// </summary>
        public DateTime? FirstAvailableCalendarDate { get; set; }

        /// <summary>
        /// First Available Start Time in seconds.
        /// </summary>
        public int FirstAvailableStartTime { get; set; }
    }
}
