/*
 * Three nested holders for tracking flow progress: a customer owns a list of processes, and each
 * process owns a list of per-position statuses. Every constructor creates its child object and an
 * empty list, so a new instance can be walked without null checks.
 */
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    public class OT_FlowTrackerProcessStatus : ObjectBase
    {
        #region Enums
        public enum FlowTrackerDisplayStatus
        {
            NOT_STARTED = 0,
            IN_PROCESS = 1,
            COMPLETE = 2,
            FAIL = 3,
            /// <summary>
            /// UNKNOWN uses 99, apart from the 0–3 sequence, and is the default for a new status
            /// entry.
            /// </summary>
            UNKNOWN = 99,
        }
        #endregion

        #region Propertites

        public int Position { get; set; }
        public int ServiceId { get; set; }
        public FlowTrackerDisplayStatus Status { get; set; }

        #endregion

        public OT_FlowTrackerProcessStatus()
        {
            Position = 0;
            ServiceId = 0;
            Status = FlowTrackerDisplayStatus.UNKNOWN;
        }
    }


    public class OT_FlowTrackerProcess : ObjectBase
    {
        #region Propertites

        /// <summary>
        /// Refers to the library's Process class, not System.Diagnostics.Process, since only
        /// System.Collections.Generic is imported.
        /// </summary>
        public Process Process { get; set; }
        public List<OT_FlowTrackerProcessStatus> FlowTrackerList { get; set; }

        #endregion

        public OT_FlowTrackerProcess()
        {
            this.Process = new Process();
            FlowTrackerList = new List<OT_FlowTrackerProcessStatus>();
        }
    }

    public class OT_FlowTrackerCustomerProcesses : ObjectBase
    {
        #region Propertites

        public Customer Customer { get; set; }
        public List<OT_FlowTrackerProcess> FlowTrackerProcessesList { get; set; }
        #endregion

        public OT_FlowTrackerCustomerProcesses()
        {
            this.Customer = new Customer();
            this.FlowTrackerProcessesList = new List<OT_FlowTrackerProcess>();
        }
    }
}
