using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting AppUser related results
	/// </summary>
	public class ObjectAppUserResults : ResultObjectBase {
		// Class Atributes
		public AppUser UserInformation { get; set; }
		
		// Class Methods
		
		public static ObjectAppUserResults Deserialization(string XMLString) {
    		// Never returned as is, because Deserialize supplies the result or the method throws.
    		ObjectAppUserResults results = new ObjectAppUserResults();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectAppUserResults));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// A DTD in the response makes the reader throw.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectAppUserResults)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				// The bare throw keeps the stack trace; nothing is logged or swallowed here.
				throw;
			}
    		return results;
    	}
	}
}
