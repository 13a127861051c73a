/*
 * Wraps the web API's Customer endpoints as static methods: each builds a query string, sends it
 * as a GET through EClassResultBase.WRequest, and deserializes the reply into a result object.
 * Every method first makes sure the base URL ends with a slash, then appends URL-encoded
 * parameters, then examines ReturnCode before handing the object back. The methods share no state,
 * and no call depends on an earlier one, so they can be called in any order. Errors are reported
 * in different ways: some methods raise JalveTixException with the code, some without it, and some
 * raise a plain Exception built from ReturnMessage or ReturnException. Get returns whatever it
 * deserialized without looking at ReturnCode. Every catch block rethrows, so nothing is swallowed,
 * and a value is returned only on success.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using JalveTix.Library.Serializacion;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;

namespace JalveTix.Library.Interfase
{
    public class ECustomer
    {
        /// <summary>
        /// Creates or updates a customer entirely through query-string parameters; nothing goes in
        /// the request body. Defaults are strings such as "0", "true" or "en", passed through as
        /// they are, so the service receives text and does the typing itself. CustomerId "0" is the
        /// value sent when the caller supplies none. Returns the service's ResultObjectBase only
        /// when ReturnCode is 0.
        /// </summary>
        public static ResultObjectBase Save(string MainURL, string PersonalId, string CustomerIdTypeId = ("0"), string CustomerIdTypeName = (""), string CustomerLevelId = ("0"), string CustomerLevelName = (""), string CustomProperties = (""), string EMail = (""), string FirstName = (""), string Active = ("true"), string IsCustomerGroup = ("false"), string IsMemberOfGroups = ("false"), string LanguageCode = ("en"), string LastName = (""), string Name = (""), string Notes = (""), string PictureAttachmentId = ("0"), string Sex = ("0"), string TelNumber1 = (""), string TelNumber2 = (""), string UserId = ("0"), string CustomerId = ("0"), string IsSignUp = ("0"), string DOB = (""), string TypeSerializer = (""))
        {
            ResultObjectBase ResultObjectBaseReturn = new ResultObjectBase();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                // UrlEncode escapes characters such as "&" (as "%26") and turns spaces into "+",
                // so a value like "Smith & Co" stays inside one parameter instead of splitting the
                // query. A null value encodes to null and is appended as an empty value, for
                // example "PersonalId=".
                sbURL.Append(MainURL + "Customer/Save?PersonalId=" + HttpUtility.UrlEncode(PersonalId));
                sbURL.Append("&CustomerIdTypeId=" + HttpUtility.UrlEncode(CustomerIdTypeId));
                sbURL.Append("&CustomerIdTypeName=" + HttpUtility.UrlEncode(CustomerIdTypeName));
                sbURL.Append("&CustomerLevelId=" + HttpUtility.UrlEncode(CustomerLevelId));
                sbURL.Append("&CustomerLevelName=" + HttpUtility.UrlEncode(CustomerLevelName));
                sbURL.Append("&CustomProperties=" + HttpUtility.UrlEncode(CustomProperties));
                sbURL.Append("&EMail=" + HttpUtility.UrlEncode(EMail));
                sbURL.Append("&FirstName=" + HttpUtility.UrlEncode(FirstName));
                sbURL.Append("&Active=" + HttpUtility.UrlEncode(Active));
                sbURL.Append("&IsCustomerGroup=" + HttpUtility.UrlEncode(IsCustomerGroup));
                sbURL.Append("&IsMemberOfGroups=" + HttpUtility.UrlEncode(IsMemberOfGroups));
                sbURL.Append("&LanguageCode=" + HttpUtility.UrlEncode(LanguageCode));
                sbURL.Append("&LastName=" + HttpUtility.UrlEncode(LastName));
                sbURL.Append("&Name=" + HttpUtility.UrlEncode(Name));
                sbURL.Append("&Notes=" + HttpUtility.UrlEncode(Notes));
                sbURL.Append("&PictureAttachmentId=" + HttpUtility.UrlEncode(PictureAttachmentId));
                sbURL.Append("&Sex=" + HttpUtility.UrlEncode(Sex));
                sbURL.Append("&TelNumber1=" + HttpUtility.UrlEncode(TelNumber1));
                sbURL.Append("&TelNumber2=" + HttpUtility.UrlEncode(TelNumber2));
                sbURL.Append("&UserId=" + HttpUtility.UrlEncode(UserId));
                sbURL.Append("&CustomerId=" + HttpUtility.UrlEncode(CustomerId));
                // IsSignUp is passed through as given, defaulting to "0"; the client assigns it no
                // meaning of its own.
                sbURL.Append("&IsSignUp=" + HttpUtility.UrlEncode(IsSignUp));

                // DOB is sent only when it is non-empty and parses. A null DOB passes this test,
                // but TryParse then returns false, so the parameter is left out.
                if (DOB != "")
                {
                    DateTime parsedDate = DateTime.MinValue;
                    // Parsing with en-US culture makes the month come first. For example,
                    // "03/04/1990" becomes 4 March 1990, whatever the culture of the running
                    // machine.
                    CultureInfo provider = new CultureInfo("en-US");

                    // An unparseable DOB, such as "31/12/1990" under month-first rules, fails
                    // TryParse silently. The DOB parameter is then omitted, and the save goes
                    // ahead without reporting an error.
                    if (DateTime.TryParse(DOB, provider, DateTimeStyles.None, out parsedDate))
                    {
                        // The parsed date is formatted by Util.DTToDTMiddleware and appended
                        // without UrlEncode, so that helper's output must already be safe inside a
                        // query string.
                        sbURL.Append("&DOB=" + Library.Class.Util.DTToDTMiddleware(parsedDate));
                    }
                }
                
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer));

                ResultObjectBase ResultObjectBaseRequest;
                // WRequest receives the finished URL, the verb "GET" and an empty body.
                // ResultObjectBase.Deserialization then turns the response text into the object
                // whose ReturnCode is checked next.
                ResultObjectBaseRequest = ResultObjectBase.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                // Service-side failures become an JalveTixException that carries both the message
                // and the numeric ReturnCode, so callers can branch on the code.
                if (ResultObjectBaseRequest.ReturnCode != 0)
                {
                    throw new Library.Class.JalveTixException(ResultObjectBaseRequest.ReturnMessage, ResultObjectBaseRequest.ReturnCode);
                }

                // Reached only when ReturnCode is 0, so a successful save returns exactly the
                // object the service sent back.
                ResultObjectBaseReturn = ResultObjectBaseRequest;
            }
            catch (Exception ex)
            {
                // Rethrows both transport and parse failures and the JalveTixException raised
                // above, so the caller sees every failure.
                throw ex;
            }

            return ResultObjectBaseReturn;
        }

        /// <summary>
        /// Fetches one customer by id. Only CustomerId goes into the query, and the deserialized
        /// ObjectCustomer is returned as is, so callers must look at its ReturnCode themselves to
        /// tell a service error from a success.
        /// </summary>
        public static ObjectCustomer Get(string MainURL, string CustomerId, string TypeSerializer = (""))
        {
            ObjectCustomer objectCustomerReturn = new ObjectCustomer();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/Get?CustomerId=" + HttpUtility.UrlEncode(CustomerId));
                // The only call in this method; a transport or deserialization failure propagates
                // through the catch below.
                objectCustomerReturn = ObjectCustomer.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objectCustomerReturn;
        }

        /// <summary>
        /// Looks up a customer by user name. A nonzero ReturnCode is raised as an JalveTixException
        /// with the message only and no code.
        /// </summary>
        public static ObjectCustomer GetByName(string mainURL, string userName, string typeSerializer = (""))
        {
            ObjectCustomer objectCustomerReturn = new ObjectCustomer();
            if (!mainURL.EndsWith("/")) { mainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                // The query key here is lowercase "userName", unlike the PascalCase keys that most
                // other endpoints here use; it must match what the service expects.
                sbURL.Append(mainURL + "Customer/GetByName?userName=" + HttpUtility.UrlEncode(userName));
                ObjectCustomer objectCustomerRequest = ObjectCustomer.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                // Checked before the assignment, so a failed lookup never replaces the empty
                // ObjectCustomer created above, and the method throws instead of returning it.
                if (objectCustomerRequest.ReturnCode != 0) { throw new Library.Class.JalveTixException(objectCustomerRequest.ReturnMessage); }
                objectCustomerReturn = objectCustomerRequest;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objectCustomerReturn;
        }

        /// <summary>
        /// Searches customers by phone number and returns only the ListCustomerSearchResults
        /// collection. ReturnCode and ReturnMessage are checked inside and then dropped, so callers
        /// see the list or an exception.
        /// </summary>
        public static List<CustomerSearchResults> CustomerSearchByPhoneNumber(string mainURL, string phoneNumber, string typeSerializer = (""))
        {
            ObjectCustomerSearchResults objectCustomerReturn = new ObjectCustomerSearchResults();
            if (!mainURL.EndsWith("/")) { mainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(mainURL + "Customer/SearchByPhoneNumber?phoneNumber=" + HttpUtility.UrlEncode(phoneNumber));
                // Deserialized straight into the variable that is returned, since the wrapper
                // itself is never handed back.
                objectCustomerReturn = ObjectCustomerSearchResults.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                // Service errors are raised as an JalveTixException with the message only.
                if (objectCustomerReturn.ReturnCode != 0) { throw new Library.Class.JalveTixException(objectCustomerReturn.ReturnMessage);  }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objectCustomerReturn.ListCustomerSearchResults;
        }

        /// <summary>
        /// Looks up a customer by a personal id together with its id type. Two separate failures
        /// are told apart: a service error carries the service's ReturnCode, while a successful
        /// reply with no matching customer becomes the library's
        /// CannotFindCustomerWithSearchCriteria error.
        /// </summary>
        public static ObjectCustomer GetByPersonalId(string MainURL, string PersonalId, string IdType, string TypeSerializer = (""))
        {
            ObjectCustomer objectCustomerReturn = new ObjectCustomer();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }

            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/GetByPersonalId?PersonalId=" + HttpUtility.UrlEncode(PersonalId));
                sbURL.Append("&IdType=" + HttpUtility.UrlEncode(IdType));
                ObjectCustomer objectCustomerRequest = ObjectCustomer.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                // Unlike GetByName, this raises JalveTixException with both ReturnMessage and
                // ReturnCode.
                if (objectCustomerRequest.ReturnCode != 0) { throw new Library.Class.JalveTixException(objectCustomerRequest.ReturnMessage, objectCustomerRequest.ReturnCode); }

                // A reply with ReturnCode 0 can still hold an empty customer. An Id of 0 is
                // treated as "not found", so callers never receive a placeholder customer.
                if (objectCustomerRequest.Customer.Id == 0)
                {
                    // The exception object is built by EExceptionManager.EGetException from the
                    // slash-terminated MainURL, the numeric value of the error code and an
                    // OutputException severity, and is thrown from here.
                    throw EExceptionManager.EGetException(MainURL, (int)EErrorCodes.CannotFindCustomerWithSearchCriteria, false, null, JalveTixException.ExceptionSeverity.OutputException);
                }

                objectCustomerReturn = objectCustomerRequest;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objectCustomerReturn;
        }

        #region Get Future Appointments
        /// <summary>
        /// Gets a customer's future appointments, optionally narrowed by UnitId and UserId, which
        /// default to 0. The integers are appended as plain digits without encoding; for example,
        /// CustomerId 42 yields "CustomerId=42".
        /// </summary>
        public static ObjectCustomerGetFutureAppointmentsResults GetFutureAppointments(string MainURL, int CustomerId, Int32 UnitId = 0, Int32 UserId = 0, string TypeSerializer = (""))
        {
            ObjectCustomerGetFutureAppointmentsResults objectGetFutureAppointmentsResultReturn = new ObjectCustomerGetFutureAppointmentsResults();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/GetFutureAppointments?CustomerId=" + CustomerId);
                sbURL.Append("&UnitId=" + UnitId.ToString());
                sbURL.Append("&UserId=" + UserId.ToString());
                // Calling ToString on TypeSerializer throws NullReferenceException when it is
                // null, so callers must pass a string; the default "" is sent as an empty
                // "TypeSerializer=".
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectCustomerGetFutureAppointmentsResults ObjectCustomerGetFutureAppointmentsResultsReq = ObjectCustomerGetFutureAppointmentsResults.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));
                if (ObjectCustomerGetFutureAppointmentsResultsReq.ReturnCode != 0)
                {
                    // A nonzero ReturnCode is raised as a plain Exception built from
                    // ReturnMessage, not as an JalveTixException.
                    throw new Exception(ObjectCustomerGetFutureAppointmentsResultsReq.ReturnMessage);

                }
               // Reached only when ReturnCode is 0, so the caller receives the full results
               // object, including its ReturnCode and ReturnMessage fields.
               objectGetFutureAppointmentsResultReturn = ObjectCustomerGetFutureAppointmentsResultsReq;
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return objectGetFutureAppointmentsResultReturn;
        }
        /// <summary>
        /// Same request shape, parameter order and error handling as GetFutureAppointments, but it
        /// calls the service's GetFutureAppointments2 endpoint and deserializes the reply into the
        /// same result type.
        /// </summary>
        public static ObjectCustomerGetFutureAppointmentsResults GetFutureAppointments2(string MainURL, int CustomerId, Int32 UnitId = 0, Int32 UserId = 0, string TypeSerializer = (""))
        {
            ObjectCustomerGetFutureAppointmentsResults objectGetFutureAppointmentsResultReturn = new ObjectCustomerGetFutureAppointmentsResults();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/GetFutureAppointments2?CustomerId=" + CustomerId);
                sbURL.Append("&UnitId=" + UnitId.ToString());
                sbURL.Append("&UserId=" + UserId.ToString());
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectCustomerGetFutureAppointmentsResults ObjectCustomerGetFutureAppointmentsResultsReq = ObjectCustomerGetFutureAppointmentsResults.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));
                if (ObjectCustomerGetFutureAppointmentsResultsReq.ReturnCode != 0)
                {
                    // As in GetFutureAppointments, a nonzero ReturnCode becomes a plain Exception
                    // with ReturnMessage as its text.
                    throw new Exception(ObjectCustomerGetFutureAppointmentsResultsReq.ReturnMessage);

                }
                objectGetFutureAppointmentsResultReturn = ObjectCustomerGetFutureAppointmentsResultsReq;
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return objectGetFutureAppointmentsResultReturn;
        }

        /// <summary>
        /// Asks the service about a customer's appointments in the service named ServiceName and
        /// returns the whole results object, so callers read the answer from its fields. A null
        /// ServiceName throws NullReferenceException when ToString is called on it.
        /// </summary>
        public static ObjectCustomerGetFutureAppointmentsResults HasAppointmentsInServiceWithName(string MainURL, int CustomerId, string ServiceName, string TypeSerializer = (""))
        {
            ObjectCustomerGetFutureAppointmentsResults objectGetFutureAppointmentsResultReturn = new ObjectCustomerGetFutureAppointmentsResults();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/HasAppointmentsInServiceWithName?CustomerId=" + CustomerId);
                sbURL.Append("&ServiceName=" + HttpUtility.UrlEncode(ServiceName.ToString()));
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectCustomerGetFutureAppointmentsResults ObjectCustomerGetFutureAppointmentsResultsReq = ObjectCustomerGetFutureAppointmentsResults.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));
                if (ObjectCustomerGetFutureAppointmentsResultsReq.ReturnCode != 0)
                {
                    // Here the exception text comes from ReturnException rather than
                    // ReturnMessage. This differs from the two methods above, so callers matching
                    // on exception text must allow for it.
                    throw new Exception(ObjectCustomerGetFutureAppointmentsResultsReq.ReturnException);

                }
                objectGetFutureAppointmentsResultReturn = ObjectCustomerGetFutureAppointmentsResultsReq;
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return objectGetFutureAppointmentsResultReturn;
        }

        #endregion

        /// <summary>
        /// Sets one custom property of a customer, with the property chosen by numeric id. The
        /// query keys "propertyValue" and "userId" are lowercase. userId is a string defaulting to
        /// "0", and a null propertyValue is sent as an empty value because it is encoded without
        /// ToString.
        /// </summary>
        public static ResultObjectBase CustomerSetCustomPropertyByPropertyId(string MainURL, int CustomerId, int PropertyId, string propertyValue, string userId = "0", string TypeSerializer = (""))
        {
            ResultObjectBase resultObjectBaseReturn = new ResultObjectBase();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/CustomerSetCustomPropertyByPropertyId?CustomerId=" + CustomerId);
                sbURL.Append("&PropertyId=" + PropertyId.ToString());
                sbURL.Append("&propertyValue=" + HttpUtility.UrlEncode(propertyValue));
                sbURL.Append("&userId=" + HttpUtility.UrlEncode(userId.ToString()));
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                // The reply is deserialized straight into the variable that is returned, so after
                // a nonzero ReturnCode the method throws and never returns it.
                resultObjectBaseReturn = ResultObjectBase.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));
                if (resultObjectBaseReturn.ReturnCode != 0)
                {
                    // The exception text comes from ReturnException, as in the other property and
                    // trusted-device methods.
                    throw new Exception(resultObjectBaseReturn.ReturnException);

                }
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return resultObjectBaseReturn;
        }

        /// <summary>
        /// Same as CustomerSetCustomPropertyByPropertyId, but the property is chosen by name.
        /// PropertyName must not be null, because ToString is called on it before encoding.
        /// </summary>
        public static ResultObjectBase CustomerSetCustomPropertyByPropertyName(string MainURL, int CustomerId, string PropertyName, string propertyValue, string userId = "0", string TypeSerializer = (""))
        {
            ResultObjectBase resultObinedsebaseReturn = new ResultObjectBase();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/CustomerSetCustomPropertyByPropertyName?CustomerId=" + CustomerId);
                sbURL.Append("&PropertyName=" + HttpUtility.UrlEncode(PropertyName.ToString()));
                
                sbURL.Append("&propertyValue=" + HttpUtility.UrlEncode(propertyValue));
                sbURL.Append("&userId=" + HttpUtility.UrlEncode(userId.ToString()));
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                // Sent as a GET like every other request in this class; the property value travels
                // in the query string, not in a body.
                resultObinedsebaseReturn = ResultObjectBase.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));
                if (resultObinedsebaseReturn.ReturnCode != 0)
                {
                    throw new Exception(resultObinedsebaseReturn.ReturnException);

                }
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return resultObinedsebaseReturn;
        }

        #region CustomerTrustedDevice
        /// <summary>
        /// Registers a device as trusted for a customer and returns the service's reply object.
        /// UUID and UUName are trimmed before encoding, so " abc " is stored as "abc"; a null value
        /// throws NullReferenceException at Trim.
        /// </summary>
        public static ObjectVALREVEX_CustomerTrustedDevice TrustedDeviceSave(string MainURL, int CustomerId, string UUID, string UUName, bool AutoSignIn = false, string TypeSerializer = (""))
        {
            ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustReturn = new ObjectVALREVEX_CustomerTrustedDevice();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/CustomerTrustedDeviceSave?CustomerId=" + CustomerId);
                sbURL.Append("&UUID=" + HttpUtility.UrlEncode(UUID.Trim().ToString()));
                sbURL.Append("&UUName=" + HttpUtility.UrlEncode(UUName.Trim().ToString()));
                // bool.ToString produces "True" or "False" with a capital letter, and that exact
                // text is what the service receives.
                sbURL.Append("&AutoSignIn=" + AutoSignIn.ToString());
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustRequest = ObjectVALREVEX_CustomerTrustedDevice.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                if (objectVALREVEXTrustRequest.ReturnCode != 0)
                {
                    throw new Exception(objectVALREVEXTrustRequest.ReturnException);

                }

                // Reached only when ReturnCode is 0, so callers get the service's own reply rather
                // than the empty object created at the start.
                objectVALREVEXTrustReturn = objectVALREVEXTrustRequest;
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return objectVALREVEXTrustReturn;
        }

        /// <summary>
        /// Get the trusted devices for the customer based on the two input Ids
        /// if VALREVEX_CustomerTrustedDeviceId =0 , then get all of the trusted devices for the customer
        /// otherwise, get that trusted device with matched VALREVEX_CustomerTrustedDeviceId and customerId
        /// </summary>
        /// <param name="MainURL">URL to access the web API</param>
        /// <param name="CustomerId">Customer Id</param>
        /// <param name="VALREVEX_CustomerTrustedDeviceId"> Trusted Device's Id from Customer DB</param>
        /// <param name="TypeSerializer">Serializer: XML,JSON</param>
        /// <returns>ObjectVALREVEX_CustomerTrustedDevice</returns>
        public static ObjectVALREVEX_CustomerTrustedDevice TrustedDeviceGet(string MainURL, int CustomerId, Int32 VALREVEX_CustomerTrustedDeviceId = 0, string TypeSerializer = (""))
        {
            ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustReturn = new ObjectVALREVEX_CustomerTrustedDevice();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                // The trusted-device id goes out under the short key "CTDI". With the default 0,
                // the summary above says every trusted device of the customer is returned.
                sbURL.Append(MainURL + "Customer/CustomerTrustedDeviceGet?CustomerId=" + CustomerId);
                sbURL.Append("&CTDI=" + VALREVEX_CustomerTrustedDeviceId.ToString());
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustRequest = ObjectVALREVEX_CustomerTrustedDevice.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                if (objectVALREVEXTrustRequest.ReturnCode != 0)
                {
                    throw new Exception(objectVALREVEXTrustRequest.ReturnException);

                }
                // The whole reply object is returned, so callers read the device data from its
                // fields.
                objectVALREVEXTrustReturn = objectVALREVEXTrustRequest;
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return objectVALREVEXTrustReturn;
        }

        /// <summary>
        /// Delete the trusted devices of a customer by using the primary key of the device directly
        /// </summary>
        /// <param name="MainURL">URL to access the web API</param>
        /// <param name="CustomerId">Customer Id</param>
        /// <param name="VALREVEX_CustomerTrustedDeviceId">Trusted Device Id</param>
        /// <param name="TypeSerializer">XML or JSON</param>
        public static ObjectVALREVEX_CustomerTrustedDevice TrustedDeviceDelete(string MainURL, int CustomerId, Int32 VALREVEX_CustomerTrustedDeviceId = 0, string TypeSerializer = (""))
        {
            ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustReturn = new ObjectVALREVEX_CustomerTrustedDevice();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/CustomerTrustedDeviceDelete?CustomerId=" + CustomerId);
                // The id travels under the same "CTDI" key that TrustedDeviceGet uses.
                sbURL.Append("&CTDI=" + VALREVEX_CustomerTrustedDeviceId.ToString());
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustRequest = ObjectVALREVEX_CustomerTrustedDevice.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                if (objectVALREVEXTrustRequest.ReturnCode != 0)
                {
                    throw new Exception(objectVALREVEXTrustRequest.ReturnException);

                }
                objectVALREVEXTrustReturn = objectVALREVEXTrustRequest;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objectVALREVEXTrustReturn;
        }

        /// <summary>
        /// Delete the trusted devices using two input parameters
        /// </summary>
        /// <param name="MainURL">URL to Access Remote WebAPI</param>
        /// <param name="CustomerId">Customer Id</param>
        /// <param name="UUID">Trusted Device Id</param>
        /// <param name="TypeSerializer">XML or JSON</param>
        public static ObjectVALREVEX_CustomerTrustedDevice TrustedDeviceDelete(string MainURL, int CustomerId, string UUID, string TypeSerializer = (""))
        {
            ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustReturn = new ObjectVALREVEX_CustomerTrustedDevice();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/CustomerTrustedDeviceDeleteByUUID?CustomerId=" + CustomerId);
                // The UUID is not trimmed here, unlike in TrustedDeviceSave and
                // TrustedDeviceBelongToCustomer. A value with spaces is sent with the spaces
                // encoded as "+".
                sbURL.Append("&UUID=" + HttpUtility.UrlEncode(UUID.ToString()));
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustRequest = ObjectVALREVEX_CustomerTrustedDevice.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                if (objectVALREVEXTrustRequest.ReturnCode != 0)
                {
                    throw new Exception(objectVALREVEXTrustRequest.ReturnException);

                }
                objectVALREVEXTrustReturn = objectVALREVEXTrustRequest;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objectVALREVEXTrustReturn;
        }

        /// <summary>
        /// Whether the information for the trusted device exists in the Customer database
        /// </summary>
        /// <param name="MainURL">URL to access the web API</param>
        /// <param name="CustomerId">Customer Id</param>
        /// <param name="UUID">Trusted Device Id</param>
        /// <param name="TypeSerializer">XML or JSON</param>
        public static bool TrustedDeviceBelongToCustomer(string MainURL, int CustomerId, string UUID, string TypeSerializer = (""))
        {
            ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustReturn = new ObjectVALREVEX_CustomerTrustedDevice();
            // The initial false is never returned on a failed call, because the catch block
            // rethrows instead of falling through.
            bool isExisting = false;
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                sbURL.Append(MainURL + "Customer/TrustedDeviceBelongToCustomer?CustomerId=" + CustomerId);
                sbURL.Append("&UUID=" + HttpUtility.UrlEncode(UUID.Trim().ToString()));
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustRequest = ObjectVALREVEX_CustomerTrustedDevice.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                if (objectVALREVEXTrustRequest.ReturnCode != 0)
                {
                    throw new Exception(objectVALREVEXTrustRequest.ReturnException);

                }
                objectVALREVEXTrustReturn = objectVALREVEXTrustRequest;
                // Read only after the ReturnCode check has passed, so the flag always comes from a
                // successful reply.
                isExisting = objectVALREVEXTrustReturn.BelongsToCustomer;
            }
            catch (Exception ex)
            {
                throw ex;

            }

            return isExisting;
        }

        /// <summary>
        /// Finds a trusted device by UUID alone, with no customer id, and returns just the
        /// TrustedDeviceInformation record instead of the reply wrapper.
        /// </summary>
        public static VALREVEX_CustomerTrustedDevice TrustedDeviceGetByUUID(string MainURL, string UUID, string TypeSerializer = (""))
        {
            ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustReturn = new ObjectVALREVEX_CustomerTrustedDevice();
            VALREVEX_CustomerTrustedDevice Info = new VALREVEX_CustomerTrustedDevice();
            if (!MainURL.EndsWith("/")) { MainURL += "/"; }
            try
            {
                StringBuilder sbURL = new StringBuilder();
                // UUID is encoded without Trim or ToString, so a null UUID is sent as an empty
                // "UUID=" instead of throwing locally.
                sbURL.Append(MainURL + "Customer/CustomerTrustedDeviceGetByUUID?UUID=" + System.Web.HttpUtility.UrlEncode(UUID));
                sbURL.Append("&TypeSerializer=" + HttpUtility.UrlEncode(TypeSerializer.ToString()));
                ObjectVALREVEX_CustomerTrustedDevice objectVALREVEXTrustRequest = ObjectVALREVEX_CustomerTrustedDevice.Deserialization(EClassResultBase.WRequest(sbURL.ToString(), "GET", ""));

                if (objectVALREVEXTrustRequest.ReturnCode != 0)
                {
                    throw new Exception(objectVALREVEXTrustRequest.ReturnException);

                }
                // A reply with ReturnCode 0 whose device Id is 0 counts as no match and raises
                // "Record not found". Callers therefore never receive the empty record created at
                // the start of the method.
                if (objectVALREVEXTrustRequest.TrustedDeviceInformation.Id == 0) { throw new Exception("Record not found"); }

                // Only the inner device record is kept; the wrapper's ReturnCode and messages are
                // dropped once the checks above have passed.
                Info = objectVALREVEXTrustRequest.TrustedDeviceInformation;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Info;
        }
        #endregion


    }
}
