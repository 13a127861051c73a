/*
 * Returns one language or a list of languages, deserialized from an XML string with XmlSerializer
 * over a reader that prohibits DTDs. Exceptions are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Language information
    /// </summary>
    [Serializable()]
	public class ObjectLanguage : ResultObjectBase {
		// Class Atributes
		public Language Language { get; set; }
		/// <summary>
		/// Mapped by property name, so the XML must use a ListLanguages element for this list to be
		/// filled.
		/// </summary>
		public List<Language> ListLanguages { get; set; }
		
		// Class Methods
		
		public static ObjectLanguage Deserialization(string XMLString) {
    		ObjectLanguage results = new ObjectLanguage();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectLanguage));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectLanguage)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
