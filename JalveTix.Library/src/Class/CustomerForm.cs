/*
 * Describes one field of a customer form: the column it maps to, whether it is mandatory, its
 * control type, value list, order and default, and flags for the get-in-line and virtual check-in
 * flows and for use as a personal ID or a second check. The constructor sets every field of this
 * class to zero, false or empty, except ImageId and ToolTipExtension, which keep zero and null. It
 * also clears IsLink, which this class does not declare and so inherits. FormTypeFilter lists the
 * form kinds a caller can filter by.
 */
using JalveTix.Library.Class.EntityProperties;
using System;
using System.Xml.Serialization;

namespace JalveTix.Library.Class
{
    [Serializable]
    public class CustomerForm : ObjectBase
    {
        public int CustomerFormId { get; set; }

        public string FieldName { get; set; }

        public string ColumnName { get; set; }

        public bool IsMandatory { get; set; }

        public bool IsMandatoryByDB { get; set; }

        public int ControlType { get; set; }

        public bool IsMultiline { get; set; }

        public string ValueList { get; set; }

        public int OrdinalPosition { get; set; }

        public bool IsCustomProperty { get; set; }

        public int PriorityDisplayOrder { get; set; }

        public bool ShowField { get; set; }

        public string DefaultValue { get; set; }

        public string QFDescription { get; set; }

        public string QFExtRef { get; set; }

        public string QFName { get; set; }

        public bool EnableInGetInLine { get; set; }

        public bool EnableInVirtualCheckIn { get; set; }

        public bool IsUsedAsPersonalId { get; set; }

        public bool IsUsedAsSecondValidation { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, so after an XML round trip ImageId comes back as zero
        /// whatever it held before.
        /// </summary>
        [XmlIgnore]
        public int ImageId { get; set; }

        public string ToolTipExtension { get; set; }

        #region Constructor

        public CustomerForm()
        {
            this.CustomerFormId = 0;
            this.FieldName = string.Empty;
            this.ColumnName = string.Empty;
            this.IsMandatory = false;
            this.IsMandatoryByDB = false;
            this.ControlType = 0;
            this.IsMultiline = false;
            this.ValueList = string.Empty;
            this.OrdinalPosition = 0;
            this.IsCustomProperty = false;
            this.IsLink = false;
            this.PriorityDisplayOrder = 0;
            this.ShowField = false;
            this.DefaultValue = string.Empty;
            this.QFExtRef = string.Empty;
            this.QFDescription = String.Empty;
            this.QFName = string.Empty;
            this.EnableInGetInLine = false;
            this.EnableInVirtualCheckIn = false;
            this.IsUsedAsPersonalId = false;
            this.IsUsedAsSecondValidation = false;
        }

        #endregion

        #region Enums

        /// <summary>
        /// The underlying type is short. All has the value 3, which equals GetInLine and
        /// Appointments combined as bits, but the enum has no Flags attribute and the later members
        /// simply count on from 4.
        /// </summary>
        public enum FormTypeFilter : short
        {
            None = 0,
            GetInLine = 1,
            Appointments = 2,
            All = 3,
            // The forms of single pages; sent as their number like the others.
            Default = 4,
            MyProfile_Theme = 5,
            MyProfile = 6,
            Reservation = 7,
            NewETicket = 8,
            Make = 9,
            WebAppt = 10,
            Register = 11,
        }

        #endregion

    }
}
