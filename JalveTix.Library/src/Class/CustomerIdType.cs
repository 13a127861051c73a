using JalveTix.Library.Class.EntityProperties;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// ValidationExpression is kept as text, and nothing in this class checks or compiles it.
    /// </summary>
    public class CustomerIdType : ObjectBase
    {
        #region Properties

        /// <summary>
        /// The images source to represent the type of customer identification
        /// </summary>
        public string ImageSource { get; set; }

        /// <summary>
        /// A flag used to represent whether this type is the default type for the account
        /// </summary>
        public bool Default { get; set; }

        /// <summary>
        /// The validation description
        /// </summary>
        public string validationDescription { get; set; }

        /// <summary>
        /// The validation expression
        /// </summary>
        public string validationExpression { get; set; }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Every string starts as "" and Default starts false.
        /// </summary>
        public CustomerIdType()
        {
            this.ImageSource = string.Empty;
            this.Default = false;
            this.validationDescription = string.Empty;
            this.validationExpression = string.Empty;
        }

        #endregion Constructor
    }
}
