using JalveTix.Library.Class.EntityProperties;
using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// A lightweight search row. Unlike Customer, it holds no custom properties, phone numbers or
    /// DOB.
    /// </summary>
    public class CustomerSearchResults : ObjectBase
    {
        #region Properties

        /// <summary>
        /// The unique ID of the customer ID type
        /// </summary>
        public int CustomerIdTypeId { get; set; }

        /// <summary>
        /// The name of the customer ID
        /// </summary>
        public string CustomerIdTypeName { get; set; }

        /// <summary>
        /// The first name of the customer
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The flag used to represent whether the account is a group (such as a business) or it is a profile 
        /// representing one customer (such as an individual)
        /// </summary>
        public bool IsCustomerGroup { get; set; }

        /// <summary>
        /// The flag used to represent whether the account is associated with other related accounts
        /// Example: A family is an account. Each family member is associated with the account of the 
        /// family. Each family member is also their own account. Therefore, one person can be a member of a family account and
        /// also a member of a customer account by themselves
        /// </summary>
        public bool IsMemberOfGroups { get; set; }

        /// <summary>
        /// The last name of the customer
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The product of combining the name of the account with the customer ID or personal identification. 
        /// This field is used only to display such information in a list of accounts
        /// </summary>
        public string NameOrPersonalId { get; set; }

        /// <summary>
        /// The personal identification number
        /// </summary>
        public string PersonalId { get; set; }

        /// <summary>
        /// The email address of the customer
        /// </summary>
        public string EMail { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// NameOrPersonalId and EMail are not initialized and stay null when the source omits them.
        /// </summary>
        public CustomerSearchResults()
        {
            this.CustomerIdTypeId = 0;
            this.CustomerIdTypeName = String.Empty;
            this.FirstName = String.Empty;
            this.IsCustomerGroup = false;
            this.IsMemberOfGroups = false;
            this.LastName = String.Empty;
            this.PersonalId = String.Empty;
        }

        #endregion Constructor
    }
}
