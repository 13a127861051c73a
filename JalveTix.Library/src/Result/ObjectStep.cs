/*
 * Result wrapper holding a list of Step records and one Step record beside the shared return
 * fields, rebuilt from XML by Deserialization.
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
    public class ObjectStep : ResultObjectBase
    {
        public List<Step> StepList { get; set; }

        /// <summary>
        /// Named after its type, this property maps to a Step element directly under the root,
        /// while list items sit inside the StepList element.
        /// </summary>
        public Step Step { get; set; }

        public static ObjectStep Deserialization( string XMLString )
        {
            ObjectStep ObjectBase = new ObjectStep( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectStep ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectStep ) Serializer.Deserialize( TheReader );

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
