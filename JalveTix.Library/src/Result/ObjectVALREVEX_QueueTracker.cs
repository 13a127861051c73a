/*
 * Result wrapper holding a list of queue-tracker records with the shared return fields, parsed
 * from XML by the static Deserialization method.
 */
using JalveTix.Library.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectVALREVEX_QueueTracker : ResultObjectBase
    {
        public List<VALREVEX_QueueTracker> ProcessQueueTrackerInfo { get; set; }

        /// <summary>
        /// The list starts empty, so callers can enumerate ProcessQueueTrackerInfo even when the
        /// XML has no such element.
        /// </summary>
        public ObjectVALREVEX_QueueTracker( )
        {
            ProcessQueueTrackerInfo = new List<VALREVEX_QueueTracker>( );
        }

        public static ObjectVALREVEX_QueueTracker Deserialization( string XMLString )
        {
            ObjectVALREVEX_QueueTracker ObjectBase = new ObjectVALREVEX_QueueTracker( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectVALREVEX_QueueTracker ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectVALREVEX_QueueTracker ) Serializer.Deserialize( TheReader );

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
