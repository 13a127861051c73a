/*
 * Wraps a list of expected appointment results and reads it from XML with XmlSerializer,
 * rethrowing failures. The list exists only if the XML contains its element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Customer Get Expected Appointments Results
	/// </summary>
	[Serializable()]
	public class ObjectCustomerGetExpectedAppointmentsResults : ResultObjectBase {
		// Class Atributes
		public List<CustomerGetExpectedAppointmentsResults> ListCustomerGetExpectedAppointmentsResults { get; set; }
		
		// Class Methods
		
		public static ObjectCustomerGetExpectedAppointmentsResults Deserialization(string XMLString) {
    		ObjectCustomerGetExpectedAppointmentsResults results = new ObjectCustomerGetExpectedAppointmentsResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomerGetExpectedAppointmentsResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// The returned object comes from the serializer, not from the placeholder above,
				// so nothing set on that placeholder survives.
				results = (ObjectCustomerGetExpectedAppointmentsResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
