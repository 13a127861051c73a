/*
 * Fetches customer ID types from CustomerIdType/GetAll, optionally only the active ones. A nonzero
 * service ReturnCode becomes a plain Exception with ReturnException.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class ECustomerIdType
    {
        public static ObjectCustomerIdType GetAll(string MainURL, bool activeonly, string TypeSerializer = "")
        {
            ObjectCustomerIdType result = new ObjectCustomerIdType();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "CustomerIdType/GetAll?ActiveOnly=");
                parameters.Append(activeonly.ToString());
                parameters.Append("&TypeSerializer=");
                // TypeSerializer is trimmed and URL-encoded before it is appended. A null
                // TypeSerializer fails here before any request is sent.
                parameters.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                parameters.Append("&rnd=");
                // A fresh Random value is appended, so two otherwise identical queries still
                // produce different URLs.
                parameters.Append(new Random().Next());
                result = ObjectCustomerIdType.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnException);
                }
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }
            return result;
        }
    }
}
