/*
 * Result wrapper pairing one extension string with a list of MIME type entries, on top of the
 * shared return fields; its static Deserialization turns XML whose root element is ObjectMimeTypes
 * back into an instance.
 */
using JalveTix.Library.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectMimeTypes : ResultObjectBase
    {
        public string MimeTypeExtension { get; set; }

        public List<MimeType> MimeTypesList { get; set; }

        public static ObjectMimeTypes Deserialization( string XMLString )
        {
            ObjectMimeTypes ObjectBase = new ObjectMimeTypes( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectMimeTypes ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // Nothing initialises MimeTypesList, so XML without that element leaves it null.
                ObjectBase = ( ObjectMimeTypes ) Serializer.Deserialize( TheReader );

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
