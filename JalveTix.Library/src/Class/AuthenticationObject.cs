using System;


using JalveTix.Library.Interfase;
using JalveTix.Library.Result;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// AuthenticationObject class.
    /// </summary>
    [Serializable]
    public class AuthenticationObject
    {
        /// <summary>
        /// PasswordQuestion.
        /// </summary>
        public string PasswordQuestion { get; set; }
        /// <summary>
        /// PasswordAnswer.
        /// </summary>
        public string PasswordAnswer { get; set; }
        /// <summary>
        /// CustomerId.
        /// </summary>
        public int CustomerId { get; set; }
        /// <summary>
        /// UserName.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// FailedPasswordAttemptWindowStart.
        /// </summary>
        public DateTime? FailedPasswordAttemptWindowStart { get; set; }
        /// <summary>
        /// FailedPasswordAttemptCount.
        /// </summary>
        public int FailedPasswordAttemptCount { get; set; }
        /// <summary>
        /// IsLockedOut.
        /// </summary>
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// LastPasswordChangeDate.
        /// </summary>
        public DateTime? LastPasswordChangeDate { get; set; }
        /// <summary>
        /// LastSignInDate.
        /// </summary>
        public DateTime? LastSignInDate { get; set; }
        /// <summary>
        /// PreviousSignInDate.
        /// </summary>
        public DateTime? PreviousSignInDate { get; set; }
    }
}
