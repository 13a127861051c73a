/*
 * Result wrapper with a list of ServiceType entries over the shared return fields, parsed from XML
 * by the static Deserialization.
 */
using JalveTix.Library.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    [Serializable( )]
    public class ObjectServiceType : ResultObjectBase
    {
        public List<ServiceType> ListServiceType { get; set; }

        public static ObjectServiceType Deserialization( string XMLString )
        {
            ObjectServiceType ObjectBase = new ObjectServiceType( );

            try
            {
                // A new XmlSerializer is made on every call; the constructor taking only a type
                // reuses the framework's cached generated serializer.
                var Serializer = new XmlSerializer( typeof( ObjectServiceType ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectServiceType ) Serializer.Deserialize( TheReader );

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
