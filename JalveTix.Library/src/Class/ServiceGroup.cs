/*
 * Groups services and units under one name; both lists start empty and OT_ServiceName starts
 * empty, so none is null on a new group.
 */
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    public class ServiceGroup : ObjectBase
    {
        public List<Service> ServicesInGroup { get; set; }
        public List<Unit> UnitsInGroup { get; set; }
        public string OT_ServiceName { get; set; }

        public ServiceGroup()
        {
            ServicesInGroup = new List<Service>();
            UnitsInGroup = new List<Unit>();
            OT_ServiceName = string.Empty;
        }
    }
}
