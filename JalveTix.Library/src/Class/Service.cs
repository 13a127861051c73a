/*
 * Full service record layered on ServiceBase and OT_ObjectPayment: calendar and classification
 * settings, queue statistics, linked unit details and opening hours for both the service and its
 * unit. The constructor gives most members neutral defaults. The process list, image id, style
 * class, link flag, OT strings, unit name and address, queue management mode and the inherited
 * ServiceBase strings are not set here, so the reference members among them start null.
 */
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class Service : ServiceBase
    {
        #region Enums

        public enum CalendarAccessTypes : byte
        {
            SpecificAccess = 0,
            AllCanRead = 1,
            AllCanWrite = 2
        }

        public enum CalendarOpeningMethodType : byte
        {
            Manual = 0,
            Automatic = 1
        }

        /// <summary>
        /// Numbering starts at 1, so a default-valued ClassificationGroupType (0) matches no named
        /// member.
        /// </summary>
        public enum ClassificationGroupType : byte
        {
            Service = 1,
            Reception = 2,
            AppointmentScheduling = 3
        }

        /// <summary>
        /// Same numeric values as JalveTixFlow.QueueManagement and the first two of
        /// ServiceProfile.QueueManagement, which adds Bouth = 2.
        /// </summary>
        public enum ProfileQueueManagement : byte
        {
            FIFO = 0,
            Calendar = 1
        }

        /// <summary>
        /// Value 3 has no name; ServedByMe is 4, so casting 3 to this enum gives an unnamed value.
        /// </summary>
        public enum ServiceProcessListFilter : byte
        {
            Active = 0,
            Waiting = 1,
            Absent = 2,
            ServedByMe = 4,
            WaitingAndExpected = 5,
            ExpectedBack = 6
        }
        #endregion


        #region Propriedades
        
        public int AppointmentSchedulingClassificationGroupId { get; set; }
        public int BrochureProfileId { get; set; }
        public CalendarAccessTypes CalendarAccessType { get; set; }
        public int CalendarOpeningDays { get; set; }
        public CalendarOpeningMethodType CalendarOpeningMethod { get; set; }
        public int CalendarOwnerUserId { get; set; }
        public int ClassificationGroupId { get; set; }
        public int CustomerPatience { get; set; }
        public decimal DistributionAdjustmentFactor { get; set; }
        public int IdleTimePct { get; set; }
        public int LastNumberIssued { get; set; }
        public string LastTicketCalled { get; set; }
        public DateTime LocalTime { get; set; }
        public int MaxLockDuration { get; set; }
        public int MaxSeats { get; set; }
        public int ReceptionClassificationGroupId { get; set; }
        public int ServiceLocationId { get; set; }
        public int ServiceProfileId { get; set; }
        public int ServiceTime { get; set; }
        public int ServiceTypeId { get; set; }
        public bool ShowEntityId { get; set; }
        public int UnitId { get; set; }
        public int WaitingAreaLocationId { get; set; }
        public int WorkingHoursId { get; set; }
        /// <summary>
        /// Named Process, but it holds ProcessListItem rows; the constructor does not set it, so it
        /// stays null until assigned.
        /// </summary>
        public List<ProcessListItem> Process { get; set; }
        public string UnitName { get; set; }
        public string UnitAddress { get; set; }

        public int ImageId { get; set; }

        public string StyleClass { get; set; }

        public bool IsLinked { get; set; }

        public string OTServiceName { get; set; }
        public string OTDescription { get; set; }
        public string OTExtRef { get; set; }
        public ProfileQueueManagement QueueManagement { get; set; }
        public Int32 WaitingCount { get; set; }
        public Int32 MaxWT { get; set; }
        public Int32 AvgWT { get; set; }
        public Int32 MaxST { get; set; }
        public Int32 AvgST { get; set; }


        public bool IsAppointmentTypeRequired { get; set; }
        public bool LimitAllowedAppointmentTypes { get; set; }

        #region Open/Close

        public bool ServiceIsOpen { get; set; }
        /// <summary>
        /// Each From/To time is held twice, as an Int32 and as a display string; the constructor
        /// sets both forms to 0 and empty, and nothing here keeps them in step.
        /// </summary>
        public Int32 ServiceFrom1 { get; set; }
        public String ServiceFrom1Display { get; set; }
        public Int32 ServiceTo1 { get; set; }
        public String ServiceTo1Display { get; set; }
        public Int32 ServiceFrom2 { get; set; }
        public String ServiceFrom2Display { get; set; }
        public Int32 ServiceTo2 { get; set; }
        public String ServiceTo2Display { get; set; }
        /// <summary>
        /// ServiceWHId and UnitWHId are separate from WorkingHoursId, and all three start at 0.
        /// </summary>
        public Int32 ServiceWHId { get; set; }
        public bool ServiceIsSpecialDate { get; set; }

        /// <summary>
        /// The Unit members repeat the eleven Service opening fields for the unit, and
        /// ServiceNameResult carries the same 22 members.
        /// </summary>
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

        #region Constructors
        public Service()
        {
            this.AppointmentSchedulingClassificationGroupId = 0;
            this.BrochureProfileId = 0;
            // Non-zero enum defaults: calendar access is AllCanRead (1) and the opening method is
            // Automatic (1).
            this.CalendarAccessType = CalendarAccessTypes.AllCanRead;
            this.CalendarOpeningDays = 0;
            this.CalendarOpeningMethod = CalendarOpeningMethodType.Automatic;
            this.CalendarOwnerUserId = 0;
            this.ClassificationGroupId = 0;
            this.CustomerPatience = 0;
            this.DistributionAdjustmentFactor = 0;
            this.IdleTimePct = 0;
            this.LastNumberIssued = 0;
            this.LastTicketCalled = "";
            // LocalTime takes the machine's local clock at construction.
            this.LocalTime = DateTime.Now;
            this.MaxLockDuration = 0;
            this.MaxSeats = 0;
            this.ReceptionClassificationGroupId = 0;
            this.ServiceLocationId = 0;
            this.ServiceProfileId = 0;
            this.ServiceTime = 0;
            this.ServiceTypeId = 0;
            this.ShowEntityId = false;
            this.UnitId = 0;
            this.WaitingAreaLocationId = 0;
            this.WorkingHoursId = 0;

            // These statistics start at 0 and are separate from the same-named members of
            // ServiceNameResult, which also holds a Service.
            this.WaitingCount = 0;
            this.MaxWT = 0;
            this.AvgWT = 0;
            this.MaxST = 0;
            this.AvgST = 0;

            this.IsAppointmentTypeRequired = false;
            this.LimitAllowedAppointmentTypes = false;


            #region Open/Close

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

    }
}
