/*
 * Operations on mail message notifications, each a GET deserialized into
 * ObjectMailMessageNotification. GetMailsToSent lists pending entries. The two update methods
 * change one entry, identified by its integer id, either with an explicit status or with a success
 * flag. ReCreateMailMessage asks the service to rebuild a message for a process. The first three
 * methods raise Exception with ReturnException on a nonzero ReturnCode; ReCreateMailMessage uses
 * ReturnMessage.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class EMailMessageNotification
    {
        /// <summary>
        /// Takes no filter apart from TypeSerializer. The service decides which entries are
        /// returned.
        /// </summary>
        public static ObjectMailMessageNotification GetMailsToSent(string MainURL, string TypeSerializer = "") {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMailMessageNotification result = new ObjectMailMessageNotification();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MailMessageNotification/GetMailsToSent?");
                parameters.Append("TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMailMessageNotification.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnException);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sets an explicit integer status. The description is URL-encoded so free text with
        /// "&amp;", "=" or spaces keeps the query intact. A null description fails on ToString.
        /// </summary>
        public static ObjectMailMessageNotification UpdateMailMessageNotificationId(string MainURL, int MailMessageNotificationId, int status, string statusdescription = "", string TypeSerializer = "") {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMailMessageNotification result = new ObjectMailMessageNotification();
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MailMessageNotification/UpdateMailMessageNotificationId?");
                parameters.Append("MailMessageNotificationId=" + MailMessageNotificationId.ToString());
                parameters.Append("&status=" + status.ToString());
                parameters.Append("&statusdescription=" + System.Web.HttpUtility.UrlEncode(statusdescription.ToString()));
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMailMessageNotification.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnException);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sends the outcome as SendSucessfully ("True" or "False") instead of a status number. The
        /// description is encoded as in UpdateMailMessageNotificationId.
        /// </summary>
        public static ObjectMailMessageNotification UpdateMailMessageNotificationIdAuto(string MainURL, int aMailMessageNotificationId, string statusdescription = "", bool SendSucessfully = false, string TypeSerializer = "") {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMailMessageNotification result = new ObjectMailMessageNotification();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MailMessageNotification/UpdateMailMessageNotificationIdAuto?");
                parameters.Append("aMailMessageNotificationId=" + aMailMessageNotificationId.ToString());
                parameters.Append("&SendSucessfully=" + SendSucessfully.ToString());
                parameters.Append("&statusdescription=" + System.Web.HttpUtility.UrlEncode(statusdescription.ToString()));
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMailMessageNotification.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnException);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Every parameter is a string appended without encoding. The defaults are ActionType "0",
        /// ForceConfirmation "false" and empty ConfirmationId and AddTemplateResplacementDictionary
        /// values, which are still sent.
        /// </summary>
        public static ObjectMailMessageNotification ReCreateMailMessage(string MainURL, string ProcessId, string ActionType = "0", string ForceConfirmation = "false", string ConfirmationId = "", string AddTemplateResplacementDictionary = "", string TypeSerializer = "") {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectMailMessageNotification result = new ObjectMailMessageNotification();
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "MailMessageNotification/ReCreateMailMessage?");
                parameters.Append("ProcessId=" + ProcessId);
                parameters.Append("&ActionType=" + ActionType);
                parameters.Append("&ForceConfirmation=" + ForceConfirmation);
                parameters.Append("&ConfirmationId=" + ConfirmationId);
                parameters.Append("&AddTemplateResplacementDictionary=" + AddTemplateResplacementDictionary);
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectMailMessageNotification.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                {
                    // Unlike the other three methods, the failure text here comes from
                    // ReturnMessage.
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
