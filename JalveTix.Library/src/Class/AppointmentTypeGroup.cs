using System;


using JalveTix.Library.Interfase;
using System.Collections.Generic;
using JalveTix.Library.Result;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// AppointmentTypeGroup class.
    /// </summary>
    public class AppointmentTypeGroup : ObjectBase
    {
        public AppointmentTypeGroup()
        {
            GroupAppTypeDisplayName = string.Empty;
            ServiceTypeName = string.Empty;
            ServiceTypeDescription = string.Empty;
            ServiceTypeExtRef = string.Empty;
            // The list starts empty rather than null, so callers can enumerate it right after
            // construction.
            AppointmentTypesDefinitionList = new List<AppointmentType>();
            FirstAvailableCalendarId = 0;
            FirstAvailableCalendarDate = null;
            // As with AppointmentType, -1 seconds together with a null date means no first
            // available slot.
            FirstAvailableStartTime = -1;
        }

        /// <summary>
        /// Group Appointment Type Display Name.
        /// </summary>
        public string GroupAppTypeDisplayName { get; set; }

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
        /// Best Match Appointment Type Id.
        /// </summary>
        public int BestMatchAppointmentTypeId { get; set; } 
        
        /// <summary>
        /// AppointmentTypesDefinitionList.
        /// </summary>
        public List<AppointmentType> AppointmentTypesDefinitionList { get; set; }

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
