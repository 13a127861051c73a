/*
 * Carries what is known about one unit: its identity and place in the unit tree, location and
 * distances, the nearest next free calendar slot, working hours for the unit and for one service,
 * and waiting and service figures. The properties are plain storage and none is derived from
 * another, so whoever fills the object must keep related fields consistent, such as minute values
 * and their display strings. The constructor gives strings empty values and nested objects fresh
 * instances, so readers need no null checks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Runtime serialization also needs the types of all fields, Service and Calendar included, to
    /// be serializable.
    /// </summary>
    [Serializable]
    public class Unit : ObjectBase
    {
        public string ActiveDirectoryOU { get; set; } // SR_Active_Directory_OU
        public string Address { get; set; }
        public string IdPath { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Held as a string, so the flag is compared as text, not as a number or bool.
        /// </summary>
        public string SubTreeActive { get; set; } // = 1 if all units in subtree are active
        public string TelNumber { get; set; }


        /// <summary>
        /// The constructor does not set TimeZoneOffSet, so it starts at 0.
        /// </summary>
        public int TimeZoneId { get; set; }
        public int TimeZoneOffSet { get; set; }
        /// <summary>
        /// Starts at DateTime.MinValue, the value Util.MinDateToNull turns into DBNull.
        /// </summary>
        public DateTime LocalTime { get; set; }
        public int ParentUnitId { get; set; }  // Unit.Id of parent of this unit -- replaced SR_Parent_Unit 
        public int CustomerPatience { get; set; }
        public int IdleTimePct { get; set; }
        public int MaxSeats { get; set; }
        public int ServiceTime { get; set; }
        public int TypeId { get; set; }
        public int WaitingTimeTarget { get; set; }
        public int WorkingHoursId { get; set; }
        public decimal DistributionAdjustmentFactor { get; set; } // Allow manual adjustment of distribution of agent alerts.
        public byte Level { get; set; } //  -- SR_Unit_Level - Here for convenience and is not necessary persisted in the database.  This is for us in displaying unit level info.
        /// <summary>
        /// The three distances are stored separately and none is computed from Latitude and
        /// Longitude here, so each must be filled on its own.
        /// </summary>
        public float Distance { get; set; }

        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public float DistanceinMiles { get; set; }
        public float DistanceinKilometers { get; set; }


        /// <summary>
        /// The CloseNextAvailable fields describe one slot together: calendar id, service id, start
        /// minute and the Calendar object. They are set independently, so CalendarInfo is not kept
        /// in line with CalendarId.
        /// </summary>
        public  int CloseNextAvailableCalendarId { get; set; }

        public  int CloseNextAvailableServiceId { get; set; }
        /// <summary>
        /// Represent the 'Next Available Time' in minutes
        /// </summary>
        public  int CloseNextAvailableStartTime { get; set; }

        public Calendar CloseNextAvailableCalendarInfo { get; set; }

        /// <summary>
        /// isworkday and the lower-case from/to pairs are independent values, and nothing checks
        /// that a from comes before its to.
        /// </summary>
        public bool isworkday { get; set; }
        public int from1 { get; set; }
        public int to1 { get; set; }
        public int from2 { get; set; }
        public int to2 { get; set; }

        // Used to store all the services that this
        // unit is configured on the FW.
        [XmlIgnore]
        public List<Service> ListFrameworkConfiguredServices { get; set; }
        
        /// <summary>
        /// OTUnit.ImageID
        /// </summary>
        public int ImageId { get; set; }

        /// <summary>
        /// True if this Unit is linked to a FW Queue
        /// </summary>
        public bool IsLinked 
        { 
            get; 
            set; 
        }
        

        /// <summary>
        /// OTUnit.OTUnitName
        /// </summary>
        public string OTUnitName { get; set; }

        /// <summary>
        /// OTUnit.OTDescription
        /// </summary>
        public string OTDescription { get; set; }

        /// <summary>
        /// OTUnit.OT_ExtRef
        /// External Reference Code for Unit
        /// </summary>
        public string OTExtRef { get; set; }

        /// <summary>
        /// OTUnitFWKeys.OTZipcode
        /// </summary>
        public int OTZipCode { get; set; }

        /// <summary>
        /// ServiceByName figures mirror ServiceStats for one service, and the Unit figures below
        /// mirror UnitStats. As there, WT means waiting time and ST service time.
        /// </summary>
        public int ServiceByNameWaitingCount { get; set; }

        public int ServiceByNameMaxWT { get; set; }

        public int ServiceByNameAvgWT { get; set; }

        public int ServiceByNameMaxST { get; set; }

        public int ServiceByNameAvgST { get; set; }        

        public int UnitWaitingCount { get; set; }

        public int UnitMaxWT { get; set; }

        public int UnitAvgWT { get; set; }

        public int UnitMaxST { get; set; }

        public int UnitAvgST { get; set; }

        /// <summary>
        /// Opening hours for the service: an open flag, two from/to ranges, each with a display
        /// string that is not derived from its number, the working-hours id and a special-date
        /// flag.
        /// </summary>
        public bool ServiceIsOpen { get; set; }

        public int ServiceFrom1 { get; set; }

        public string ServiceFrom1Display { get; set; }

        public int ServiceTo1 { get; set; }

        public string ServiceTo1Display { get; set; }

        public int ServiceFrom2 { get; set; }

        public string ServiceFrom2Display { get; set; }

        public int ServiceTo2 { get; set; }

        public string ServiceTo2Display { get; set; }

        public int ServiceWHId { get; set; }

        public bool ServiceIsSpecialDate { get; set; }

        /// <summary>
        /// The same opening-hours set, kept for the unit itself.
        /// </summary>
        public bool UnitIsOpen { get; set; }

        public int UnitFrom1 { get; set; }

        public string UnitFrom1Display { get; set; }

        public int UnitTo1 { get; set; }

        public string UnitTo1Display { get; set; }

        public int UnitFrom2 { get; set; }

        public string UnitFrom2Display { get; set; }

        public int UnitTo2 { get; set; }

        public string UnitTo2Display { get; set; }

        public int UnitWHId { get; set; }

        public bool UnitIsSpecialDate { get; set; }

        public Unit()
        {
            ActiveDirectoryOU = String.Empty;
            Address = String.Empty;
            IdPath = String.Empty;
            Path = String.Empty;
            OTDescription = String.Empty;
            SubTreeActive = String.Empty;
            TelNumber = String.Empty;


            

            // Numeric settings start at zero, DistributionAdjustmentFactor and Level included.
            CustomerPatience = 0;
            TimeZoneId = 0;
            ParentUnitId = 0;
            IdleTimePct = 0;
            MaxSeats = 0;
            ServiceTime = 0;
            TypeId = 0;
            WaitingTimeTarget = 0;
            WorkingHoursId = 0;
            DistributionAdjustmentFactor = 0.0m;
            Level = 0;
            Distance = 0.0f;

            ListFrameworkConfiguredServices = new List<Service>();                       
            ImageId = 0;            
            OTUnitName = String.Empty;
            OTDescription = String.Empty;
            OTExtRef = String.Empty;
            OTZipCode = 0;
            Latitude = 0.0M;
            Longitude = 0.0M;
            DistanceinMiles = 0.0f;
            DistanceinKilometers = 0.0f;            
            ServiceByNameWaitingCount = 0;
            ServiceByNameMaxWT = 0;
            ServiceByNameAvgWT = 0;
            ServiceByNameMaxST = 0;
            ServiceByNameAvgST = 0;           
            UnitWaitingCount = 0;
            UnitMaxWT = 0;
            UnitAvgWT = 0;
            UnitMaxST = 0;
            UnitAvgST = 0;
            CloseNextAvailableCalendarId = 0;
            CloseNextAvailableServiceId = 0;
            // Starts at -1, not 0, so an unset start can be told apart from a slot at minute 0.
            CloseNextAvailableStartTime = -1;
            CloseNextAvailableCalendarInfo = new Calendar();

            from1 = 0;
            to2 = 0;
            from2 = 0;
            to2 = 0;
            isworkday = false;

            LocalTime = DateTime.MinValue;

            // Service and unit hours both start closed, with zero minutes and empty display
            // strings.
            ServiceIsOpen = false;
            ServiceFrom1 = 0;
            ServiceFrom1Display = String.Empty;
            ServiceTo1 = 0;
            ServiceTo1Display = String.Empty;
            ServiceFrom2 = 0;
            ServiceFrom2Display = String.Empty;
            ServiceTo2 = 0;
            ServiceTo2Display = String.Empty;
            ServiceWHId = 0;
            ServiceIsSpecialDate = false;
            UnitIsOpen = false;
            UnitFrom1 = 0;
            UnitFrom1Display = String.Empty;
            UnitTo1 = 0;
            UnitTo1Display = String.Empty;
            UnitFrom2 = 0;
            UnitFrom2Display = String.Empty;
            UnitTo2 = 0;
            UnitTo2Display = String.Empty;
            UnitWHId = 0;
            UnitIsSpecialDate = false;
        }
    }
}
