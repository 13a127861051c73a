/*
 * Returns the full set of classifications as a list read from XML by XmlSerializer. The
 * [Serializable] mark serves runtime serialization; XmlSerializer does not need it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting all Classifications
    /// </summary>
    [Serializable()]
	public class ObjectClassifications : ResultObjectBase {
		// Class Atributes
		public List<Classifications> Classifications { get; set; }
        
        // Class Methods
        
        public static ObjectClassifications Deserialization(string XMLString) {
    		ObjectClassifications results = new ObjectClassifications();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectClassifications));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// The list comes back null if its element is absent, and empty if the element is
				// present but holds no items.
				results = (ObjectClassifications)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
