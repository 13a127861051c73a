using System;
using System.Collections.Generic;
using System.Xml;
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Static helpers that call the ACFScripting endpoints. Each method builds a GET query string,
    /// sends it through EClassResultBase.WRequest and deserializes the reply into
    /// ObjectACFScripting.
    /// </summary>
    public class EACFScripting
    {
        /// <summary>
        /// ExecuteGroupScript: Runs an ACFScript group (A part of an scripting system) from an external system passing sent customer data such journey RefNumber or phone number. This ACF script in turn can collect inputs from ACF form to create or update data in external DB.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="userExtRef">This parameter is mandatory, should be an OBO UserExtRef value. It resides in AppUsers table. Refers to OT3 system userExtRef.</param>
        /// <param name="command">This parameter is mandatory, used as filter groupname that reside in ACF table. For example: GetCustomerInfo.</param>
        /// <param name="debuggMode">Optional parameter, put it true to enable debusg more for test legacy or different integrations.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <param name="gotopage">Optional parameter, The final maker page used to create or update dataon external database.</param>
        /// <param name="data">Parameter Data means the data is sent to execute the ACFScript from legacy external system to JalveTix system.<br>Example: "{"CustomerPhoneNumber": "...","CustomerId": 1234567,"ProcessExtRef" : "45364534322454","">/param>
        /// <param name="appointmentId">Optional parameter, The process Id (appointment id) related to the ACF Scripting to be called. By default its 0.<br>Example: 1234567</param>
        /// <param name="processId">Optional parameter, The process Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="serviceId">Optional parameter, The service Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="unitId">Optional parameter, The unit Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="customerId">Optional parameter, The customer Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="name">Optional parameter, The phone number of the customer journey that trigger the ACF Scripting to be called.</param>
        /// <param name="id">Optional parameter, The id of the ACF to be called. If this one is provided the command and name will be ignored. By default its 0.<br>Example: 1234567</param>
        /// <returns>Returns list of records as ObjectACFScripting</returns>
        public static ObjectACFScripting ExecuteGroupScript(string MainURL, string userExtRef, string command, int id = 0, string name = "", string customerId = "", int unitId = 0, int serviceId = 0, int appointmentId = 0, int processId = 0, string gotopage = "", string data = "", bool debuggMode = false, string TypeSerializer = "")
        {
            // Starts as an empty result and is replaced by the deserialized reply. The caller
            // never receives this empty instance, because every failure path below throws.
            ObjectACFScripting result = new ObjectACFScripting();
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                StringBuilder SB = new StringBuilder();
                // Apart from data, parameter values are appended as given, without URL encoding.
                // If name, command or gotopage contain characters such as '&', '=', '#' or spaces,
                // the query string is split or cut off, and the server reads different parameters.
                SB.Append(MainURL + "ACFScripting/ExecuteGroupScript?");
                SB.Append("userExtRef=");
                SB.Append(userExtRef);
                SB.Append("&command=");
                SB.Append(command);
                SB.Append("&id=");
                SB.Append(id);
                SB.Append("&name=");
                SB.Append(name);
                SB.Append("&customerId=");
                SB.Append(customerId);
                SB.Append("&unitId=");
                SB.Append(unitId);
                SB.Append("&serviceId=");
                SB.Append(serviceId);
                SB.Append("&appointmentId=");
                SB.Append(appointmentId);
                SB.Append("&processId=");
                SB.Append(processId);
                SB.Append("&gotopage=");
                SB.Append(gotopage);
                SB.Append("&data=");
                SB.Append(Uri.EscapeDataString(data ?? ""));
                SB.Append("&debuggMode=");
                // A bool is appended through its ToString, so the server receives "True" or
                // "False" with a capital first letter.
                SB.Append(debuggMode);
                SB.Append("&TypeSerializer=");
                SB.Append(TypeSerializer);
                SB.Append("&rnd=");
                // A new Random is created on every call. On .NET Framework it is seeded from the
                // tick count, so two calls made within the same tick can produce the same rnd
                // value.
                Random rnd = new Random();
                // The value only changes the URL text, so caches along the way keyed on the full
                // URL do not serve an earlier reply for identical parameters.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime

                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                // ObjectACFScripting.Deserialization reads the raw reply text; the TypeSerializer
                // sent above has to match the format this method expects.
                result = ObjectACFScripting.Deserialization(response);

                // Any ReturnCode other than 0 counts as failure. Only the numeric code is kept as
                // the message, and ReturnMessage is not used here.
                if (result.ReturnCode != 0)
                {
                    // This exception is caught straight away by the catch below and rethrown as a
                    // JalveTixException carrying the same code text.
                    throw new Exception(result.ReturnCode.ToString());
                }
            }
            catch (Exception ex)
            {
                // Every failure comes out as a JalveTixException with only the message text. This
                // includes transport errors, deserialization errors and nonzero return codes. The
                // original exception type and stack trace are not kept.
                throw new JalveTixException(ex.Message);
            }

            return result;
        }
        /// <summary>
        /// ExecuteServiceScript: Runs an ACFScript from an external system releated to specifc service passing sent customer data such journey RefNumber or phone number. This ACF script in turn can collect inputs from ACF form to create or update data in external DB.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="ServiceId">This parameter is mandatory, this is an ID for a specific Service that might be related to a unit of a company in the OT3 Queue Scheduling management platform. Example: If you have a service in the OT3 Service In the OT3 Platform</param>
        /// <param name="command">This parameter is mandatory, used as filter groupname that reside in ACF table. For example: GetCustomerInfo.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <param name="gotopage">Optional parameter, The final maker page used to create or update dataon external database.</param>
        /// <param name="data">Parameter Data means the data is sent to execute the ACFScript from legacy external system to JalveTix system.<br>Example: "{"CustomerPhoneNumber": "...","CustomerId": 1234567,"ProcessExtRef" : "45364534322454","">/param>
        /// <param name="appointmentId">Optional parameter, The process Id (appointment id) related to the ACF Scripting to be called. By default its 0.<br>Example: 1234567</param>
        /// <param name="processId">Optional parameter, The process Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="serviceId">Optional parameter, The service Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="unitId">Optional parameter, The unit Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="customerId">Optional parameter, The customer Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="name">Optional parameter, The phone number of the customer journey that trigger the ACF Scripting to be called.</param>
        /// <param name="id">Optional parameter, The id of the ACF to be called. If this one is provided the command and name will be ignored. By default its 0.<br>Example: 1234567</param>
        /// <returns>Returns list of records as ObjectACFScripting</returns>
        public static ObjectACFScripting ExecuteServiceScript(string MainURL, int ServiceId, string command, int id = 0, string name = "", string customerId = "", int unitId = 0, int serviceId = 0, int appointmentId = 0, int processId = 0, string gotopage = "", string data = "", string TypeSerializer = "")
        {
            // Same request flow as ExecuteGroupScript, but with no userExtRef and no debuggMode,
            // and with ServiceId as the leading parameter.
            ObjectACFScripting result = new ObjectACFScripting();
            // A null MainURL throws here, outside the try block, so the caller gets a
            // NullReferenceException rather than a JalveTixException.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "ACFScripting/ExecuteServiceScript?");
                SB.Append("ServiceId=");
                // ServiceId is sent under "ServiceId=" and the optional serviceId under
                // "serviceId=" in the same query. The names differ only in case, so a server that
                // matches parameter names case-insensitively may see two values for one key.
                SB.Append(ServiceId);
                SB.Append("&command=");
                SB.Append(command);
                SB.Append("&id=");
                SB.Append(id);
                SB.Append("&name=");
                SB.Append(name);
                SB.Append("&customerId=");
                SB.Append(customerId);
                SB.Append("&unitId=");
                SB.Append(unitId);
                SB.Append("&serviceId=");
                SB.Append(serviceId);
                SB.Append("&appointmentId=");
                SB.Append(appointmentId);
                SB.Append("&processId=");
                SB.Append(processId);
                SB.Append("&gotopage=");
                SB.Append(gotopage);
                SB.Append("&data=");
                // data is URL-encoded, so JSON in it may contain '&' or '#' without cutting the
                // query short.
                SB.Append(Uri.EscapeDataString(data ?? ""));
                SB.Append("&TypeSerializer=");
                SB.Append(TypeSerializer);
                SB.Append("&rnd=");
                Random rnd = new Random();
                // Cache-busting value so repeated identical requests still produce distinct URLs.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime

                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectACFScripting.Deserialization(response);

                // A nonzero ReturnCode is turned into an exception whose message is the code
                // alone.
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnCode.ToString());
                }
            }
            catch (Exception ex)
            {
                // Wraps every failure, including the ReturnCode one above, into a
                // JalveTixException that carries only the message.
                throw new JalveTixException(ex.Message);
            }

            return result;
        }
        /// <summary>
        /// ExecuteSystemScript: Runs an ACFScript from an external system passing sent customer data such journey RefNumber or phone number. This endpoint will call all active script from your database.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="command">This parameter is mandatory, used as filter groupname that reside in ACF table. For example: GetCustomerInfo.</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <param name="gotopage">Optional parameter, The final maker page used to create or update dataon external database.</param>
        /// <param name="data">Parameter Data means the data is sent to execute the ACFScript from legacy external system to JalveTix system.<br>Example: "{"CustomerPhoneNumber": "...","CustomerId": 1234567,"ProcessExtRef" : "45364534322454","">/param>
        /// <param name="appointmentId">Optional parameter, The process Id (appointment id) related to the ACF Scripting to be called. By default its 0.<br>Example: 1234567</param>
        /// <param name="processId">Optional parameter, The process Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="serviceId">Optional parameter, The service Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="unitId">Optional parameter, The unit Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="customerId">Optional parameter, The customer Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="name">Optional parameter, The phone number of the customer journey that trigger the ACF Scripting to be called.</param>
        /// <param name="id">Optional parameter, The id of the ACF to be called. If this one is provided the command and name will be ignored. By default its 0.<br>Example: 1234567</param>
        /// <returns>Returns list of records as ObjectACFScripting</returns>
        public static ObjectACFScripting ExecuteSystemScript(string MainURL, string command, int id = 0, string name = "", string customerId = "", int unitId = 0, int serviceId = 0, int appointmentId = 0, int processId = 0, string gotopage = "", string data = "", string TypeSerializer = "")
        {
            // Same request flow as the other script methods, but with no identifying key ahead of
            // command.
            ObjectACFScripting result = new ObjectACFScripting();
            // Runs before the try block, so a null MainURL is not wrapped as a JalveTixException.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "ACFScripting/ExecuteSystemScript?");
                SB.Append("command=");
                SB.Append(command);
                SB.Append("&id=");
                SB.Append(id);
                SB.Append("&name=");
                SB.Append(name);
                SB.Append("&customerId=");
                SB.Append(customerId);
                SB.Append("&unitId=");
                SB.Append(unitId);
                SB.Append("&serviceId=");
                SB.Append(serviceId);
                SB.Append("&appointmentId=");
                SB.Append(appointmentId);
                SB.Append("&processId=");
                SB.Append(processId);
                SB.Append("&gotopage=");
                SB.Append(gotopage);
                SB.Append("&data=");
                // data is URL-encoded; the other string values are not, so reserved characters in
                // them change how the server parses the query.
                SB.Append(Uri.EscapeDataString(data ?? ""));
                SB.Append("&TypeSerializer=");
                SB.Append(TypeSerializer);
                SB.Append("&rnd=");
                Random rnd = new Random();
                // Cache-busting value; two calls within the same clock tick can repeat it, because
                // Random is seeded per call.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime

                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectACFScripting.Deserialization(response);

                // ReturnCode 0 is the only success value; any other code becomes the exception
                // message.
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnCode.ToString());
                }
            }
            catch (Exception ex)
            {
                // Transport, parsing and server-code failures all reach the caller as a
                // JalveTixException with the message only.
                throw new JalveTixException(ex.Message);
            }

            return result;
        }
        /// <summary>
        /// ExecuteQFScript: Runs an ACFScript from an external system passing sent customer data such journey RefNumber or phone number and the shift from. This endpoint will run the script functions are requested.
        /// </summary>
        /// <param name="MainURL">This parameter is mandatory, it should be an URL.</param>
        /// <param name="scriptId">This parameter is mandatory, this is an ID for a specific scrip that is defined in the OT3's ScriptingConfig Table.</param>
        /// <param name="command">This parameter is mandatory, used as filter groupname that reside in ACF table. For example: GetCustomerInfo.</param>
        /// <param name="functionName">This Parameter is mandatory, used as a function name to be executed in the QuickScript Sent as parameter. For example GetCustomerSubsciptionInformationByPhoneNumber</param>
        /// <param name="TypeSerializer">Optional parameter, the serializer by default is a json format, but it is posible to return the results in json or xml. For Json put json and for Xml put xml (json/xml)</param>
        /// <param name="gotopage">Optional parameter, The final maker page used to create or update dataon external database.</param>
        /// <param name="data">Parameter Data means the data is sent to execute the ACFScript from legacy external system to JalveTix system.<br>Example: "{"CustomerPhoneNumber": "...","CustomerId": 1234567,"ProcessExtRef" : "45364534322454","">/param>
        /// <param name="appointmentId">Optional parameter, The process Id (appointment id) related to the ACF Scripting to be called. By default its 0.<br>Example: 1234567</param>
        /// <param name="processId">Optional parameter, The process Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="serviceId">Optional parameter, The service Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="unitId">Optional parameter, The unit Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="customerId">Optional parameter, The customer Id related to the ACF Scripting to be called. By default its 0</param>
        /// <param name="name">Optional parameter, The phone number of the customer journey that trigger the ACF Scripting to be called.</param>
        /// <param name="id">Optional parameter, The id of the ACF to be called. If this one is provided the command and name will be ignored. By default its 0.<br>Example: 1234567</param>
        /// <returns>Returns list of records as ObjectACFScripting</returns>
        public static ObjectACFScripting ExecuteQFScript(string MainURL, int scriptId, string functionName, string command, int id = 0, string name = "", string customerId = "", int unitId = 0, int serviceId = 0, int appointmentId = 0, int processId = 0, string gotopage = "", string data = "", string TypeSerializer = "")
        {
            // Same request flow as the other script methods, with scriptId and functionName placed
            // ahead of command.
            ObjectACFScripting result = new ObjectACFScripting();
            // Runs before the try block, so a null MainURL throws NullReferenceException without
            // wrapping.
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + "/"; }
            try
            {
                StringBuilder SB = new StringBuilder();
                SB.Append(MainURL + "ACFScripting/ExecuteQFScript?");
                SB.Append("scriptId=");
                SB.Append(scriptId);
                SB.Append("&functionName=");
                // functionName is not URL-encoded; a name containing '&', '=' or spaces would
                // break the query.
                SB.Append(functionName);
                SB.Append("&command=");
                SB.Append(command);
                SB.Append("&id=");
                SB.Append(id);
                SB.Append("&name=");
                SB.Append(name);
                SB.Append("&customerId=");
                SB.Append(customerId);
                SB.Append("&unitId=");
                SB.Append(unitId);
                SB.Append("&serviceId=");
                SB.Append(serviceId);
                SB.Append("&appointmentId=");
                SB.Append(appointmentId);
                SB.Append("&processId=");
                SB.Append(processId);
                SB.Append("&gotopage=");
                SB.Append(gotopage);
                SB.Append("&data=");
                SB.Append(Uri.EscapeDataString(data ?? ""));
                SB.Append("&TypeSerializer=");
                SB.Append(TypeSerializer);
                SB.Append("&rnd=");
                Random rnd = new Random();
                // Cache-busting value appended last so it never shifts the other parameters.
                SB.Append(rnd.Next()); // Random number just to make the response different everytime

                string response = EClassResultBase.WRequest(SB.ToString(), "GET", "");
                result = ObjectACFScripting.Deserialization(response);

                // Any nonzero ReturnCode becomes an exception whose message is the code text.
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnCode.ToString());
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as a JalveTixException carrying only the message.
                throw new JalveTixException(ex.Message);
            }

            return result;
        }
    }
}
