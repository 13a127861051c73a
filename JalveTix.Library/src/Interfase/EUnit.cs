using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;
using System.Web;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Main API interface of the JalveTix Library [Unit Class].
    /// This interface contains unit related functions and methods.
    /// </summary>
    public class EUnit
    {
        /// <summary>
        ///  Retrive a list of all units configured in the scheduling system.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="UnitId">[Parameter UnitID].</param>
        /// <param name="QueueManagment">[Parameter QueueManagment].</param>
        /// <param name="LanguageCode">[Parameter LanguageCode].</param>
        /// <param name="OnlyLinked">[Parameter OnlyLinked].</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <param name="FilterUnitWH">[Parameter FilterUnitWorkingHours] Whether or not to filter all units working hour types on a one day basis.</param>
        /// <returns>ObjectUnit.</returns>
        public static ObjectUnit GetAll(string MainURL,
                                        string UnitId = "0",
                                        string QueueManagment = "2",
                                        string LanguageCode = "en",
                                        string OnlyLinked = "false",
                                        string TypeSerializer = "",
                                        bool FilterUnitWH = false)
        {
            // The empty ObjectUnit is returned only if the try block does not replace it; any
            // failure is rethrown, so callers see either a deserialized result or an exception.
            ObjectUnit _ou = new ObjectUnit();
            try
            {
                // A missing trailing slash would join the base address and the route into one path
                // segment, so one slash is added. MainURL must not be null, or EndsWith throws.
                if (!MainURL.EndsWith("/"))
                {
                    MainURL = MainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                // Values are appended without URL encoding, so a parameter holding '&', '=' or
                // spaces changes the query string the service receives.
                _URL.Append(MainURL + "Unit/GetUnitsConfigured?UnitId=" + UnitId);
                _URL.Append("&QueueManagment=" + QueueManagment);
                _URL.Append("&LanguageCode=" + LanguageCode);
                _URL.Append("&OnlyLinked=" + OnlyLinked);
                _URL.Append("&TypeSerializer=" + TypeSerializer);
                // bool.ToString() writes "True" or "False" with a capital letter, unlike the
                // string parameters, which pass through as given, for example "false".
                _URL.Append("&FilterUnitWH=" + FilterUnitWH.ToString());
                
                // The service's ReturnCode is not checked here, so an error result comes back as a
                // normal ObjectUnit, unlike Get, which throws.
                _ou = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
            }
            catch (Exception _e)
            {                
                // Rethrowing with "throw _e" resets the stack trace to this method, so the
                // original throw site inside WRequest or Deserialization is lost.
                throw _e;
            }
            return _ou;
        }

        /// <summary>
        ///  Retrive a list of all units configured in the scheduling system, sorted by nearest location using "Lat" and "Lon".
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="Latitude">[Parameter Latitude].</param>
        /// <param name="Longitude">[Parameter Longitude],</param>
        /// <param name="UnitId">[Parameter UnitID].</param>
        /// <param name="QueueManagment">[Parameter QueueManagment].</param>
        /// <param name="LanguageCode">[Parameter LanguageCode].</param>
        /// <param name="OnlyLinked">[Parameter OnlyLinked].</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <param name="filterWHW">[Parameter FilterWeekWorkingPeriod]  Whether or not to filter the units working hour day period based on a weeks period.</param>
        /// <returns>ObjectUnit.</returns>
        public static ObjectUnit GetByLocation(string MainURL,
                                               string Latitude,
                                               string Longitude,
                                               string UnitId = "0",
                                               string QueueManagment = "2",
                                               string LanguageCode = "en",
                                               string OnlyLinked = "false",
                                               string TypeSerializer = "",
                                               bool filterWHW = false)
        {
            ObjectUnit _ou = new ObjectUnit();
            try
            {
                if (!MainURL.EndsWith("/"))
                {
                    MainURL = MainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                // Latitude and Longitude are strings and go through untouched, so the caller
                // controls the decimal separator and formatting.
                _URL.Append(MainURL + "Unit/GetUnitsConfiguredByLatLog?UnitId=" + UnitId);
                _URL.Append("&Latitude=" + Latitude);
                _URL.Append("&Longitude=" + Longitude);
                _URL.Append("&QueueManagment=" + QueueManagment);
                _URL.Append("&LanguageCode=" + LanguageCode);
                _URL.Append("&OnlyLinked=" + OnlyLinked);
                _URL.Append("&TypeSerializer=" + TypeSerializer);
                // This route takes the flag under the name filterWHW, while GetAll uses
                // FilterUnitWH; the names must match what each route expects.
                _URL.Append("&filterWHW=" + filterWHW.ToString());
                
                _ou = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));

            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _ou;
        }

        /// <summary>
        /// Retrive a list of all units configured in the scheduling system,
        /// sorted by nereast location, using a zipcode as parameter.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="ZipCode">[Parameter ZipCode].</param>
        /// <param name="UnitId">[Parameter UnitID].</param>
        /// <param name="QueueManagment">[Parameter QueueManagment].</param>
        /// <param name="LanguageCode">[Parameter LanguageCode].</param>
        /// <param name="OnlyLinked">[Parameter OnlyLinked].</param>
        /// <param name="filterWHW">[Parameter FilterWeekWorkingPeriod],  Whether or not to filter the units working hour day period based on a weeks period.</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <param name="ServiceName">[Parameter ServiceName: Returned Units should contain the service name specified here]</param>
        /// <param name="AppTypeName">[Parameter AppTypeName: Returned Units should contain the service name|appointment type name specified here. ServiceName must also be provided]</param>
        /// <returns>ObjectUnit.</returns>
        public static ObjectUnit GetByZipCode(string MainURL,
                                              string ZipCode,                                              
                                              string UnitId = "0",
                                              string QueueManagment = "2",
                                              string LanguageCode = "en",
                                              string OnlyLinked = "false",
                                              bool filterWHW = false,
                                              string TypeSerializer = "",
                                              string ServiceName = "",
                                              string AppTypeName = "")
        {
            ObjectUnit _ou = new ObjectUnit();
            try
            {
                if (!MainURL.EndsWith("/"))
                {
                    MainURL = MainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                // UnitId is the first query parameter, so it carries the '?' and every later
                // parameter starts with '&'.
                _URL.Append(MainURL + "Unit/GetUnitsConfiguredByZipCode?UnitId=" + UnitId);
                _URL.Append("&ZipCode=" + ZipCode);
                _URL.Append("&QueueManagment=" + QueueManagment);
                _URL.Append("&LanguageCode=" + LanguageCode);
                _URL.Append("&OnlyLinked=" + OnlyLinked);
                _URL.Append("&TypeSerializer=" + TypeSerializer);
                _URL.Append("&filterWHW=" + filterWHW.ToString());
                // ServiceName and AppTypeName are always sent, even when empty, as
                // "&ServiceName=&AppTypeName=". Per the parameter docs, AppTypeName needs
                // ServiceName to be set too.
                _URL.Append("&ServiceName=" + HttpUtility.UrlEncode(ServiceName));
                _URL.Append("&AppTypeName=" + HttpUtility.UrlEncode(AppTypeName));
                
                _ou = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));

            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _ou;
        }

        /// <summary>
        ///  Gets an instance of the ot_unit[_view] table resulting object.
        /// </summary>
        /// <param name="mainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="UnitId">[Parameter UnitId]The unit id to get.</param>
        /// <param name="LanguageCode">[Parameter LanguageCode].</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>ObjectUnit.</returns>
        public static ObjectUnit Get(string mainURL, string UnitId, string LanguageCode = "en", string TypeSerializer = "")
        {
            ObjectUnit _ou = new ObjectUnit();
            ObjectUnit _or;
            try
            {
                if (!mainURL.EndsWith("/"))
                {
                    mainURL = mainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                _URL.Append(mainURL + "Unit/Get?UnitId=" + UnitId);
                _URL.Append("&LanguageCode=" + LanguageCode);
                _URL.Append("&TypeSerializer=" + TypeSerializer);

                // The result is first held in _or so that _ou is assigned only after ReturnCode
                // shows success.
                _or = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                if (_or.ReturnCode != 0)
                {
                    // A non-zero ReturnCode becomes an exception carrying ReturnMessage. The stats
                    // and email classes use ReturnException instead.
                    throw new Exception(_or.ReturnMessage);
                }
                _ou = _or;
            }
            catch (Exception _e)
            {                
                throw _e;
            }
            return _ou;
        }

        /// <summary>
        ///  Retrive a list of all units configured in the scheduling system,
        ///  sorted by nereast location, using a zipcode as parameter.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="ZipCode">[Parameter ZipCode].</param>
        /// <param name="UnitId">[Parameter UnitID].</param>
        /// <param name="QueueManagment">[Parameter QueueManagment].</param>
        /// <param name="LanguageCode">[Parameter LanguageCode].</param>
        /// <param name="OnlyLinked">[Parameter OnlyLinked].</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <param name="ServiceName">[Parameter ServiceName] The service name to filter on.</param>
        /// <param name="filterFIFOWHW">[Parameter FilterWeekWorkingPeriod],  Whether or not to filter the units FIFO and working hour day period based on a weeks period.</param>
        /// <param name="FilterUnitWH">[Parameter FilterUnitWorkingHours] Whether or not to filter the response based on all units FIFO and working hour ponit properties.</param>
        /// <param name="AppTypeName">[Parameter AppointmentTypeName] Return only units which are related to the provided appointment type name. When this parameter is used, service name parameter also has to be provided.</param>
        /// <returns>ObjectUnit.</returns>
        public static ObjectUnit GetByZipCodeServiceName(string MainURL,
                                                         string ZipCode,
                                                         string ServiceName,
                                                         string UnitId = "0",
                                                         string QueueManagment = "2",
                                                         string LanguageCode = "en",
                                                         string OnlyLinked = "false",
                                                         string TypeSerializer = "",
                                                         bool filterFIFOWHW = false,
                                                         bool FilterUnitWH = false,
                                                         string AppTypeName = "")
        {
            ObjectUnit _ou = new ObjectUnit();
            try
            {
                if (!MainURL.EndsWith("/"))
                {
                    MainURL = MainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                _URL.Append(MainURL + "Unit/GetUnitsConfiguredByZipCodeServiceName?UnitId=" + UnitId);
                _URL.Append("&ZipCode=" + ZipCode);
                _URL.Append("&ServiceName=" + HttpUtility.UrlEncode(ServiceName));
                _URL.Append("&QueueManagment=" + QueueManagment);
                _URL.Append("&LanguageCode=" + LanguageCode);
                _URL.Append("&OnlyLinked=" + OnlyLinked);
                _URL.Append("&TypeSerializer=" + TypeSerializer);
                _URL.Append("&filterFIFOWHW=" + filterFIFOWHW.ToString());
                _URL.Append("&FilterUnitWH=" + FilterUnitWH.ToString());
                // AppTypeName.ToString() throws NullReferenceException if null is passed in
                // explicitly. The empty-string default is safe.
                _URL.Append("&AppTypeName=" + HttpUtility.UrlEncode(AppTypeName));
                _ou = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _ou;
        }

        /// <summary>
        /// Retrive a list of all units configured in the scheduling system,
        ///  sorted by nereast location, using the customers mobile location.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="Latitude">[Parameter Latitude].</param>
        /// <param name="Longitude">[Parameter Longitude].</param>
        /// <param name="ServiceName">[Parameter ServiceName].</param>
        /// <param name="UnitId">[Parameter UnitID].</param>
        /// <param name="QueueManagment">[Parameter QueueManagment].</param>
        /// <param name="LanguageCode">[Parameter LanguageCode].</param>
        /// <param name="OnlyLinked">[Parameter OnlyLinked].</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <param name="filterWHW">[Parameter FilterWeekWorkingPeriod],  Whether or not to filter the units working hour day period based on a weeks period</param>
        /// <param name="AppTypeName">[Parameter AppointmentTypeName] Return only units which are related to the provided appointment type name. When this parameter is used, service name parameter also has to be provided.</param>
        /// <returns>ObjectUnit.</returns>
        public static ObjectUnit GetByLocationServiceName(string MainURL,
                                                          string Latitude,
                                                          string Longitude,
                                                          string ServiceName,
                                                          string UnitId = "0",
                                                          string QueueManagment = "2",
                                                          string LanguageCode = "en",
                                                          string OnlyLinked = "false",
                                                          string TypeSerializer = "",
                                                          bool filterWHW = false,
                                                          string AppTypeName = "")
        {
            ObjectUnit _ou = new ObjectUnit();
            try
            {
                if (!MainURL.EndsWith("/"))
                {
                    MainURL = MainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                // Unlike the other routes, this one starts the query with Latitude rather than
                // UnitId, so the '?' moves onto the next line.
                _URL.Append(MainURL + "Unit/GetUnitsConfiguredByLatLogServiceName");
                 _URL.Append("?Latitude=" + Latitude);
                _URL.Append("&Longitude=" + Longitude);
                _URL.Append("&ServiceName=" + HttpUtility.UrlEncode(ServiceName));
                
                // UnitId is appended after ServiceName, so its value filters the request.
                _URL.Append("&UnitId=" + UnitId);
                _URL.Append("&QueueManagment=" + QueueManagment);
                _URL.Append("&LanguageCode=" + LanguageCode);
                _URL.Append("&OnlyLinked=" + OnlyLinked);
                _URL.Append("&filterWHW=" + filterWHW.ToString());
                _URL.Append("&TypeSerializer=" + TypeSerializer);
                _URL.Append("&AppTypeName=" + HttpUtility.UrlEncode(AppTypeName));
                _ou = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _ou;
        }

        /// <summary>
        /// Gets a list of units respecting the parameters, including paging data.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="unitId">[Parameter unitId].</param>
        /// <param name="onlyAvailibleinVALREVEX">[Parameter onlyAvailibleinVALREVEX]. If this parameter is set to True, the service will return only Units which are marked to be available for VALREVEX.</param>
        /// <param name="activeOnly">[Parameter activeOnly]. If True, only active units will be returned.</param>
        /// <param name="queueManagment">[Parameter queueManagment].</param>
        /// <param name="languageCode">[Parameter languageCode].</param>
        /// <param name="filterUnitsWithServiceWorkingHours">[Parameter filterUnitsWithServiceWorkingHours]</param>
        /// <param name="filterUnitsWithUnitsWorkingHours">[Parameter filterUnitsWithUnitsWorkingHours].</param>
        /// <param name="serviceName">[Parameter serviceName]Returned units should have the service specified here.</param>
        /// <param name="serviceTypeId">[Parameter serviceTypeId] Returned units should contain services which are linked to the service type provided here.</param>          
        /// <param name="appointmentTypeName">[Parameter appointmentTypeName]Returned units should contain the appointment type specified here.</param>
        /// <param name="appointmentTypeId">[Parameter appointmentTypeId] Returned units should contain the appointment type id specified here.</param>
        /// <param name="searchPhrase">[Parameter searchPhrase]Returned units should be like search phrase.</param>
        /// <param name="longitude">[Parameter longitude]Returned distance between supplied long and lat.</param>
        /// <param name="latitude">[Parameter latitude]Returned distance between supplied long and lat.</param>
        /// <param name="zipcode">[Parameter zipcode] Returned unit should have short distance to supplied zip.</param>
        /// <param name="priorityOverZipCode">[Parameter priorityOverZipCode] If true, the service will return all units which are configured in the service/service links based on the passed zip code paramater. It will then check all other conditions to filter the unit list.</param>
        /// <param name="pageSize">[Parameter pageSize]Paging size.</param>
        /// <param name="currentPage">[Parameter currentPage]Paging current page number.</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>ObjectUnit</returns>
        public static ObjectUnit UnitsGetConfiguredFilteredWithPaging(string MainURL,
                                                                      int unitId = 0,
                                                                      bool onlyAvailibleinVALREVEX = false,
                                                                      bool activeOnly = false,
                                                                      ServiceProfile.QueueManagement queueManagment = ServiceProfile.QueueManagement.Bouth,
                                                                      string languageCode = "en",
                                                                      bool filterUnitsWithServiceWorkingHours = false,
                                                                      bool filterUnitsWithUnitsWorkingHours = false,
                                                                      string serviceName = "",
                                                                      int serviceTypeId = 0,
                                                                      string appointmentTypeName = "",
                                                                      int appointmentTypeId = 0,
                                                                      string searchPhrase = "",
                                                                      decimal? longitude = null,
                                                                      decimal? latitude = null,
                                                                      int zipcode = 0,
                                                                      bool priorityOverZipCode = false,
                                                                      int pageSize = 0,
                                                                      int currentPage = 1,
                                                                      string TypeSerializer = "")
        {
            ObjectUnit _ou = new ObjectUnit();
            try
            {
                if (!MainURL.EndsWith("/"))
                {
                    MainURL = MainURL + "/";
                }

                StringBuilder _URL = new StringBuilder();
                // The route ends with '?', so the first parameter below must not start with '&'.
                _URL.Append(MainURL + "Unit/UnitsGetConfiguredFilteredWithPaging?");
                _URL.Append("unitId=" + unitId.ToString());
                _URL.Append("&onlyAvailibleinVALREVEX=" + onlyAvailibleinVALREVEX.ToString());
                _URL.Append("&activeOnly=" + activeOnly.ToString());
                // The enum is sent as its integer value, so renumbering
                // ServiceProfile.QueueManagement would change what the service receives.
                _URL.Append("&queueManagment=" + ((int)queueManagment).ToString());
                _URL.Append("&languageCode=" + languageCode);
                // The two working-hour flags go out under the short names FilterUWH and FilterSWH,
                // and each pairs with its own argument.
                _URL.Append("&FilterUWH=" + filterUnitsWithUnitsWorkingHours.ToString());
                _URL.Append("&FilterSWH=" + filterUnitsWithServiceWorkingHours.ToString());
                // Only the free-text fields are URL-encoded here, as the service and appointment
                // type names are in the other methods of this class.
                _URL.Append("&serviceName=" + HttpUtility.UrlEncode(serviceName));
                _URL.Append("&serviceTypeId=" + serviceTypeId.ToString());
                _URL.Append("&appointmentTypeName=" + HttpUtility.UrlEncode(appointmentTypeName));
                _URL.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                _URL.Append("&searchPhrase=" + HttpUtility.UrlEncode(searchPhrase));
                // A null coordinate still sends the key with an empty value, so the service always
                // gets both keys. decimal.ToString uses the current culture, so some cultures
                // write a comma separator.
                if (longitude != null)
                {
                    _URL.Append("&longitude=" + longitude.ToString());
                }
                else
                {
                    _URL.Append("&longitude=");
                }
                if (latitude != null)
                {
                    _URL.Append("&latitude=" + latitude.ToString());
                }
                else
                {
                    _URL.Append("&latitude=");
                }
                _URL.Append("&zipcode=" + zipcode.ToString());
                // priorityOverZipCode is sent under the name ZipCodePriority.
                _URL.Append("&ZipCodePriority=" + priorityOverZipCode.ToString());
                // pageSize defaults to 0 and currentPage to 1. The server decides what a page size
                // of 0 means.
                _URL.Append("&pageSize=" + pageSize.ToString());
                _URL.Append("&currentPage=" + currentPage.ToString());
                _URL.Append("&TypeSerializer=" + TypeSerializer);

                _ou = ObjectUnit.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _ou;
        }
    }
}
