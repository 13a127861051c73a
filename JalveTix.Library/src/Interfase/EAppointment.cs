using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Appointment — Manages appointments related methods.
    /// </summary>
    public class EAppointment
    {
        /// <summary>
        /// Get: This endpoint gets information about an appointment.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="AppointmentId">This parameter is mandatory, this is an ID for a specific Appoinment Types where the AppointmentTypeId equals the appoiment id</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentResults</returns>
        public static JalveTix.Library.Result.ObjectAppointmentGetResults Get(string MainURL, string AppointmentId, string TypeSerializer = "")
        {
            // Adds a trailing slash if missing. A null MainURL throws here, outside the try block.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentGetResults result = new ObjectAppointmentGetResults();
            try
            {
                StringBuilder SB = new StringBuilder();
                // TypeSerializer is accepted by this method but not added to the query, so the
                // server uses its own default format.
                SB.Append(MainURL + "Appointment/Get?");
                // AppointmentId is not URL-encoded, so reserved characters in it change the query.
                // A null value throws NullReferenceException from ToString.
                SB.Append("AppointmentId=" + AppointmentId.ToString());
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentGetResults.Deserialization(response);

                // Unlike the scripting calls, this method throws with the server's ReturnMessage
                // rather than the numeric code.
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line. The exception type is kept: a
                // plain Exception for server errors, or whatever WRequest or Deserialization
                // raised.
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// GetByProcessId: This endpoint gets information about an appointment using the ProcesId.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="ProcessId">This parameter is mandatory, this is the process ID for a specific customer journey</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentResults</returns>
        public static JalveTix.Library.Result.ObjectAppointmentGetResults GetByProcessId(string MainURL, string ProcessId, string TypeSerializer = "")
        {
            // A null MainURL throws here, before the request is built.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentGetResults result = new ObjectAppointmentGetResults();
            try
            {
                StringBuilder SB = new StringBuilder();
                // TypeSerializer is not sent, so the reply format is the server default.
                SB.Append(MainURL + "Appointment/GetByProcessId?");
                // ProcessId is not URL-encoded, and a null value throws NullReferenceException
                // from ToString.
                SB.Append("ProcessId=" + ProcessId.ToString());
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentGetResults.Deserialization(response);

                if (result.ReturnCode != 0)
                {
                    // The server's ReturnMessage becomes the exception text.
                    throw new Exception(result.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" replaces the original stack trace with this location.
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// GetByCaseId: This endpoint gets information about an appointment by using a reference given by another system.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="CaseId">This parameter is mandatory, this is the case ID for a specific customer journey</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentResults</returns>
        public static JalveTix.Library.Result.ObjectAppointmentGetResults GetByCaseId(string MainURL, string CaseId, string TypeSerializer = "")
        {
            // A null MainURL throws here, before the request is built.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentGetResults result = new ObjectAppointmentGetResults();
            try
            {
                StringBuilder SB = new StringBuilder();
                // TypeSerializer is not sent, so the reply format is the server default.
                SB.Append(MainURL + "Appointment/GetByCaseId?");
                // CaseId is not URL-encoded. A reference containing '&' or '#' would cut the query
                // short, and a null value throws from ToString.
                SB.Append("CaseId=" + CaseId.ToString());
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentGetResults.Deserialization(response);

                if (result.ReturnCode != 0)
                {
                    // The server's ReturnMessage becomes the exception text.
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
        /// GetByRelatedPhoneNumber: This endpoint gets information about an appointment using the phone number
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="phoneNumber">This parameter is mandatory, this is the phone number of a specific customer journey</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppointmentResults</returns>
        public static JalveTix.Library.Result.ObjectAppointmentGetResults GetByRelatedPhoneNumber(string MainURL, string phoneNumber, string TypeSerializer = "")
        {
            // A null MainURL throws here, before the request is built.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            ObjectAppointmentGetResults result = new ObjectAppointmentGetResults();
            try
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "Appointment/GetByRelatedPhoneNumber?");
                // phoneNumber is URL-encoded, so a leading '+' reaches the server as "%2B". A null
                // value throws from ToString.
                SB.Append("phoneNumber=" + Uri.EscapeDataString(phoneNumber.ToString()));
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentGetResults.Deserialization(response);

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
    }
}
