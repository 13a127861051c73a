/*
 * Holds a list of MailTemporalAttachment items, filled from an XML string by XmlSerializer. The
 * list stays null when the XML lacks it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting MailTemporalAttachment
	/// </summary>
	public class ObjectMailTemporalAttachment : ResultObjectBase {
		// Class Attributes
		
		public List<MailTemporalAttachment> TemporalAttachmentsList { get; set; }
		
		// Class Methods
		
		public static ObjectMailTemporalAttachment Deserialization(string XMLString) {
    		ObjectMailTemporalAttachment results = new ObjectMailTemporalAttachment();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectMailTemporalAttachment));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// The serializer is built for each call and dropped afterwards. Only the resulting
				// object leaves the method, and any exception is passed on unchanged.
				results = (ObjectMailTemporalAttachment)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
