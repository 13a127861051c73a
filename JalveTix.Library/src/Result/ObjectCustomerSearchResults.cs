/*
 * Carries customer search hits as a list deserialized from XML by XmlSerializer. With no
 * constructor setting it, the list is null unless the XML contains it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Customer Search Results
	/// </summary>
	[Serializable()]
	public class ObjectCustomerSearchResults : ResultObjectBase {
		// Class Atributes
		public List<CustomerSearchResults> ListCustomerSearchResults { get; set; }
		
		// Class Methods
		
		public static ObjectCustomerSearchResults Deserialization(string XMLString) {
    		ObjectCustomerSearchResults results = new ObjectCustomerSearchResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomerSearchResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// Unknown elements are ignored, but malformed XML or a DTD causes an exception
				// that the catch rethrows with its stack trace intact.
				results = (ObjectCustomerSearchResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
