/*
 * Reads service statistics from the middleware's ServiceStats actions: one service by id, all
 * services, or all services of one unit. Each call makes MainURL end in "/", builds a GET query
 * that includes TypeSerializer and deserializes the reply into ObjectServiceStats. A non-zero
 * ReturnCode is thrown as an Exception carrying ReturnException.
 */
using System;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    public class EServiceStats
    {
        /// <summary>
        /// ServiceId defaults to 0, which is still sent as "ServiceId=0" rather than left out.
        /// </summary>
        public static ObjectServiceStats GetServiceStats(string MainURL, int ServiceId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceStats result = new ObjectServiceStats();
            try
            {
                System.Text.StringBuilder QueryString = new System.Text.StringBuilder();
                QueryString.Append(MainURL + "ServiceStats/Get?");
                QueryString.Append("ServiceId=" + ServiceId.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectServiceStats.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                    throw new Exception(result.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// TypeSerializer is the only key, so with the default the query is
        /// ".../ServiceStats/GetAll?TypeSerializer=".
        /// </summary>
        public static ObjectServiceStats GetAllServiceStats(string MainURL, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceStats result = new ObjectServiceStats();
            try
            {
                System.Text.StringBuilder QueryString = new System.Text.StringBuilder();
                QueryString.Append(MainURL + "ServiceStats/GetAll?");
                QueryString.Append("TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectServiceStats.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                    throw new Exception(result.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// The unit goes under the key UnitId. For example, unitId 5 yields
        /// ".../ServiceStats/GetAllByUnit?UnitId=5&amp;TypeSerializer=".
        /// </summary>
        public static ObjectServiceStats GetAllServiceStatsByUnit(string MainURL, int unitId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceStats result = new ObjectServiceStats();
            try
            {
                System.Text.StringBuilder QueryString = new System.Text.StringBuilder();
                QueryString.Append(MainURL + "ServiceStats/GetAllByUnit?");
                QueryString.Append("UnitId=" + unitId.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectServiceStats.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                    throw new Exception(result.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
