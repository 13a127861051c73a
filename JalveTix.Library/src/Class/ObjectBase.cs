namespace JalveTix.Library.Class {
    using System;

    /// <summary>
    /// Base of the library's entities: the id, name and reference fields that every record shares.
    /// </summary>
    [Serializable]
    public class ObjectBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ExtRef { get; set; }
        public bool IsActive { get; set; }
        public bool IsLink { get; set; }
        public string CssClass { get; set; }

        public ObjectBase()
        {
            Id = 0;
            Name = string.Empty;
            Description = string.Empty;
            ExtRef = string.Empty;
        }
    }

    /// <summary>
    /// Holds one day's opening hours for a unit, with up to two working intervals stored as minutes
    /// and a printable summary.
    /// </summary>
    public class WorkingHoursInfo : DynamicPropertiesBase {

        #region Declaration
        private short _WorkinHoursId;
        private DateTime _WorkinHoursDate;
        private short _InheritedFromUnitId;
        private string _InheritedFromUnitName;
        private bool _Workday;
        /// <summary>
        /// Interval bounds are minute counts that Util.MinutesToTimeString turns into clock text,
        /// so the short type caps each value at 32767.
        /// </summary>
        private short _From1;
        private short _To1;
        /// <summary>
        /// A value of zero or less marks the second interval as unused, and WorkingHoursText then
        /// drops From2 and To2.
        /// </summary>
        private short _From2;
        private short _To2;
        private string _Description;
        private bool _Working;
        private bool _SpeicalDate;
        #endregion

        #region Property
        /// <summary>
        /// Get or set the workig hours Id
        /// </summary>
        public short WorkingHoursId
        {
            get { return _WorkinHoursId; }
            set { _WorkinHoursId = value; }
        }

        /// <summary>
        /// Get or set the workig hours date
        /// </summary>
        public DateTime WorkinHoursDate
        {
            get { return _WorkinHoursDate; }
            set { _WorkinHoursDate = value; }
        }

        /// <summary>
        /// Get or set the inherited from unit Id
        /// </summary>
        public short InheritedFromUnitId
        {
            get { return _InheritedFromUnitId; }
            set { _InheritedFromUnitId = value; }
        }

        /// <summary>
        /// Get or set the inherited from unit name
        /// </summary>
        public string InheritedFromUnitName
        {
            get { return _InheritedFromUnitName; }
            set { _InheritedFromUnitName = value; }
        }

        /// <summary>
        /// Get or set the workay
        /// </summary>
        public bool Workday
        {
            get { return _Workday; }
            set { _Workday = value; }
        }

        /// <summary>
        /// Get or set the first working interval (beginning)
        /// </summary>
        public short From1
        {
            get { return _From1; }
            set { _From1 = value; }
        }

        /// <summary>
        /// Get or set the first working interval (end)
        /// </summary>
        public short To1
        {
            get { return _To1; }
            set { _To1 = value; }
        }

        /// <summary>
        /// Get or set the second working interval (beginning)
        /// </summary>
        public short From2
        {
            get { return _From2; }
            set { _From2 = value; }
        }

        /// <summary>
        /// Get or set the second working interval (end)
        /// </summary>
        public short To2
        {
            get { return _To2; }
            set { _To2 = value; }
        }

        /// <summary>
        /// Get or set the working hour description
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Get or set the use working hours
        /// </summary>
        public bool Working
        {
            get { return _Working; }
            set { _Working = value; }
        }

        /// <summary>
        /// Get or set the use special date
        /// </summary>
        public bool SpeicalDate
        {
            get { return _SpeicalDate; }
            set { _SpeicalDate = value; }
        }
        /// <summary>
        /// Returns the summary text of the working hours
        /// </summary>
        public string WorkingHoursText
        {
          // Only Workday decides whether times are shown; Working and SpeicalDate play no part in
          // the summary.
          get
          {
            if (_Workday)
            {              
              string sSchedule = Util.MinutesToTimeString(_From1);
              sSchedule += "-" + Util.MinutesToTimeString(_To1);            
              // To2 is printed only when From2 is positive, so a second interval that starts at
              // midnight (0) is never shown.
              if (_From2 > 0)
              {
                sSchedule += ", " + Util.MinutesToTimeString(_From2);
                sSchedule += "-" + Util.MinutesToTimeString(_To2);
              }
              return sSchedule;
            }
            // Non-working days print a single dash, never an empty string.
            return "-";
          }
        }
        #endregion
    }

    /// <summary>
    /// VALREVEX queue tracker data transfer object
    /// </summary>
    [Serializable]
    public class VALREVEX_QueueTracker : ObjectBase
    {
      public int ProcessId { get; set; }
      public int QueuePosition { get; set; }
      public int CaseId { get; set; }
      public EntityType.EntityStatus CurrentEntityStatus { get; set; }
      public string QCode { get; set; }
      public int QNumber { get; set; }
      public bool IsWalkIn { get; set; }
      public DateTime ExpectedArrivalDate { get; set; }
      public int FreezeExpirationTime { get; set; }
      public bool IsProcessPosition { get; set; }

      public VALREVEX_QueueTracker()
      {
        ProcessId = 0;
        QueuePosition = 0;
        CaseId = 0;
        // The status starts as Unknown, so an unfilled tracker does not pass for a real state.
        CurrentEntityStatus = EntityType.EntityStatus.Unknown;
        QCode = String.Empty;
        QNumber = 0;        
        IsWalkIn = false;
        // The default arrival is the local time of construction, not a fixed date, so two new
        // trackers can differ.
        ExpectedArrivalDate = DateTime.Now;
        FreezeExpirationTime = 0;
        IsProcessPosition = false;
      }
    }
}
