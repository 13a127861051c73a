/*
 * Holds a list of calendar slots and rebuilds it from XML through XmlSerializer, rethrowing any
 * parse error to the caller.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;
	
	/// <summary>
	/// This is the result (container) class for getting Calendar Slots
	/// </summary>
	public class ObjectCalendarSlots : ResultObjectBase {
		// Class Atributes
		public List<CalendarSlot> ListCalendarSlots { get; set; }
		
		// Default Class Constructor
		public ObjectCalendarSlots() : base() {
			// XmlSerializer creates the object through this constructor, so callers get an empty
			// list rather than null when the XML carries no slots.
			ListCalendarSlots = new List<CalendarSlot>();
		}
		
		// Class Methods
		
		public static ObjectCalendarSlots Deserialization(string XMLString) {
    		// Built only to be overwritten by the deserialized object.
    		ObjectCalendarSlots results = new ObjectCalendarSlots();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCalendarSlots));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCalendarSlots)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
	}
}
