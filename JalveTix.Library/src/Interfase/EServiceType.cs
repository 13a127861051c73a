/*
 * Queries the middleware's ServiceType actions and deserializes each reply into ObjectServiceType.
 * Each method makes MainURL end in "/", builds a GET query and sends it through
 * EClassResultBase.WRequest. GetAll, GetFiltering and GetByFilteringWithPaging throw an Exception
 * with ReturnException on a non-zero ReturnCode. GetByAppointmentTypeName returns the deserialized
 * result without that check, so its caller reads ReturnCode. Queue management is a plain int in
 * two methods and EService.ServiceQueueManagment in the paging one.
 */
using System;
using System.Text;
using JalveTix.Library.Result;
using System.Web;

namespace JalveTix.Library.Interfase
{
    public class EServiceType
    {
        /// <summary>
        /// Get service types by appointment type name.
        /// </summary>
        /// <param name="MainURL">URL of Services</param>
        /// <param name="qfAppTypeName">Name of appotiment type</param>
        /// <param name="IsLink">Filter by whether service is linked or not.</param>
        /// <param name="ActiveOnly">Filter by whether service is active or not.</param>
        /// <param name="LanguageCode">Language Code</param>
        /// <param name="QueueManagment">Queue Management 0 = FIFO, 1 = CALENDAR, 2 = ALL</param>
        /// <returns></returns>
        public static ObjectServiceType GetByAppointmentTypeName(string MainURL, string qfAppTypeName = "", bool IsLink = true, bool ActiveOnly = true, string LanguageCode = "en", int QueueManagment = 2, string TypeSerializer = "")
        {
            ObjectServiceType result = new ObjectServiceType();
            try
            {
                // Here the slash check sits inside the try, so a null MainURL's
                // NullReferenceException passes through the catch, which rethrows it unchanged.
                if (!MainURL.EndsWith("/"))
                    MainURL = MainURL + "/";
                StringBuilder QueryString = new StringBuilder();                
                // The action name is followed directly by "LanguageCode=", so the keys come in the
                // order LanguageCode, ActiveOnly, qfAppTypeName, IsLink, QueueManagment, rnd.
                QueryString.Append(MainURL + "ServiceType/GetByAppointmentTypeName?LanguageCode=");
                QueryString.Append(LanguageCode);
                QueryString.Append("&ActiveOnly=");
                QueryString.Append(ActiveOnly.ToString());
                QueryString.Append("&qfAppTypeName=");
                QueryString.Append(System.Web.HttpUtility.UrlEncode(qfAppTypeName));
                QueryString.Append("&IsLink=");
                QueryString.Append(IsLink.ToString());
                QueryString.Append("&QueueManagment=");
                // The int is sent as given, with no range check, so 2 goes out as
                // "QueueManagment=2".
                QueryString.Append(QueueManagment.ToString());
                QueryString.Append("&rnd=");
                // A new Random().Next() gives a non-negative int, so repeated calls with the same
                // filters produce different URLs, and a cache keyed on the URL won't serve an
                // earlier reply.
                QueryString.Append(new Random().Next());
                // No ReturnCode check follows, so a failed lookup is returned to the caller as an
                // ObjectServiceType rather than thrown.
                result = ObjectServiceType.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <param name="MainURL"></param>       
        /// <param name="ServiceTypeId"></param>
        /// <param name="TypeSerializer"></param>
        /// <returns></returns>
        public static ObjectServiceType GetAll(string MainURL, int ServiceTypeId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceType result = new ObjectServiceType();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "ServiceType/Get?");
                QueryString.Append("ServiceTypeId=" + ServiceTypeId.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectServiceType.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                    throw new Exception(result.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <param name="MainURL"></param>        
        /// <param name="ServiceTypeId"></param>
        /// <param name="QueueManagment"></param>
        /// <param name="LanguageCode"></param>
        /// <param name="OnlyLinked"></param>
        /// <param name="TypeSerializer"></param>
        /// <returns></returns>
        public static ObjectServiceType GetFiltering(string MainURL, int ServiceTypeId = 0, int QueueManagment = 2, string LanguageCode = "en", bool OnlyLinked = true, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceType result = new ObjectServiceType();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "ServiceType/GetByFiltering?");
                QueryString.Append("ServiceTypeId=" + ServiceTypeId.ToString());
                QueryString.Append("&QueueManagment=" + QueueManagment.ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                QueryString.Append("&OnlyLinked=" + OnlyLinked.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectServiceType.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (result.ReturnCode != 0)
                    throw new Exception(result.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <param name="MainURL"></param>        
        /// <param name="serviceTypeId"></param>
        /// <param name="queueManagment"></param>
        /// <param name="languageCode"></param>
        /// <param name="onlyLinked"></param>
        /// <param name="TypeSerializer"></param>
        /// <returns></returns>        
        public static ObjectServiceType GetByFilteringWithPaging(string MainURL, int serviceTypeId = 0, string appointmentTypeName = "", EService.ServiceQueueManagment queueManagment = EService.ServiceQueueManagment.ALL, string languageCode = "en", bool onlyLinked = false, bool onlyActive = false, int currentPage=1, int pageSize =0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceType result = new ObjectServiceType();
            try
            {
                StringBuilder queryString = new StringBuilder();
                queryString.Append(MainURL + "ServiceType/GetByFilteringWithPaging?");
                queryString.Append("serviceTypeId=" + serviceTypeId.ToString());
                // appointmentTypeName is URL-encoded, so names containing spaces or "&" keep the
                // query intact.
                queryString.Append("&appointmentTypeName=" + System.Web.HttpUtility.UrlEncode(appointmentTypeName));
                // The enum is converted to its integer, so ALL becomes "queueManagment=2",
                // matching the int form used by the other two methods.
                queryString.Append("&queueManagment=" + Convert.ToInt32(queueManagment).ToString());
                queryString.Append("&languageCode=" + languageCode.ToString());
                queryString.Append("&onlyLinked=" + onlyLinked.ToString());
                // onlyActive goes out under the key "activeOnly", not under its own name.
                queryString.Append("&activeOnly=" + onlyActive.ToString());
                queryString.Append("&currentPage=" + currentPage.ToString());
                queryString.Append("&pageSize=" + pageSize.ToString());
                queryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectServiceType.Deserialization(EClassResultBase.WRequest(queryString.ToString(), "GET", ""));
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
