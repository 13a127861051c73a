using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
    /// <summary>
    /// This is the result (container) class for getting the Get In Line Optimiser service results 
    /// </summary>
	public class ObjectGILOResponse : ResultObjectBase {

		// Class Attributes
		public JalveTix.Library.Class.GILOResponse GiloResponse { get; set; }
		
		// Class Methods
		
		public static ObjectGILOResponse Deserialization(string XMLString) {
    		// Never returned itself: parsing replaces it, or the method throws.
    		ObjectGILOResponse results = new ObjectGILOResponse();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectGILOResponse));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// A DTD in the response makes the reader throw.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectGILOResponse)sx.Deserialize(reader);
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
