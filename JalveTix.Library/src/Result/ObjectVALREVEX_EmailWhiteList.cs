/*
 * Result wrapper returning an email whitelist record and a validity flag with the shared return
 * fields, using explicit backing fields instead of auto-properties; Deserialization rebuilds it
 * from XML.
 */
using JalveTix.Library.Class;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectVALREVEX_EmailWhiteList : ResultObjectBase
    {
        /// <summary>
        /// XmlSerializer skips private fields and reads and writes these values through the public
        /// EmailWhiteList and IsEmailValid properties.
        /// </summary>
        private VALREVEX_EmailWhiteList _EmailWhiteList;
        private bool _IsEmailValid;

        public VALREVEX_EmailWhiteList EmailWhiteList
        {
            get { return _EmailWhiteList; }
            set { _EmailWhiteList = value; }
        }

        public bool IsEmailValid
        {
            get { return _IsEmailValid; }
            set { _IsEmailValid = value; }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the object;
        /// _EmailWhiteList stays null and _IsEmailValid false until they are set.
        /// </summary>
        public ObjectVALREVEX_EmailWhiteList( )
        {
        }

        public static ObjectVALREVEX_EmailWhiteList Deserialization( string XMLString )
        {
            ObjectVALREVEX_EmailWhiteList ObjectBase = new ObjectVALREVEX_EmailWhiteList( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectVALREVEX_EmailWhiteList ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ObjectVALREVEX_EmailWhiteList ) Serializer.Deserialize( TheReader );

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
