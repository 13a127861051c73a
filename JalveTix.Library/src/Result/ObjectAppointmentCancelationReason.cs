/*
 * Holds one cancelation reason and a list of them, and fills both from XML text through
 * XmlSerializer with DTDs prohibited.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Appointment Cancelation Reason results
	/// </summary>
	[Serializable()]
	public class ObjectAppointmentCancelationReason : ResultObjectBase {
		// Class Atributes
        public AppointmentCancelationReason AppointmentCancelationResonDefiniton { get; set; }
        public List<AppointmentCancelationReason> AppointmentCancelationResonsList { get; set; }

        // Default Class Constructor
        public ObjectAppointmentCancelationReason() : base() {
            // XmlSerializer calls this parameterless constructor when it builds the object, so
            // both members start non-null even if the XML leaves their elements out.
            AppointmentCancelationResonDefiniton = new AppointmentCancelationReason();
            AppointmentCancelationResonsList = new List<AppointmentCancelationReason>();
		}
		
		// Class Methods
		
		public static ObjectAppointmentCancelationReason Deserialization(string XMLString) {
    		// This instance is discarded once Deserialize succeeds. On failure the exception
    		// leaves the method, so it is never returned either.
    		ObjectAppointmentCancelationReason results = new ObjectAppointmentCancelationReason();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectAppointmentCancelationReason));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// Deserialize wraps parse errors in an InvalidOperationException.
				results = (ObjectAppointmentCancelationReason)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
