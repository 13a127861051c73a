/*
 * Holds one customer form and a list of forms, both populated from XML by XmlSerializer. A DTD in
 * the input makes the reader throw.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Customer Form Information
    /// </summary>
    [Serializable()]
	public class ObjectCustomerForm : ResultObjectBase {
		// Class Atributes
		public CustomerForm CustomerForm { get; set; }
		/// <summary>
		/// No constructor creates this list, so code reading it must expect null when the XML has
		/// no CustomerForms element.
		/// </summary>
		public List<CustomerForm> CustomerForms { get; set; }
		
		// Class Methods
		
		public static ObjectCustomerForm Deserialization(string XMLString) {
    		ObjectCustomerForm results = new ObjectCustomerForm();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomerForm));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCustomerForm)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
