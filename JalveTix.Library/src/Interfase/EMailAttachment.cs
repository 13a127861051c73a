/*
 * Fetches the attachments of one mail message notification from
 * MailAttachment/GetMailMessageNotificationIdAttachemnts. A nonzero ReturnCode becomes a plain
 * Exception with ReturnMessage.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class EMailAttachment
    {
        /// <summary>
        /// The id defaults to 0, which is sent as "0". A null TypeSerializer fails on ToString
        /// before the request.
        /// </summary>
        public static ObjectMailAttachment GetMailMessageNotificationIdAttachemnts(string MainURL
                                                                        , int aMailMessageNotificationId = 0
                                                                        , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMailAttachment result = new ObjectMailAttachment();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MailAttachment/GetMailMessageNotificationIdAttachemnts?");
                parameters.Append("aMailMessageNotificationId=" + aMailMessageNotificationId.ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMailAttachment.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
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
