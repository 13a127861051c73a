/*
 * Result wrapper carrying one ServiceStats record and a list of them next to the shared return
 * fields; Deserialization rebuilds it from XML.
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
    public class ObjectServiceStats : ResultObjectBase
    {
        public ServiceStats ServiceStats { get; set; }

        public List<ServiceStats> ServiceStatsList { get; set; }

        public static ObjectServiceStats Deserialization( string XMLString )
        {
            ObjectServiceStats ObjectBase = new ObjectServiceStats( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectServiceStats ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // The serializer is built for this exact type, so the cast cannot fail; XML whose
                // root element is not ObjectServiceStats throws InvalidOperationException instead.
                ObjectBase = ( ObjectServiceStats ) Serializer.Deserialize( TheReader );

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
