using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// This interface work with agents. The agent interface need to apear for each unit in order to ring. All agents are connected with services. The return ID Agent is the latest OT3 version of technology and agents with different type of demographic filters are wotking on this version.
    /// </summary>
    public class EAppUser
    {
        /// <summary>
        /// Get Agent Information by UserId: This endpoint returns basic agent information by filter agent Id.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="userId">ID of a specific agent.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records</returns>
        public static ObjectAppUserResults AppUserGetById(string MainURL, int userId, string TypeSerializer = "")
        {
            // No ReturnCode check is made. The doc comment describes an empty Username for an
            // unknown user rather than an error, so callers must inspect the result.
            ObjectAppUserResults result = new ObjectAppUserResults();
            StringBuilder SB = new StringBuilder();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                // userId is an int, so no encoding is needed.
                SB.Append(MainURL + "AppUser/AppUserGetById?UserId=");
                SB.Append(userId.ToString());
                SB.Append("&TypeSerializer=");
                SB.Append(TypeSerializer);
                SB.Append("&rnd=");
                Random rnd = new Random();
                // Cache-busting value so repeated identical requests still produce distinct URLs.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppUserResults.Deserialization(response);
            }
            catch (Exception)
            {
                // A bare "throw" keeps the original stack trace.
                throw;
            }
            return result;
        }
        /// <summary>
        /// :Get Appuser by Username. If username is not exist then it returns empty Username parameter.
        /// </summary>
        /// <param name="MainURL">Main URL of the jalvetix instance.</param>
        /// <param name="username">Username of a specific agent in the OT3 Platform.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns a list of records: ObjectAppUserResults</returns>
        public static ObjectAppUserResults AppUserGetByUsername(string MainURL, string username, string TypeSerializer = "")
        {
            // No ReturnCode check is made, so a missing user comes back inside the result rather
            // than as an exception.
            ObjectAppUserResults result = new ObjectAppUserResults();
            StringBuilder SB = new StringBuilder();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                // The route is "AppUserGetByUserName".
                SB.Append(MainURL + "AppUser/AppUserGetByUserName?username=");
                SB.Append(Uri.EscapeDataString(username));
                SB.Append("&TypeSerializer=");
                SB.Append(TypeSerializer);
                SB.Append("&rnd=");
                Random rnd = new Random();
                // Cache-busting value so repeated identical requests still produce distinct URLs.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppUserResults.Deserialization(response);
            }
            catch (Exception)
            {
                // A bare "throw" keeps the original stack trace.
                throw;
            }
            return result;
        }
    }
}
