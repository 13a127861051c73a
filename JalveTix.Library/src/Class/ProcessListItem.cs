/*
 * Flat row describing one process for a list display: ids, customer and service names, status,
 * queue code and number, and the image, text and URL used for its command and open actions. The
 * constructor sets every string except Ticket to empty and every id to 0, so a fresh row can be
 * bound without null checks; Ticket stays null.
 */
using System;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class ProcessListItem
    {
        public int AssignedToUserId { get; set; }
        public int CaseId { get; set; }
        public int CurrentUserId { get; set; }
        public int CustomerId { get; set; }
        public int ProcessId { get; set; }
        public int TimeInStatus { get; set; }
        public string AssignedToUserName { get; set; }
        public string CommandImage { get; set; }
        public string CommandText { get; set; }
        public string CommandURL { get; set; }
        public string CurrentServiceName { get; set; }
        public string CustomerFirstName { get; set; }
        public string CustomerLastName { get; set; }
        public string CustomerLevelName { get; set; }
        public string EntityId { get; set; }
        public string ImagesFolder { get; set; }
        public string OpenImage { get; set; }
        public string OpenText { get; set; }
        public string OpenURL { get; set; }
        public string QCode { get; set; }
        public string ResourceAvailabilityImage { get; set; }
        public string ResourceAvailabilityText { get; set; }
        public string StatusImage { get; set; }
        public string StatusName { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// QNumber is a short, so queue numbers above 32767 cannot be held.
        /// </summary>
        public short QNumber { get; set; }
        public DateTime StartDate { get; set; }
        public bool IsCustomerGroup { get; set; }
        public bool WalkIn { get; set; }

        /// <summary>
        /// A byte, so the count ranges 0–255; it is left at 0 by the constructor.
        /// </summary>
        public byte AutoRequeueCount { get; set; }

        public EntityType.EntityStatus CurrentEntityStatus { get; set; }

        public Process.ProcessResourcesAvailability CurrentResourcesAvailability { get; set; }

        public int CurrentServiceId { get; set; }

        public string Ticket { get; set; }

        #region Constructors
        /// <summary>
        /// base() here is object's constructor; the class does not derive from ObjectBase, so it
        /// has no inherited Id or Name.
        /// </summary>
        public ProcessListItem() : base()
        {
            this.AssignedToUserId = 0;
            this.CaseId = 0;
            this.CurrentUserId = 0;
            this.CustomerId = 0;
            this.ProcessId=0;
            this.TimeInStatus = 0;
            this.AssignedToUserName = "";
            this.CommandImage = "";
            this.CommandText = "";
            this.CommandURL = "";
            this.CurrentServiceName = "";
            this.CustomerFirstName = "";
            this.CustomerLastName = "";
            this.CustomerLevelName = "";
            this.EntityId = "";
            this.ImagesFolder = "";
            this.OpenImage = "";
            this.OpenText = "";
            this.OpenURL = "";
            this.QCode = "";
            this.ResourceAvailabilityImage = "";
            this.ResourceAvailabilityText = "";
            this.StatusImage = "";
            this.StatusName = "";
            this.Subject = "";
            this.QNumber = 0;
            // StartDate takes the local time at construction, so two new rows can differ.
            this.StartDate = System.DateTime.Now;
            this.IsCustomerGroup = false;
            this.WalkIn = false;

            this.CurrentEntityStatus = EntityType.EntityStatus.Expected;
            // Availability starts as Unknown (6), not None (0), and entity status starts as
            // Expected.
            this.CurrentResourcesAvailability = Process.ProcessResourcesAvailability.Unknown;
        }
        #endregion

    }
}
