/*
 * Carries a list of calendar slot results and fills it from XML by XmlSerializer. No constructor
 * initializes the list, so it is null when the XML has no matching element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Calendar Get Slots Results
    /// </summary>
	public class ObjectCalendarGetSlotsResults : ResultObjectBase {
		// Class Atributes
		public List<CalendarGetSlotsResults> ListCalendarSlotsResults { get; set; }
		
		// Class Methods
		
		public static ObjectCalendarGetSlotsResults Deserialization(string XMLString) {
    		ObjectCalendarGetSlotsResults results = new ObjectCalendarGetSlotsResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCalendarGetSlotsResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// An empty or whitespace string has no root element, so Deserialize throws
				// InvalidOperationException rather than returning an empty result.
				results = (ObjectCalendarGetSlotsResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
