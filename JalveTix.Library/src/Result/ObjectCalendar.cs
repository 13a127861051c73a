/*
 * Wraps calendar results: one calendar, a filtered list and two integer match values, all read
 * from XML via XmlSerializer with DTDs prohibited.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
    using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Calendar related results
    /// </summary>
	public class ObjectCalendar : ResultObjectBase {
		// Class Atributes
		public Calendar Calendar { get; set; }

        public List<Calendar> CalendarsByFilteringResult { get; set; }
        /// <summary>
        /// Ints stay 0 when their elements are missing, so a 0 here cannot be told apart from an
        /// absent value.
        /// </summary>
        public int BestServiceMatch { get; set; }
        public int BestServiceTypeIdMatch { get; set; }
        
        // Class Methods
        
        public static ObjectCalendar Deserialization(string XMLString) {
    		ObjectCalendar results = new ObjectCalendar();
    		try {
    			// The serializer maps each public read/write property to an element of the same
    			// name, so renaming one changes the XML it accepts.
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCalendar));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCalendar)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
