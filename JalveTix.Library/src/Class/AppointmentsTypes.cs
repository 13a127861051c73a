/*
 * Extends OT_ObjectPayment with a service type id, a service name, a link flag and three OT text
 * fields, and the constructor sets only the id and the name.
 */
using System;

namespace JalveTix.Library.Class
{
    public class AppointmentsTypes : OT_ObjectPayment
    {
        #region Properties

        public int ServiceTypeId { get; set; }

        public string ServiceAppName { get; set; }

        public bool IsLinked { get; set; }

        #region Calculated Fields

        public string OTName { get; set; }
        public string OTDescription { get; set; }
        public string OTExtRef { get; set; }

        #endregion Calculated Fields
        #endregion Properties

        #region Constructor

        /// <summary>
        /// IsLinked stays false and the three OT strings stay null.
        /// </summary>
        public AppointmentsTypes()
        {
            ServiceTypeId = 0;
            ServiceAppName = String.Empty;
        }

        #endregion Constructor

    }
}
