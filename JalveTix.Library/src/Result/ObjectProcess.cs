/*
 * Result wrapper around one Process record plus the shared return fields, with a static
 * Deserialization that rebuilds it from XML.
 */
using JalveTix.Library.Class;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectProcess : ResultObjectBase
    {
        public Process ProcessInfo { get; set; }

        /// <summary>
        /// Starts ProcessInfo as an empty Process; XmlSerializer also runs this constructor, so XML
        /// without a ProcessInfo element still yields a non-null ProcessInfo.
        /// </summary>
        public ObjectProcess( )
        {
            ProcessInfo = new Process( );
        }

        public static ObjectProcess Deserialization( string XMLString )
        {
            ObjectProcess ObjectBase = new ObjectProcess( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectProcess ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectProcess ) Serializer.Deserialize( TheReader );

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
