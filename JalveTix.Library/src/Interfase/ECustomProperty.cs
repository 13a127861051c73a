/*
 * Wraps three CustomProperty service queries. Each method first makes sure the base URL ends with
 * a slash, then builds a GET query string and sends it through EClassResultBase.WRequest with an
 * empty body. The reply is deserialized into ObjectCustomProperty. A nonzero ReturnCode is turned
 * into a plain Exception carrying ReturnException, so a caller only receives results whose
 * ReturnCode is 0. The methods share no state and can be called in any order.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class ECustomProperty
    {
        /// <summary>
        /// Fetches one property by id. For example, a base of "api" with propertyId 7 and an empty
        /// TypeSerializer produces "api/CustomProperty/Get?PropertyId=7&amp;TypeSerializer=".
        /// </summary>
        public static ObjectCustomProperty Get(string MainURL
                                    , int propertyId
                                    , string TypeSerializer = "")
        {
            ObjectCustomProperty result = new ObjectCustomProperty();
            // The trailing slash lets "CustomProperty/..." be concatenated directly. A URL that
            // already ends in "/" is left as it is, so no double slash appears.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "CustomProperty/Get?");
                parameters.Append("PropertyId=" + propertyId.ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectCustomProperty.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                // A service-side failure arrives as a normal reply with a nonzero code. It is
                // converted here so the caller sees it as an exception instead of a result.
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnException);
                }
            }
            
            catch (Exception ex)
            {
                // Both the ReturnCode exception above and any transport or deserialization failure
                // reach the caller from here.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Lists properties for one object type, which defaults to Customer. activeOnly goes out as
        /// "True" or "False".
        /// </summary>
        public static ObjectCustomProperty GetAll(string MainURL
                                   , bool activeOnly
                                   , CustomProperty.PropertyObjectType objectType = CustomProperty.PropertyObjectType.Customer
                                   , string TypeSerializer = "")
        {
            ObjectCustomProperty result = new ObjectCustomProperty();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "CustomProperty/GetAll?");
                parameters.Append("activeOnly=" + activeOnly.ToString());
                // The enum is sent as its integer value rather than its name.
                parameters.Append("&PropertyObjectType=" + Convert.ToInt32(objectType).ToString());
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectCustomProperty.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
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
        /// Same query as GetAll plus an external-reference filter. A null extRef is sent as an
        /// empty value instead of failing.
        /// </summary>
        public static ObjectCustomProperty GetAllByExtRef(string MainURL
                                   , bool activeOnly
                                   , string extRef
                                   , CustomProperty.PropertyObjectType objectType = CustomProperty.PropertyObjectType.Customer
                                   , string TypeSerializer = "")
        {
            ObjectCustomProperty result = new ObjectCustomProperty();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "CustomProperty/GetAllByExtRef?");
                parameters.Append("activeOnly=" + activeOnly.ToString());
                parameters.Append("&PropertyObjectType=" + Convert.ToInt32(objectType).ToString());
                // extRef is URL-encoded so that values with '&', '=' or spaces keep the
                // query string intact.
                parameters.Append("&extRef=" + Uri.EscapeDataString(extRef ?? ""));
                parameters.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectCustomProperty.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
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
    }
}
