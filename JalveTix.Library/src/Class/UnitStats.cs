/*
 * Holds figures for one unit: queue counts, waiting and service times, alert and busy levels,
 * agent counts by state, the served total and calendar use, plus a list of ServiceStats. Nothing
 * here sums the service entries into the unit figures, so each is set separately.
 */
using System;
using System.Collections.Generic;


namespace JalveTix.Library.Class
{
    public class UnitStats
    {
        public int UnitId { get; set; }
        public string UnitName { get; set; }
        /// <summary>
        /// Places the unit in the tree, as Unit.ParentUnitId does.
        /// </summary>
        public int ParentUnitId { get; set; }
        public int WaitingCount { get; set; }
        public int MaxWT { get; set; }
        public int AvgWT { get; set; }
        public int InServiceCount { get; set; }
        public int MaxST { get; set; }
        public int AvgST { get; set; }
        /// <summary>
        /// Alert and busy levels are short codes and are 0 after construction.
        /// </summary>
        public short WTAlertLevel { get; set; }
        public short STAlertLevel { get; set; }
        public short BusyState { get; set; }
        /// <summary>
        /// The agent counts are separate fields, and nothing checks that they add up to
        /// SignedInAgentsCount.
        /// </summary>
        public int IdleAgentsCount { get; set; }
        public int InServiceAgentsCount { get; set; }
        public int AvailableAgentsCount { get; set; }
        public int BackOfficeAgentsCount { get; set; }
        public int SignedInAgentsCount { get; set; }
        public int SignedOutAgentsCount { get; set; }
        public int MaxIdleTime { get; set; }
        public int TotalServed { get; set; }

        /// <summary>
        /// The average calendar utilization for each days in the next 30days. 
        /// </summary>
        public decimal AvgCalendarUtilizationPct { get; set; }

        public List<ServiceStats> ServiceStatsList { get; set; }

        /// <summary>
        /// Contructor method*
        /// </summary>
        public UnitStats()
        {
            UnitId = 0;
            UnitName = String.Empty;
            ParentUnitId = 0;
            WaitingCount = 0;
            MaxWT = 0;
            AvgWT = 0;
            InServiceCount = 0;
            MaxST = 0;
            AvgST = 0;
            WTAlertLevel = 0;
            STAlertLevel = 0;
            BusyState = 0;
            IdleAgentsCount = 0;
            InServiceAgentsCount = 0;
            AvailableAgentsCount = 0;
            BackOfficeAgentsCount = 0;
            SignedInAgentsCount = 0;

            SignedOutAgentsCount = 0;
            MaxIdleTime = 0;
            TotalServed = 0;

            AvgCalendarUtilizationPct = 0;

            // Starts empty, not null, so callers can add to it or loop over it without a null
            // check.
            ServiceStatsList = new List<ServiceStats>();
        }
    }
}
