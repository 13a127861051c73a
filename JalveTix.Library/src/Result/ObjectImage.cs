/*
 * Carries one image resource and a list of them, both decoded from XML by XmlSerializer. Members
 * missing from the XML stay null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
	using JalveTix.Library.Class;

    /// <summary>
    /// This is the result (container) class for getting images
    /// </summary>
	public class ObjectImage : ResultObjectBase {
		// Class Atributes
		public OT_ImageResource ImageResult { get; set; }
		/// <summary>
		/// Separate from ImageResult; a single image is not part of this list.
		/// </summary>
		public List<OT_ImageResource> ImagesList { get; set; }
		
		// Class Methods
		
		public static ObjectImage Deserialization(string XMLString) {
    		ObjectImage results = new ObjectImage();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectImage));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// Bad or DTD-bearing input throws, and the catch passes the exception on.
				results = (ObjectImage)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
