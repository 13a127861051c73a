using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Snapshot of queue figures for one service in one unit. The constructor fills every member
    /// with a zero or empty value, so nothing is null, including the extended block.
    /// </summary>
    [Serializable]
    public class ServiceStats
    {
        /// <summary>
        /// OTService.Id (same as FW.ServiceId)
        /// </summary>
        public int ServiceId { get; set; }

        public string ServiceName { get; set; }

        public int UnitId { get; set; }        

        /// <summary>
        /// Waiting Count for this service
        /// * WT == WaitingTime
        /// </summary>
        public int WaitingCount { get; set; }

        /// <summary>
        /// Max Waiting Time for this service
        /// </summary>
        public int MaxWT { get; set; }

        /// <summary>
        /// Avg Waiting Time for this service
        /// </summary>
        public int AvgWT { get; set; }        

        /// <summary>
        /// InService Count for this service
        /// </summary>
        public int InServiceCount { get; set; }

        /// <summary>
        /// Max Service Time (time being served) for this service
        /// * ST == ServiceTime
        /// </summary>
        public int MaxST { get; set; }

        /// <summary>
        /// Avg Service Time (time being served) for this service
        /// * ST == ServiceTime
        /// </summary>
        public int AvgST { get; set; }

        /// <summary>
        /// Waiting Time Alert Level
        /// * WT == WaitingTime
        /// </summary>
        public short WTAlertLevel { get; set; }

        /// <summary>
        /// Service Time Alert Level
        /// * ST == ServiceTime
        /// </summary>
        public short STAlertLevel { get; set; }

        /// <summary>
        /// Busy State
        /// </summary>
        public short BusyState { get; set; }

        /// <summary>
        /// Count of customers served. The class itself never changes it, so it keeps whatever value
        /// it was given.
        /// </summary>
        public int TotalServed { get; set; }

        /// <summary>
        /// This tells how many people join the queue/goes to reception in an avg hour.
        /// </summary>
        public int HourlyArrivalRate { get; set; }

        /// <summary>
        /// Time of next appointment for this service
        /// </summary>
        public DateTime NextAppointmentTime { get; set; }

        /// <summary>
        /// The average calendar utilization for each days in the next 30days. 
        /// </summary>
        public decimal AvgCalendarUtilizationPct { get; set; }

        /// <summary>
        /// Calendar Utilization service weight usage
        /// </summary>
        public int CalendarUtilizationWeight { get; set; }

        /// <summary>
        /// Every member starts at zero or empty. The extended block is created here, so readers can
        /// use ServiceStatsExtended without a null check.
        /// </summary>
        public ServiceStats()
        {
            ServiceId = 0;
            ServiceName = String.Empty;

            UnitId = 0;

            WaitingCount = 0;
            MaxWT = 0;
            AvgWT = 0;

            InServiceCount = 0;
            MaxST = 0;
            AvgST = 0;

            WTAlertLevel = 0;
            STAlertLevel = 0;
            BusyState = 0;


            TotalServed = 0;
            HourlyArrivalRate = 0;

            // The default DateTime is DateTime.MinValue. Util.MinDateToNull turns that value into
            // a database null.
            NextAppointmentTime = new DateTime();

            this.AvgCalendarUtilizationPct = 0;
            this.CalendarUtilizationWeight = 0;
            // This runs last, but it only assigns a new object, so the order of steps here makes
            // no difference.
            this.ServiceStatsExtended = new ServiceStatsExtended();
        }

        public ServiceStatsExtended ServiceStatsExtended { get; set; }
    }

    /// <summary>
    /// Extra figures for one service. Its ServiceId is set on its own and is never copied from the
    /// owning ServiceStats.
    /// </summary>
    [Serializable]
    public class ServiceStatsExtended
    {
        public int ServiceId { get; set; }

        public int RecentAvgST { get; set; }

        public bool CanDiverge { get; set; }
        public int EstimatedWT { get; set; }
        public int PredictedWT { get; set; }
        public bool PredictedCanDiverge { get; set; }
        public DateTime LastPredictionCalculated { get; set; }

        /// <summary>
        /// Contructor class*
        /// </summary>
        public ServiceStatsExtended()
        { 
            ServiceId = 0;
            RecentAvgST = 0;

            CanDiverge = false;
            EstimatedWT = 0;
            PredictedWT = 0;
            PredictedCanDiverge = false;
            // Starts at DateTime.MinValue, which means no prediction has been worked out yet.
            LastPredictionCalculated = new DateTime();
        }
    }
}
