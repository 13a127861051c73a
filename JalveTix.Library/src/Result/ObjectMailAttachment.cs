/*
 * Holds a list of mail attachments read from XML by XmlSerializer. No constructor sets it, so the
 * list is null unless the XML carries it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Mail Attachments
    /// </summary>
	public class ObjectMailAttachment : ResultObjectBase {
		// Class Attributes

		public List<MailAttachment> AttachmentsList { get; set; }

        // Class Methods
        
        public static ObjectMailAttachment Deserialization(string XMLString) {
    		ObjectMailAttachment results = new ObjectMailAttachment();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectMailAttachment));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// A null XMLString fails earlier, in the StringReader constructor, with
				// ArgumentNullException; empty text fails here.
				results = (ObjectMailAttachment)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
