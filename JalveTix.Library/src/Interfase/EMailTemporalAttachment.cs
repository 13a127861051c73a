/*
 * Fetches the temporal attachments of one message from
 * MailTemporalAttachment/GetMailTemporalAttachment into ObjectMailTemporalAttachment. A nonzero
 * ReturnCode becomes a plain Exception with ReturnMessage.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class EMailTemporalAttachment
    {
        /// <summary>
        /// aMessageId defaults to 0, which is sent as "0". A null TypeSerializer fails on ToString
        /// before any request.
        /// </summary>
        public static ObjectMailTemporalAttachment GetMailTemporalAttachment(string MainURL
                                                                        , int aMessageId = 0
                                                                        , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMailTemporalAttachment result = new ObjectMailTemporalAttachment();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MailTemporalAttachment/GetMailTemporalAttachment?");
                parameters.Append("aMessageId=" + aMessageId.ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMailTemporalAttachment.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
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
