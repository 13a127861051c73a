/*
 * Carries mail message notifications and the outcome of an update, read from XML by XmlSerializer
 * with DTDs prohibited and errors rethrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Mail Message Notification
    /// </summary>
	public class ObjectMailMessageNotification : ResultObjectBase {
		// Class Attributes
		public List<MailMessageNotification> NotificaitonList { get; set; }
		/// <summary>
		/// Reads false both when the XML says false and when the element is missing, so the two
		/// cannot be told apart.
		/// </summary>
		public bool UpdateMailMessageNotificationResult { get; set; }
		
		// Class Methods
		
		public static ObjectMailMessageNotification Deserialization(string XMLString) {
    		ObjectMailMessageNotification results = new ObjectMailMessageNotification();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectMailMessageNotification));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// Element names must match property names exactly, including NotificaitonList.
				results = (ObjectMailMessageNotification)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
