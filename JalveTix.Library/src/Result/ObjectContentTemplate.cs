/*
 * Holds either one content template or a list of them, both decoded from XML by XmlSerializer with
 * DTD processing prohibited. Failures are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Content Templates 
	/// </summary>
	public class ObjectContentTemplate : ResultObjectBase {
		// Class Atributes
		public ContentTemplate ContentTemplate { get; set; }
		/// <summary>
		/// Filled independently of ContentTemplate, so the XML may fill either one, both or
		/// neither, and absent ones stay null.
		/// </summary>
		public List<ContentTemplate> ContentTemplateItems { get; set; }
		
		// Class Methods
		
		public static ObjectContentTemplate Deserialization(string XMLString) {
    		ObjectContentTemplate results = new ObjectContentTemplate();
    		try {
    			// Each call builds its own serializer and reader, so the method keeps no state
    			// between calls.
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectContentTemplate));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectContentTemplate)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
