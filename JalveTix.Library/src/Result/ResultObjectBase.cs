/*
 * Base class the Object result wrappers extend: it holds an id, a return code, messages, page and
 * row counts and a slot number, all written by XmlSerializer as elements under the derived type's
 * root. Three constructors set the same defaults and differ only in how ReturnCode and
 * ReturnMessage are supplied.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    [Serializable( )]
    public class ResultObjectBase
    {
        public Int32 Id { get; set; }

        /// <summary>
        /// Return Code of the Query Executed.
        /// 0: Process Properly the Query executed.
        /// -5: Process Session Error for access .
        /// -4: User have no privileges for this action.
        /// -3: The User or the Password are not valid.
        /// -1: System Error
        /// 1 or Positive number: Identity Of the info sent.
        /// </summary>
        public Int32 ReturnCode { get; set; }

        public string ReturnMessage { get; set; }

        public string ReturnException { get; set; }

        /// <summary>
        /// No constructor sets ReturnPages or ReturnRows, so both start at 0.
        /// </summary>
        public Int32 ReturnPages { get; set; }

        public Int32 ReturnRows { get; set; }

        public string ReturnExtraMessage { get; set; }

        /// <summary>
        /// The element name in XML follows this property name exactly, so renaming it breaks
        /// matching with existing XML.
        /// </summary>
        public Int32 fistLockedSlot { get; set; }

        public ResultObjectBase( )
        {
            Id = 0;
            ReturnCode = 0;
            ReturnMessage = string.Empty;
            ReturnException = string.Empty;
            ReturnExtraMessage = string.Empty;
            fistLockedSlot = 0;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor except ReturnCode; for example new
        /// ResultObjectBase(-3) yields a result with an empty ReturnMessage.
        /// </summary>
        public ResultObjectBase( Int32 returnCode )
        {
            Id = 0;
            ReturnCode = returnCode;
            ReturnMessage = string.Empty;
            ReturnException = string.Empty;
            ReturnExtraMessage = string.Empty;
            fistLockedSlot = 0;
        }

        public ResultObjectBase( Int32 returnCode, string returnMessage )
        {
            Id = 0;
            ReturnCode = returnCode;
            ReturnMessage = returnMessage;
            ReturnException = string.Empty;
            ReturnExtraMessage = string.Empty;
            fistLockedSlot = 0;
        }

        /// <summary>
        /// Returns a plain ResultObjectBase; XML rooted at a derived type's name fails here, so
        /// each subclass's own Deserialization must read those.
        /// </summary>
        public static ResultObjectBase Deserialization( string XMLString )
        {
            ResultObjectBase ObjectBase = new ResultObjectBase( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ResultObjectBase ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                ObjectBase = ( ResultObjectBase ) Serializer.Deserialize( TheReader );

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
