/*
 * Rebuilds the cancel allowance result from XML text. XmlSerializer reads it through an
 * XmlTextReader, and the cast object replaces the empty placeholder made first.
 */
using System;
using System.IO;
using System.Xml;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting cancel allowance related results
	/// </summary>
	public class ObjectAppointmentCanceAllowance : ResultObjectBase {
		// Class Atributes
		public AppointmentCancelAllowance AppointmentCancelAllowance { get; set; }
		
		// Class Methods
		
		public static ObjectAppointmentCanceAllowance Deserialization(string XMLString) {
    		ObjectAppointmentCanceAllowance results = new ObjectAppointmentCanceAllowance();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectAppointmentCanceAllowance));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// With DTD processing prohibited, a document carrying a DTD stops the read with an
				// exception, which the catch below passes on.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectAppointmentCanceAllowance)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
	}
}
