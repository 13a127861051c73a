/*
 * Bundles a service, its unit and the appointment types allowed for it; the constructor creates a
 * new Service, a new Unit and an empty list, so all three start non-null.
 */
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class ServiceInfoExtended
    {
        #region Properties

        public Service ServiceInformation { get; set; }
        public Unit UnitInformation { get; set; }
        public List<AppointmentsTypes> AllowedAppointmentsTypes { get; set; }

        #endregion

        #region Constructors
        public ServiceInfoExtended()
        {
            this.ServiceInformation = new Service();
            this.UnitInformation = new Unit();
            this.AllowedAppointmentsTypes = new List<AppointmentsTypes>();
        }

        #endregion
    }
}
