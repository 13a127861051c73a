/*
 * Result wrapper carrying one SystemParameter record and a configuration payload held as a JSON
 * string, on top of the shared return fields; Deserialization reads it from XML.
 */
using JalveTix.Library.Class;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectSystemParameter : ResultObjectBase
    {
        public SystemParameter SystemParameter { get; set; }
        /// <summary>
        /// Stored as raw text: XmlSerializer escapes and unescapes it as element content and never
        /// parses the JSON.
        /// </summary>
        public string VALREVEXConfigurationsJson { get; set; }

        public static ObjectSystemParameter Deserialization( string XMLString )
        {
            ObjectSystemParameter ObjectBase = new ObjectSystemParameter( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectSystemParameter ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectSystemParameter ) Serializer.Deserialize( TheReader );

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
