/*
 * Deserializes the dynamic suggested slots result from an XML string into its single
 * CalendarGetDSSR member. It uses XmlSerializer over an XmlTextReader that refuses DTDs.
 */
using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Calendar Get Dynamic Suggested Slots Results
	/// </summary>
	public class ObjectCalendarGetDynamicSuggestedSlotsResults : ResultObjectBase {
		// Class Atributes
		public CalendarGetDynamicSuggestedSlotsResults CalendarGetDSSR { get; set; }
		
		// Class Methods
		
		public static ObjectCalendarGetDynamicSuggestedSlotsResults Deserialization(string XMLString) {
    		// Placeholder that the deserialized object overwrites.
    		ObjectCalendarGetDynamicSuggestedSlotsResults results = new ObjectCalendarGetDynamicSuggestedSlotsResults();
    		try {
    			// The serializer is built for this type, so the XML root element must be named
    			// ObjectCalendarGetDynamicSuggestedSlotsResults or Deserialize throws.
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCalendarGetDynamicSuggestedSlotsResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCalendarGetDynamicSuggestedSlotsResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
