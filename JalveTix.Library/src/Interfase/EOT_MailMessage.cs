/*
 * Wraps two mail-message endpoints of a remote service as static calls. Each call adds a trailing
 * slash to the base address, builds a GET query string and sends it through
 * EClassResultBase.WRequest. The reply is turned into a Result.ObjectOT_MailMessage, and a nonzero
 * ReturnCode is raised as an Exception whose text is ReturnException. The two methods share no
 * state.
 */
using JalveTix.Library.Class;
using System.Text;


namespace JalveTix.Library.Interfase
{
    public class EOT_MailMessage
    {
        public static Result.ObjectOT_MailMessage MailMessageGetByNotificationMessageId(string MainURL, int NotificationMessageId, string TypeSerializer = "")
        {
            // MainURL must not be null, because EndsWith would throw. Adding the slash lets the
            // endpoint path be concatenated directly, so a base ending in "api" becomes
            // "api/OT_MailMessage/...".
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            Result.ObjectOT_MailMessage _result = new Result.ObjectOT_MailMessage();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                MyBuffer.Append(MainURL + "OT_MailMessage/MailMessageGetByNotificationMessageId?");

                MyBuffer.Append("NotificationMessageId=" + NotificationMessageId.ToString());
                // TypeSerializer is appended without URL encoding and must not be null, since
                // ToString is called on it. With the default, the query ends in an empty
                // TypeSerializer= value.
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = Result.ObjectOT_MailMessage.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
                if (_result.ReturnCode != 0)
                {
                    throw new System.Exception(_result.ReturnException);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        public static void ActivateNotifications(string mainURL, int customerId, string typeSerializer = "")
        {
            if (!mainURL.EndsWith("/"))
            {
                mainURL += "/";
            }

            Result.ObjectOT_MailMessage _result = new Result.ObjectOT_MailMessage();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                MyBuffer.Append(mainURL + "OT_MailMessage/MailMessageActivateNotifications?");

                // These keys are camel-cased and the "&" is written after customerId, unlike in
                // the method above. The query still comes out as
                // customerId=N&typeSerializer=value.
                MyBuffer.Append("customerId=" + customerId.ToString()+"&");
                MyBuffer.Append("typeSerializer=" + typeSerializer.ToString());
                _result = Result.ObjectOT_MailMessage.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
                if (_result.ReturnCode != 0)
                {
                    throw new System.Exception(_result.ReturnException);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
        }

    }
}
