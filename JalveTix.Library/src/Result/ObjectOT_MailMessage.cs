/*
 * Result wrapper carrying one integer mail response on top of the shared return fields, rebuilt
 * from XML by the static Deserialization method.
 */
using JalveTix.Library.Class;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectOT_MailMessage : ResultObjectBase
    {
        public int MainMessageResponse { get; set; }

        public static ObjectOT_MailMessage Deserialization( string XMLString )
        {
            ObjectOT_MailMessage ObjectBase = new ObjectOT_MailMessage( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectOT_MailMessage ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // A null XMLString throws from StringReader and empty or malformed XML throws from
                // Deserialize; the catch rethrows either unchanged to the caller.
                ObjectBase = ( ObjectOT_MailMessage ) Serializer.Deserialize( TheReader );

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
