/*
 * Result wrapper holding one OT_WebCurrentInformation payload and a GUID string alongside the
 * shared return fields; Deserialization reads it back from XML whose root element is
 * ObjectOT_WebCurrentInformation.
 */
using JalveTix.Library.Class;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectOT_WebCurrentInformation : ResultObjectBase
    {
        public OT_WebCurrentInformation CurrentInforationData { get; set; }
        /// <summary>
        /// Kept as a plain string, so XmlSerializer applies no format check to it.
        /// </summary>
        public String GUID { get; set; }
        public static ObjectOT_WebCurrentInformation Deserialization( string XMLString )
        {
            ObjectOT_WebCurrentInformation ObjectBase = new ObjectOT_WebCurrentInformation( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectOT_WebCurrentInformation ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // Elements missing from the XML leave the matching property null.
                ObjectBase = ( ObjectOT_WebCurrentInformation ) Serializer.Deserialize( TheReader );

                TheReader.Close();
            }
            catch ( Exception )
            {
                throw;
            }

            return ObjectBase;
        }
    }
}
