/*
 * Result wrapper holding one UnitStats record and a list of them with the shared return fields;
 * the static Deserialization parses XML whose root element is ObjectUnitStats.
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
    public class ObjectUnitStats : ResultObjectBase
    {
        public UnitStats UnitStats { get; set; }

        public List<UnitStats> UnitStatsList { get; set; }

        public static ObjectUnitStats Deserialization( string XMLString )
        {
            ObjectUnitStats ObjectBase = new ObjectUnitStats( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectUnitStats ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // Neither stats member is initialised, so either comes back null when its element
                // is missing from the XML.
                ObjectBase = ( ObjectUnitStats ) Serializer.Deserialize( TheReader );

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
