/*
 * Client for the OT_WebCurrentInformation endpoints: it sends a currentInfoData string with a
 * token, reads data back by token, and sends a process id with a payment token. Each method adds a
 * trailing slash to the base address, builds a GET query string and sends it with
 * EClassResultBase.WRequest. The reply is deserialized into ObjectOT_WebCurrentInformation. A
 * nonzero ReturnCode is turned into an Exception: the save and update calls use ReturnMessage as
 * its text, and the get and payment calls use ReturnException. No state is kept between calls.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace JalveTix.Library.Interfase
{
    public class EOT_WebCurrentInformation
    {
        public static ObjectOT_WebCurrentInformation SaveCurrentData(string MainURL, string token, string currentInfoData, int startTime, int calendarId, int blockingTime, int serviceId = 0, int slotOrdinal = 0, int appointmentTypeId = 0, string TypeSerializer = "")
        {
            // MainURL must not be null. Without the slash, the endpoint path would be glued onto
            // the last segment of the base address.
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            ObjectOT_WebCurrentInformation _result = new ObjectOT_WebCurrentInformation();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                MyBuffer.Append(MainURL + "OT_WebCurrentInformation/Save?");

                // currentInfoData and token are URL encoded, so a space becomes "+" and an "&" or
                // "=" stays inside one value. Neither may be null, because ToString runs before
                // encoding.
                MyBuffer.Append("currentInfoData=" + System.Web.HttpUtility.UrlEncode(currentInfoData.ToString()));
                MyBuffer.Append("&token=" + System.Web.HttpUtility.UrlEncode(token.ToString()));
                // The scheduling fields are sent in a fixed order that differs from the parameter
                // list. Zero defaults are sent as literal values, so serviceId 0 yields
                // "&serviceId=0" and is not omitted.
                MyBuffer.Append("&serviceId=" + serviceId.ToString());
                MyBuffer.Append("&blockingTime=" + blockingTime.ToString());
                MyBuffer.Append("&slotOrdinal=" + slotOrdinal.ToString());
                MyBuffer.Append("&calendarId=" + calendarId.ToString());
                MyBuffer.Append("&startTime=" + startTime.ToString());
                MyBuffer.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                // TypeSerializer is appended unencoded and must not be null. With the default, the
                // query ends in "TypeSerializer=" with an empty value.
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ObjectOT_WebCurrentInformation.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
                // The message comes from ReturnMessage. The catch below rethrows it, along with
                // any request or deserialization failure, to the caller.
                if (_result.ReturnCode != 0)
                {
                    throw new System.Exception(_result.ReturnMessage);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        public static ObjectOT_WebCurrentInformation UpdateCurrentData(string MainURL, string token, string currentInfoData, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            ObjectOT_WebCurrentInformation _result = new ObjectOT_WebCurrentInformation();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                MyBuffer.Append(MainURL + "OT_WebCurrentInformation/UpdateCurrentData?");

                // Same encoding as the save call, but only the data and the token are sent, with
                // no scheduling fields.
                MyBuffer.Append("currentInfoData=" + System.Web.HttpUtility.UrlEncode(currentInfoData.ToString()));
                MyBuffer.Append("&token=" + System.Web.HttpUtility.UrlEncode(token.ToString()));
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ObjectOT_WebCurrentInformation.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
                if (_result.ReturnCode != 0)
                {
                    throw new System.Exception(_result.ReturnMessage);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        public static ObjectOT_WebCurrentInformation GetCurrentData(string MainURL, string token, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            ObjectOT_WebCurrentInformation _result = new ObjectOT_WebCurrentInformation();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                MyBuffer.Append(MainURL + "OT_WebCurrentInformation/GetByToken?");

                // The token is the only field that picks the record to read. It is encoded so
                // characters such as "+" or "/" are not misread in the query string.
                MyBuffer.Append("token=" + System.Web.HttpUtility.UrlEncode(token.ToString()));
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ObjectOT_WebCurrentInformation.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
                if (_result.ReturnCode != 0)
                {
                    // Here the exception text is ReturnException rather than ReturnMessage as in
                    // the save and update calls. Callers that match on the message get a different
                    // field.
                    throw new System.Exception(_result.ReturnException);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        public static ObjectOT_WebCurrentInformation SetProcessToPaymentToken(string MainURL, int processId, string paymentToken, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            ObjectOT_WebCurrentInformation _result = new ObjectOT_WebCurrentInformation();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                MyBuffer.Append(MainURL + "OT_WebCurrentInformation/SetProcessToPayment?");

                // Encoding the processId digits leaves them unchanged. paymentToken must not be
                // null, because ToString is called on it.
                MyBuffer.Append("processId=" + System.Web.HttpUtility.UrlEncode(processId.ToString()));
                MyBuffer.Append("&paymentToken=" + System.Web.HttpUtility.UrlEncode(paymentToken.ToString()));
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ObjectOT_WebCurrentInformation.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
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

        public static ObjectOT_WebCurrentInformation SaveCurrentData2(string MainURL, string token, string currentInfoData, int startTime, int calendarId, int serviceId = 0, int slotOrdinal = 0, int appointmentTypeId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            ObjectOT_WebCurrentInformation _result = new ObjectOT_WebCurrentInformation();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                // Same as SaveCurrentData but targets Save2 and sends no blockingTime. The other
                // keys keep the same order and the same zero defaults.
                MyBuffer.Append(MainURL + "OT_WebCurrentInformation/Save2?");

                MyBuffer.Append("currentInfoData=" + System.Web.HttpUtility.UrlEncode(currentInfoData.ToString()));
                MyBuffer.Append("&token=" + System.Web.HttpUtility.UrlEncode(token.ToString()));
                MyBuffer.Append("&serviceId=" + serviceId.ToString());
                MyBuffer.Append("&slotOrdinal=" + slotOrdinal.ToString());
                MyBuffer.Append("&calendarId=" + calendarId.ToString());
                MyBuffer.Append("&startTime=" + startTime.ToString());
                MyBuffer.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ObjectOT_WebCurrentInformation.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
                if (_result.ReturnCode != 0)
                {
                    // As in the other save call, the thrown text is ReturnMessage.
                    throw new System.Exception(_result.ReturnMessage);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }
    }
}
