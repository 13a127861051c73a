using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
    using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Event Log entries
    /// </summary>
    [Serializable()]
	public class ObjectEventLog : ResultObjectBase{
		// Class Attributes
		public EventLogEntry EventLogEntry { get; set; }
		
		// Class Methods
		
		public static ObjectEventLog Deserialization(string XMLString) {
    		// Never returned itself, because Deserialize supplies the result or the method throws.
    		ObjectEventLog results = new ObjectEventLog();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectEventLog));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// A DTD in the text makes the reader throw.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectEventLog)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				// Rethrown unchanged.
				throw;
			}
    		return results;
    	}
		
	}
}
