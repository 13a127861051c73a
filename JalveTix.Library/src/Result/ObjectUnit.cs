/*
 * Result wrapper for unit data, holding one Unit, a list of units and a list of Service records
 * plus the shared return fields, restored from XML through Deserialization.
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
    public class ObjectUnit : ResultObjectBase
    {
        public Unit Unit { get; set; }

        public List<Unit> UnitList { get; set; }

        public List<Service> Services { get; set; }

        /// <summary>
        /// All three members start non-null, and because XmlSerializer runs this constructor before
        /// reading, elements absent from the XML leave these empty defaults in place.
        /// </summary>
        public ObjectUnit( )
        {
            Unit = new Unit( );
            UnitList = new List<Unit>( );
            Services = new List<Service>( );
        }

        public static ObjectUnit Deserialization( string XMLString )
        {
            ObjectUnit ObjectBase = new ObjectUnit( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectUnit ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectUnit ) Serializer.Deserialize( TheReader );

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
