/*
 * Turns an XML string into an appointment types result holding a list of AppointmentsTypes, their
 * groups and one flag. XmlSerializer reads the text through an XmlTextReader with DTDs prohibited,
 * and any failure is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{ 
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Appoiment Types results
	/// </summary>
	[Serializable()]
	public class ObjectAppoimentsTypes : ResultObjectBase {
		// Class Atributes
		public List<AppointmentsTypes> AppoimentsTypes { get; set; }
		public List<AppointmentTypeGroup> AppointmentsTypesGroup { get; set; }
		/// <summary>
		/// Stays false when the XML has no element of this name, because XmlSerializer leaves
		/// unmatched properties at their default.
		/// </summary>
		public bool AllApptTypeSameServiceTypeExtref { get; set; }
		
		// Default Class Constructor
		public ObjectAppoimentsTypes() : base() { }
		
		// Class Methods
		
		public static ObjectAppoimentsTypes Deserialization(string XMLString) {
    		ObjectAppoimentsTypes results = new ObjectAppoimentsTypes();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectAppoimentsTypes));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				// Input that declares a DTD makes the reader throw an XmlException instead of
				// processing it.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectAppoimentsTypes)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
