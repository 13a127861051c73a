/*
 * Result record pairing a Service with a list of units, queue statistics and opening-hour fields
 * for the service and its unit. The constructor sets every member to a non-null, zero or false
 * value, creating a fresh Service and an empty unit list. Its open/close members match those on
 * Service by name and type but are separate copies, so filling one does not update the other.
 */
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    public class ServiceNameResult
    {

        #region Constructor
        public ServiceNameResult()
            : base()
        {
            this.Units = new List<Unit>();
            // The Service created here has its own WaitingCount, MaxWT, AvgWT, MaxST and AvgST,
            // all 0, independent of the copies on this result.
            this.Service = new Service();
            this.WaitingCount = 0;
            this.MaxWT = 0;
            this.AvgWT = 0;
            this.MaxST = 0;
            this.AvgST = 0;


            #region Clear Open/Close

            ServiceIsOpen = false;
            ServiceFrom1 = 0;
            ServiceFrom1Display = string.Empty;
            ServiceTo1 = 0;
            ServiceTo1Display = string.Empty;
            ServiceFrom2 = 0;
            ServiceFrom2Display = string.Empty;
            ServiceTo2 = 0;
            ServiceTo2Display = string.Empty;
            ServiceWHId = 0;
            ServiceIsSpecialDate = false;

            UnitIsOpen = false;
            UnitFrom1 = 0;
            UnitFrom1Display = string.Empty;
            UnitTo1 = 0;
            UnitTo1Display = string.Empty;
            UnitFrom2 = 0;
            UnitFrom2Display = string.Empty;
            UnitTo2 = 0;
            UnitTo2Display = string.Empty;
            UnitWHId = 0;
            UnitIsSpecialDate = false;

            #endregion

        }
        #endregion

        #region Propities

        public Service Service { get; set; }
        public int WaitingCount { get; set; }
        public int MaxWT { get; set; }
        public int AvgWT { get; set; }
        public int MaxST { get; set; }
        public int AvgST { get; set; }
        public List<Unit> Units { get; set; }


        #region Open/Close

        public bool ServiceIsOpen { get; set; }
        /// <summary>
        /// Each time is held as an Int32 and as a display string; both forms start at 0 and empty.
        /// </summary>
        public Int32 ServiceFrom1 { get; set; }
        public String ServiceFrom1Display { get; set; }
        public Int32 ServiceTo1 { get; set; }
        public String ServiceTo1Display { get; set; }
        public Int32 ServiceFrom2 { get; set; }
        public String ServiceFrom2Display { get; set; }
        public Int32 ServiceTo2 { get; set; }
        public String ServiceTo2Display { get; set; }
        public Int32 ServiceWHId { get; set; }
        public bool ServiceIsSpecialDate { get; set; }

        public bool UnitIsOpen { get; set; }
        public Int32 UnitFrom1 { get; set; }
        public String UnitFrom1Display { get; set; }
        public Int32 UnitTo1 { get; set; }
        public String UnitTo1Display { get; set; }
        public Int32 UnitFrom2 { get; set; }
        public String UnitFrom2Display { get; set; }
        public Int32 UnitTo2 { get; set; }
        public String UnitTo2Display { get; set; }
        public Int32 UnitWHId { get; set; }
        public bool UnitIsSpecialDate { get; set; }
        #endregion

        #endregion
    }
}
