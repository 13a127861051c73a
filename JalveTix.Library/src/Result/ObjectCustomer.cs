/*
 * Pairs a Customer with a FlowTrackerProcesses value, both read from XML through XmlSerializer
 * with DTDs refused and errors rethrown.
 */
using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Process information / Customer Information
    /// </summary>
    [Serializable()]
	public class ObjectCustomer : ResultObjectBase {
		// Class Attributes
		public Customer Customer { get; set; }
		/// <summary>
		/// Mapped to an element named after the property, FlowTrackerProcesses, not after its type.
		/// </summary>
		public OT_FlowTrackerCustomerProcesses FlowTrackerProcesses { get; set; }

		// Class Methods
		
		public static ObjectCustomer Deserialization(string XMLString) {
    		ObjectCustomer results = new ObjectCustomer();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomer));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// A parse failure surfaces as an InvalidOperationException wrapping the underlying
				// XML error.
				results = (ObjectCustomer)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
