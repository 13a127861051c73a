/*
 * Fetches image resources from OT_ImageResource/GetImages into ObjectImage. A nonzero ReturnCode
 * becomes a plain Exception with ReturnMessage.
 */
using System;
using System.Linq;
using System.Text;
using JalveTix.Library.Class;
using JalveTix.Library.Result;

namespace JalveTix.Library.Interfase
{
    public class EOT_ImageResource
    {
        /// <summary>
        /// ImageId defaults to 0 and is sent as "0". TypeSerializer is appended as given.
        /// </summary>
        public static ObjectImage GetImages(string MainURL, int ImageId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectImage result = new ObjectImage();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "OT_ImageResource/GetImages?");
                parameters.Append("ImageId=" + ImageId.ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer);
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
