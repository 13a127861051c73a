/*
 * Holds one CSS property as a name/value pair, with both parts starting as empty strings rather
 * than null.
 */
using System;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class JalveTixCss 
    {

        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        
        public JalveTixCss()
        {
            PropertyName = string.Empty;
            PropertyValue = string.Empty;
        }

    }
}
