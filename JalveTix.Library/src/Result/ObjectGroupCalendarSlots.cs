/*
 * Holds group calendar slots in a list and fills it from XML text via XmlSerializer, with DTDs
 * refused and errors rethrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
    using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Group Calendar Slots results
    /// </summary>
	public class ObjectGroupCalendarSlots : ResultObjectBase {
		// Class Atributes
		public List<GroupCalendarSlot> GroupCalendarSlots { get; set; }

		// Default Class Constructor
		public ObjectGroupCalendarSlots() : base() { 
			// Set here so that an instance built by the serializer or by hand always has a list to
			// read or append to, even when no slots arrive.
			GroupCalendarSlots = new List<GroupCalendarSlot>(); 
		}

        // Class Methods

        public static ObjectGroupCalendarSlots Deserialization(string XMLString) {
    		// Discarded after a successful read.
    		ObjectGroupCalendarSlots results = new ObjectGroupCalendarSlots();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectGroupCalendarSlots));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectGroupCalendarSlots)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
