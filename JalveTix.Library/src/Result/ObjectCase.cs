using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Case information
	/// </summary>
	public class ObjectCase : ResultObjectBase {
		// Class Atributes
		public List<Case> CaseList { get; set; }
	
		// Default Class Constructor
		public ObjectCase() : base() { 
			// When the XML carries no case list, callers get an empty list instead of null.
			CaseList = new List<Case>(); 
		}
		
		// Class Methods
		
		public static ObjectCase Deserialization(string XMLString) {
    		// Replaced on success; the method throws on any failure.
    		ObjectCase results = new ObjectCase();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCase));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// A DTD in the text makes reading fail.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCase)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				// Rethrown with the stack trace kept.
				throw;
			}
    		return results;
    	}
		
	}
}
