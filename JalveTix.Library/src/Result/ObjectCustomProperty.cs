/*
 * Carries a single custom property and a list of them, filled from XML text by XmlSerializer. Both
 * are null when their elements are missing, because no constructor sets them.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace JalveTix.Library.Result
{
    using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for custom properties
    /// </summary>
    [Serializable()]
	public class ObjectCustomProperty : ResultObjectBase {
		// Class Attributes
		public CustomProperty CustomProperty { get; set; }
		public List<CustomProperty> ListCustomProperty { get; set; }

        // Class Methods

        public static ObjectCustomProperty Deserialization(string XMLString) {
    		ObjectCustomProperty results = new ObjectCustomProperty();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomProperty));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// XmlSerializer skips elements the type does not know, rather than raising an
				// error.
				results = (ObjectCustomProperty)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
