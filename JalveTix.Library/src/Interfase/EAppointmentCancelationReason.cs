using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Manage cancelation reason data such cancel reason GetAll, GeByIdt and GeByName.
    /// </summary>
    public class EAppointmentCancelationReason
    {
        /// <summary>
        /// Get All Cancel Reasons: This endpoints returns the cancelation reasons filtered by status, cancelation type and user.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="activeOnly">Optional parameter, true: returns only active cancelation reasons.</param>
        /// <param name="cancelationType">Optional parameter, the type of cancelation reasons to return.</param>
        /// <param name="UserId">Optional parameter, ID of a specific agent.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentCancelationReason</returns>
        public static JalveTix.Library.Result.ObjectAppointmentCancelationReason GetAll(string MainURL, bool activeOnly = false, AppointmentCancelationReason.CancelationReasonType cancelationType = AppointmentCancelationReason.CancelationReasonType.Any, int UserId = 0, string TypeSerializer = "")
        {
            // A null MainURL throws here, before the request is built.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentCancelationReason result = new ObjectAppointmentCancelationReason();
            try
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "AppointmentCancelationReason/GetAll?");
                // bool.ToString sends "True" or "False".
                SB.Append("activeOnly=" + activeOnly.ToString());
                // The enum is sent by member name, not by number; for example, the default is sent
                // as "Any". Renaming an enum member therefore changes what the server receives.
                SB.Append("&cancelationType=" + cancelationType.ToString());
                // UserId 0 is the default and is sent as "0".
                SB.Append("&UserId=" + UserId.ToString());
                SB.Append("&TypeSerializer=" + TypeSerializer);
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentCancelationReason.Deserialization(response);

                if (result.ReturnCode != 0)
                {
                    // Any nonzero ReturnCode throws with the server's ReturnMessage.
                    throw new Exception(result.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line.
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Get Cancel Reason by Id: This endpoints returns a specific cancelation reason filter by id.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="cancelationReasonId">ID of a specific Cancelation Reason.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentCancelationReason</returns>
        public static JalveTix.Library.Result.ObjectAppointmentCancelationReason GeByIdt(string MainURL, int cancelationReasonId = 0, string TypeSerializer = "")
        {
            // A null MainURL throws here, before the request is built.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentCancelationReason result = new ObjectAppointmentCancelationReason();
            try
            {
                StringBuilder SB = new StringBuilder();
                // The server route is "Get", although the method is named GeByIdt.
                SB.Append(MainURL + "AppointmentCancelationReason/Get?");
                // The default id of 0 is sent as "cancelationReasonId=0".
                SB.Append("cancelationReasonId=" + cancelationReasonId.ToString());
                // A null TypeSerializer throws NullReferenceException from ToString; the
                // empty-string default does not.
                SB.Append("&TypeSerializer=" + TypeSerializer.ToString());
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentCancelationReason.Deserialization(response);

                if (result.ReturnCode != 0)
                {
                    // A nonzero ReturnCode throws with the server's ReturnMessage.
                    throw new Exception(result.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line.
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Get Cancel Reason by Name: This endpoints returns a specific cancelation reason filter by name.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="cancelationReasonName">Name of a specific Cancelation Reason.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentCancelationReason</returns>
        public static JalveTix.Library.Result.ObjectAppointmentCancelationReason GeByName(string MainURL, string cancelationReasonName, string TypeSerializer = "")
        {
            // A null MainURL throws here, before the request is built.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentCancelationReason result = new ObjectAppointmentCancelationReason();
            try
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "AppointmentCancelationReason/GetByName?");
                SB.Append("CancelationReasonName=" + Uri.EscapeDataString(cancelationReasonName));
                // A null TypeSerializer throws NullReferenceException from ToString.
                SB.Append("&TypeSerializer=" + TypeSerializer.ToString());
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentCancelationReason.Deserialization(response);

                if (result.ReturnCode != 0)
                {
                    // A nonzero ReturnCode throws with the server's ReturnMessage.
                    throw new Exception(result.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line.
                throw ex;
            }
            return result;
        }
    }
}
