/*
 * Holds one application user's account and current state as plain settable properties on top of
 * ObjectBase, with no logic of its own. The nested enums supply the named values this model and
 * its callers use: search result kinds, which process is selected, case list layout, sign-in log
 * actions and user status. StatusId is typed by UserStatus.
 */
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// AppointmentUser class.
    /// </summary>
    public class AppUser : ObjectBase
    {
        /// <summary>
        /// Accessibility.
        /// </summary>
        public bool Accessibility { get; set; }
        /// <summary>
        /// CurrentProcessId.
        /// </summary>
        public int CurrentProcessId { get; set; }
        /// <summary>
        /// CurrentUnitId.
        /// </summary>
        public int CurrentUnitId { get; set; }
        /// <summary>
        /// EMail.
        /// </summary>
        public string EMail { get; set; }
        /// <summary>
        /// FirstName.
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// GroupId.
        /// </summary>
        public short GroupId { get; set; }
        /// <summary>
        /// LastName.
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// LockedOut.
        /// </summary>
        public bool LockedOut { get; set; }
        /// <summary>
        /// NoticePort.
        /// </summary>
        public int NoticePort { get; set; }
        /// <summary>
        /// StatusId.
        /// </summary>
        public UserStatus StatusId { get; set; }
        /// <summary>
        /// TopUnitId.
        /// </summary>
        public short TopUnitId { get; set; }
        /// <summary>
        /// ValidUser.
        /// </summary>
        public bool ValidUser { get; set; }
        /// <summary>
        /// FullName.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Sets nothing, so string properties start as null and numeric ones as zero; StatusId
        /// starts at 0, which is UserStatus.SignedOut.
        /// </summary>
        public AppUser() { }

        /// <summary>
        /// Members are listed out of numeric order, but each has an explicit value from 1 to 9. No
        /// member is 0, so an unset field of this type matches no name.
        /// </summary>
        public enum OmniSearchResultType : short
        {
            Case = 1,
            Customer = 2,
            DeviceManager = 7,
            Group = 4,
            Service = 6,
            ServiceProfile = 8,
            ServiceType = 9,
            Unit = 5,
            User = 3
        }

        /// <summary>
        /// Current = 0 is what an unset field of this type holds.
        /// </summary>
        public enum SelectedProcessType : byte
        {
            Current = 0,
            Viewed = 1
        }

        /// <summary>
        /// SingleService = 0 is the default, so an unset view reads as SingleService rather than
        /// Grouped.
        /// </summary>
        public enum UserCaseListView : byte
        {
            Grouped = 1,
            Merged = 2,
            SingleService = 0
        }

        /// <summary>
        /// No member is 0, so an unset action matches no named value.
        /// </summary>
        public enum UserLogActionType : byte
        {
            AutoSignOut = 3,
            SignIn = 1,
            SignOut = 2
        }

        public enum UserStatus : byte
        {
            Available = 2,
            BackOfficeTask = 4,
            Idle = 1,
            InService = 3,
            Reception = 6,
            SignedOut = 0,
            /// <summary>
            /// Unknown uses 99, outside the run 0 to 6, so new statuses can take 7 onward without
            /// meeting it.
            /// </summary>
            Unknown = 99,
            WrapUp = 5
        }
    }
}
