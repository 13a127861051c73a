using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Two Mail service queries. GetBody fetches a message body for a process, action and language
    /// as a bare ResultObjectBase. GetImage fetches one image by id into ObjectImage. Both raise a
    /// plain Exception with ReturnMessage when ReturnCode is nonzero.
    /// </summary>
    public class EMail
    {
        /// <summary>
        /// ProcessId is a string, and a null value fails on ToString before the request. ActionType
        /// and LanguageCode are appended unencoded, and there is no language fallback.
        /// </summary>
        public static ResultObjectBase GetBody(string MainURL, string ProcessId, string ActionType, string LanguageCode, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ResultObjectBase result = new ResultObjectBase();
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "Mail/GetBody?");
                parameters.Append("ProcessId=" + ProcessId.ToString());
                parameters.Append("&ActionType=" + ActionType);
                parameters.Append("&LanguageCode=" + LanguageCode);
                parameters.Append("&TypeSerializer=" + TypeSerializer);
                result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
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

        /// <summary>
        /// The id is sent as its decimal text. A failed lookup surfaces as an exception rather than
        /// as an empty ObjectImage.
        /// </summary>
        public static ObjectImage GetImage(string MainURL, int ImageId, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectImage result = new ObjectImage();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "Mail/GetImage?");
                parameters.Append("ImageId=" + ImageId.ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectImage.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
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
