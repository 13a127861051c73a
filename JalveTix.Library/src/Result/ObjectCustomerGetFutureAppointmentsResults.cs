/*
 * Holds a list of future appointment results plus a HasAppointments flag, read from XML by
 * XmlSerializer. Its constructor gives the list and the flag starting values that apply when the
 * XML omits them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Customer Get Future Appointments Results
	/// </summary>
	[Serializable()]
	public class ObjectCustomerGetFutureAppointmentsResults : ResultObjectBase {
		// Class Atributes
		public List<CustomerGetFutureAppointmentsResults> ListCustomerGetFutureAppointmentsResults { get; set; }
		/// <summary>
		/// Set independently of the list; nothing here checks that it agrees with the list's count.
		/// </summary>
		public bool HasAppointments { get; set; }
		
		// Default Class Constructor
		public ObjectCustomerGetFutureAppointmentsResults() : base() {
			// XmlSerializer builds the object through this constructor, so a response without list
			// elements still yields an empty list, not null.
			ListCustomerGetFutureAppointmentsResults = new List<CustomerGetFutureAppointmentsResults>();
			HasAppointments = false;
		}
  	
		// Class Methods
		
		public static ObjectCustomerGetFutureAppointmentsResults Deserialization(string XMLString) {
    		ObjectCustomerGetFutureAppointmentsResults results = new ObjectCustomerGetFutureAppointmentsResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomerGetFutureAppointmentsResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCustomerGetFutureAppointmentsResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
