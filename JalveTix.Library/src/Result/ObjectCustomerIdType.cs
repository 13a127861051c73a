/*
 * Returns the list of customer id types, decoded from an XML string by XmlSerializer through a
 * reader with DTD processing prohibited. Errors reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting CustomerIdTypes
	/// </summary>
	public class ObjectCustomerIdType : ResultObjectBase {
		// Class Attributes
		public List<CustomerIdType> CustomerIdTypesList { get; set; }
		
		// Class Methods
		
		public static ObjectCustomerIdType Deserialization(string XMLString) {
    		// Overwritten below; an object is returned only after a successful read.
    		ObjectCustomerIdType results = new ObjectCustomerIdType();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomerIdType));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// If the root element name differs from ObjectCustomerIdType, Deserialize throws
				// InvalidOperationException.
				results = (ObjectCustomerIdType)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
