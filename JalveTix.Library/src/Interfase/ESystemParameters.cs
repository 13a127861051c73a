/*
 * Reads system parameters from the middleware's SystemParameter actions: one parameter by name,
 * the VALREVEX configuration set as a dictionary, and the middleware version. Each call makes
 * MainURL end in "/", adds a random rnd value to the GET query and deserializes the reply into
 * ObjectSystemParameter. Get and GetMWVersion return that object without checking ReturnCode.
 * GetVALREVEXConfigurations throws on failure and returns only the parsed dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    public class ESystemParameters
    {
        public static ObjectSystemParameter Get(string MainURL, string ParameterName, string TypeSerializer = "")
        {
            ObjectSystemParameter result = new ObjectSystemParameter();
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "SystemParameter/Get?ParameterName=");
                // ParameterName is appended as is, without URL encoding, directly after
                // "ParameterName=".
                QueryString.Append(ParameterName);
                QueryString.Append("&rnd=");
                // A new Random().Next() value makes each request URL differ from the last, even
                // for the same parameter.
                QueryString.Append(new Random().Next());
                result = ObjectSystemParameter.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        public static Dictionary<string,string> GetVALREVEXConfigurations(string MainURL, string TypeSerializer = "")
        {
            ObjectSystemParameter result = new ObjectSystemParameter();
            // Starts empty and is replaced only after ReturnCode is 0, so a returned dictionary
            // always comes from a successful reply.
            Dictionary<string, string> configuration = new Dictionary<string, string>();
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "SystemParameter/GetVALREVEXConfigurations?");                
                QueryString.Append("&rnd=");
                QueryString.Append(new Random().Next());
                result = ObjectSystemParameter.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                // Unlike the other lookups, a failure here throws JalveTixException carrying the
                // server's ReturnMessage and ReturnCode.
                if(result.ReturnCode != 0)
                    throw new JalveTixException(result.ReturnMessage, result.ReturnCode);
                // Only a successful result is converted. The returned dictionary is built from
                // VALREVEXConfigurationsJson by Util.StringStringToDictionary.
                configuration = Util.StringStringToDictionary(result.VALREVEXConfigurationsJson);
            }
            catch (Exception)
            {
                throw;
            }
            return configuration;
        }

        /// <summary>
        /// Get JalveTix version
        /// </summary>
        /// <param name="MainURL"></param>
        /// <param name="TypeSerializer"></param>
        /// <returns></returns>
        public static ObjectSystemParameter GetMWVersion(string MainURL, string TypeSerializer = "")
        {
            ObjectSystemParameter result = new ObjectSystemParameter();
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "SystemParameter/GetMWVersion");
                // Here rnd is the only parameter, so it is introduced with "?" rather than "&".
                QueryString.Append("?rnd=");
                QueryString.Append(new Random().Next());
                // The result is returned without a ReturnCode check, so the caller reads the
                // version and status from it.
                result = ObjectSystemParameter.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
    }
}
