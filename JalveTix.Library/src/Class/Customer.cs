using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// References the base Customer profile in Jalvetix.
    /// </summary>
    public class Customer : ObjectBase
    {
        #region Properties

        /// <summary>
        /// The unique ID of the Customer ID in Jalvetix. A customer ID represents a photo ID, social network or member ID, etc.
        /// </summary>
        public int CustomerIdTypeId { get; set; }

        /// <summary>
        /// The name of the default Customer ID in Jalvetix. A customer ID represents a photo ID, social network or member ID, etc.
        /// </summary>
        public string CustomerIdTypeName { get; set; }

        /// <summary>
        /// The unique ID assigned to the Customer Level in Jalvetix. A customer level represents VIP level.
        /// </summary>
        public int CustomerLevelId { get; set; }

        /// <summary>
        /// The name assigned to the Customer Level in Jalvetix. A customer level represents VIP level.
        /// </summary>
        public string CustomerLevelName { get; set; }

        /// <summary>
        /// The unique collection of custom properties existing for the account.
        /// </summary>
        public List<CustomProperty> CustomProperties { get; set; }

        /// <summary>
        /// The date of birth for the Customer
        /// </summary>
        public DateTime DOB { get; set; }

        /// <summary>
        /// The primary email address for the Customer
        /// </summary>
        public string EMail { get; set; }

        /// <summary>
        /// The first name of the Customer
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The flag used to represent whether the account is a group (such as a business) or it is a
        /// profile representing one customer (such as an individual).
        /// </summary>
        public bool IsCustomerGroup { get; set; }

        /// <summary>
        /// The flag used to represent whether the account is associated with other related accounts.
        /// 
        /// Example: A family is an account. Each family member is associated with the account of the
        /// family. Each family member is also their own account. Therefore, one person can be a
        /// member of a family account and also a member of a customer account by themselves.
        /// </summary>
        public bool IsMemberOfGroups { get; set; }

        /// <summary>
        /// The main language used by the customer for display information
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// The last name of the customer
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// This is the product of combining the name of the account with its customer ID or personal identification.
        /// This field is used to display such information in a list of accounts.
        /// </summary>
        public string NameOrPersonalId { get; set; }

        /// <summary>
        /// The general notes about the Customer
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// The personal identification number of the Customer
        /// </summary>
        public string PersonalId { get; set; }

        /// <summary>
        /// The account's profile picture
        /// </summary>
        public int PictureAttachmentId { get; set; }

        /// <summary>
        /// The gender type of the Customer
        /// </summary>
        public CustomerSex Sex { get; set; }

        /// <summary>
        /// The primary telephone number of the account
        /// </summary>
        public string TelNumber1 { get; set; }

        /// <summary>
        /// The secondary telephone number of the account
        /// </summary>
        public string TelNumber2 { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Defaults keep every string non-null and the list empty, so callers can add custom
        /// properties without a null check. DOB is left at default(DateTime).
        /// </summary>
        public Customer()
        {
            this.CustomerIdTypeId = 0;
            this.CustomerIdTypeName = String.Empty;
            this.CustomerLevelId = 0;
            this.CustomerLevelName = String.Empty;
            this.CustomProperties = new List<CustomProperty>();
            this.EMail = String.Empty;
            this.FirstName = String.Empty;
            this.IsActive = false;
            this.IsCustomerGroup = false;
            this.IsMemberOfGroups = false;
            this.LanguageCode = String.Empty;
            this.LastName = String.Empty;
            this.Name = String.Empty;
            this.NameOrPersonalId = String.Empty;
            this.Notes = String.Empty;
            this.PersonalId = String.Empty;
            this.PictureAttachmentId = 0;
            // Unknown is 0, the same value an uninitialized byte field would have.
            this.Sex = CustomerSex.Unknown;
            this.TelNumber1 = String.Empty;
            this.TelNumber2 = String.Empty;
        }

        #endregion

        #region Enumerated Types

        /// <summary>
        /// Backed by a byte, so stored values must lie between 0 and 255. Members are not in
        /// numeric order, so compare by name or value and not by position.
        /// </summary>
        public enum CustomerSex : byte
        {
            Female = 2,
            Male = 1,
            Unknown = 0,
        }

        #endregion
    }
}
