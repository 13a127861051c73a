/*
 * Looks up MIME type data for a file extension via MimeTypes/Get and deserializes it into
 * ObjectMimeTypes. A nonzero ReturnCode becomes a plain Exception with ReturnMessage.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class EMimeTypes
    {
        /// <summary>
        /// The extension defaults to empty and is sent as given, without encoding. A null extension
        /// fails on ToString before the request.
        /// </summary>
        public static ObjectMimeTypes Get(string MainURL
                                                                        , string aFileExtension = ""
                                                                        , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMimeTypes result = new ObjectMimeTypes();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MimeTypes/Get?");
                parameters.Append("aFileExtension=" + aFileExtension.ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMimeTypes.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
