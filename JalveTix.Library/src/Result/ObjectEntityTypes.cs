/*
 * Holds one entity type, a list of entity types and a list of process custom properties, all read
 * from XML through XmlSerializer with DTDs prohibited.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace JalveTix.Library.Result
{
    using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting Entity Types Information
    /// </summary>
    [Serializable()]
	public class ObjectEntityTypes : ResultObjectBase{
		// Class Atributes
		public EntityType EntityTypeInformation { get; set; }
		public List<EntityType> EntityTypesList { get; set; }
		/// <summary>
		/// Despite its name this is a List, so it is serialized as a sequence of elements and gives
		/// no keyed lookup.
		/// </summary>
		public List<ProcessCustomProperty> ProcessCustomPropertiesDictionary { get; set; }
		
		// Class Methods
		
		public static ObjectEntityTypes Deserialization(string XMLString) {
    		ObjectEntityTypes results = new ObjectEntityTypes();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectEntityTypes));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// Any of the three members may be null after this call.
				results = (ObjectEntityTypes)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
