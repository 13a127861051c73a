/*
 * Carries either a list of JalveTixFlow items or a single one, read back from XML by
 * XmlSerializer. Failures propagate to the caller.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting PROCESS FLOW information
    /// </summary>
    [Serializable()]
	public class ObjectFlow : ResultObjectBase {
		// Class Atributes
		public List<JalveTixFlow> FlowList { get; set; }
		/// <summary>
		/// Independent of FlowList; a single flow is not added to the list.
		/// </summary>
		public JalveTixFlow Flow { get; set; }
		
		// Class Methods
		
		public static ObjectFlow Deserialization(string XMLString) {
    		ObjectFlow results = new ObjectFlow();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectFlow));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// The root element must be ObjectFlow for this read to succeed.
				results = (ObjectFlow)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
