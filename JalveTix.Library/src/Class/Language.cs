using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Object that represents the languages available on the system
    /// </summary>
    public class Language
    {
        public string LanguageCode { get; set; }

        public string EnglishName { get; set; }

        public string LocalName { get; set; }

        public string ImageFile { get; set; }

        /// <summary>
        /// defines whether or not the parameter is a default value
        /// </summary>
        public bool Default { get; set; }

        /// <summary>
        /// The parameterless constructor, used by XmlSerializer, sets every string to "".
        /// </summary>
        public Language()
        {
            LanguageCode = string.Empty;
            EnglishName = string.Empty;
            LocalName = string.Empty;
            ImageFile = string.Empty;
            Default = false;
        }

        /// <summary>
        /// This constructor leaves LocalName and ImageFile null and Default false.
        /// </summary>
        public Language(string name, string code)
        {
            LanguageCode = code;
            EnglishName = name;
        }
    }
}
