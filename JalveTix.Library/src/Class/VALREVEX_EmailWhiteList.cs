/*
 * Tracks validation of a customer's e-mail address: a validation code, a ValidationUrl, an expiry
 * date, the last address validated and a status. Each property only stores and returns its backing
 * field, with no checks.
 */
using System;

namespace JalveTix.Library.Class
{
    public class VALREVEX_EmailWhiteList : ObjectBase
    {
        /// <summary>
        /// Invalid is 0, so Status reads Invalid until it is set.
        /// </summary>
        public enum EmailStatus
        { 
            Invalid = 0,
            Valid   = 1
        }

        /// <summary>
        /// No constructor sets the fields, so the strings start null and ExpirationDate starts at
        /// DateTime.MinValue. Nothing here compares ExpirationDate with the current time.
        /// </summary>
        private int _CustomerId;
        public int CustomerId
        {
            get { return _CustomerId; }
            set { _CustomerId = value; }
        }

        private string _ValidationCode;
        public string ValidationCode
        {
            get { return _ValidationCode; }
            set { _ValidationCode = value; }
        }


        private DateTime _ExpirationDate;
        public DateTime ExpirationDate
        {
            get { return _ExpirationDate; }
            set { _ExpirationDate = value; }
        }

        private EmailStatus _Status;
        public EmailStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private string _ValidationUrl;
        public string ValidationUrl
        {
            get { return _ValidationUrl; }
            set { _ValidationUrl = value; }
        }
        

        private string _LastEmailValidated;
        public string LastEmailValidated
        {
            get { return _LastEmailValidated; }
            set { _LastEmailValidated = value; }
        }


    }
}
