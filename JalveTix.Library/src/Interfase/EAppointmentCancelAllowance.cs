using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// This interface works with services and the default method when an appointment is canceled
    /// </summary>
    public class EAppointmentCancelAllowance
    {
        /// <summary>
        /// Allow to cancel.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <returns>Returns list of records as ObjectAppointmentCanceAllowance</returns>
        public static JalveTix.Library.Result.ObjectAppointmentCanceAllowance AllowToCancel(string MainURL, int ServiceId, string ExtRef, string TypeSerializer = "")
        {
            // The builder is created before the try block, but everything appended to it happens
            // inside the try.
            ObjectAppointmentCanceAllowance result = new ObjectAppointmentCanceAllowance();
            StringBuilder SB = new StringBuilder();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                SB.Append(MainURL + "AppointmentCancelAllowance/AllowToCancel?");
                SB.Append("ServiceId=" + ServiceId.ToString());
                // ExtRef is URL-encoded, and a null value throws NullReferenceException from
                // ToString.
                SB.Append("&ExtRef=" + Uri.EscapeDataString(ExtRef.ToString()));
                // The key is spelled "TypeSerilizer" here, unlike "TypeSerializer" elsewhere, so
                // the server only sees it if it uses that same spelling.
                SB.Append("&TypeSerilizer=" + TypeSerializer);
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppointmentCanceAllowance.Deserialization(response);
                // A nonzero ReturnCode throws with the server's ReturnMessage.
                if (result.ReturnCode != 0)
                    throw new Exception(result.ReturnMessage);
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
