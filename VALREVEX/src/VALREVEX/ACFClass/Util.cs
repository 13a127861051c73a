namespace VALREVEX.ACFClass
{
    using System;
    using System.Linq;
    using System.Net.Mail;
    using System.Text.RegularExpressions;
    using JalveTix.Library.Class;
    using JalveTix.Library.Interfase;
    using JalveTix.Library.Result;
    using Resources;

    /// <summary>
    /// VALREVEX Util Class
    /// </summary>
    public class Util
    {
        /// <summary>
        /// The main url
        /// </summary>
        /// <returns>string</returns>
        public static string MainURL()
        {
            string url = string.Empty;

            try
            {
                // A missing, empty or whitespace-only setting stops start-up calls with an
                // explicit message.
                if (System.Configuration.ConfigurationManager.AppSettings["MAINURL"] == null || string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["MAINURL"]) || string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["MAINURL"]))
                {
                    throw new Exception("MAINURL is missing");
                }

                url = System.Configuration.ConfigurationManager.AppSettings["MAINURL"].ToString();
                if (!url.EndsWith(@"/"))
                {
                    url = url + @"/";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return url;
        }

        /// <summary>
        /// The reCAPTCHA public key
        /// </summary>
        /// <returns>string</returns>
        public static string reCaptchaPublicKey()
        {
            string captchaKey = string.Empty;

            try
            {
                // A missing or blank key raises an exception naming the key.
                if (System.Configuration.ConfigurationManager.AppSettings["reCaptchaPublicKey"] == null || string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["reCaptchaPublicKey"]) || string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["reCaptchaPublicKey"]))
                {
                    throw new Exception("reCaptchaPublicKey is missing");
                }

                captchaKey = System.Configuration.ConfigurationManager.AppSettings["reCaptchaPublicKey"].ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return captchaKey;
        }

        /// <summary>
        /// The reCAPTCHA private key
        /// </summary>
        /// <returns>string</returns>
        public static string reCaptchaPrivateKey()
        {
            string captchaKey = string.Empty;

            try
            {
                // A missing or blank key raises an exception naming the key.
                if (System.Configuration.ConfigurationManager.AppSettings["reCaptchaPrivateKey"] == null || string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["reCaptchaPrivateKey"]) || string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["reCaptchaPrivateKey"]))
                {
                    throw new Exception("reCaptchaPrivateKey is missing");
                }

                captchaKey = System.Configuration.ConfigurationManager.AppSettings["reCaptchaPrivateKey"].ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return captchaKey;
        }

        /// <summary>
        /// The error translation
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="originalMessage">The original message.</param>
        /// <returns>string translated.</returns>
        public static string GetErrorMessage(int errorCode, string originalMessage)
        {
            string translatedMessage = string.Empty;

            try
            {
                // The resource key is "ERR_" followed by the code; for example, 404 looks up
                // "ERR_404".
                translatedMessage = JalveTix.Library.Properties.ErrorMessages.ResourceManager.GetString("ERR_" + errorCode.ToString());

                // A missing or blank translation, or any lookup error, falls back to the original
                // message.
                if (string.IsNullOrEmpty(translatedMessage) || string.IsNullOrWhiteSpace(translatedMessage))
                {
                    translatedMessage = originalMessage;
                }
            }
            catch (Exception)
            {
                translatedMessage = originalMessage;
            }

            return translatedMessage;
        }

        /// <summary>
        /// The read system parameter
        /// </summary>
        /// <param name="Key">The Key</param>
        /// <param name="MainURL">Main URL for connection</param>
        /// <returns>boolean value for the system paramenter</returns>
        public static bool ReadSystemParametersBoolean(string Key, string MainURL)
        {
            bool retValue = false;

            ObjectSystemParameter objSystemParameter = new ObjectSystemParameter();

            try
            {
                objSystemParameter = ESystemParameters.Get(MainURL, Key, string.Empty);

                // A non-zero ReturnCode becomes an exception carrying the back-end message.
                if (objSystemParameter.ReturnCode != 0)
                {
                    throw new Exception(objSystemParameter.ReturnMessage);
                }
                else
                {
                    // An empty parameter value reads as false. Any other value must be "true" or
                    // "false" in any letter case, or Convert.ToBoolean throws FormatException.
                    if (objSystemParameter.SystemParameter.ParameterValue == string.Empty)
                    {
                        retValue = false;
                    }
                    else
                    {
                        retValue = Convert.ToBoolean(objSystemParameter.SystemParameter.ParameterValue);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retValue;
        }

        /// <summary>
        /// The Read SystemParameters
        /// </summary>
        /// <param name="Key">The Key</param>
        /// <param name="MainURL">Main URL for connection</param>
        /// <returns>String value for the system paramenter</returns>
        public static string ReadSystemParametersString(string Key, string MainURL)
        {
            string retValue = string.Empty;

            ObjectSystemParameter objSystemParameter = new ObjectSystemParameter();

            try
            {
                objSystemParameter = ESystemParameters.Get(MainURL, Key, string.Empty);

                if (objSystemParameter.ReturnCode != 0)
                {
                    throw new Exception(objSystemParameter.ReturnMessage);
                }

                retValue = objSystemParameter.SystemParameter.ParameterValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retValue;
        }

        /// <summary>
        /// Finds a boolean system parameter
        /// </summary>
        /// <param name="Key">The Key</param>
        /// <param name="systemParameterDic">The system parameters dictionary</param>
        /// <returns>Boolean value for the system paramenter</returns>
        public static bool FindSystemParametersBoolean(string Key, System.Collections.Generic.Dictionary<string, string> systemParameterDic)
        {
            bool retValue = false;

            string value = string.Empty;

            try
            {
                // The key is trimmed before lookup. A missing key reads as an empty value, which
                // gives false.
                if (systemParameterDic.ContainsKey(Key.Trim()))
                {
                    value = systemParameterDic[Key.Trim()];
                }

                if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
                {
                    retValue = false;
                }
                else
                {
                    // A value other than "true" or "false" throws and is wrapped by the exception
                    // manager.
                    retValue = Convert.ToBoolean(value);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, false);
            }

            return retValue;
        }

        /// <summary>
        /// Finds a string system parameter
        /// </summary>
        /// <param name="Key">The Key</param>
        /// <param name="systemParameterDic">The system parameters dictionary</param>
        /// <returns>String value for the system paramenter</returns>
        public static string FindSystemParametersString(string Key, System.Collections.Generic.Dictionary<string, string> systemParameterDic)
        {
            string retValue = string.Empty;

            try
            {
                // A missing key returns an empty string.
                if (systemParameterDic.ContainsKey(Key.Trim()))
                {
                    retValue = systemParameterDic[Key.Trim()];
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, false);
            }

            return retValue;
        }

        /// <summary>
        /// Finds an integer system parameter
        /// </summary>
        /// <param name="Key">The Key</param>
        /// <param name="systemParameterDic">The system parameters dictionary</param>
        /// <returns>Integer value for the system paramenter</returns>
        public static int FindSystemParametersInteger(string Key, System.Collections.Generic.Dictionary<string, string> systemParameterDic)
        {
            int retValue = 0;

            string value = string.Empty;

            try
            {
                if (systemParameterDic.ContainsKey(Key.Trim()))
                {
                    value = systemParameterDic[Key.Trim()];
                }

                // A missing or non-numeric value leaves the result at 0 without throwing.
                Int32.TryParse(value, out retValue);
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, false);
            }

            return retValue;
        }

        /// <summary>
        /// Gets the version of this web site
        /// </summary>
        /// <returns>VALREVEX Version Information</returns>
        public static string GetVersionInf()
        {
            // Reads FileVersion from the executing assembly's file and prefixes it with "v.".
            string strVersionInf = (System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).FileVersion;

            return "v." + strVersionInf;
        }

        /// <summary>
        /// Gets the version of the middleware
        /// </summary>
        /// <returns>Ticket Web Version Information</returns>
        public static string GetMWVersionInf()
        {
            string responseVersionInf = string.Empty;

            try
            {
                responseVersionInf = ESystemParameters.GetMWVersion(MainURL(), string.Empty).ReturnMessage;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return responseVersionInf;
        }

        /// <summary>
        /// Changes the web language
        /// </summary>
        /// <param name="language">The new language for web site</param>
        public static void ChangeLanguageMethod(string language)
        {
            try 
            { 
                // A null or empty language leaves the thread cultures unchanged.
                if (language != null && language != string.Empty)
                {
                    // CreateSpecificCulture turns a neutral code such as "es" into a specific
                    // culture, which number and date formatting need. The UI culture keeps the
                    // code as given.
                    System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
                }

                // The cookie is written even when the language is empty, so an empty value can
                // replace a previous choice.
                System.Web.HttpCookie cookie = new System.Web.HttpCookie("Language", language);
                System.Web.HttpContext.Current.Response.Cookies.Add(cookie);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets the available steps
        /// </summary>
        /// <param name="selectedFlowId">Current flow id</param>
        /// <param name="selectedLanguage">Selected language</param>
        /// <returns>The available steps for flow</returns>
        public static System.Collections.Generic.List<Step> GetFormSteps(int selectedFlowId, string selectedLanguage)
        {
            System.Collections.Generic.List<Step> lstSteps = null;

            try
            {
                // A flow id of 0 or less returns null rather than an empty list.
                if (selectedFlowId > 0)
                {
                    ObjectStep objSteps = new ObjectStep();
                    objSteps = EFlow.GetFlowSteps(MainURL(), selectedLanguage, selectedFlowId.ToString(), string.Empty);
                    lstSteps = objSteps.StepList;
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported as a flow configuration problem, with the cause kept as
                // the inner exception.
                throw new Exception("Is necesary reconfigure the web appointment flow", ex);
            }
            
            return lstSteps;
        }

        /// <summary>
        /// Gets the configured flows
        /// </summary>
        /// <param name="language">Language to get the flows</param>
        /// <param name="flowType">The selected flow type</param>
        /// <returns>The configured flows</returns>
        public static System.Collections.Generic.List<JalveTixFlow> GetFlows(string language, int flowType)
        {
            System.Collections.Generic.List<JalveTixFlow> objFlow = new System.Collections.Generic.List<JalveTixFlow>();

            ObjectFlow objResponseFlow = new ObjectFlow();

            try
            {
                objResponseFlow = EFlow.GetFlowAll(MainURL(), language, flowType.ToString(), string.Empty);
                if (objResponseFlow.ReturnCode != 0)
                {
                    throw new Exception(objResponseFlow.ReturnMessage);
                }

                // Only active flows are returned.
                objFlow = objResponseFlow.FlowList.Where(w => w.IsActive).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objFlow;
        }

        /// <summary>
        /// Save in Cache the Congigurations
        /// </summary>
        /// <param name="configurations">moddels with configuration</param>
        public static void SaveCacheObject(Configurations configurations)
        {
            // The entry has a 10-minute sliding expiry and is also evicted whenever
            // App_Data/cache_file.txt changes.
            TimeSpan timeoutCache = new TimeSpan(0, 10, 0);
            System.Web.Caching.CacheDependency dependency = new System.Web.Caching.CacheDependency(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/cache_file.txt"));
            CacheUtil.Add("WA_CONFIGURATIONS_SETTINGS", configurations, dependency, System.Web.Caching.Cache.NoAbsoluteExpiration, timeoutCache, System.Web.Caching.CacheItemPriority.High, null);
        }

        /// <summary>
        /// Return the list of appointments for customer
        /// </summary>
        /// <param name="customerId">Selected Customer id</param>
        /// <returns>List of appointments for customer</returns>
        public static System.Collections.Generic.List<Models.ModelAppointment> LoadExpectedAppointments(int customerId)
        {
            System.Collections.Generic.List<Models.ModelAppointment> appointments = new System.Collections.Generic.List<Models.ModelAppointment>();

            try
            {
                ObjectCustomerGetFutureAppointmentsResults responseAppointments = new ObjectCustomerGetFutureAppointmentsResults();
                // The arguments 0, 0 request every future appointment, both active and omitted.
                responseAppointments = ECustomer.GetFutureAppointments2(MainURL(), customerId, 0, 0, string.Empty);        //// cpId, days, 0 (all appointments and all type (omitted and active)

                if (responseAppointments.ReturnCode != 0)
                {
                    throw new JalveTixException(responseAppointments.ReturnMessage, responseAppointments.ReturnCode);
                }

                foreach (var resultAppointment in responseAppointments.ListCustomerGetFutureAppointmentsResults)
                {
                    // The time uses "hh", a 12-hour clock with no AM/PM marker.
                    appointments.Add(new Models.ModelAppointment()
                    {
                        Id = resultAppointment.Id,
                        ProcessId = resultAppointment.ProcessId,
                        Name = string.Format(MyAppointments.AppointmentDetail, resultAppointment.ServiceName, resultAppointment.AppointmentDate.ToString("MM/dd/yyyy"), resultAppointment.AppointmentDate.ToString("hh:mm")),
                        Address = resultAppointment.UnitName + " - " + resultAppointment.UnitAddress
                    });
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return appointments;
        }

        /// <summary>
        /// Return the list of cases for customer
        /// </summary>
        /// <param name="customerId">Selected Customer id</param>
        /// <param name="languageCode">The language code</param>
        /// <returns>List of cases for customer</returns>
        public static System.Collections.Generic.List<JalveTix.Library.Class.Case> LoadExpectedCases(int customerId, string languageCode = "en")
        {
            ObjectCase responseCases = new ObjectCase();

            try
            {
                //// cpId, languageCode 
                responseCases = JalveTix.Library.Interfase.ECase.CaseGetbyCustomerId(Util.MainURL(), customerId, languageCode, string.Empty);

                if (responseCases.ReturnCode != 0)
                {
                    throw new JalveTixException(responseCases.ReturnMessage, responseCases.ReturnCode);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw JalveTix.Library.Class.ExceptionManager.GetException(ex, true);
            }

            return responseCases.CaseList;
        }

        /// <summary>
        /// Base64 the Encode.
        /// </summary>
        /// <param name="plainText">The plainText.</param>
        /// <returns>base64 Coded string.</returns>
        public static string Base64Encode(string plainText)
        {
            // Text is encoded as UTF-8, so a non-ASCII character such as "é" takes two bytes
            // before encoding.
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Base64 the Decode.
        /// </summary>
        /// <param name="base64EncodedData">The base64Encoded data.</param>
        /// <returns>encoding from base64.</returns>
        public static string Base64Decode(string base64EncodedData)
        {
            // Input that is not valid Base64 throws FormatException.
            byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Loads the units based on services
        /// </summary>
        /// <param name="pageCount">The pages count.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="type">The type.</param>
        /// <param name="selectedFlowId">The selected flow id.</param>
        /// <param name="groupedBy">The configurqation grouped njamer.</param>
        /// <param name="unitId">The selected unit</param>
        /// <param name="serviceId">The selected service id</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        /// <param name="searchPhrase">The search phrase.</param>
        /// <param name="appointmentTypeId">The service appointment type id.</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>List of Calendars</returns>
        public static object LoadServices(ref int pageCount, ref int rowCount, EService.ServiceQueueManagment type, int selectedFlowId, int groupedBy, int unitId = 0, int serviceId = 0, string serviceName = "", int serviceTypeId = 0, string serviceAppointmentTypeName = "", string selectedLanguage = "en", string searchPhrase = "", int appointmentTypeId = 0, int currentPage = 1, int pageSize = 0)
        {
            ObjectService responseServices = new ObjectService();
            bool showDrafts = false;
            bool showOffLine = false;

            try
            {
                // The All type also lists draft and offline services.
                if (type == EService.ServiceQueueManagment.ALL)
                {
                    showDrafts = true;
                    showOffLine = true;
                }

                responseServices = EService.GetServicesByFilteringGroupByNameAndUnitsPaging(MainURL(), type, selectedLanguage, true, string.Empty, serviceName, false, showDrafts, showOffLine, serviceAppointmentTypeName, serviceTypeId, searchPhrase, appointmentTypeId, unitId, pageSize, currentPage , groupedBy);

                if (responseServices.ReturnCode != 0)
                {
                    throw new Exception(responseServices.ReturnMessage);
                }

                // The page and row counts are written only after a successful call.
                pageCount = responseServices.ReturnPages;
                rowCount = responseServices.ReturnRows;

                // The return type depends on groupedBy: 0 gives the flat ServiceList, anything
                // else gives ServicesListByGroup. Callers must cast accordingly.
                if (groupedBy == 0)
                {
                    return responseServices.ServiceList;
                }
                else
                {
                    return responseServices.ServicesListByGroup;
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw JalveTix.Library.Interfase.EExceptionManager.EGetException(MainURL(), ex, true);
            }
        }

        /// <summary>
        /// Loads the units.
        /// </summary>
        /// <param name="rowCount">The row number of all avaiables.</param>
        /// <param name="pageCount">The row number of all avaiables.</param>
        /// <param name="type">The type.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="selectedLanguage">The selected app language.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="searchPhrase">The search phrase.</param>
        /// <param name="appointmentTypeId">The service appointment type id.</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="longitude">The longitude value.</param>
        /// <param name="latitude">The latitude value.</param>
        /// <param name="zipcode">The zipcode value.</param>
        /// <param name="priorityOverZipCode">The priority over zip-code logic.</param>
        /// <returns> List of Units</returns>
        public static System.Collections.Generic.List<Unit> LoadUnits(ref int rowCount,ref int pageCount, EService.ServiceQueueManagment type, int unitId = 0, string serviceName = "", string selectedLanguage = "en", string serviceAppointmentTypeName = "", int serviceTypeId = 0, string searchPhrase = "", int appointmentTypeId = 0, int currentPage = 1, int pageSize = 0, decimal? longitude = null, decimal? latitude = null, int zipcode = 0, bool priorityOverZipCode = false)
        {
            System.Collections.Generic.List<Unit> objUnit = new System.Collections.Generic.List<Unit>();
            ObjectUnit objResponseUnit = new ObjectUnit();
            bool showDrafts = false;
            bool showOffLine = false;
            string partialResultValue = string.Empty;

            try
            {
                partialResultValue = MainURL();
                if (type == EService.ServiceQueueManagment.ALL)
                {
                    showDrafts = true;
                    showOffLine = true;
                }

                // Any type other than ALL or FIFO is sent as Calendar. The ALL type also
                // includes draft and offline units.
                objResponseUnit = EUnit.UnitsGetConfiguredFilteredWithPaging(partialResultValue, unitId, true, true, type == EService.ServiceQueueManagment.ALL ? ServiceProfile.QueueManagement.Bouth : (type == EService.ServiceQueueManagment.FIFO ? ServiceProfile.QueueManagement.FIFO : ServiceProfile.QueueManagement.Calendar), selectedLanguage, showDrafts, showOffLine, serviceName, serviceTypeId, serviceAppointmentTypeName, appointmentTypeId, searchPhrase, longitude, latitude, zipcode, priorityOverZipCode, pageSize, currentPage, string.Empty);

                if (objResponseUnit.ReturnCode != 0)
                {
                    // Any non-zero return code is replaced by error 1000015, and the back-end
                    // message is not passed on.
                    throw EExceptionManager.EGetException(partialResultValue, 1000015, false, null, JalveTixException.ExceptionSeverity.Error);
                }

                objUnit = objResponseUnit.UnitList;
                rowCount = objResponseUnit.ReturnRows;
                pageCount = objResponseUnit.ReturnPages;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return objUnit;
        }

        /// <summary>
        /// Loads the units by location.
        /// </summary>
        /// <param name="rowCount">Number of rows.</param>
        /// <param name="pageCount">Number of pages.</param>
        /// <param name="type">The type of serices.</param>
        /// <param name="lat">The latitude in string format.</param>
        /// <param name="lng">The longitude in string format.</param>
        /// <param name="input">The KeyUp value in the search component.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="selectedLanguage">The app selected language.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="searchPhrase">The search phrase.</param>
        /// <param name="appointmentTypeId">The appointment type id.</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="zipcode">The zipcode value.</param>
        /// <param name="priorityOverZipCode">The priority over zip-code logic.</param>
        /// <returns>List of units</returns>
        public static System.Collections.Generic.List<Unit> LoadUnitsByLocation(ref int rowCount, ref int pageCount, EService.ServiceQueueManagment type, string lat, string lng, string input, int unitId = 0, string serviceName = "", string selectedLanguage = "en", string serviceAppointmentTypeName = "", int serviceTypeId = 0, string searchPhrase = "", int appointmentTypeId = 0, int currentPage = 1, int pageSize = 0, int zipcode = 0, bool priorityOverZipCode = false)
        {
            System.Collections.Generic.List<Unit> objUnit = new System.Collections.Generic.List<Unit>();
            ObjectUnit objResponseUnit = new ObjectUnit();
            bool showDrafts = false;
            bool showOffLine = false;
            string partialResultValue = string.Empty;
            decimal? latitude = null;
            decimal? longitude = null;

            try
            {
                partialResultValue = MainURL();
                if (type == EService.ServiceQueueManagment.ALL)
                {
                    showDrafts = true;
                    showOffLine = true;
                }

                // Coordinates are used only when both are present. If either is missing, neither
                // is sent.
                if (!string.IsNullOrEmpty(lat) && !string.IsNullOrWhiteSpace(lat) && !string.IsNullOrEmpty(lng) && !string.IsNullOrWhiteSpace(lng))
                {
                    // Convert.ToDecimal parses with the current thread culture, which
                    // ChangeLanguageMethod sets, so the decimal separator depends on the chosen
                    // language.
                    longitude = Convert.ToDecimal(lng);
                    latitude = Convert.ToDecimal(lat);
                }

                objResponseUnit = EUnit.UnitsGetConfiguredFilteredWithPaging(partialResultValue, unitId, true, true, type == EService.ServiceQueueManagment.ALL ? ServiceProfile.QueueManagement.Bouth : (type == EService.ServiceQueueManagment.FIFO ? ServiceProfile.QueueManagement.FIFO : ServiceProfile.QueueManagement.Calendar), selectedLanguage, showDrafts, showOffLine, serviceName, serviceTypeId, serviceAppointmentTypeName, appointmentTypeId, searchPhrase, longitude, latitude, zipcode, priorityOverZipCode, pageSize, currentPage, string.Empty);

                if (objResponseUnit.ReturnCode != 0)
                {
                    throw EExceptionManager.EGetException(partialResultValue, 1000015, false, null, JalveTixException.ExceptionSeverity.Error);
                }

                objUnit = objResponseUnit.UnitList;
                rowCount = objResponseUnit.ReturnRows;
                pageCount = objResponseUnit.ReturnPages;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return objUnit;
        }

        /// <summary>
        /// Loads the units by ZipCode.
        /// </summary>
        /// <param name="rowCount">Number of rows.</param>
        /// <param name="pageCount">Number of pages.</param>
        /// <param name="type">The type of serices.</param>
        /// <param name="zipCode">The zipcode value.</param>
        /// <param name="input">The KeyUp value in the search component.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="selectedLanguage">The app selected language.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="searchPhrase">The search phrase.</param>
        /// <param name="appointmentTypeId">The appointment type id.</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="latitude">The latitude.</param>
        /// <param name="priorityOverZipCode">The priority over zip-code logic.</param>
        /// <returns>List of units</returns>
        public static System.Collections.Generic.List<Unit> LoadUnitsByZipCode(ref int rowCount, ref int pageCount, EService.ServiceQueueManagment type, string zipCode, string input, int unitId = 0, string serviceName = "", string selectedLanguage = "en", string serviceAppointmentTypeName = "", int serviceTypeId = 0, string searchPhrase = "", int appointmentTypeId = 0, int currentPage = 1, int pageSize = 0, decimal? longitude = null, decimal? latitude = null, bool priorityOverZipCode = false)
        {
            System.Collections.Generic.List<Unit> objUnit = new System.Collections.Generic.List<Unit>();
            ObjectUnit objResponseUnit = new ObjectUnit();
            bool showDrafts = false;
            bool showOffLine = false;
            string partialResultValue = string.Empty;
            
            try
            {
                partialResultValue = MainURL();
                if (type == EService.ServiceQueueManagment.ALL)
                {
                    showDrafts = true;
                    showOffLine = true;
                }

                // The zip code goes through Convert.ToInt32. Leading zeros are lost ("01234"
                // becomes 1234), a non-numeric value throws, and null becomes 0.
                objResponseUnit = EUnit.UnitsGetConfiguredFilteredWithPaging(partialResultValue, unitId, true, true, type == EService.ServiceQueueManagment.ALL ? ServiceProfile.QueueManagement.Bouth : (type == EService.ServiceQueueManagment.FIFO ? ServiceProfile.QueueManagement.FIFO : ServiceProfile.QueueManagement.Calendar), selectedLanguage, showDrafts, showOffLine, serviceName, serviceTypeId, serviceAppointmentTypeName, appointmentTypeId, searchPhrase, longitude, latitude, Convert.ToInt32(zipCode), priorityOverZipCode, pageSize, currentPage, string.Empty);

                if (objResponseUnit.ReturnCode != 0)
                {
                    throw EExceptionManager.EGetException(partialResultValue, 1000015, false, null, JalveTixException.ExceptionSeverity.Error);
                }

                objUnit = objResponseUnit.UnitList;
                rowCount = objResponseUnit.ReturnRows;
                pageCount = objResponseUnit.ReturnPages;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return objUnit;
        }

        /// <summary>
        /// Gets the customer from using the type
        /// </summary>
        /// <param name="type">The current Form type</param>
        /// <param name="customerId">The id</param>
        /// <param name="selectedLanguage">The selected language</param>
        /// <returns>customer form result</returns>
        public static System.Collections.Generic.List<JalveTix.Library.Class.CustomerForm> GetCustomerForm(JalveTix.Library.Class.CustomerForm.FormTypeFilter type, int customerId = 0, string selectedLanguage = "en")
        {
            System.Collections.Generic.List<JalveTix.Library.Class.CustomerForm> customerFormList = new System.Collections.Generic.List<JalveTix.Library.Class.CustomerForm>();
            ObjectCustomerForm customerForm = new ObjectCustomerForm();
            string partialResultValue = string.Empty;

            try
            {
                partialResultValue = MainURL();
                // A positive customer id returns the form definitions together with that
                // customer's stored values. Otherwise only blank definitions are returned.
                if (customerId > 0)
                {
                    customerForm = JalveTix.Library.Interfase.ECustomerForm.GetDefinitionsWithCustomer(partialResultValue, customerId.ToString(), selectedLanguage, "0", string.Empty, type);
                }
                else
                {
                    customerForm = JalveTix.Library.Interfase.ECustomerForm.GetDefinitions(partialResultValue, selectedLanguage, "0", string.Empty, type);
                }

                customerFormList = customerForm.CustomerForms;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw JalveTix.Library.Interfase.EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return customerFormList;
        }

        /// <summary>
        /// Saves the information for customer
        /// </summary>
        /// <param name="collection">Form Collection</param>
        /// <param name="formType">The form type.</param>
        /// <param name="customerId">Current Customer Id 0 always save a new customer, bigger than 0 update the customer</param>
        /// <param name="selectedLanguage">Selected Language</param>
        /// <returns>customer saved id</returns>
        public static int SaveCustomer(System.Web.Mvc.FormCollection collection, JalveTix.Library.Class.CustomerForm.FormTypeFilter formType, int customerId = 0, string selectedLanguage = "en")
        {
            // Default value at var
            string iPersonalId = string.Empty;    
            string idTypeId = "0";          // For all web cases should be "0"
            string iDOB = string.Empty;
            string iEmail = string.Empty;
            string iFirstName = string.Empty;
            string iLastName = string.Empty;
            string iMiddleName = string.Empty;
            string iPrefix = string.Empty;
            string iSex = "0";
            string iTelNumber1 = string.Empty;
            string iTelNumber2 = string.Empty;
            int personalIdColumnId = 0;
            System.Collections.Generic.Dictionary<int, string> contentTemplates = new System.Collections.Generic.Dictionary<int, string>();
            string jsonCustmerParameters = string.Empty;
            string hostURL = string.Empty;
            int id = 0;

            try
            {
                hostURL = MainURL();
                ObjectCustomerForm currentCustomerForm = new ObjectCustomerForm();
                currentCustomerForm = JalveTix.Library.Interfase.ECustomerForm.GetDefinitions(hostURL, selectedLanguage, "0", string.Empty, formType);

                foreach (JalveTix.Library.Class.CustomerForm formData in currentCustomerForm.CustomerForms)
                {
                    if (collection[formData.ColumnName] != null)
                    {
                        // A hidden PERSONALID field stores, in DefaultValue, the CustomerFormId of
                        // another field whose posted value becomes the personal id. When that
                        // field is missing or was not posted, the PERSONALID value itself is used.
                        if (formData.ColumnName.ToUpper().Trim() == "PERSONALID")
                        {
                            if (formData.ShowField == true)
                            {
                                iPersonalId = collection[formData.ColumnName];
                            }
                            else
                            {
                                // DefaultValue must be numeric here, or Convert.ToInt32 throws.
                                personalIdColumnId = System.Convert.ToInt32(formData.DefaultValue);

                                if (currentCustomerForm.CustomerForms.Exists(x => x.CustomerFormId == personalIdColumnId) && collection[currentCustomerForm.CustomerForms.Find(x => x.CustomerFormId == personalIdColumnId).ColumnName] != null)
                                {
                                    iPersonalId = collection[currentCustomerForm.CustomerForms.Find(x => x.CustomerFormId == personalIdColumnId).ColumnName];
                                }
                                else
                                {
                                    iPersonalId = collection[formData.ColumnName];
                                }
                            }
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "CUSTOMERIDTYPEID")
                        {
                            idTypeId = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "EXTREF")
                        {
                            string extReference = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "ISACTIVE")
                        {
                            string isActive = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "FIRSTNAME")
                        {
                            iFirstName = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "LASTNAME")
                        {
                            iLastName = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "CUSTOMERLEVELID")
                        {
                            string customerLevelPriorityId = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "TELNUMBER1")
                        {
                            iTelNumber1 = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "EMAIL")
                        {
                            iEmail = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "TELNUMBER2")
                        {
                            iTelNumber2 = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "NOTES")
                        {
                            string notes = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "DOB")
                        {
                            iDOB = collection[formData.ColumnName];                                                            
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "SEX")
                        {
                            iSex = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "USERID")
                        {
                            string userId = collection[formData.ColumnName];
                        }
                        else if (formData.ColumnName.ToUpper().Trim() == "USERNAME")
                        {
                            string username = collection[formData.ColumnName];
                        }
                        else if (formData.IsCustomProperty)
                        {
                            // ControlType 1 is a checkbox. A posted value containing "on" is
                            // stored as "1" and one containing "off" as "0"; any other value is
                            // stored as sent.
                            if (formData.ControlType == 1 && collection[formData.ColumnName].ToString().Contains("on"))
                            {
                                // A custom property's ColumnName must be numeric, because it
                                // becomes the dictionary key. A duplicate ColumnName makes Add
                                // throw.
                                contentTemplates.Add(System.Convert.ToInt32(formData.ColumnName), "1");
                            }
                            else if (formData.ControlType == 1 && collection[formData.ColumnName].ToString().Contains("off"))
                            {
                                contentTemplates.Add(System.Convert.ToInt32(formData.ColumnName), "0");
                            }
                            else
                            {
                                contentTemplates.Add(System.Convert.ToInt32(formData.ColumnName), collection[formData.ColumnName]);
                            }
                        }
                    }
                    else
                    {
                        if (formData.IsCustomProperty)
                        {
                            // Browsers do not post unchecked checkboxes, so an absent checkbox is
                            // stored as "0". Other absent custom fields take their DefaultValue.
                            if (formData.ControlType == 1)
                            {
                                contentTemplates.Add(System.Convert.ToInt32(formData.ColumnName), "0");   
                            }
                            else
                            {
                                contentTemplates.Add(System.Convert.ToInt32(formData.ColumnName), formData.DefaultValue);
                            }
                        }
                    }
                }

                if (collection.AllKeys.Contains("Password"))
                {
                    string password = collection["Password"].ToString();
                }

                if (collection.AllKeys.Contains("PasswordQuestion"))
                {
                    string passwordQuestion = collection["PasswordQuestion"].ToString();
                }

                if (collection.AllKeys.Contains("PasswordAnswer"))
                {
                    string passwordAnser = collection["PasswordAnswer"].ToString();
                }
                                
                jsonCustmerParameters = JalveTix.Library.Class.Util.CPDictionaryToString(contentTemplates);
                // The last-but-one customer id argument decides the operation: 0 creates a
                // customer and a positive id updates that customer. The returned Id is the saved
                // customer.
                id = ECustomer.Save(hostURL, iPersonalId, idTypeId, string.Empty, "0", string.Empty, jsonCustmerParameters, iEmail, iFirstName, "true", "false", "false", selectedLanguage, iLastName, iMiddleName, iPrefix, "0", iSex, iTelNumber1, iTelNumber2, "0", customerId.ToString(), "true", iDOB, string.Empty).Id;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return id;
        }

        /// <summary>
        /// create the custumer e-ticket
        /// </summary>
        /// <param name="serviceId">the service id</param>
        /// <param name="classificationList">list of classification</param>
        /// <param name="customerId">le cliente id</param>
        /// <param name="selectedLanguage">The language</param>
        /// <param name="proCustomProperties">The process custom properties</param>
        /// <returns>return the process id</returns>
        public static int CreateNewETicket(int serviceId, System.Collections.Generic.List<int> classificationList, int customerId = 0, string selectedLanguage = "en", System.Collections.Generic.Dictionary<int, string> proCustomProperties = null)
        {
            ResultObjectBase response = new ResultObjectBase();

            try
            {
                //// int serviceId, int objectGepId, int cpId, int customerId, string languageCode, string dateTimeToEnqueue, string starts, string remarks, List<int> valrevexClassifications, bool demoMode, int officeId, int terminalMacAddressId, int terminalMacAddressPrinterId, int appjSessionId, string appjCustomerUniqueInfo, int ticketWebClientId, int groupId, int customerOfflinedProcessId, string numberOfParticipants
                response = EProcess.ProcessEnqueue(Util.MainURL(), serviceId, 0, 0, customerId, selectedLanguage, string.Empty, string.Empty, string.Empty, classificationList, false, 0, 0, 0, 0, string.Empty, 0, 0, 0, string.Empty, proCustomProperties);
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            // Returns the id of the enqueued process.
            return response.Id;
        }

        /// <summary>
        /// Validates the service id and the VALREVEXClassification from content parameters, to validate the configuration
        /// </summary>
        /// <param name="valrevexClassificationMarkId">The VALREVEXClassification content parameter id.</param>
        /// <param name="serviceId">The service id.</param>
        /// <returns>Boolean value, Exists or Not</returns>
        public static bool ValidateServiceHasClassification(int valrevexClassificationMarkId, int serviceId)
        {
            bool retValue = false;
            ObjectSystemParameter response = new ObjectSystemParameter();

            try
            {
                //// valrevexClassificationMarkId, serviceId 
                response = EService.CheckClassificationIdExist(MainURL(), serviceId, valrevexClassificationMarkId, string.Empty);
                
                // The back end reports a match as the parameter value "1". Any other value means
                // the classification is not linked to the service.
                if (response.SystemParameter.ParameterValue == "1")
                {
                    retValue = true;
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return retValue;
        }

        /// <summary>
        /// Get filtered grouped slots 
        /// </summary>
        /// <param name="selectedDate">The selected date.</param>
        /// <param name="calendarId">The calendar id</param>
        /// <param name="serviceAppointmentTypeId">The service group id</param>
        /// <returns> the grouped time slots</returns>
        public static ObjectGroupCalendarSlots GetFilterSlots(DateTime selectedDate, int calendarId, int serviceAppointmentTypeId)
        {
            ObjectGroupCalendarSlots cSlots = null;

            try
            {
                // A calendar id of 0 or less returns null without calling the back end.
                if (calendarId > 0)
                {
                    string MainURL = Util.MainURL();
                    //// string mainURL, int cpId, int serviceGroupingId, int appServiceGroupingId, string languageCode, string screenSaverSessionId
                    cSlots = JalveTix.Library.Interfase.ECalendar.GetSlotsGrouped(MainURL, calendarId, serviceAppointmentTypeId, 0, string.Empty);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return cSlots;
        }

        /// <summary>
        /// Get filtered grouped slots 
        /// </summary>
        /// <param name="selectedDate">The selected date.</param>
        /// <param name="calendarId">The calendar id</param>
        /// <param name="serviceAppointmentTypeId">The service group id</param>
        /// <returns> the grouped time slots</returns>
        public static ObjectGroupCalendarSlots GetFilterSlotsAsString(DateTime selectedDate, int calendarId, int serviceAppointmentTypeId)
        {
            ObjectGroupCalendarSlots cSlots = new ObjectGroupCalendarSlots();

            try
            {
                // A calendar id of 0 or less returns an empty slots object rather than null.
                if (calendarId > 0)
                {
                    string MainURL = Util.MainURL();
                    //// string mainURL, int cpId, int serviceGroupingId, int appServiceGroupingId, string languageCode, string screenSaverSessionId
                    cSlots = JalveTix.Library.Interfase.ECalendar.GetSlotsGrouped(MainURL, calendarId, serviceAppointmentTypeId, 0, string.Empty);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return cSlots;
        }

        /// <summary>
        /// Gets the calendars.
        /// </summary>
        /// <param name="serviceAppointmentTypeId">Type of the service appointment.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <returns>The list of calendars</returns>
        public static ObjectService GetCalendars(int serviceAppointmentTypeId, int serviceId)
        {
            ObjectService propertyReturn = null;
            System.Collections.Generic.List<Calendar> emptycals = new System.Collections.Generic.List<Calendar>();

            int amount = 0;
            int minamount = 0;
            string MainURL = string.Empty;

            try
            {
                MainURL = Util.MainURL();

                // Both settings go through Convert.ToInt32. A missing or non-numeric value throws,
                // and the error reaches the caller through the exception manager.
                amount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarDayInAdvance", MainURL));
                minamount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarMinDaysBCA", MainURL));

                //// int serviceId, DateTime fromDate, DateTime toDate, int appServiceGroupingId, int selectedCalendarId, string screenSaverSessionId
                propertyReturn = JalveTix.Library.Interfase.EService.GetCalendars(MainURL, serviceId, System.DateTime.Now.AddDays(minamount), System.DateTime.Now.AddDays(amount + minamount), serviceAppointmentTypeId != 0 ? serviceAppointmentTypeId : 0, string.Empty);

                // Each calendar costs one extra slot request. A calendar with no grouped slots is
                // collected here so it can be dropped.
                foreach (var cal in propertyReturn.Calendars)
                {
                    DateTime calendarDate = cal.CalendarDate;

                    //// Get grouped slots (from API, by passing zero the API will return everything)
                    if (GetFilterSlots(calendarDate.Date, cal.Id, serviceAppointmentTypeId).GroupCalendarSlots.Count == 0)
                    {
                        emptycals.Add(cal);
                    }
                }

                //// Remove the empty calendars
                foreach (Calendar calToremove in emptycals)
                {
                    propertyReturn.Calendars.Remove(calToremove);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(Util.MainURL(), ex, true);
            }

            return propertyReturn;
        }

        /// <summary>
        /// Loads the calendars.
        /// </summary>
        /// <param name="serviceAppointmentTypeId">Type of the service appointment.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <returns>List of calendars for configure the datepicker.</returns>
        public static string LoadCalendars(int serviceAppointmentTypeId, int serviceId)
        {
            string calendarJSON = string.Empty;

            try
            {
                //// Get available calendars
                ObjectService calResponse = GetCalendars(serviceAppointmentTypeId, serviceId);

                //// Just keep the ones that are not full, so they can be selected (from start)
                calResponse.Calendars.RemoveAll(x => x.IsFull);

                for (int i = 0; i < calResponse.Calendars.Count; i++)
                {
                    // Produces "M/d/yyyy&" per date, with no zero padding and a trailing "&" after
                    // the last entry as well. No calendars gives an empty string.
                    calendarJSON = calendarJSON + calResponse.Calendars[i].CalendarDate.ToString("%M/%d/yyyy") + "&";
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return calendarJSON;
        }

        /// <summary>
        /// Loads the calendars with filtering.
        /// </summary>
        /// <param name="bestserviceMatch">Best service type match.</param>
        /// <param name="bestServiceTypeMatch">Service type used for the appintment type selected.</param>
        /// <param name="NextAvailableCalendarId">The next available calendar identifier.</param>
        /// <param name="NextAvailableDate">The next available date.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceAppointmentTypeId">The service appointment type identifier.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <returns>The list of calendars filtred by service-unit-service type or appointment type</returns>
        public static string LoadCalendarsWithFiltering(ref int bestserviceMatch, ref int bestServiceTypeMatch, ref int NextAvailableCalendarId, ref DateTime NextAvailableDate, int serviceId = 0, int unitId = 0, int serviceAppointmentTypeId = 0, string serviceAppointmentTypeName = "")
        {
            string calendarJSON = string.Empty;
            int amount = 0;
            int minamount = 0;
            string mainURL = string.Empty;
            ObjectCalendar objResponse = new ObjectCalendar();

            try
            {
                mainURL = Util.MainURL();

                amount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarDayInAdvance", mainURL));
                minamount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarMinDaysBCA", mainURL));
                
                //// Call the API to pull the calendars
                int connectorId = 0;
                int serviceMatch = 0;
                                              /// string mainURL, DateTime dtmFrom, DateTime dtmTo, int serviceId, int unitId, int serviceAppointmentTypeId, string screenSaverSessionId 
                objResponse = JalveTix.Library.Interfase.ECalendar.GetCalendarsWithFiltering(mainURL, ref connectorId, ref serviceMatch, DateTime.Now.AddDays(minamount), DateTime.Now.AddDays(amount + minamount), serviceId, unitId, serviceAppointmentTypeId, serviceAppointmentTypeName, string.Empty);
                // The best-match outputs are set before any filtering, so they are filled even
                // when every calendar turns out to be full.
                bestserviceMatch = objResponse.BestServiceMatch;
                bestServiceTypeMatch = objResponse.BestServiceTypeIdMatch;

                //// Just keep the ones that are not full, so they can be selected (from start)
                objResponse.CalendarsByFilteringResult.RemoveAll(x => x.IsFull);

                //// Create the string with the available calendars from all those left (by default the first time is selected)
                for (int eachCalendar = 0; eachCalendar < objResponse.CalendarsByFilteringResult.Count; eachCalendar++)
                {
                    // The first remaining calendar, in the order the API returned it, becomes the
                    // preselected date and calendar id. When none remain, NextAvailableDate and
                    // NextAvailableCalendarId keep the caller's values.
                    if (eachCalendar == 0)
                    {
                        NextAvailableDate = objResponse.CalendarsByFilteringResult[eachCalendar].CalendarDate;
                        NextAvailableCalendarId = objResponse.CalendarsByFilteringResult[eachCalendar].Id;
                    }

                    calendarJSON = calendarJSON + objResponse.CalendarsByFilteringResult[eachCalendar].CalendarDate.ToString("%M/%d/yyyy") + "&";
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return calendarJSON;
        }

        /// <summary>
        /// Loads the calendars with filtering.
        /// </summary>
        /// <param name="bestserviceMatch">Best service type match.</param>
        /// <param name="bestServiceTypeMatch">Service type used for the appintment type selected.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceAppointmentTypeId">The service appointment type identifier.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <returns>The list of calendars filtred by service-unit-service type or appointment type</returns>
        public static System.Collections.Generic.List<JalveTix.Library.Class.Calendar> LoadCalendarsWithFilteringAsListString(ref int bestserviceMatch, ref int bestServiceTypeMatch, int serviceId = 0, int unitId = 0, int serviceAppointmentTypeId = 0, string serviceAppointmentTypeName = "")
        {
            System.Collections.Generic.List<JalveTix.Library.Class.Calendar> calendarJSON = new System.Collections.Generic.List<JalveTix.Library.Class.Calendar>();
            int amount = 0;
            int minamount = 0;
            string mainURL = string.Empty;
            ObjectCalendar objResponse = new ObjectCalendar();

            try
            {
                mainURL = Util.MainURL();

                amount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarDayInAdvance", mainURL));
                minamount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarMinDaysBCA", mainURL));

                //// Call the API to pull the calendars
                int connectorId = 0;
                int serviceMatch = 0;
                                              /// string mainURL, DateTime dtmFrom, DateTime dtmTo, int serviceId, int unitId, int serviceAppointmentTypeId, string screenSaverSessionId 
                objResponse = JalveTix.Library.Interfase.ECalendar.GetCalendarsWithFiltering(mainURL, ref connectorId, ref serviceMatch, DateTime.Now.AddDays(minamount), DateTime.Now.AddDays(amount + minamount), serviceId, unitId, serviceAppointmentTypeId, serviceAppointmentTypeName, string.Empty);
                bestserviceMatch = objResponse.BestServiceMatch;
                bestServiceTypeMatch = objResponse.BestServiceTypeIdMatch;

                // This variant keeps full calendars, so callers receive every date in the window
                // and have to check IsFull themselves.
                calendarJSON = objResponse.CalendarsByFilteringResult;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            // The result is sorted by date here, whatever order the API used.
            return calendarJSON.OrderBy(x => x.CalendarDate).ToList();
        }

        /// <summary>
        /// Loads the calendars with filtering.
        /// </summary>
        /// <param name="bestserviceMatch">Best service type match.</param>
        /// <param name="bestServiceTypeMatch">Service type used for the appintment type selected.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceAppointmentTypeId">The service appointment type identifier.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <returns>The list of calendars filtred by service-unit-service type or appointment type</returns>
        public static System.Collections.Generic.List<System.DateTime> LoadCalendarsWithFilteringAsDateList(ref int bestserviceMatch, ref int bestServiceTypeMatch, int serviceId = 0, int unitId = 0, int serviceAppointmentTypeId = 0, string serviceAppointmentTypeName = "")
        {
            System.Collections.Generic.List<DateTime> calendarJSON = new System.Collections.Generic.List<DateTime>();
            int amount = 0;
            int minamount = 0;
            string mainURL = string.Empty;
            ObjectCalendar objResponse = new ObjectCalendar();

            try
            {
                mainURL = Util.MainURL();

                amount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarDayInAdvance", mainURL));
                minamount = Convert.ToInt32(Util.ReadSystemParametersString("Appointment_CalendarMinDaysBCA", mainURL));

                //// Call the API to pull the calendars
                int connectorId = 0;
                int serviceMatch = 0;

                                        //// string mainURL, DateTime dtmFrom, DateTime dtmTo, int serviceId, int unitId, int serviceAppointmentTypeId, string screenSaverSessionId 
                objResponse = JalveTix.Library.Interfase.ECalendar.GetCalendarsWithFiltering(mainURL, ref connectorId, ref serviceMatch, DateTime.Now.AddDays(minamount), DateTime.Now.AddDays(amount + minamount), serviceId, unitId, serviceAppointmentTypeId, serviceAppointmentTypeName, string.Empty);
                bestserviceMatch = objResponse.BestServiceMatch;
                bestServiceTypeMatch = objResponse.BestServiceTypeIdMatch;

                //// Just keep the ones that are not full, so they can be selected (from start)
                objResponse.CalendarsByFilteringResult.RemoveAll(x => x.IsFull);

                //// Create the list with the available calendars from all those left
                for (int eachCalendar = 0; eachCalendar < objResponse.CalendarsByFilteringResult.Count; eachCalendar++)
                {
                    calendarJSON.Add(objResponse.CalendarsByFilteringResult[eachCalendar].CalendarDate);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return calendarJSON;
        }

        /// <summary>
        /// Loads the id types.
        /// </summary>
        /// <returns>list of customer id type.</returns>
        public static System.Collections.Generic.List<CustomerIdType> LoadIdTypes()
        {
            ObjectCustomerIdType idTypeList = new ObjectCustomerIdType();
            System.Collections.Generic.List<CustomerIdType> responseIdTypeList = new System.Collections.Generic.List<CustomerIdType>();
            
            try
            {
                idTypeList = JalveTix.Library.Interfase.ECustomerIdType.GetAll(MainURL(), true, string.Empty);
                responseIdTypeList = idTypeList.CustomerIdTypesList;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw JalveTix.Library.Interfase.EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return responseIdTypeList;
        }

        /// <summary>
        /// Saves the appoitnment.
        /// </summary>
        /// <param name="configurations">The config model object.</param>
        /// <param name="currentInfo">The current information.</param>
        /// <param name="processClassifications">The process classifications.</param>
        /// <param name="customerId">The current customer identifier.</param>
        /// <returns>The id of the created appointment</returns>
        public static int SaveAppoitnment(Configurations configurations, JalveTix.Library.Class.CurrentInfo currentInfo, System.Collections.Generic.List<int> processClassifications, int customerId)
        {
            int retValue = 0;

            JalveTix.Library.Result.ResultObjectBase response;
            string partialResultValue = string.Empty;
            try
            {
                partialResultValue = MainURL();
                           /// int serviceId, DateTime appDate, int customerId, int cpId, int appServiceGroupingId, string appSubject, string appNotes, string appNumberOfParticipants, List<int> valrevexClassifications, bool demoMode, string languageCode, bool northWestStyle, bool forceSimultaneousAppointment, bool forceWastedDuration, bool acfDebug, int headId, int codId, int ardId, long firstSelectedSlot, int calendarSelectedId, int adminViewMode, int reservationFee, bool reservationFeeExended, bool useEcheckFlag, int adminCustomerId, string parameters, string screenSaverSessionId, Dictionary<int, string> appCusomProperties
                response = EService.ServiceSetAppoiment(partialResultValue, currentInfo.ServiceId, currentInfo.SelectedDate.AddMinutes(currentInfo.SelectedTime), customerId, 0, currentInfo.ServiceAppointmentTypeId, currentInfo.Subject, string.Empty, currentInfo.NumberOfParticipants, processClassifications, false, currentInfo.SelectedLanguage, false, configurations.ForceSimultaneousAppointment, configurations.ForceWastedDuration, true, 0, 0, 0, currentInfo.FirstLockSlot, currentInfo.CalendarId, 0, 0, false, true, 0, string.Empty, currentInfo.CurrentPaymentToken, currentInfo.ProCustomProperties);

                // An Id of 0 counts as a failure even when ReturnCode is 0. The message falls back
                // to ReturnException when ReturnMessage is empty.
                if (response.Id == 0 || response.ReturnCode != 0)
                {
                    throw new Exception(string.Format("Unable to create appointment:{0}", response.ReturnMessage != string.Empty ? response.ReturnMessage : response.ReturnException));
                }

                retValue = response.Id;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return retValue;
        }

        /// <summary>
        /// Resvhedule Process Id
        /// </summary>
        /// <param name="configurations">The config model object.</param>
        /// <param name="currentInfo">The current information.</param>
        /// <param name="processClassifications">The process classifications.</param>
        /// <returns>The id of the rescheduled appointment</returns>
        public static int RescheduleProcess(Configurations configurations, JalveTix.Library.Class.CurrentInfo currentInfo, System.Collections.Generic.List<int> processClassifications)
        {
            int retValue = 0;

            JalveTix.Library.Result.ResultObjectBase resultReschedule;

            try
            {
                // Uses the same minute offset as a new booking. ProcessId identifies the
                // appointment being moved.
                resultReschedule = EProcess.ProcessRecheduleAppointment(MainURL(), currentInfo.ProcessId, configurations.ACROnReschedule, currentInfo.ServiceId, currentInfo.SelectedDate.AddMinutes(currentInfo.SelectedTime), currentInfo.ServiceAppointmentTypeId, 0, string.Empty, string.Empty, currentInfo.NumberOfParticipants, processClassifications, false, 0, 0, false, currentInfo.SelectedLanguage, false, configurations.ForceSimultaneousAppointment, configurations.ForceWastedDuration, true, currentInfo.FirstLockSlot, string.Empty, string.Empty, currentInfo.ProCustomProperties);

                // An Id of 0 counts as a failure even when ReturnCode is 0.
                if (resultReschedule.Id == 0 || resultReschedule.ReturnCode != 0)
                {
                    throw new Exception(string.Format("Unable to create appointment:{0}", resultReschedule.ReturnMessage != string.Empty ? resultReschedule.ReturnMessage : resultReschedule.ReturnException));
                }

                retValue = resultReschedule.Id;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return retValue;
        }

        /// <summary>
        /// Gets the service by unit and name
        /// </summary>
        /// <param name="type">The service type.</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        /// <returns>The first matching service</returns>
        public static JalveTix.Library.Class.Service GetServiceId(EService.ServiceQueueManagment type, int unitId, string serviceName, string selectedLanguage = "en")
        {
            JalveTix.Library.Class.Service finalService = null;

            try
            {
                bool showDrafts = false;
                bool showOffLine = false;
                ObjectService objResponseServices = new ObjectService();

                if (type == EService.ServiceQueueManagment.ALL)
                {
                    showDrafts = true;
                    showOffLine = true;
                }

                objResponseServices = EService.GetServicesByFilteringByUnitIdAndName(MainURL(), serviceName, unitId, type, selectedLanguage, true, string.Empty, true, showDrafts, showOffLine, string.Empty, 0);

                if (objResponseServices.ReturnCode != 0)
                {
                    throw new Exception(objResponseServices.ReturnMessage);
                }

                finalService = new JalveTix.Library.Class.Service();

                // Only the first matching service is returned. When nothing matches, an empty
                // Service is returned rather than null.
                if (objResponseServices.ServiceList.Count > 0)
                {
                    finalService = objResponseServices.ServiceList[0];
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return finalService;
        }

        /// <summary>
        /// Load the service types
        /// </summary>
        /// <param name="type">The service type.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        /// <returns>The service types</returns>
        public static ObjectServiceType LoadServiceTypes(EService.ServiceQueueManagment type, string serviceAppointmentTypeName = "", string selectedLanguage = "en")
        {
            ObjectServiceType serviceTypeResponse = new ObjectServiceType();
            string partialResultValue = string.Empty;
            
            try
            {
                partialResultValue = MainURL();
                if (!string.IsNullOrEmpty(serviceAppointmentTypeName) && !string.IsNullOrWhiteSpace(serviceAppointmentTypeName))
                {
                    // With an appointment type name, only service types linked to that name are
                    // returned. Otherwise all service types of the queue type are returned.
                    serviceTypeResponse = EServiceType.GetByAppointmentTypeName(partialResultValue, serviceAppointmentTypeName, true, true, selectedLanguage, (int)type, string.Empty);
                }
                else
                {
                    serviceTypeResponse = EServiceType.GetFiltering(partialResultValue, 0, (int)type, selectedLanguage, true, string.Empty);
                }

                if (serviceTypeResponse.ReturnCode != 0)
                {
                    throw new Exception(serviceTypeResponse.ReturnMessage);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return serviceTypeResponse;
        }
        
        /// <summary>
        /// Loads the service types by filtering with paging.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="pageCount">The page count.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="appointmentTypeName">Name of the appointment type.</param>
        /// <param name="queueManagment">The queue managment.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="onlyLinked">if set to <c>true</c> [only linked].</param>
        /// <param name="onlyActive">if set to <c>true</c> [only active].</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>The list Service types by filters and paging params</returns>
        public static ObjectServiceType LoadServiceTypetByFilteringWithPaging(ref int rowCount, ref int pageCount, int serviceTypeId = 0, string appointmentTypeName = "", EService.ServiceQueueManagment queueManagment = EService.ServiceQueueManagment.CALENDAR, string languageCode = "en", bool onlyLinked = false, bool onlyActive = false, int currentPage = 1, int pageSize = 0)
        {
            ObjectServiceType configurationServiceType = new ObjectServiceType();

            try
            {
                ////int serviceTypeId, string appointmentTypeName, EService.ServiceQueueManagment queueManagment, string languageCode, bool onlyLinked, bool onlyActive, int currentPage, int pageSize
                configurationServiceType = EServiceType.GetByFilteringWithPaging(MainURL(), serviceTypeId, appointmentTypeName, queueManagment, languageCode, onlyLinked, onlyActive, currentPage, pageSize, string.Empty);
                // The page counts are written to the ref parameters before ReturnCode is checked,
                // so the caller sees them even when the method then throws.
                rowCount = configurationServiceType.ReturnRows;
                pageCount = configurationServiceType.ReturnPages;

                if (configurationServiceType.ReturnCode != 0)
                {
                    throw new Exception(configurationServiceType.ReturnMessage);
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return configurationServiceType;
        }
        
        /// <summary>
        /// The OT Appointment Content parameter extRefFilter must be greater than zero on the Admin console to appear filtered on the Ticket Web user interface.Loads the appointments types by paging.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="pageCount">The page count.</param>
        /// <param name="unitId">The unit id.</param>
        /// <param name="serviceId">The service id.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="searchPhrase">The search phrase.</param>
        /// <param name="extRefFilter">The external ref (filter).</param>
        /// <param name="groupBy">The group by.</param>
        /// <param name="appointmentTypeId">The service appointment type id.</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>List of appointments types filtered by name, unit, flow, service or appointment type name</returns>
        public static ObjectAppoimentsTypes LoadAppointmentsTypesByPaging(ref int rowCount, ref int pageCount, int unitId = 0, int serviceId = 0, string serviceName = "", string selectedLanguage = "en", string serviceAppointmentTypeName = "", int serviceTypeId = 0, string searchPhrase = "", string extRefFilter = "", int groupBy = 0, int appointmentTypeId = 0, int currentPage = 1, int pageSize = 0)
        {
            ObjectAppoimentsTypes appointmentsTypesList = new ObjectAppoimentsTypes();
            string mainURL = string.Empty;

            try
            {
                mainURL = MainURL();
                                                                     //// Int32 unitId, Int32 serviceId, bool showDrafts, bool showAvailableOnly, string languageCode, string nameOfService, Int32 serviceTypeId, string description, Int32 appointmentTypeId, string searchPhrase, string extRefFilter, Int32 groupBy, int pageSize, int currentPage 
                appointmentsTypesList = EAppointmentType.GetGropedByFiltering(mainURL, unitId, serviceId, true, true, selectedLanguage, serviceName, serviceTypeId, serviceAppointmentTypeName, appointmentTypeId, searchPhrase, extRefFilter, groupBy, pageSize, currentPage, string.Empty);
                // Any non-zero return code is replaced by error 1000015.
                if (appointmentsTypesList.ReturnCode != 0)
                {
                    throw EExceptionManager.EGetException(mainURL, 1000015, false, null, JalveTixException.ExceptionSeverity.Error);
                }

                rowCount = appointmentsTypesList.ReturnRows;
                pageCount = appointmentsTypesList.ReturnPages;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return appointmentsTypesList;
        }

        /// <summary>
        /// Loads the appointments types by paging first in first out.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="pageCount">The page count.</param>
        /// <param name="unitId">The unit id.</param>
        /// <param name="serviceId">The service id.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service appointment type.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        /// <param name="searchPhrase">The search phrase.</param>
        /// <param name="extRefFilter">The ext reference filter.</param>
        /// <param name="groupBy">The group by.</param>
        /// <param name="appointmentTypeId">The service appointment type id.</param>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>List of appointments types</returns>
        public static ObjectAppoimentsTypes LoadAppointmentsTypesByPagingFIFO(ref int rowCount, ref int pageCount, int unitId = 0, int serviceId = 0, string serviceName = "", string selectedLanguage = "en", string serviceAppointmentTypeName = "", int serviceTypeId = 0, string searchPhrase = "", string extRefFilter = "", int groupBy = 0, int appointmentTypeId = 0, int currentPage = 1, int pageSize = 0)
        {
            ObjectAppoimentsTypes appointmentsTypesList = new ObjectAppoimentsTypes();
            string mainURL = string.Empty;

            try
            {
                mainURL = MainURL();
                //// Int32 unitId, Int32 serviceId, bool showDrafts, bool showAvailableOnly, string languageCode, string nameOfService, Int32 serviceTypeId, string description, Int32 appointmentTypeId, string searchPhrase, string extRefFilter, Int32 groupBy, int pageSize, int currentPage 
                appointmentsTypesList = JalveTix.Library.Interfase.EAppointmentType.GetGropedByFilteringFIFO(mainURL, unitId, serviceId, true, true, selectedLanguage, serviceName, serviceTypeId, serviceAppointmentTypeName, appointmentTypeId, searchPhrase, extRefFilter, groupBy, pageSize, currentPage, string.Empty);

                // Any non-zero return code is replaced by error 1000015.
                if (appointmentsTypesList.ReturnCode != 0)
                {
                    throw EExceptionManager.EGetException(mainURL, 1000015, false, null, JalveTixException.ExceptionSeverity.Error);
                }

                rowCount = appointmentsTypesList.ReturnRows;
                pageCount = appointmentsTypesList.ReturnPages;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return appointmentsTypesList;
        }
        
        /// <summary>
        /// Loads the appointment types by service identifier.
        /// </summary>
        /// <param name="appointmentTypes">The appointment types.</param>
        /// <param name="apttIsReq">The is application type required (boolean output).</param>
        /// <param name="refServiceId">The reference service identifier(output).</param>
        /// <param name="refServiceTypeId">The reference service type identifier(output).</param>
        /// <param name="unitId">The unit identifier.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="serviceTypeId">The service type identifier.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="serviceAppointmentTypeName">Name of the service application type.</param>
        /// <param name="type">The type.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        public static void LoadAppointmentTypesByServiceId(out ObjectAppoimentsTypes appointmentTypes, out bool apttIsReq, out int refServiceId, out int refServiceTypeId, int unitId = 0, int serviceId = 0, int serviceTypeId = 0, string serviceName = "", string serviceAppointmentTypeName = "", EService.ServiceQueueManagment type = EService.ServiceQueueManagment.FIFO, string selectedLanguage = "en")
        {
            ObjectService serviceResponse;
            Service selectedService = null;
            appointmentTypes = new ObjectAppoimentsTypes();
            refServiceId = 0;
            refServiceTypeId = 0;
            string mainURL = string.Empty;
            
            try
            {
                mainURL = MainURL();
                serviceResponse = EService.GetServicesByFiltering(mainURL, 0, unitId, serviceId, type, selectedLanguage, false, string.Empty, string.Empty, true, false, false, serviceAppointmentTypeName);
                
                if (serviceResponse.ReturnCode != 0)
                {
                    throw new Exception(serviceResponse.ReturnMessage);
                }

                selectedService = new Service();
                // When no service matches, a new Service with Id 0 stands in, so the outputs below
                // stay at false and 0.
                if (serviceResponse.ServiceList.Count > 0)
                {
                    selectedService = serviceResponse.ServiceList[0];
                }

                apttIsReq = false;
                if (selectedService.Id > 0)
                {
                    apttIsReq = selectedService.IsAppointmentTypeRequired;
                }

                if (selectedService.Id > 0)
                {
                    refServiceId = selectedService.Id;
                }

                // Appointment types are loaded only when the chosen service has a service type.
                // Otherwise appointmentTypes stays an empty object.
                if (selectedService.ServiceTypeId > 0)
                {
                    refServiceTypeId = selectedService.ServiceTypeId;
                    //// string mainURL, string appointmentTypeName, bool showDrafts, bool showAvailableOnly, string languageCode, string description, string serviceName, int type 
                    appointmentTypes = EAppointmentType.GetGroupByName(mainURL, string.Empty, serviceTypeId, true, true, selectedLanguage, string.Empty, serviceName, (int)EService.ServiceQueueManagment.CALENDAR);

                    if (appointmentTypes.ReturnCode != 0)
                    {
                        throw new Exception(appointmentTypes.ReturnMessage);
                    }
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }
        }

        /// <summary>
        /// Loads the Appointment Type By Name.
        /// </summary>
        /// <param name="appointmentTypeName">Name of the appointment type.</param>
        /// <param name="refServiceAppointmentTypeId">The reference service appointment type identifier (output).</param>
        /// <param name="refServiceAppointmentTypeName">Name of the reference service appointment type (output).</param>
        /// <param name="refServiceAppointmentTypeExtRef">The reference service appointment type external reference(output).</param>
        /// <param name="refServiceAppointmentTypeRequiresPayment">If set to <c>true</c> [reference service appointment type requires payment] (output).</param>
        /// <param name="refServiceAppointmentTypePaymentCost">The reference service appointment type payment cost (output).</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="serviceTypeId">The service type identifier.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        public static void GetAppointmentTypeInfo(string appointmentTypeName, out int refServiceAppointmentTypeId, out string refServiceAppointmentTypeName, out string refServiceAppointmentTypeExtRef, out bool refServiceAppointmentTypeRequiresPayment, out double refServiceAppointmentTypePaymentCost, string serviceName = "", int serviceTypeId = 0, string selectedLanguage = "en")
        {
            refServiceAppointmentTypeId = 0;
            refServiceAppointmentTypeName = string.Empty;
            refServiceAppointmentTypeExtRef = string.Empty;
            refServiceAppointmentTypeRequiresPayment = false;
            refServiceAppointmentTypePaymentCost = 0;
            string mainURL = string.Empty;
            bool serviceAppointmentTypeFound = false;
            System.Collections.Generic.List<ContentTemplate> contentTemplate = new System.Collections.Generic.List<ContentTemplate>();
            double paymentCost = 0;

            try
            {
                mainURL = MainURL();

                // A null or empty name skips the lookup, so the id stays 0 and no payment data is
                // read.
                if (appointmentTypeName != null && appointmentTypeName != string.Empty)
                {
                    ObjectAppoimentsTypes aptTypeResponse = new ObjectAppoimentsTypes();
                    //// gets the app type by name, only active and available online
                    aptTypeResponse = EAppointmentType.GetGroupByName(mainURL, appointmentTypeName, serviceTypeId, true, true, selectedLanguage, string.Empty, serviceName, (int)EService.ServiceQueueManagment.CALENDAR);

                    if (aptTypeResponse.AppointmentsTypesGroup != null && aptTypeResponse.AppointmentsTypesGroup.Count > 0)
                    {
                        // A group with its own Id is used directly. Otherwise the first definition
                        // inside the group supplies the id and ExtRef.
                        if (aptTypeResponse.AppointmentsTypesGroup[0].Id > 0)
                        {
                            refServiceAppointmentTypeId = aptTypeResponse.AppointmentsTypesGroup[0].Id;
                            refServiceAppointmentTypeExtRef = aptTypeResponse.AppointmentsTypesGroup[0].ExtRef;
                            serviceAppointmentTypeFound = true;
                        }
                        else if (aptTypeResponse.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList != null && aptTypeResponse.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Count > 0)
                        {
                            refServiceAppointmentTypeId = aptTypeResponse.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList[0].Id;
                            refServiceAppointmentTypeExtRef = aptTypeResponse.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList[0].ExtRef;
                            serviceAppointmentTypeFound = true;                            
                        }
                    }

                    // The name is echoed back unchanged whether or not a match was found.
                    refServiceAppointmentTypeName = appointmentTypeName;
                }
                else
                {
                    refServiceAppointmentTypeId = 0;
                    refServiceAppointmentTypeName = appointmentTypeName;
                    refServiceAppointmentTypeExtRef = string.Empty;
                }

                if (serviceAppointmentTypeFound)
                {
                    try
                    {
                        // int objectId, ContentTemplateObjectType objectType, ContentTemplateContentType contentType, string languageCode, string screenSaverSessionId
                        contentTemplate = GetObjectContentTemplatesList(refServiceAppointmentTypeId, ContentTemplate.ContentTemplateObjectType.Appointment_Type, ContentTemplate.ContentTemplateContentType.Property, selectedLanguage);


                        if (contentTemplate != null && contentTemplate.Count > 0)
                        {
                            foreach (ContentTemplate ct in contentTemplate)
                            {
                                // "RP" = "1" means payment is required, and "PA" holds the cost.
                                // Both are compared trimmed and case-insensitive. A cost that does
                                // not parse leaves the cost at 0.
                                if (ct.ExtRef.Trim().ToUpper() == "RP" && ct.ContentItem.Value.Trim().ToUpper() == "1")
                                {
                                    refServiceAppointmentTypeRequiresPayment = true;
                                }

                                if (ct.ExtRef.Trim().ToUpper() == "PA" && double.TryParse(ct.ContentItem.Value.Trim().ToUpper(), out paymentCost))
                                {
                                    refServiceAppointmentTypePaymentCost = paymentCost;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //// on error continue anyways
                    }
                }
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }
        }

        /// <summary>
        /// Updates the authenticationdata, user name, password, password question, password answer.
        /// </summary>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="UserName">Name of the user.</param>
        /// <param name="Password">The password.</param>
        /// <param name="PasswordQuestion">The password question.</param>
        /// <param name="PasswordAnswer">The password answer.</param>
        /// <returns>Boolean, False if error updating, True Successfully updated</returns>
        public static bool UpdateAuthenticationdata(int customerId, string UserName, string Password, string PasswordQuestion, string PasswordAnswer)
        {
            bool retValue = false;
            string partialResultValue = string.Empty;           

            try
            {
                partialResultValue = MainURL();

                ObjectCustomerAuthentication responseCustomerAuthentication = new ObjectCustomerAuthentication();
                // The username must be free before credentials are written. When it is taken,
                // error 100010 is raised and nothing is updated.
                responseCustomerAuthentication = ECustomerAuthentication.AvaialableUserName(partialResultValue, customerId, UserName, string.Empty);

                if (responseCustomerAuthentication.AvailableUserName == false)
                {
                    throw EExceptionManager.EGetException(MainURL(), 100010, false, null, JalveTixException.ExceptionSeverity.Error);
                }
                
                ObjectCustomerAuthentication respUpdateCustomerAuthentication = new ObjectCustomerAuthentication();

                //// Main URL, int CpId, string Username, string Password, string PasswordQuestion, string PasswordAnswer, string screenSaverSessionId
                respUpdateCustomerAuthentication = ECustomerAuthentication.CustomerAuthenticationUpdate(partialResultValue, customerId, UserName, Password, PasswordQuestion, PasswordAnswer, string.Empty);
                // A failed update raises error 100011.
                if (respUpdateCustomerAuthentication.ReturnCode != 0)
                {
                    throw EExceptionManager.EGetException(MainURL(), 100011, false, null, JalveTixException.ExceptionSeverity.Error);
                }

                retValue = true;
            }
            catch (JalveTixException otEx)
            {
                throw otEx;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(MainURL(), ex, true);
            }

            return retValue;
        }

        /// <summary>
        /// Revives the trusted device session.
        /// </summary>
        /// <param name="sessionDictionary">The temporary data dictionary.</param>
        /// <param name="session">The session.</param>
        /// <param name="canRedirect">if set to <c>true</c> [can redirect].</param>
        /// <param name="isMobile">if set to <c>true</c> [is mobile].</param>
        public static void ReviveTrustedDeviceSessionByTempData(System.Web.Mvc.TempDataDictionary sessionDictionary, System.Web.HttpSessionStateBase session, out bool canRedirect, out bool isMobile)
        {
            ReviveTrustedDeviceSessionByRoute(new System.Web.Routing.RouteValueDictionary { { "UUID", sessionDictionary.Peek("UUID") } }, session, out canRedirect, out isMobile);
        }

        /// <summary>
        /// Revives the trusted device session.
        /// </summary>
        /// <param name="routevaluesDic">The route values dictionary.</param>
        /// <param name="session">The session.</param>
        /// <param name="canRedirect">if set to <c>true</c> [can redirect].</param>
        /// <param name="isMobile">if set to <c>true</c> [is mobile].</param>
        public static void ReviveTrustedDeviceSessionByRoute(System.Web.Routing.RouteValueDictionary routevaluesDic, System.Web.HttpSessionStateBase session, out bool canRedirect, out bool isMobile)
        {
            canRedirect = false;
            isMobile = false;
            string uuid = Convert.ToString(routevaluesDic["UUID"]);
            // No device id, or "_", names no device.
            if (string.IsNullOrWhiteSpace(uuid) || uuid == "_")
            {
                return;
            }

            VALREVEX_CustomerTrustedDevice device;
            try
            {
                device = ECustomer.TrustedDeviceGetByUUID(MainURL(), uuid);
            }
            catch (Exception)
            {
                // An unknown device revives nothing; signing in on it makes it known.
                return;
            }

            isMobile = true;
            // A trusted device signs its customer in again.
            if (device.AutoSignIn)
            {
                session["UserName"] = device.Username;
                session["CurrentCustomerState"] = ECustomer.Get(MainURL(), device.CustomerId.ToString()).Customer;
                canRedirect = true;
            }
        }

        /// <summary>
        /// Tries to find a valid and unique service based on current information, if the
        /// current information is incorrect, the current info will be updated with a 
        /// valid and unique service.
        /// </summary>
        /// <param name="currentInfo">The current information.</param>
        /// <param name="type">The service type.</param>
        /// <returns>Try to find is active</returns>
        public static bool TryToFindService(ref JalveTix.Library.Class.CurrentInfo currentInfo, EService.ServiceQueueManagment type)
        {
            bool isActive = false;
            object objectServices = null;
            int dummyPageCount = 0;
            int dummyRowCount = 0;
            System.Collections.Generic.List<Service> tmpServiceList = new System.Collections.Generic.List<Service>();

            JalveTix.Library.Class.CurrentInfo localCurrentInfo = new JalveTix.Library.Class.CurrentInfo();
            ObjectAppoimentsTypes localAppTypes = new ObjectAppoimentsTypes();

            AppointmentType localAppTye = new AppointmentType();

            try
            {
                // Resolution tries these in order and uses the first that applies: service id;
                // unit plus service name; unit plus a single matching service type; unit plus a
                // single appointment type by id; unit plus a single appointment type by name. An
                // ambiguous or missing match returns false.
                localCurrentInfo = currentInfo;
                // groupedBy is 0, so LoadServices returns a plain List<Service>, which the type
                // check below relies on.
                objectServices = LoadServices(ref dummyPageCount, ref dummyRowCount, type, localCurrentInfo.SelectedFlowId, 0, localCurrentInfo.UnitId, localCurrentInfo.ServiceId, localCurrentInfo.ServiceName, localCurrentInfo.ServiceTypeId, localCurrentInfo.ServiceAppointmentTypeName, localCurrentInfo.SelectedLanguage, localCurrentInfo.SearchPhrase, localCurrentInfo.ServiceAppointmentTypeId, 1, 0);
                dummyPageCount = 0;
                dummyRowCount = 0;
                localAppTypes = LoadAppointmentsTypesByPaging(ref dummyRowCount, ref dummyPageCount, localCurrentInfo.UnitId, localCurrentInfo.ServiceId, localCurrentInfo.ServiceName, localCurrentInfo.SelectedLanguage, localCurrentInfo.ServiceAppointmentTypeName, localCurrentInfo.ServiceTypeId, string.Empty, string.Empty, 0, localCurrentInfo.ServiceAppointmentTypeId, 1, 0);
                
                if (objectServices != null && objectServices.GetType() == typeof(System.Collections.Generic.List<Service>))
                {
                    tmpServiceList = objectServices as System.Collections.Generic.List<Service>;
                }

                if (localCurrentInfo.ServiceId > 0)
                {
                    // With a service id that is not in the loaded list, Find returns null. The
                    // resulting exception is caught below and the method returns false.
                    Service selectedService = tmpServiceList.Find(x => x.Id == localCurrentInfo.ServiceId);
                    localCurrentInfo.ServiceName = selectedService.Name;
                    localCurrentInfo.ServiceTypeId = selectedService.ServiceTypeId;
                    localCurrentInfo.AppointmentTypeIsRequired = selectedService.IsAppointmentTypeRequired;
                    localCurrentInfo.UnitId = selectedService.UnitId;
                    localCurrentInfo.UnitName = selectedService.UnitName;

                    currentInfo = localCurrentInfo;
                    isActive = true;
                }
                else if (localCurrentInfo.UnitId > 0 && localCurrentInfo.ServiceName != string.Empty)
                {
                    // Name matching is trimmed and case-insensitive.
                    if (tmpServiceList.Exists(x => x.UnitId == localCurrentInfo.UnitId && x.Name.Trim().ToUpper() == localCurrentInfo.ServiceName.Trim().ToUpper()))
                    {
                        Service selectedService = tmpServiceList.Find(x => x.UnitId == localCurrentInfo.UnitId && x.Name.Trim().ToUpper() == localCurrentInfo.ServiceName.Trim().ToUpper());
                        localCurrentInfo.ServiceId = selectedService.Id;
                        localCurrentInfo.ServiceName = selectedService.Name;
                        localCurrentInfo.ServiceTypeId = selectedService.ServiceTypeId;
                        localCurrentInfo.AppointmentTypeIsRequired = selectedService.IsAppointmentTypeRequired;

                        localCurrentInfo.UnitId = selectedService.UnitId;
                        localCurrentInfo.UnitName = selectedService.UnitName;
                        currentInfo = localCurrentInfo;
                        isActive = true;
                    }
                }
                else if (localCurrentInfo.UnitId > 0 && localCurrentInfo.ServiceTypeId > 0)
                {
                    if (tmpServiceList.Exists(x => x.UnitId == localCurrentInfo.UnitId && x.ServiceTypeId == localCurrentInfo.ServiceTypeId))
                    {
                        // More than one service of that type in the unit is treated as ambiguous
                        // and is not resolved.
                        if (tmpServiceList.FindAll(x => x.UnitId == localCurrentInfo.UnitId && x.ServiceTypeId == localCurrentInfo.ServiceTypeId).Count > 1)
                        {
                            isActive = false;
                        }
                        else
                        {
                            Service selectedService = tmpServiceList.Find(x => x.UnitId == localCurrentInfo.UnitId && x.ServiceTypeId == localCurrentInfo.ServiceTypeId);
                            localCurrentInfo.ServiceId = selectedService.Id;
                            localCurrentInfo.ServiceName = selectedService.Name;
                            localCurrentInfo.AppointmentTypeIsRequired = selectedService.IsAppointmentTypeRequired;
                            currentInfo = localCurrentInfo;
                            localCurrentInfo.UnitId = selectedService.UnitId;
                            localCurrentInfo.UnitName = selectedService.UnitName;
                            isActive = true;
                        }
                    }
                }
                else if (localCurrentInfo.UnitId > 0 && localCurrentInfo.ServiceAppointmentTypeId > 0)
                {
                    // Resolution only goes ahead when exactly one group with exactly one
                    // appointment-type definition comes back, and that definition has the
                    // requested id.
                    if (localAppTypes.AppointmentsTypesGroup.Count > 1)
                    {
                        isActive = false;
                    }
                    else if (localAppTypes.AppointmentsTypesGroup.Count > 0 && localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Count > 1)
                    {
                        isActive = false;
                    }
                    else if (localAppTypes.AppointmentsTypesGroup.Count > 0 && localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Count == 1)
                    {
                        if (!localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Exists(at => at.Id == localCurrentInfo.ServiceAppointmentTypeId))
                        {
                            isActive = false;
                        }
                        else
                        {
                            localAppTye = localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Find(at => at.Id == localCurrentInfo.ServiceAppointmentTypeId);
                            // The service is then taken as the one in the unit whose service type
                            // matches the appointment type.
                            Service selectedService = tmpServiceList.Find(x => x.UnitId == localCurrentInfo.UnitId && x.ServiceTypeId == localAppTye.ServiceTypeId);
                            localCurrentInfo.ServiceId = selectedService.Id;
                            localCurrentInfo.ServiceName = selectedService.Name;
                            localCurrentInfo.ServiceTypeId = selectedService.ServiceTypeId;
                            localCurrentInfo.AppointmentTypeIsRequired = selectedService.IsAppointmentTypeRequired;
                            localCurrentInfo.UnitId = selectedService.UnitId;
                            localCurrentInfo.UnitName = selectedService.UnitName;
                            currentInfo = localCurrentInfo;
                            isActive = true;
                        }
                    }
                    else
                    {
                        isActive = false;
                    }
                }
                else if (localCurrentInfo.UnitId > 0 && localCurrentInfo.ServiceAppointmentTypeName != string.Empty)
                {
                    // Same single-match rule as the id branch, but the definition is matched by
                    // exact, case-sensitive Name.
                    if (localAppTypes.AppointmentsTypesGroup.Count > 1)
                    {
                        isActive = false;
                    }
                    else if (localAppTypes.AppointmentsTypesGroup.Count > 0 && localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Count > 1)
                    {
                        isActive = false;
                    }
                    else if (localAppTypes.AppointmentsTypesGroup.Count > 0 && localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Count == 1)
                    {
                        if (!localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Exists(at => at.Name == localCurrentInfo.ServiceAppointmentTypeName))
                        {
                            isActive = false;
                        }
                        else
                        {
                            localAppTye = localAppTypes.AppointmentsTypesGroup[0].AppointmentTypesDefinitionList.Find(at => at.Name == localCurrentInfo.ServiceAppointmentTypeName);
                            Service selectedService = tmpServiceList.Find(x => x.UnitId == localCurrentInfo.UnitId && x.ServiceTypeId == localAppTye.ServiceTypeId);
                            localCurrentInfo.ServiceId = selectedService.Id;
                            localCurrentInfo.ServiceName = selectedService.Name;
                            localCurrentInfo.ServiceTypeId = selectedService.ServiceTypeId;
                            localCurrentInfo.AppointmentTypeIsRequired = selectedService.IsAppointmentTypeRequired;
                            currentInfo = localCurrentInfo;
                            localCurrentInfo.UnitId = selectedService.UnitId;
                            localCurrentInfo.UnitName = selectedService.UnitName;
                            isActive = true;
                        }
                    }
                    else
                    {
                        isActive = false;
                    }
                }
                else
                {
                    isActive = false;
                }
            }
            catch (Exception)
            {
                isActive = false;
            }

            // Address and payment details are filled only for a resolved service. Errors while
            // filling them are ignored, so the method still returns true.
            if (isActive)
            {
                try
                {
                    currentInfo.ServiceRequirePayment = false;
                    currentInfo.ServicePaymentCost = 0.00;
                    double paymentCost = 0.00;
                    currentInfo.UnitAddress = string.Empty;
                    if (currentInfo.UnitId > 0)
                    {
                        string mainURL = MainURL();

                        ObjectUnit unitInformation = EUnit.Get(mainURL, currentInfo.UnitId.ToString(), currentInfo.SelectedLanguage, string.Empty);
                        if (unitInformation != null && unitInformation.Unit != null && unitInformation.Unit.Id > 0)
                        {
                            currentInfo.UnitAddress = unitInformation.Unit.Address;
                        }
                    }

                    var serviceContentTemplate = GetObjectContentTemplatesList(currentInfo.ServiceId, ContentTemplate.ContentTemplateObjectType.Service, ContentTemplate.ContentTemplateContentType.Property, currentInfo.SelectedLanguage);

                    if (serviceContentTemplate != null && serviceContentTemplate.Count > 0)
                    {
                        foreach (var serviceTemplate in serviceContentTemplate)
                        {
                            // A content template with ExtRef "RP" and value "1" marks the service
                            // as requiring payment. "PA" carries the amount and is used only when
                            // it parses as a double.
                            if (serviceTemplate.ExtRef.Trim().ToUpper() == "RP" && serviceTemplate.ContentItem.Value.Trim().ToUpper() == "1")
                            {
                                ////Requires Payment in Service
                                currentInfo.ServiceRequirePayment = true;
                            }

                            if (serviceTemplate.ExtRef.Trim().ToUpper() == "PA" && double.TryParse(serviceTemplate.ContentItem.Value.Trim().ToUpper(), out paymentCost))
                            {
                                ////Payment Amount in Service
                                currentInfo.ServicePaymentCost = paymentCost;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return isActive;
        }
        
        /// <summary>
        /// Gets the unit information.
        /// </summary>
        /// <param name="currentInfo">The current info.</param>
        /// <param name="type">The service type.</param>
        public static void GetUnitInformation(ref JalveTix.Library.Class.CurrentInfo currentInfo, EService.ServiceQueueManagment type)
        {
            string mainURL = string.Empty;
            ObjectUnit unitInformation = new ObjectUnit();

            try
            {
                mainURL = MainURL();
                // Unit 0 clears every cached unit field, so no data is left over from an earlier
                // unit.
                if (currentInfo.UnitId == 0)
                {
                    currentInfo.OT_CurrentUnitAddress = string.Empty;
                    currentInfo.OT_CurrentUnitDescription = string.Empty;
                    currentInfo.OT_CurrentUnitExtRef = string.Empty;
                    currentInfo.OT_CurrentUnitWHFrom1 = 0;
                    currentInfo.OT_CurrentUnitWHTo1 = 0;
                    currentInfo.OT_CurrentUnitWHFrom2 = 0;
                    currentInfo.OT_CurrentUnitWHTo2 = 0;
                    currentInfo.OT_AvgUnitST = 0;
                    currentInfo.OT_AvgUnitWT = 0;

                    return;
                }

                // Unit details are always fetched in "en", whatever the site language is.
                unitInformation = EUnit.Get(mainURL, currentInfo.UnitId.ToString(), "en", string.Empty);
                if (unitInformation.ReturnCode == 0)
                {
                    currentInfo.OT_CurrentUnitAddress = unitInformation.Unit.Address;
                    currentInfo.OT_CurrentUnitDescription = unitInformation.Unit.OTDescription;
                    currentInfo.OT_CurrentUnitExtRef = unitInformation.Unit.OTExtRef;
                    // Working hours and average service and wait times are copied only for the All
                    // queue type. Otherwise they keep their previous values.
                    if (type == EService.ServiceQueueManagment.ALL)
                    {
                        currentInfo.OT_CurrentUnitWHFrom1 = unitInformation.Unit.UnitFrom1;
                        currentInfo.OT_CurrentUnitWHTo1 = unitInformation.Unit.UnitTo1;
                        currentInfo.OT_CurrentUnitWHFrom2 = unitInformation.Unit.UnitFrom2;
                        currentInfo.OT_CurrentUnitWHTo2 = unitInformation.Unit.UnitTo2;
                        currentInfo.OT_AvgUnitST = unitInformation.Unit.UnitAvgST;
                        currentInfo.OT_AvgUnitWT = unitInformation.Unit.UnitAvgWT;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Creates the or update customer.
        /// </summary>
        /// <param name="customerForm">The customer form.</param>
        /// <param name="type">The form type.</param>
        /// <param name="selectedLanguage">The current wesite language.</param>
        /// <param name="currentCutomerId">The current cutomer identifier.</param>
        /// <returns> the created customer id</returns>
        public static int CreateOrUpdateCustomer(System.Web.Mvc.FormCollection customerForm, JalveTix.Library.Class.CustomerForm.FormTypeFilter type, string selectedLanguage = "en", int currentCutomerId = 0)
        {
            // Default value at var
            string iPersonalId = string.Empty;
            string idTypeId = "0";          // For all web cases should be "0"
            string iDOB = string.Empty;
            string iEmail = string.Empty;
            string iFirstName = string.Empty;
            string iLastName = string.Empty;
            string iMiddleName = string.Empty;
            string iPrefix = string.Empty;
            string iSex = "0";
            string iTelNumber1 = string.Empty;
            string iTelNumber2 = string.Empty;
            int retValue = 0;
            string hostURL = string.Empty;
            System.Collections.Generic.List<JalveTix.Library.Class.CustomerForm> customerFormList = new System.Collections.Generic.List<JalveTix.Library.Class.CustomerForm>();
            string columName = string.Empty;
            bool allowAutoIdPersonalIdOnUsername = false;
            System.Collections.Generic.Dictionary<int, string> contentTemplates = new System.Collections.Generic.Dictionary<int, string>();
            ResultObjectBase objResultBase = new ResultObjectBase();
            string jsonCustmerParameters = string.Empty;

            try
            {
                hostURL = MainURL();
                customerFormList = VALREVEX.Models.Customer.GetForm(type, currentCutomerId, selectedLanguage);

                foreach (JalveTix.Library.Class.CustomerForm item in customerFormList)
                {
                    columName = string.Empty;

                    if (customerForm[item.ColumnName] != null)
                    {
                        //// IF IS PERSONAL ID AND NOT VISIBLE, CHECKED IF EXIST THE USERNAME CLOMUN WITH THE DATA, IF EXIST USE IT 
                        //// IN OTHER CASE STAY WITH THE PERSONAL ID OR ITS DEFAULT VALUE
                        columName = item.ColumnName;
                        // A hidden field other than SEX and ISACTIVE can redirect its value to
                        // another field. A numeric DefaultValue names the Id of the field to read
                        // from.
                        if (item.ShowField == false && item.ColumnName.ToUpper().Trim() != "SEX" && item.ColumnName.ToUpper().Trim() != "ISACTIVE")
                        {
                            int columnId = 0;
                            
                            // A hidden PERSONALID with DefaultValue "-1" takes its value from the
                            // posted "UserName" field instead.
                            if (item.ColumnName.ToUpper().Trim() == "PERSONALID" && item.DefaultValue.ToUpper().Trim() == "-1")
                            {
                                ////Check if the personalId data input is autogenerated
                                allowAutoIdPersonalIdOnUsername = true;
                            }
                            else if (int.TryParse(item.DefaultValue, out columnId) == true)
                            {
                                // When no field has that Id, Find returns null and reading
                                // ColumnName throws.
                                columName = customerFormList.Find(x => x.Id == columnId).ColumnName;
                            }
                        }

                        if (item.IsCustomProperty == false)
                        {
                            switch (item.ColumnName.ToUpper().Trim())
                            {
                                case "PERSONALID":
                                    iPersonalId = allowAutoIdPersonalIdOnUsername? customerForm["UserName"] : customerForm[columName];
                                    break;
                                case "CUSTOMERIDTYPEID":
                                    // CUSTOMERIDTYPEID is normalised through int. An empty or
                                    // non-numeric value throws, and a null value becomes "0".
                                    idTypeId = Convert.ToInt32(customerForm[columName]).ToString();
                                    break;
                                case "EXTREF":
                                    string extReference = customerForm[columName];
                                    break;
                                case "ISACTIVE":
                                    string isActive = customerForm[columName];
                                    break;
                                case "FIRSTNAME":
                                    iFirstName = customerForm[columName];
                                    break;
                                case "LASTNAME":
                                    iLastName = customerForm[columName];
                                    break;
                                case "CUSTOMERLEVELID":
                                    string customerLevelPriorityId = Convert.ToInt32(customerForm[columName]).ToString();
                                    break;
                                case "EMAIL":
                                    iEmail = customerForm[columName];
                                    break;
                                case "TELNUMBER1":
                                    iTelNumber1 = customerForm[columName];
                                    break;
                                case "TELNUMBER2":
                                    iTelNumber2 = customerForm[columName];
                                    break;
                                case "NOTES":
                                    string notes = customerForm[columName];
                                    break;
                                case "LANGUAGECODE":
                                    string languageCode = customerForm[columName];
                                    break;
                                case "DOB":
                                    iDOB = customerForm[columName];
                                    break;
                                case "SEX":
                                    // Accepts either a word or a code: "FEMALE" or "2", and "MALE"
                                    // or "1". Anything else is stored as undefined.
                                    if (customerForm[columName].ToUpper().Trim() == "FEMALE" || customerForm[columName].ToUpper().Trim() == "2")
                                    {
                                        iSex = Convert.ToInt32(JalveTix.Library.Class.Customer.CustomerSex.Female).ToString();
                                    }
                                    else if (customerForm[columName].ToUpper().Trim() == "MALE" || customerForm[columName].ToUpper().Trim() == "1")
                                    {
                                        iSex = Convert.ToInt32(JalveTix.Library.Class.Customer.CustomerSex.Male).ToString();
                                    }
                                    else
                                    {
                                        iSex = Convert.ToInt32(JalveTix.Library.Class.Customer.CustomerSex.Unknown).ToString();
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Blank custom values are not stored in the parameter dictionary.
                            if (!string.IsNullOrEmpty(customerForm[columName]) && !string.IsNullOrWhiteSpace(customerForm[columName]))
                            {
                                contentTemplates.Add(System.Convert.ToInt32(columName), customerForm[columName]);
                            }
                            else if (!string.IsNullOrEmpty(columName) && !string.IsNullOrWhiteSpace(customerForm[columName]))
                            {
                                contentTemplates.Add(System.Convert.ToInt32(columName), item.DefaultValue);
                            }
                        }
                    }
                }
                
                jsonCustmerParameters = JalveTix.Library.Class.Util.CPDictionaryToString(contentTemplates);

                //// Saving the customer
                objResultBase = ECustomer.Save(hostURL, iPersonalId, idTypeId, string.Empty, "0", string.Empty, jsonCustmerParameters, iEmail, iFirstName, "true", "false", "false", selectedLanguage, iLastName, iMiddleName, iPrefix, "0", iSex, iTelNumber1, iTelNumber2, "0", currentCutomerId.ToString(), "true", iDOB, string.Empty);

                // A save counts as successful only when ReturnCode is 0 and a non-zero Id comes
                // back.
                if (objResultBase.ReturnCode != 0)
                {
                    throw new Exception(objResultBase.ReturnMessage);
                }

                if (objResultBase.Id == 0)
                {
                    throw new Exception("Unable to create customer");
                }

                retValue = objResultBase.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retValue;
        }

        /// <summary>
        /// Filter Process Properties By Service Configuration
        /// </summary>
        /// <param name="serviceId">The ServiceId</param>
        /// <param name="customPropertiesList">The Custon Properties List</param>
        /// <param name="selectedLanguage">The selected language</param>
        public static void FilterProcessPropertiesByServiceConfiguration(int serviceId, ref System.Collections.Generic.List<JalveTix.Library.Class.ProcessCustomProperty> customPropertiesList, string selectedLanguage = "en")
        {
            // A service id of 0 leaves the list untouched.
            if (serviceId == 0)
            {
                return;
            }
            
            System.Collections.Generic.List<JalveTix.Library.Class.ProcessCustomProperty> customPropertiesListResult = new System.Collections.Generic.List<JalveTix.Library.Class.ProcessCustomProperty>();

            System.Collections.Generic.List<JalveTix.Library.Class.ContentTemplate> contentTemplateByService = new System.Collections.Generic.List<JalveTix.Library.Class.ContentTemplate>();
            JalveTix.Library.Class.ContentTemplate serviceContentTemplateValue = new JalveTix.Library.Class.ContentTemplate();

            string contentTemplateFieldValue = string.Empty;
            System.Collections.Generic.List<string> listContentTemplatePorperties = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> listCustomProcessPorperties = new System.Collections.Generic.List<string>();

            try
            {
                contentTemplateByService = JalveTix.Library.Interfase.EContentTemplate.GetObjectContentTemplatesItems(MainURL(), serviceId, JalveTix.Library.Class.ContentTemplate.ContentTemplateObjectType.Service, JalveTix.Library.Class.ContentTemplate.ContentTemplateContentType.Property, selectedLanguage, string.Empty);

                foreach (JalveTix.Library.Class.ProcessCustomProperty currentProcessCustomProperty in customPropertiesList)
                {
                    contentTemplateFieldValue = string.Empty;
                    listContentTemplatePorperties = new System.Collections.Generic.List<string>();
                    listCustomProcessPorperties = new System.Collections.Generic.List<string>();

                    // Only list-type properties whose Argument1 contains "FS" are filtered against
                    // the service. Every other property is kept as it is.
                    if (currentProcessCustomProperty.Argument1.Contains("FS") && currentProcessCustomProperty.ValueType == JalveTix.Library.Class.ProcessCustomProperty.PropertyValueType.List)
                    {
                        //// Getting the Value Of the Properties Sent from the Ticket Web
                        listCustomProcessPorperties = currentProcessCustomProperty.ValueList.Split(',').ToList();

                        //// Getting from the Content_Template the value for the Custom_Process_Property ExtRef 
                        serviceContentTemplateValue = contentTemplateByService.Find(x => x.ExtRef.Trim().ToLower() == currentProcessCustomProperty.Name.Trim().ToLower());

                        // When the service has no matching template, or the template value is
                        // blank, an "FS" property is left out of the result entirely.
                        if (serviceContentTemplateValue != null && !string.IsNullOrEmpty(serviceContentTemplateValue.ContentItem.Value) && !string.IsNullOrWhiteSpace(serviceContentTemplateValue.ContentItem.Value))
                        {
                            //// Getting in case there is more than one from the Content Template Value Sent by the Admin ex:'16,17,18'
                            listContentTemplatePorperties = serviceContentTemplateValue.ContentItem.Value.Split(',').ToList();

                            // Keeps the submitted values that the service also lists, in submitted
                            // order. For example, submitted "16,17,20" against template "16,17,18"
                            // gives "16,17".
                            foreach (string propertyValue in listCustomProcessPorperties)
                            {
                                if (listContentTemplatePorperties.Exists(x => x.Trim().ToLower() == propertyValue.Trim().ToLower()))
                                {
                                    if (string.IsNullOrEmpty(contentTemplateFieldValue) && string.IsNullOrWhiteSpace(contentTemplateFieldValue))
                                    {
                                        contentTemplateFieldValue += propertyValue;
                                    }
                                    else
                                    {
                                        contentTemplateFieldValue = contentTemplateFieldValue + "," + propertyValue;
                                    }
                                }
                            }

                            // An "MD" marker in Argument1 makes the property mandatory, in both
                            // the filtered branch and the pass-through branch.
                            if (currentProcessCustomProperty.Argument1.Contains("MD"))
                            {
                                currentProcessCustomProperty.Mandatory = true;
                            }

                            currentProcessCustomProperty.ValueList = contentTemplateFieldValue;
                            customPropertiesListResult.Add(currentProcessCustomProperty);
                        }
                    }
                    else
                    {
                        if (currentProcessCustomProperty.Argument1.Contains("MD"))
                        {
                            currentProcessCustomProperty.Mandatory = true;
                        }

                        customPropertiesListResult.Add(currentProcessCustomProperty);
                    }
                }

                // The caller's list reference is replaced through ref. The incoming list object
                // itself is not cleared.
                customPropertiesList = new System.Collections.Generic.List<JalveTix.Library.Class.ProcessCustomProperty>();
                customPropertiesList = customPropertiesListResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the VALREVEX content Templates list
        /// </summary>
        /// <param name="objectId">The Object id (appointment type, service id, etc).</param>
        /// <param name="objectType">Object Type (appointment type, service id, etc).</param>
        /// <param name="contentType">Content Service Type ex: Properties.</param>
        /// <param name="selectedLanguage">The selected language.</param>
        /// <returns>List of ContentTemplates</returns>
        public static System.Collections.Generic.List<JalveTix.Library.Class.ContentTemplate> GetObjectContentTemplatesList(int objectId, JalveTix.Library.Class.ContentTemplate.ContentTemplateObjectType objectType, JalveTix.Library.Class.ContentTemplate.ContentTemplateContentType contentType, string selectedLanguage = "en")
        {
            return JalveTix.Library.Interfase.EContentTemplate.GetObjectContentTemplatesItems(MainURL(), objectId, objectType, JalveTix.Library.Class.ContentTemplate.ContentTemplateContentType.Property, selectedLanguage, string.Empty);
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>the mail info</returns>
        /// <exception cref="System.ArgumentNullException">The exception invalid address</exception>
        /// <exception cref="System.ArgumentException">Argument exception address</exception>
        public static MailAddress getAddress(string address)
        {
            // A null address and a blank address raise different exception types, so callers can
            // tell the two cases apart.
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (string.IsNullOrWhiteSpace(address))
            {
                throw new ArgumentException("invalid address", "address");
            }

            var trimmedAddress = address.Trim();
            var result = mailExpression.Match(trimmedAddress).Groups;
            if (result.Count != 1)
            {
                return new MailAddress(result[2].Value.Trim(), result[1].Value.Trim());
            }
            else
            {
                // Any other input goes straight to MailAddress, so an address with no display name
                // still works.
                return new MailAddress(trimmedAddress);
            }
        }
        
        /// <summary>
        /// Used to mask a part of a given string
        /// </summary>
        /// <param name="type">Type of masking</param>
        /// <param name="maxUnmaskedCharacters">Maximum number of unmasked charcters</param>
        /// <param name="stringToMask">String that is to be masked.</param>
        /// <param name="maskCharater">Character to be used for masking.</param>
        /// <returns>The masked string</returns>
        /// <exception cref="System.Exception">string to mask</exception>
        public static string MaskPartOfString(UnmaskedPartType type, int maxUnmaskedCharacters, string stringToMask, char maskCharater = '*')  
        {
            string maskedValue = string.Empty;

            try
            {
                switch (type)
                {
                    case UnmaskedPartType.starting:
                        // With "starting", the first maxUnmaskedCharacters characters stay visible
                        // and the rest are masked. For example, "123456" with 3 gives "123***".
                        if (stringToMask.Length > maxUnmaskedCharacters)
                        {
                            maskedValue += stringToMask.Substring(0, maxUnmaskedCharacters);
                            for (int i = 0; i < stringToMask.Length - maxUnmaskedCharacters; i++)
                            {
                                maskedValue += maskCharater.ToString();
                            }
                        }
                        else
                        {
                            // When the string is no longer than the limit, only the first
                            // character stays visible. For example, "ab" with 3 gives "a*". An
                            // empty string makes Substring throw, and that surfaces as "Unable to
                            // mask partial string".
                            maskedValue += stringToMask.Substring(0, 1);
                            for (int i = 0; i < stringToMask.Length - 1; i++)
                            {
                                maskedValue += maskCharater.ToString();
                            }
                        }

                        break;
                    
                    case UnmaskedPartType.end:
                        // With "end", the last maxUnmaskedCharacters characters stay visible. For
                        // example, "123456" with 4 gives "**3456".
                        if (stringToMask.Length > maxUnmaskedCharacters)
                        {
                            for (int i = 0; i < stringToMask.Length - maxUnmaskedCharacters; i++)
                            {
                                maskedValue += maskCharater.ToString();
                            }

                            maskedValue += stringToMask.Substring(stringToMask.Length - maxUnmaskedCharacters, maxUnmaskedCharacters);
                        }
                        else
                        {
                            // When the string is no longer than the limit, only the last character
                            // stays visible. For example, "ab" with 3 gives "*b".
                            for (int i = 0; i < stringToMask.Length - 1; i++)
                            {
                                maskedValue += maskCharater.ToString();
                            }

                            maskedValue += stringToMask.Substring(stringToMask.Length - 1, 1);
                        }

                        break;

                    case UnmaskedPartType.random:
                        System.Collections.Generic.List<int> unMaskedlocations = new System.Collections.Generic.List<int>();
                        if (stringToMask.Length > maxUnmaskedCharacters)
                        {
                            System.Random rnd = new Random();
                            // Draws maxUnmaskedCharacters - 1 positions. Random.Next excludes its
                            // upper bound, so positions fall in 0..Length-2 and the last character
                            // is never revealed. Repeated draws can land on the same position, so
                            // fewer characters may be shown than requested.
                            for (int i = 0; i < maxUnmaskedCharacters - 1; i++)
                            {
                                unMaskedlocations.Add(rnd.Next(0, stringToMask.Length - 1));
                            }
                        }
                        else
                        {
                            // When the string is no longer than the limit, only the first
                            // character is revealed.
                            unMaskedlocations.Add(0);
                        }

                        // The output always has the same length as the input. Each position is
                        // either the original character or the mask character.
                        for (int i = 0; i < stringToMask.Length; i++)
                        {
                            if (unMaskedlocations.Exists(x => x == i))
                            {
                                maskedValue += stringToMask[i].ToString();
                            }
                            else
                            {
                                maskedValue += maskCharater.ToString();
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure, including an empty or null input, in a single exception type
                // with the original as the inner exception.
                throw new Exception("Unable to mask partial string", ex);
            }
            
            return maskedValue;
        }
        
        /// <summary>
        /// Unmasked part types defines where the unmasked parts occur.
        /// </summary>
        public enum UnmaskedPartType
        {
            /// <summary>
            /// The unmasked part will be at the starting of the string.
            /// </summary>
            starting,

            /// <summary>
            /// The unmasked part will be at the end of the string.
            /// </summary>
            end,

            /// <summary>
            /// The unmaked part will be added on radnom places from starting to end.
            /// </summary>
            random
        }
      
        /// <summary>
        /// The mail expression
        /// </summary>
        private static Regex mailExpression = new Regex(@"(.+?(?=<))<(.*@.*?)>");
    }
}
