using System;
using System.Collections.Generic;
using System.Xml;
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Manage Appointment Types groups using many filter such number and description.
    /// </summary>
    public class EAppointmentType
    {
        /// <summary>
        /// Get All Apointments Type by Group Name: Retrieves all configured apointments types from a given service type matching a provided service group type name. The provided service group type name must set "IsGroup" flag. You could call this endpoint to present a opointments types to be selected into a journey call flow, sometimes you need to present a goup of apoiments types, for example medical diagnosis.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="qfAppTypeName">This paramenter is appointment name, this is the appointment type name or the apoinment service type name separated by comma to get or  multiple apointments types. Leave it blank to get all apointments types.</param>
        /// <param name="ServiceTypeId">This parameter is service type Id, this one is optional, when a service group name is given as qfAppTypeName.</param>
        /// <param name="IsLink">Optional parameter, true: Get group name from service group type name and any service types in qfAppTypeName parameter as group is merged into one group.<br>False: The list of apointments types are different in level inside the group that user previous configured in OT3 Platform</param>
        /// <param name="ActiveOnly">Optional parameter, true: Only include active apointments type. <br>False: Get apointments type no matter if they are active or not</param>
        /// <param name="LanguageCode">Optional parameter, By Default is set to en. It is list of languages the endpoint allow.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <param name="ServiceName">Optional parameter, The service name to which the service type Id belongs. Otherwise it returns the results within all the services the account has</param>
        /// <returns>Returns list of records as<ObjectAppoimentsTypes></returns>
        public static ObjectAppoimentsTypes GetGroupByName(string MainURL, string qfAppTypeName = "", int ServiceTypeId = 0, bool IsLink = true, bool ActiveOnly = true, string LanguageCode = "en", string TypeSerializer = "", string ServiceName = "", int QueueManagment = 2)
        {
            // Unlike the other classes, these methods never check ReturnCode. A server-side
            // failure comes back as a deserialized result rather than an exception.
            ObjectAppoimentsTypes result = new ObjectAppoimentsTypes();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                StringBuilder SB = new StringBuilder();
                // The server route is "GetGroupName", although the method is named GetGroupByName.
                // LanguageCode is appended without encoding.
                SB.Append(MainURL + "AppoimentsTypes/GetGroupName?LanguageCode=");
                SB.Append(LanguageCode);
                SB.Append("&ActiveOnly=");
                SB.Append(ActiveOnly.ToString());
                SB.Append("&qfAppTypeName=");
                // qfAppTypeName is URL-encoded, so a comma-separated list such as "A,B" arrives
                // intact as one value.
                SB.Append(System.Web.HttpUtility.UrlEncode(qfAppTypeName));
                SB.Append("&ServiceTypeId=");
                SB.Append(ServiceTypeId.ToString());
                SB.Append("&IsLink=");
                SB.Append(IsLink.ToString());
                SB.Append("&ServiceName=");
                // ServiceName is URL-encoded, like qfAppTypeName.
                SB.Append(System.Web.HttpUtility.UrlEncode(ServiceName));
                SB.Append("&QueueManagment=");
                // QueueManagment defaults to 2 and is always sent.
                SB.Append(QueueManagment.ToString());
                SB.Append("&rnd=");
                Random rnd = new Random();
                // Cache-busting value so repeated identical requests still produce distinct URLs.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime

                // TypeSerializer is accepted but not added to the query, so the reply uses the
                // server's default format.
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppoimentsTypes.Deserialization(response);
            }
            catch (Exception)
            {
                // A bare "throw" keeps the original exception and its stack trace.
                throw;
            }

            return result;
        }
        /// <summary>
        /// Get All Apointments Types grouped by eiter services or service types: This endpoint allows you to get the list of all apointments types grouped by services or service types. This endpoint also, allows to apply different filters.  Only get all appoinments types by using Appointment Type Id. Please not this endpoint returns all member within a service type in XML format.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="unitId">Optional, use this parameter to filter the list of apointments types by using a specific unit of a company in the OT3 Platform</param>
        /// <param name="serviceId">Optional, use this parameter to filter the list of apointments types by using a specific service of a unit in the OT3 Platform</param>
        /// <param name="onlyAvailibleinVALREVEX">Optional, true: returns only apointments types set to be available in VALREVEX Journey. <br>False: returns all apoinmets types no matter the way they are set to.</param>
        /// <param name="activeOnly">Optional, true: returns only active apointments types. <br>False: returns all apoinmets types no matter the way the appointment type status is.</param>
        /// <param name="languageCode">Optional, The language code In english by defult: en</param>
        /// <param name="serviceName">If supplied, this will be used to filter the list of apointments types by a service name across units where services are configured in the OT3 platform.</param>
        /// <param name="serviceTypeId">If supplied, this will be used to filter the list of apointments types by a service type Id</param>
        /// <param name="appointmentTypeName">If supplied, the retrieved list of apointments types will be filtered to those matching this name across units.</param>
        /// <param name="appointmentTypeId">If supplied, the retrieved list of apointments types will be filtered to those matching this apoinments types Id across units.</param>
        /// <param name="searchPhrase">Optional, If supplied, a case-insensitive search will be done using this phrase to get all apoinments types.</param>
        /// <param name="groupingType">Optional, If supplied, it can be either Services = 1 or ServiceTypes = 2.  By default Services = 1 is used as the grouping type.<br> Services = 1: Services grouping type will be applied, the services without service types will be returned.<br>ServiceTypes = 2: ServiceTypes grouping type will be applied, the services without service types will not be returned.</param>
        /// <param name="pageSize">Optional, Thid is the number of records to return per page</param>
        /// <param name="currentPage">Optional, Default is page 1. This the the current page index</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppoimentsTypes</returns>
        public static ObjectAppoimentsTypes GetGropedByFiltering(string MainURL, int unitId = 0, int serviceId = 0, bool onlyAvailibleinVALREVEX = false, bool activeOnly = false, string languageCode = "en", string serviceName = "", int serviceTypeId = 0, string appointmentTypeName = "", int appointmentTypeId = 0, string searchPhrase = "", string extRefFilter = "", int groupingType = 0, int pageSize = 0, int currentPage = 1, string TypeSerializer = "")
        {
            // No ReturnCode check is made, so server-side errors reach the caller inside the
            // result object.
            ObjectAppoimentsTypes result = new ObjectAppoimentsTypes();
            try
            {
                // Inside the try block, so a null MainURL surfaces through the catch below, not
                // before it.
                if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "AppoimentsTypes/GetGropedByFiltering?");
                SB.Append("unitId=" + unitId.ToString());
                SB.Append("&serviceId=" + serviceId.ToString());
                SB.Append("&onlyAvailibleinVALREVEX=" + onlyAvailibleinVALREVEX.ToString());
                SB.Append("&activeOnly=" + activeOnly.ToString());
                SB.Append("&languageCode=" + languageCode);
                // Free-text filters are URL-encoded. The numeric and bool values do not need it.
                // languageCode is appended raw.
                SB.Append("&serviceName=" + System.Web.HttpUtility.UrlEncode(serviceName));
                SB.Append("&serviceTypeId=" + serviceTypeId.ToString());
                SB.Append("&appointmentTypeName=" + System.Web.HttpUtility.UrlEncode(appointmentTypeName));
                SB.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                SB.Append("&searchPhrase=" + System.Web.HttpUtility.UrlEncode(searchPhrase));
                // The parameter is called extRefFilter here but is sent under the key "extRef".
                SB.Append("&extRef=" + System.Web.HttpUtility.UrlEncode(extRefFilter));
                // groupingType defaults to 0 here and is sent as is, although the doc comment says
                // 1 is the default.
                SB.Append("&groupingType=" + groupingType.ToString());
                SB.Append("&pageSize=" + pageSize.ToString());
                // currentPage defaults to 1. pageSize 0 is sent as "0" and left to the server to
                // interpret.
                SB.Append("&currentPage=" + currentPage.ToString());
                SB.Append("&TypeSerializer=" + TypeSerializer);
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppoimentsTypes.Deserialization(response);
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line.
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Get Apointments Type by Id
        /// </summary>
        /// <param name="MainURL">MainURL</param>
        /// <param name="appointmentTypeId">appointmentTypeId</param>
        /// <param name="serviceTypeId">serviceTypeId</param>
        /// <param name="IsLink">IsLink</param>
        /// <param name="TypeSerializer">TypeSerializer</param>
        public static ObjectAppoimentsTypes GetById(string MainURL, int appointmentTypeId = 0, int serviceTypeId = 0, bool IsLink = false, string TypeSerializer = "")
        {
            // No ReturnCode check is made; the deserialized result is returned whatever the server
            // reports.
            ObjectAppoimentsTypes result = new ObjectAppoimentsTypes();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                StringBuilder SB = new StringBuilder();
                // The server route is "AppoimentsTypes/Get".
                SB.Append(MainURL + "AppoimentsTypes/Get?AppointmentTypeId=");
                SB.Append(appointmentTypeId.ToString());
                SB.Append("&ServiceTypeId=");
                SB.Append(serviceTypeId.ToString());
                SB.Append("&IsLink=");
                SB.Append(IsLink.ToString());
                // TypeSerializer is not sent. Only the cache-busting value follows IsLink.
                SB.Append("&rnd=");
                Random rnd = new Random();
                SB.Append(rnd.Next()); // Random number just to make the response different everytime

                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppoimentsTypes.Deserialization(response);
            }
            catch (Exception)
            {
                // A bare "throw" keeps the original stack trace.
                throw;
            }

            return result;
        }

        /// <summary>
        /// Get All Apointments Types grouped by eiter services or service types: This endpoint allows you to get the list of all apointments types grouped by services or service types. This endpoint also, allows to apply different filters. Only get all appoinments types by using Active and Queue management only, no other parameters.Please not this endpoint returns all member within a service type in XML format.This endpoint fillters First in first out queues only.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="unitId">Optional, use this parameter to filter the list of apointments types by using a specific unit of a company in the OT3 Platform</param>
        /// <param name="serviceId">Optional, use this parameter to filter the list of apointments types by using a specific service of a unit in the OT3 Platform</param>
        /// <param name="onlyAvailibleinVALREVEX">Optional, true: returns only apointments types set to be available in VALREVEX Journey. <br>False: returns all apoinmets types no matter the way they are set to.</param>
        /// <param name="activeOnly">Optional, true: returns only active apointments types. <br>False: returns all apoinmets types no matter the way the appointment type status is.</param>
        /// <param name="languageCode">Optional, The language code In english by defult: en</param>
        /// <param name="serviceName">If supplied, this will be used to filter the list of apointments types by a service name across units where services are configured in the OT3 platform.</param>
        /// <param name="serviceTypeId">If supplied, this will be used to filter the list of apointments types by a service type Id</param>
        /// <param name="appointmentTypeName">If supplied, the retrieved list of apointments types will be filtered to those matching this name across units.</param>
        /// <param name="appointmentTypeId">If supplied, the retrieved list of apointments types will be filtered to those matching this apoinments types Id across units.</param>
        /// <param name="searchPhrase">Optional, If supplied, a case-insensitive search will be done using this phrase to get all apoinments types.</param>
        /// <param name="groupingType">Optional, If supplied, it can be either Services = 1 or ServiceTypes = 2.  By default Services = 1 is used as the grouping type.<br> Services = 1: Services grouping type will be applied, the services without service types will be returned.<br>ServiceTypes = 2: ServiceTypes grouping type will be applied, the services without service types will not be returned.</param>
        /// <param name="pageSize">Optional, Thid is the number of records to return per page</param>
        /// <param name="currentPage">Optional, Default is page 1. This the the current page index</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <returns>Returns list of records as ObjectAppoimentsTypes</returns>
        public static ObjectAppoimentsTypes GetGropedByFilteringFIFO(string MainURL, int unitId = 0, int serviceId = 0, bool onlyAvailibleinVALREVEX = false, bool activeOnly = false, string languageCode = "en", string serviceName = "", int serviceTypeId = 0, string appointmentTypeName = "", int appointmentTypeId = 0, string searchPhrase = "", string extRefFilter = "", int groupingType = 0, int pageSize = 0, int currentPage = 1, string TypeSerializer = "")
        {
            // Same request as GetGropedByFiltering, sent to the FIFO route. No ReturnCode check is
            // made.
            ObjectAppoimentsTypes result = new ObjectAppoimentsTypes();
            try
            {
                if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
                StringBuilder SB = new StringBuilder();
                // The only difference from GetGropedByFiltering is this route; the parameters must
                // stay in step with it.
                SB.Append(MainURL + "AppoimentsTypes/GetGropedByFilteringFIFO?");
                SB.Append("unitId=" + unitId.ToString());
                SB.Append("&serviceId=" + serviceId.ToString());
                SB.Append("&onlyAvailibleinVALREVEX=" + onlyAvailibleinVALREVEX.ToString());
                SB.Append("&activeOnly=" + activeOnly.ToString());
                SB.Append("&languageCode=" + languageCode);
                SB.Append("&serviceName=" + System.Web.HttpUtility.UrlEncode(serviceName));
                SB.Append("&serviceTypeId=" + serviceTypeId.ToString());
                SB.Append("&appointmentTypeName=" + System.Web.HttpUtility.UrlEncode(appointmentTypeName));
                SB.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                SB.Append("&searchPhrase=" + System.Web.HttpUtility.UrlEncode(searchPhrase));
                // extRefFilter is sent under the key "extRef".
                SB.Append("&extRef=" + System.Web.HttpUtility.UrlEncode(extRefFilter));
                SB.Append("&groupingType=" + groupingType.ToString());
                SB.Append("&pageSize=" + pageSize.ToString());
                SB.Append("&currentPage=" + currentPage.ToString());
                SB.Append("&TypeSerializer=" + TypeSerializer);
                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectAppoimentsTypes.Deserialization(response);
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line.
                throw ex;
            }
            return result;
        }
    }
}
