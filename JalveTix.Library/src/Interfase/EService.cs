/*
 * Wraps the middleware's Service actions as static calls that each build a GET URL, send it, and
 * turn the reply into a typed result. Every method first makes sure MainURL ends in a slash. It
 * then appends the controller path and action name, adds query pairs in a fixed order, and
 * URL-encodes the free-text values. The text returned by EClassResultBase.WRequest goes to the
 * matching Deserialization method. A non-zero ReturnCode is turned into a thrown exception, so any
 * result that reaches the caller carries ReturnCode 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;
using System.Configuration;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// All members are static and the class declares no fields, so each call builds its own
    /// StringBuilder and result, shares nothing with other calls and needs no particular call
    /// order.
    /// </summary>
    public class EService
    {
        /// <param name="MainURL"></param>
        /// <returns></returns>        
        public static ObjectService GetServicesByFiltering(string MainURL, int ServiceTypeId = 0, int UnitId = 0, int ServiceId = 0, ServiceQueueManagment QueueManagment = ServiceQueueManagment.ALL, string LanguageCode = "en", bool OnlyLinked = false, string TypeSerializer = "", string QFServiceName = "", bool WithServiceQFActiveOnly = false, bool WSFilterFIFOWHW = false,bool UnitFilterWHW = false, string AppTypeName = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService resul = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetServicesByFiltering?");
                QueryString.Append("ServiceTypeId=" + ServiceTypeId.ToString());
                QueryString.Append("&UnitId=" + UnitId.ToString());
                QueryString.Append("&ServiceId=" + ServiceId.ToString());
                // Convert.ToInt32 sends the enum's number rather than its name: ALL goes out as
                // "2" and CALENDAR as "1".
                QueryString.Append("&QueueManagment=" + Convert.ToInt32(QueueManagment).ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                // bool.ToString yields the capitalised "True" or "False", which is the form the
                // server receives for every flag here.
                QueryString.Append("&OnlyLinked=" + OnlyLinked.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The free-text fields QFServiceName and AppTypeName are URL-encoded.
                // LanguageCode and TypeSerializer go out raw, so a "&" or space in them would
                // split or break the query.
                QueryString.Append("&QFServiceName=" + System.Web.HttpUtility.UrlEncode(QFServiceName.ToString()));
                QueryString.Append("&WithServiceQFActiveOnly=" + WithServiceQFActiveOnly.ToString());
                // The query keys do not all match the parameter names: UnitFilterWHW goes out
                // under "FilterUnitWH". Renaming a C# parameter leaves the request alone, but
                // changing a key string changes what the server reads.
                QueryString.Append("&WSFilterFIFOWHW=" + WSFilterFIFOWHW.ToString());
                QueryString.Append("&FilterUnitWH=" + UnitFilterWHW.ToString());
                QueryString.Append("&AppTypeName=" + System.Web.HttpUtility.UrlEncode(AppTypeName));
                // The response text from WRequest is handed to ObjectService.Deserialization. Any
                // exception from either call leaves through the catch below, which only rethrows
                // it.
                resul = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                // A failed result is never returned as a value: its ReturnException text becomes
                // the message of a plain Exception.
                if (resul.ReturnCode != 0)
                    throw new Exception(resul.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <summary>
        /// Same flow as GetServicesByFiltering, but with no UnitId or ServiceId filter. It matches
        /// by ServiceName and deserializes into ObjectServiceNameResult instead of ObjectService.
        /// </summary>
        public static ObjectServiceNameResult GetServicesByFilteringGroupByNameAndUnits(string MainURL, ServiceQueueManagment QueueManagment = ServiceQueueManagment.ALL, string LanguageCode = "en", bool OnlyLinked = false, string TypeSerializer = "", string ServiceName = "", bool WithServiceQFActiveOnly = false, bool WSFilterFIFOWHW = false, bool UnitFilterWHW = false, string AppTypeName = "", int ServiceTypeId = 0)
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectServiceNameResult resul = new ObjectServiceNameResult();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetServicesByFilteringGroupByNameAndUnits?");
                QueryString.Append("QueueManagment=" + Convert.ToInt32(QueueManagment).ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                // ToString is called on ServiceName, so a null name raises NullReferenceException,
                // which the catch rethrows to the caller. A name such as "Blood test" goes out
                // encoded as "Blood+test".
                QueryString.Append("&ServiceName=" + System.Web.HttpUtility.UrlEncode(ServiceName.ToString()));
                QueryString.Append("&OnlyLinked=" + OnlyLinked.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                QueryString.Append("&WithServiceQFActiveOnly=" + WithServiceQFActiveOnly.ToString());
                // Here WSFilterFIFOWHW is sent under the key FilterFIFOWHW, whereas
                // GetServicesByFiltering and GetServicesByFilteringByUnitIdAndName send it as
                // WSFilterFIFOWHW.
                QueryString.Append("&FilterFIFOWHW=" + WSFilterFIFOWHW.ToString());
                QueryString.Append("&FilterUnitWH=" + UnitFilterWHW.ToString());
                QueryString.Append("&AppTypeName=" + System.Web.HttpUtility.UrlEncode(AppTypeName));
                QueryString.Append("&ServiceTypeId=" + ServiceTypeId.ToString());
                resul = ObjectServiceNameResult.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (resul.ReturnCode != 0)
                    throw new Exception(resul.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <summary>
        /// Paged form of the grouped lookup. It returns ObjectService and sends the same grouped
        /// parameters first. It then adds the search phrase, appointment type, paging values,
        /// grouping type and unit id, in that order.
        /// </summary>
        public static ObjectService GetServicesByFilteringGroupByNameAndUnitsPaging(string MainURL, ServiceQueueManagment QueueManagment = ServiceQueueManagment.ALL, string LanguageCode = "en", bool OnlyLinked = false, string TypeSerializer = "", string ServiceName = "", bool WithServiceQFActiveOnly = false, bool WSFilterFIFOWHW = false,
            bool UnitFilterWHW = false, string AppTypeName = "", int ServiceTypeId = 0, string searchPhrase = "", int appointmentTypeId = 0, int unitId = 0, int pageSize = 0, int currentPage = 0, int groupingType = 0)
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService resul = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetServicesByFilteringGroupByNameAndUnitsPaging?");
                QueryString.Append("QueueManagment=" + Convert.ToInt32(QueueManagment).ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                QueryString.Append("&ServiceName=" + System.Web.HttpUtility.UrlEncode(ServiceName.ToString()));
                QueryString.Append("&OnlyLinked=" + OnlyLinked.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                QueryString.Append("&WithServiceQFActiveOnly=" + WithServiceQFActiveOnly.ToString());
                QueryString.Append("&FilterFIFOWHW=" + WSFilterFIFOWHW.ToString());
                QueryString.Append("&FilterUnitWH=" + UnitFilterWHW.ToString());
                QueryString.Append("&AppTypeName=" + System.Web.HttpUtility.UrlEncode(AppTypeName));
                QueryString.Append("&ServiceTypeId=" + ServiceTypeId.ToString());
                // The phrase is trimmed before encoding, so "  eye exam " is sent as "eye+exam". A
                // null searchPhrase throws on Trim.
                QueryString.Append("&searchPhrase=" + System.Web.HttpUtility.UrlEncode(searchPhrase.Trim()));
                // For these ints, Trim and UrlEncode leave the digits unchanged, so pageSize 20
                // goes out as "20". With the defaults, both pageSize and currentPage are sent as
                // 0.
                QueryString.Append("&appointmentTypeId=" + System.Web.HttpUtility.UrlEncode(appointmentTypeId.ToString().Trim()));
                QueryString.Append("&pageSize=" + System.Web.HttpUtility.UrlEncode(pageSize.ToString().Trim()));
                QueryString.Append("&currentPage=" + System.Web.HttpUtility.UrlEncode(currentPage.ToString().Trim()));
                QueryString.Append("&groupingType=" + groupingType.ToString());
                // This action gets the unit under the lowercase key "unitId", unlike the "UnitId"
                // key used by the other actions.
                QueryString.Append("&unitId=" + unitId.ToString());
                resul = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (resul.ReturnCode != 0)
                    throw new Exception(resul.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <summary>
        /// ServiceName and UnitId are required here. OnlyLinked defaults to true, while the other
        /// filtering calls default it to false.
        /// </summary>
        public static ObjectService GetServicesByFilteringByUnitIdAndName(string MainURL, string ServiceName, int UnitId, ServiceQueueManagment QueueManagment = ServiceQueueManagment.ALL, string LanguageCode = "en", bool OnlyLinked = true, string TypeSerializer = "",bool WithServiceQFActiveOnly = false, bool WSFilterFIFOWHW = false, bool UnitFilterWHW = false, string AppTypeName = "", int ServiceTypeId = 0)
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService resul = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetServicesByFilteringByUnitIdAndName?");
                // ServiceName is the first key, so it follows the "?" directly and takes no
                // leading "&".
                QueryString.Append("ServiceName=" + System.Web.HttpUtility.UrlEncode(ServiceName.ToString()));
                QueryString.Append("&UnitId=" + UnitId.ToString());
                QueryString.Append("&QueueManagment=" + Convert.ToInt32(QueueManagment).ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                QueryString.Append("&OnlyLinked=" + OnlyLinked.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                QueryString.Append("&WithServiceQFActiveOnly=" + WithServiceQFActiveOnly.ToString());
                QueryString.Append("&WSFilterFIFOWHW=" + WSFilterFIFOWHW.ToString());
                QueryString.Append("&FilterUnitWH=" + UnitFilterWHW.ToString());
                QueryString.Append("&AppTypeName=" + System.Web.HttpUtility.UrlEncode(AppTypeName));
                QueryString.Append("&ServiceTypeId=" + ServiceTypeId.ToString());
                resul = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (resul.ReturnCode != 0)
                    throw new Exception(resul.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <summary>
        /// This method has no WSFilterFIFOWHW parameter. Its name filter goes out as QFServicename,
        /// and ServiceTypeId comes right after QueueManagment.
        /// </summary>
        public static ObjectService GetServicesByFilteringGroupByName(string MainURL, ServiceQueueManagment QueueManagment = ServiceQueueManagment.ALL, string LanguageCode = "en", bool OnlyLinked = false, string TypeSerializer = "", int ServiceTypeId = 0, string QFServicename = "", bool WithServiceQFActiveOnly = false, bool UnitFilterWHW = false, string AppTypeName = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService resul = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetServicesByFilteringGroupByName?");
                QueryString.Append("QueueManagment=" + Convert.ToInt32(QueueManagment).ToString());
                QueryString.Append("&ServiceTypeId=" + ServiceTypeId.ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                QueryString.Append("&OnlyLinked=" + OnlyLinked.ToString());
                // The name is URL-encoded after ToString, so a null QFServicename throws
                // NullReferenceException before any request is made.
                QueryString.Append("&QFServicename=" + System.Web.HttpUtility.UrlEncode(QFServicename.ToString()));
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                QueryString.Append("&WithServiceQFActiveOnly=" + WithServiceQFActiveOnly.ToString());
                QueryString.Append("&FilterUnitWH=" + UnitFilterWHW.ToString());
                QueryString.Append("&AppTypeName=" + System.Web.HttpUtility.UrlEncode(AppTypeName));
                resul = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (resul.ReturnCode != 0)
                    throw new Exception(resul.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <param name="MainURL"></param>
        /// <param name="ServiceId"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="AppointmentTypeId"></param>
        /// <param name="TypeSerializer"></param>
        /// <returns></returns>
        public static ObjectService GetCalendars(string MainURL, int ServiceId, DateTime FromDate, DateTime ToDate, int AppointmentTypeId = 0, string TypeSerializer = "")
        {
            // Reads the calendars of one service between two dates. The ReturnCode check and
            // rethrow match the filtering lookups.
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService resul = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetCalendars?");
                QueryString.Append("ServiceId=" + ServiceId.ToString());
                // Both bounds are formatted by Util.DTToDTMiddleware and appended without URL
                // encoding, so the middleware receives exactly the text that helper produces.
                QueryString.Append("&FromDate=" + Util.DTToDTMiddleware(FromDate));
                QueryString.Append("&ToDate=" + Util.DTToDTMiddleware(ToDate));
                QueryString.Append("&AppointmentTypeId=" + AppointmentTypeId.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                resul = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                if (resul.ReturnCode != 0)
                    throw new Exception(resul.ReturnException);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <param name="MainURL"></param>
        /// <param name="ServiceId"></param>
        /// <param name="DateandTime"></param>
        /// <param name="CustomerId"></param>
        /// <param name="parentCaseId"></param>
        /// <param name="AppoimentTypeId"></param>
        /// <param name="Subject"></param>
        /// <param name="PreventAutoQueue"></param>
        /// <param name="LanguageCode"></param>
        /// <param name="IsWalkIn"></param>
        /// <param name="ForceSimultaneousAppoiment"></param>
        /// <param name="ForceWastedDuration"></param>
        /// <param name="AutoFreeUp"></param>
        /// <param name="TreatmentPlanId"></param>
        /// <param name="TreatmentPlanStepId"></param>
        /// <param name="ClassificationsIdinJson"></param>
        /// <param name="CustomerTreatmentPlan"></param>
        /// <param name="SlotOrdinalNumber"></param>
        /// <param name="CalendarId"></param>
        /// <param name="BasedonAppoimentRequestId"></param>
        /// <param name="Duration"></param>
        /// <param name="SimulationOnly"></param>
        /// <param name="UserId"></param>
        /// <param name="TypeSerializer"></param>
        /// <returns></returns>
        public static ResultObjectBase ServiceSetAppoiment(string MainURL, int ServiceId, DateTime DateandTime, int CustomerId, int parentCaseId = 0, int AppoimentTypeId = 0, 
            string Subject = "", string Notes = "", string ExtRef = "", List<int> ClassificationsIdinJson = null, bool PreventAutoQueue = false, string LanguageCode = "en", 
            bool IsWalkIn = false, bool ForceSimultaneousAppoiment = false, bool ForceWastedDuration = false, 
            bool AutoFreeUp = false, int TreatmentPlanId = 0, int TreatmentPlanStepId = 0, int CustomerTreatmentPlan = 0, 
            int SlotOrdinalNumber = 0, int CalendarId = 0, int BasedonAppoimentRequestId = 0, int Duration = 0, bool SimulationOnly = false,
            bool ForceNoDynamicVacancy = false, int UserId = 0, string TypeSerializer = "", string paymentToken ="", Dictionary<int,string> proCustomProperties = null)
        {
            //Get EnableVALREVEXTrace boolean
            bool EnableVALREVEXTrace = false;
            // EnableVALREVEXTrace stays false when the key is missing or not a valid bool. TryParse
            // leaves it false on failure, so a bad value never throws.
            if (System.Configuration.ConfigurationManager.AppSettings["EnableVALREVEXTrace"] != null)
                bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["EnableVALREVEXTrace"].ToString(), out EnableVALREVEXTrace);

            // The trace flag is read before MainURL is normalised and outside the try, so it is
            // fixed for this call before it is passed to EExceptionManager on failure.
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ResultObjectBase resul = new ResultObjectBase();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                // The booking is requested with a GET, with every value carried in the query
                // string, including simulation and force flags.
                QueryString.Append(MainURL + "Service/ServiceSetAppoiment?");
                QueryString.Append("ServiceId=" + ServiceId.ToString());
                QueryString.Append("&DateandTime=" + Util.DTToDTMiddleware(DateandTime));
                QueryString.Append("&CustomerId=" + CustomerId.ToString());
                QueryString.Append("&parentCaseId=" + parentCaseId.ToString());
                QueryString.Append("&AppoimentTypeId=" + AppoimentTypeId.ToString());
                // Subject and Notes are encoded so that punctuation can't split the query: "Visit
                // & notes" becomes "Visit+%26+notes".
                QueryString.Append("&Subject=" + System.Web.HttpUtility.UrlEncode(Subject));
                QueryString.Append("&Notes=" + System.Web.HttpUtility.UrlEncode(Notes));
                QueryString.Append("&PreventAutoQueue=" + PreventAutoQueue.ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode.ToString());
                QueryString.Append("&IsWalkIn=" + IsWalkIn.ToString());
                QueryString.Append("&ForceSimultaneousAppoiment=" + ForceSimultaneousAppoiment.ToString());
                QueryString.Append("&ForceWastedDuration=" + ForceWastedDuration.ToString());
                QueryString.Append("&AutoFreeUp=" + AutoFreeUp.ToString());
                QueryString.Append("&TreatmentPlanId=" + TreatmentPlanId.ToString());
                QueryString.Append("&TreatmentPlanStepId=" + TreatmentPlanStepId.ToString());
                // The list is passed to Util.ListIntToString even when it is null, its default.
                QueryString.Append("&ClassificationsIdinJson=" + Util.ListIntToString(ClassificationsIdinJson));
                QueryString.Append("&CustomerTreatmentPlan=" + CustomerTreatmentPlan.ToString());
                QueryString.Append("&SlotOrdinalNumber=" + SlotOrdinalNumber.ToString());
                QueryString.Append("&CalendarId=" + CalendarId.ToString());
                QueryString.Append("&BasedonAppoimentRequestId=" + BasedonAppoimentRequestId.ToString());
                QueryString.Append("&Duration=" + Duration.ToString());
                QueryString.Append("&SimulationOnly=" + SimulationOnly.ToString());
                QueryString.Append("&ForceNoDynamicVacancy=" + ForceNoDynamicVacancy.ToString());
                QueryString.Append("&UserId=" + UserId.ToString());
                QueryString.Append("&ExtRef=" + System.Web.HttpUtility.UrlEncode(ExtRef));
                // ProcessCP is added only when custom properties are given, and with null the key
                // is absent altogether. The dictionary is flattened by
                // Util.DiccionaryIntStringToString, then URL-encoded as one value.
                if (proCustomProperties != null)
                {
                    QueryString.Append("&ProcessCP=" + System.Web.HttpUtility.UrlEncode(Util.DiccionaryIntStringToString(proCustomProperties)));
                }               
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // paymentToken is trimmed and then encoded. Because ToString and Trim are called
                // on it, a null token throws NullReferenceException.
                QueryString.Append("&PaymentToken=" + System.Web.HttpUtility.UrlEncode(paymentToken.ToString().Trim()));
                resul = ResultObjectBase.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                // Booking failures go through EExceptionManager with ReturnMessage, whereas the
                // lookups use ReturnException. The result can be an JalveTixException, which the
                // catch below rethrows separately.
                if (resul.ReturnCode != 0)
                    throw  EExceptionManager.EGetException(MainURL, new Exception(resul.ReturnMessage), EnableVALREVEXTrace);                    
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }

        /// <summary>
        /// Calls the CheckExistClassificationId action, whose name differs from the method's, to
        /// check ClassificationId against ServiceId. Only the two ids are put in the query.
        /// </summary>
        public static ObjectSystemParameter CheckClassificationIdExist(string MainURL, int ServiceId, int ClassificationId, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectSystemParameter resul = new ObjectSystemParameter();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/CheckExistClassificationId?");
                QueryString.Append("ServiceId=" + ServiceId.ToString());
                QueryString.Append("&ClassificationId=" + ClassificationId.ToString());
                resul = ObjectSystemParameter.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
                // Any non-zero ReturnCode is replaced by an exception from EExceptionManager built
                // for code 100005 with STOPERROR severity and no arguments. The server's own
                // message is not passed on.
                if (resul.ReturnCode != 0)
                    throw EExceptionManager.EGetException(MainURL, 100005, false, (string[])null, JalveTixException.ExceptionSeverity.STOPERROR);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resul;
        }
        
        /// <summary>
        /// Calls Service/Get. For example, UnitId 3 and ServiceId 7 give
        /// ".../Service/Get?UnitId=3&amp;ServiceId=7&amp;LanguageCode=en".
        /// </summary>
        public static ObjectService GetById(string MainURL, int UnitId = 0, int ServiceId = 0, string LanguageCode = "en", string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService result = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/Get?");
                QueryString.Append("UnitId=" + UnitId.ToString());
                QueryString.Append("&ServiceId=" + ServiceId.ToString());
                QueryString.Append("&LanguageCode=" + LanguageCode);
                result = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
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
        /// Keys here are lower camel case (serviceId, languageCode, onlyLinked, activeOnly), while
        /// TypeSerializer keeps its capital.
        /// </summary>
        public static ObjectService GetExtended(string MainURL, int serviceId, string languageCode = "en", bool onlyLinked = false, bool activeOnly = false, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            ObjectService result = new ObjectService();
            try
            {
                StringBuilder QueryString = new StringBuilder();
                QueryString.Append(MainURL + "Service/GetExtended?");
                QueryString.Append("serviceId=" + serviceId.ToString());
                QueryString.Append("&languageCode=" + languageCode.ToString());
                QueryString.Append("&onlyLinked=" + onlyLinked.ToString());
                QueryString.Append("&activeOnly=" + activeOnly.ToString());
                QueryString.Append("&TypeSerializer=" + TypeSerializer.ToString());
                result = ObjectService.Deserialization(EClassResultBase.WRequest(QueryString.ToString(), "GET", ""));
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
        /// Each value reaches the middleware as its integer through Convert.ToInt32, so the
        /// numbers, not the names, are what the server sees. Changing a value changes the request.
        /// EServiceType takes an int QueueManagment defaulting to 2, the same number as ALL.
        /// </summary>
        public enum ServiceQueueManagment
        {
            /// <summary>
            /// FIFO
            /// </summary>            
            FIFO = 0,
            /// <summary>
            /// Calendar
            /// </summary>            
            CALENDAR = 1,
            /// <summary>
            /// Both
            /// </summary>            
            ALL = 2,
            /// <summary>
            /// The modes the site's pages ask for; sent as their number like the others.
            /// </summary>
            Disabled = 3,
            GetInformationOfTheUnit = 4,
            MustUseQueueManagment = 5,
            VALREVEX = 6,
        }

    }
}
