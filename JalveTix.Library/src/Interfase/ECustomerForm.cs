/*
 * Fetches customer form definitions from a remote service over HTTP GET and turns the response
 * into an ObjectCustomerForm. Each method normalises the base URL, builds a query string with
 * URL-encoded values, the filter enum as a number and a random value, then hands the response text
 * from EClassResultBase.WRequest to ObjectCustomerForm.Deserialization. Errors from the request or
 * deserialization reach the caller unchanged.
 */
using System;
using System.Linq;
using System.Text;
using JalveTix.Library.Result;


namespace JalveTix.Library.Interfase
{
    public class ECustomerForm
    {

        #region GetDefinitions
        /// <summary>
        /// A null MainURL throws at EndsWith before the try block is entered.
        /// </summary>
        static public ObjectCustomerForm GetDefinitions(string MainURL, string LanguageCode = "en", string CustomerFormId = "0", string TypeSerializer = "", Class.CustomerForm.FormTypeFilter aFormTypeFilter = Class.CustomerForm.FormTypeFilter.None)
        {
            ObjectCustomerForm oCustomerFormResult = new ObjectCustomerForm();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {

                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerForm/GetDefinitions?LanguageCode=");
                sb.Append(System.Web.HttpUtility.UrlEncode(LanguageCode));
                sb.Append("&CustomerFormId=");
                sb.Append(System.Web.HttpUtility.UrlEncode(CustomerFormId));
                sb.Append("&aFormTypeFilter=");
                // The enum goes out as its numeric value, so FormTypeFilter.None is sent as
                // whatever number that member has, not its name.
                sb.Append(Convert.ToInt16(aFormTypeFilter).ToString());
                sb.Append("&rnd=");
                // A fresh random number makes each request URL differ even when every other
                // parameter is the same.
                sb.Append(new System.Random().Next());


                oCustomerFormResult = ObjectCustomerForm.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

            }
            catch (Exception)
            {

                throw;
            }

            return oCustomerFormResult;
        }

        #endregion

        #region GetDefinitionsWithCustomer
        /// <summary>
        /// Works like GetDefinitions, but also sends CustomerId to the separate
        /// GetDefinitionsWithCustomer route.
        /// </summary>
        static public ObjectCustomerForm GetDefinitionsWithCustomer(string MainURL, string CustomerId = "0", string LanguageCode = "en", string CustomerFormId = "0", string TypeSerializer = "", Class.CustomerForm.FormTypeFilter aFormTypeFilter = Class.CustomerForm.FormTypeFilter.None)
        {
            ObjectCustomerForm oCustomerFormResult = new ObjectCustomerForm();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {

                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerForm/GetDefinitionsWithCustomer?LanguageCode=");
                sb.Append(System.Web.HttpUtility.UrlEncode(LanguageCode));
                sb.Append("&CustomerId=");
                // CustomerId is encoded the same way as the other text values, so reserved
                // characters cannot break the query string.
                sb.Append(System.Web.HttpUtility.UrlEncode(CustomerId));
                sb.Append("&CustomerFormId=");
                sb.Append(System.Web.HttpUtility.UrlEncode(CustomerFormId));
                sb.Append("&aFormTypeFilter=");
                sb.Append(Convert.ToInt16(aFormTypeFilter).ToString());
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                oCustomerFormResult = ObjectCustomerForm.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

            }
            catch (Exception)
            {

                throw;
            }

            return oCustomerFormResult;
        }

        #endregion

    }


}
