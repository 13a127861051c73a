/*
 * Result wrapper bundling service data in several shapes, namely a flat service list, calendars,
 * services grouped by ServiceGroup and one extended info record, on top of the shared return
 * fields, restored from XML by Deserialization.
 */
using JalveTix.Library.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    /// <summary>
    /// The Serializable attribute only affects runtime serialization; XmlSerializer ignores it and
    /// works from the public properties.
    /// </summary>
    [Serializable( )]
    public class ObjectService : ResultObjectBase
    {
        public List<Service> ServiceList { get; set; }

        public List<Calendar> Calendars { get; set; }

        public List<ServiceGroup> ServicesListByGroup { get; set; }

        public ServiceInfoExtended ServiceInfoExtended { get; set; }

        public static ObjectService Deserialization( string XMLString )
        {
            ObjectService ObjectBase = new ObjectService( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectService ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // None of the lists is initialised, so any list absent from the XML comes back
                // null.
                ObjectBase = ( ObjectService ) Serializer.Deserialize( TheReader );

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
