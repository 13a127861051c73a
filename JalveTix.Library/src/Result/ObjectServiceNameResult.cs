/*
 * Result wrapper holding a list of ServiceNameResult entries with the shared return fields, parsed
 * from XML by the static Deserialization.
 */
using JalveTix.Library.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectServiceNameResult : ResultObjectBase
    {
        /// <summary>
        /// The property shares its item type's name, so by default the XML nests ServiceNameResult
        /// item elements inside a ServiceNameResult list element.
        /// </summary>
        public List<ServiceNameResult> ServiceNameResult { get; set; }

        public static ObjectServiceNameResult Deserialization( string XMLString )
        {
            ObjectServiceNameResult ObjectBase = new ObjectServiceNameResult( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectServiceNameResult ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectServiceNameResult ) Serializer.Deserialize( TheReader );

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
