using System;
using System.IO;
using System.Xml;

namespace JalveTix.Library.Result
{ 
	using JalveTix.Library.Class;

	/// <summary>
	/// This is the result (container) class for getting ACF Scripting related results
	/// </summary>
	[Serializable()]
	public class ObjectACFScripting : ResultObjectBase {
		// Class Atributes
		public DefaultHelper DefaultHelperInfo { get; set; }
		
		// Default Class Constructor
		public ObjectACFScripting() : base() { }
		
		// Class Methods
		
		public static ObjectACFScripting Deserialization(string XMLString) {
    		// Never returned as is: a successful parse replaces it, and any failure is rethrown
    		// instead of returning.
    		ObjectACFScripting results = new ObjectACFScripting();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectACFScripting));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// A document that carries a DTD makes the reader throw an XmlException rather than
				// expand its entities.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectACFScripting)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				// Rethrowing with a bare throw keeps the original stack trace for the caller.
				throw;
			}
    		return results;
    	}
		
	}
}
