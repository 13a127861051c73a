using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// A visitor's process: the case, the current service, location, status and queue position.
    /// </summary>
    [Serializable()]
    public class Process : ObjectBase
    {

        #region Enums

        public enum AppointmentCancelationType : byte
        {
            Canceled = 0,
            /// <summary>
            /// The implicit value is 1.
            /// </summary>
            Rescheduled,
        }

        public enum ProcessAgentAssignmentType : byte
        {
            Default = 0,
            NoAssignment = 1,
            AgentWithLeastAssignedCustomers = 2,
            PreviousAgentInCurrentCase = 3,
            PreviousAgentInLastVisit = 4,
            PreviousAgentAnyTime = 5,
            /// <summary>
            /// The values are explicit and contiguous from 0 to 6.
            /// </summary>
            AssignAgentManully = 6,
        }

        public enum ProcessDocumentationType : byte
        {
            /// <summary>
            /// no documentation needed
            /// </summary>
            OutOfBandDocumentation = 0,
            /// <summary>
            /// Documentation needed
            /// </summary>
            WrapUp,
        }

        /// <summary>
        /// Values are explicit where they break the order. Complete is 2 by position, Absent is 3
        /// and ReturnToQueue is 4, although ReturnToQueue is declared first. Reordering the members
        /// would change the Complete value.
        /// </summary>
        public enum ProcessPromoteAction : byte
        {
            /// <summary>
            /// Promote movement the normal way (/PM)
            /// </summary>
            Auto = 0,
            /// <summary>
            /// Promote movement the normal way but return to queue when no served (/P)
            /// </summary>
            AutoNotServed,
            /// <summary>
            /// Set process status to its Complete intended meaning, {0}
            /// </summary>
            Complete,
            /// <summary>
            /// Return process to the queue, {0}
            /// </summary>
            ReturnToQueue = 4,
            /// <summary>
            /// Force to promote the current step
            /// </summary>
            Absent = 3,
            /// <summary>
            /// Force to promote the current procedure
            /// </summary>
            CompleteProcedure = 5,

            /// <summary>
            /// 99 is outside the range of the other actions.
            /// </summary>
            SkipPromote = 99
        }

        /// <summary>
        /// Undetermined through CompletedAndWrapUp are 0 to 4 by position, PromoteWorkflowProcedure
        /// is 5 and NoAction is 10.
        /// </summary>
        public enum ProcessPromoteActionTaken : byte
        {
            Undetermined = 0,
            Completed,
            SetAbsent,
            ReturnedToQueue,
            CompletedAndWrapUp,
            /// <summary>
            /// When it is not possible to promote one more step further because there it was the last one
            /// </summary>
            NoAction = 10,
            /// <summary>
            /// Step promoted to procedure
            /// </summary>
            PromoteWorkflowProcedure = 5
        }

        public enum ProcessProcedureStatus : byte
        {
            /// <summary>
            /// 0 is the default status for an unset value.
            /// </summary>
            Unknonw = 0,
            Active = 1,
            Completed = 2,
            AbortedByAgent = 3,
            CustomerAbandoned = 4
        }


        /// <summary>
        /// No values are explicit: Completed is 0 and Rescheduled is 5. Inserting a member would
        /// shift the values that follow it.
        /// </summary>
        public enum ProcessResolution : byte
        {
            Completed = 0,
	        Canceled,
            NoShow,
            Abandoned,
            Aborted,
            Rescheduled
        }

        public enum ProcessResourcesAvailability : byte
        {
            None = 0,
            Busy=1,
            OptionalBusy=2,
            Available=3,
            Consumed=4,
            Completed=5,
	        Unknown=6
        }

        /// <summary>
        /// The underlying type is int, while the other enums in this class use byte.
        /// </summary>
        public enum ProcessStatus : int
        {
            Active = 0,
            Closed = 1,
            Pending = 2
        }
        #endregion

        #region Properties
        
        public int CaseId { get; set; }
        public int CurrentUserId { get; set; }
        public int EntityStatusElapsedTime { get; set; }
        public int LastStepId { get; set; }
        public string RecentNotes { get; set; }
        public string EntityId { get; set; }
        public EntityType.EntityStatus CurrentEntityStatus { get; set; }
        public int CurrentLocationId { get; set; }
        public int CurrentServiceId { get; set; }
        public int EntityTypeId { get; set; }
        /// <summary>
        /// Null means the process has no queue position, which is the constructor's default.
        /// </summary>
        public int? QueuePosition { get; set; }

        public int AppointmentTypeId { get; set; }

        public int CurrentAppoimentId { get; set; }

        public int CustomerId { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// CustomerId is not set here and stays 0. CurrentEntityStatus starts as Expected.
        /// </summary>
        public Process()
        {
            this.CaseId = 0;
            this.CurrentUserId = 0;
            this.EntityStatusElapsedTime = 0;
            this.Id = 0;
            this.LastStepId = 0;
            this.RecentNotes = "";
            this.EntityId = "";
            this.CurrentEntityStatus = EntityType.EntityStatus.Expected;
            this.CurrentLocationId = 0;
            this.CurrentServiceId = 0;
            this.EntityTypeId = 0;
            this.QueuePosition = null;
            this.AppointmentTypeId = 0;
            this.CurrentAppoimentId = 0;
        }
        #endregion

    }
}
