using JalveTix.Library.Class.EntityProperties;
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// A custom field definition together with its value for one object.
    /// </summary>
    public class CustomProperty : ObjectBase
    {
        #region Properties

        /// <summary>
        /// Specifies who can see this custom property when booking or accessing unit and service levels
        /// </summary>
        public int AccessType { get; set; }

        /// <summary>
        /// For AD integrated agent properties, the Active‐Directory object name to sync 
        /// with value: Initials = telephoneNumber, Mobile Phone = mobile, Work Phone = phone
        /// </summary>
        public string ActiveDirectoryName { get; set; }

        /// <summary>
        /// Specifies a default value of the property
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Specifies an optional function which determines the value for the property based on certain conditions
        /// </summary>
        public string FunctionName { get; set; }

        /// <summary>
        /// Specifies a collection of groups if this property is set to only highlight in select customer groups
        /// </summary>
        public List<int> GroupIds { get; set; }

        /// <summary>
        /// Specifies one that the custom property should be hidden from Agents
        /// </summary>
        public bool HideFromAgents { get; set; }

        /// <summary>
        /// The images source
        /// </summary>
        public string ImageSource { get; set; }

        /// <summary>
        /// Specifies that this property is a mandatory field
        /// </summary>
        public bool Mandatory { get; set; }

        /// <summary>
        /// Specifies which object this custom property is added to
        /// </summary>
        public PropertyObjectType ObjectType { get; set; }

        /// <summary>
        /// Specifies the value of the property for an object
        /// </summary>
        public string PropertyValue { get; set; }

        /// <summary>
        /// The validation description
        /// </summary>
        public string ValidationDescription { get; set; }

        /// <summary>
        /// The validation expression
        /// </summary>
        public string ValidationExpression { get; set; }

        /// <summary>
        /// Specifies the list of values to choose from if the value type is set to list
        /// </summary>
        public string ValueList { get; set; }

        /// <summary>
        /// Allows for the assignment of multiple functions to return
        /// a list of values
        /// </summary>
        public List<string> ValuesFunction { get; set; }

        public PropertyValueType ValueType { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// ObjectType defaults to Customer (1), not User (0), even though User is the zero value.
        /// </summary>
        public CustomProperty()
        {
            this.AccessType = 0;
            this.ActiveDirectoryName = String.Empty;
            this.CssClass = String.Empty;
            this.DefaultValue = String.Empty;
            this.Description = String.Empty;
            this.ExtRef = String.Empty;
            this.FunctionName = String.Empty;
            this.HideFromAgents = false;
            this.Id = 0;
            this.ImageSource = String.Empty;
            this.IsActive = false;
            this.Mandatory = false;
            this.Name = String.Empty;
            this.ObjectType = PropertyObjectType.Customer;
            this.PropertyValue = string.Empty;
            this.ValidationDescription = String.Empty;
            this.ValidationExpression = String.Empty;
            this.ValueList = String.Empty;
            this.ValuesFunction = new List<string>();
            this.ValueType = PropertyValueType.Text;
            this.GroupIds = new List<int>();
        }

        #endregion

        #region Enums

        /// <summary>
        /// AccessTypeValue names the values of the int AccessType property, which is not typed to
        /// this enum. Any conversion between them is explicit.
        /// </summary>
        public enum AccessTypeValue : byte
        {
            Everyone = 1,
            /// <summary>
            /// None value
            /// </summary>
            None = 0,
            /// <summary>
            /// Related to specific groups
            /// </summary>
            SpecificGroups = 2,
        }

        /// <summary>
        /// Customer is 1 and User is 0, so an unset byte reads as User.
        /// </summary>
        public enum PropertyObjectType : byte
        {
            /// <summary>
            /// Custom property associated to a customer
            /// </summary>
            Customer = 1,
            /// <summary>
            /// Custom property associated to a user
            /// </summary>
            User = 0,
        }

        /// <summary>
        /// The numbers are stored values, so a new member must take an unused number and not
        /// reorder the existing ones.
        /// </summary>
        public enum PropertyValueType : byte
        {
            Date = 3,
            Flag = 1,
            List = 2,
            Text = 0,
            MultiLineText = 4,
        }

        #endregion
    }
}
