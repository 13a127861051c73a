/*
 * Reads the dynamic available sequences result from XML into its single CalendarGetDASR member,
 * filled by XmlSerializer, and rethrows any failure as is.
 */
using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting dynamic available sequences 
	/// </summary>
	public class ObjectCalendarGetDynamicAvailableSequencesResults : ResultObjectBase {
		// Class Atributes
		public CalendarGetDynamicAvailableSequencesResults CalendarGetDASR { get; set; }
		
		// Class Methods
		
		public static ObjectCalendarGetDynamicAvailableSequencesResults Deserialization(string XMLString) {
    		ObjectCalendarGetDynamicAvailableSequencesResults results = new ObjectCalendarGetDynamicAvailableSequencesResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCalendarGetDynamicAvailableSequencesResults));
				// StringReader throws ArgumentNullException when XMLString is null, before any
				// parsing starts.
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// On success the serializer, built for this exact type, returns an instance of it,
				// so the cast matches.
				results = (ObjectCalendarGetDynamicAvailableSequencesResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				// A bare throw keeps the original stack trace.
				throw;
			}
    		return results;
    	}
		
	}
}
