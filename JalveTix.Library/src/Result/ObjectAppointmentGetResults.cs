/*
 * Carries a single appointment, its appointment type and a list of search hits, read back from XML
 * by XmlSerializer. A property whose element is absent stays null, because no constructor sets it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Appointment information and search results
	/// </summary>
	public class ObjectAppointmentGetResults : ResultObjectBase {
		// Class Atributes
		public AppointmentGetResults AppointmentInformation { get; set; }
		public AppointmentsTypes AppointmentAppTypeInformation { get; set; }
		public List<AppointmentGetResults> AppointmentSearchResults { get; set; }
		
		// Class Methods
		
		public static ObjectAppointmentGetResults Deserialization(string XMLString) {
    		ObjectAppointmentGetResults results = new ObjectAppointmentGetResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectAppointmentGetResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// Deserialize reports bad or empty input by throwing InvalidOperationException,
				// which the catch below passes on unchanged.
				results = (ObjectAppointmentGetResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
