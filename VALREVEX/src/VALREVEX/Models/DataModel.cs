/*
 * Holds view models and two helpers for a step-based booking flow. Flow reads the configured
 * display mode and maps the step at a given index to an action name plus route values. It also
 * clears the choices held for the current step and every step after it, so earlier answers can be
 * changed. PaymentLogic posts a sale to the gateway URL from app settings and parses the
 * form-encoded reply into its result properties. The remaining classes are plain data holders
 * whose constructors set every list and text field to an empty value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.ComponentModel.DataAnnotations;
using JalveTix.Library.Class;
using Resources;
using JalveTix.Library.DataManager;
using JalveTix.Library.Result;
using VALREVEX.Controllers;
using System.Security.Cryptography;
using System.IO;
using System.Web.Mvc;
using TextImageGenerator;
using System.Drawing.Imaging;
using MVCEncrypt;
using System.Net;
using JalveTix.Library.Interfase;

namespace VALREVEX.Models
{
    public class ModelLanguage
    {
        [Display(Name = "Language")]
        public string ModelLanguageCode { get; set; }
        public string ModelLanguageDisplay { get; set; }

        /// <summary>
        /// Builds the language drop-down items, with the language code as the value and the English
        /// name as the shown text.
        /// </summary>
        private IEnumerable<SelectListItem> GetLanguages(List<JalveTix.Library.Class.Language> languageList)
        {
            var selectList = new SelectList(languageList.Select(x => new SelectListItem
            {
                Value = x.LanguageCode.ToString(),
                Text = x.EnglishName
            }), "Value", "Text");

            return selectList;
        }
    }
    
    public class Flow
    {
        /// <summary>
        /// Reads the Appointment_DisplayMode system parameter and resolves it to an AssistantType.
        /// Library exceptions pass through unchanged, and any other exception is wrapped through
        /// EExceptionManager.
        /// </summary>
        public static AssistantType GetAssistantType()
        {
            AssistantType mode = AssistantType.Unknown;
            string modeStr = string.Empty;
            try
            {
                modeStr = ACFClass.Util.ReadSystemParametersString("Appointment_DisplayMode", ACFClass.Util.MainURL());
                // Matching is a substring test against each enum name upper-cased, so the
                // parameter must be upper case. For example, WIZ matches Wizard because WIZARD
                // contains WIZ, but Wiz matches nothing. The first match in declaration order
                // wins.
                modeStr = Enum.GetNames(typeof(AssistantType)).Where(w => w.ToUpper().Contains(modeStr)).FirstOrDefault();
                if (string.IsNullOrEmpty(modeStr) || string.IsNullOrWhiteSpace(modeStr))
                {
                    // No matching name raises the library exception with code 100001, and the
                    // catch below passes it through unchanged.
                    throw EExceptionManager.EGetException(ACFClass.Util.MainURL(), 100001);
                }
                // The ignore-case parse accepts the exact enum name found above.
                mode = (AssistantType)Enum.Parse(typeof(AssistantType), modeStr, true);
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(ACFClass.Util.MainURL(), ex, true);
            }

            return mode;
        }        
        
        /// <summary>
        /// Maps the step at selectedStep to the controller action that shows it. An index at or
        /// past the end of the step list means the flow is finished and yields Confirmation.
        /// </summary>
        public static string GetAction(ObjectFlow flow, ref object routeValues, int selectedStep = 0)
        {
            string actionStr = string.Empty;

            if (selectedStep < flow.Flow.Steps.Count)
            {
                Step step = flow.Flow.Steps[selectedStep];

                // Form names are compared exactly, with spaces and case as written. A form with no
                // branch of its own also falls through to Confirmation.
                if (step.Form == "Service")
                {
                    actionStr = "Services";

                    // groupBy 0 is used when Grouped reads GROUP BY ID or GROUPED BY ID, ignoring
                    // case and surrounding spaces, and 1 otherwise. routeValues changes only for
                    // the Service and Appointment Type steps, so every other step leaves the
                    // caller's value as passed.
                    if ((step.Grouped.Trim().ToUpper() == "GROUP BY ID") || (step.Grouped.Trim().ToUpper() == "GROUPED BY ID"))
                    {
                        routeValues = new { groupBy = 0 };
                    }
                    else
                    {
                        routeValues = new { groupBy = 1 };
                    }
                }
                else if (step.Form == "Unit")
                {
                    actionStr = "Units";
                }
                else if (step.Form == "Appointment Type")
                {
                    actionStr = "AppointmentTypes";

                    // Uses the same grouping rule as the Service step.
                    if ((step.Grouped.Trim().ToUpper() == "GROUP BY ID") || (step.Grouped.Trim().ToUpper() == "GROUPED BY ID"))
                    {
                        routeValues = new { groupBy = 0 };
                    }
                    else
                    {
                        routeValues = new { groupBy = 1 };
                    }
                }
                else if (step.Form == "Customer")
                {
                    actionStr = "Customer";
                }
                else if (step.Form == "Date and Time")
                {
                    actionStr = "DateAndTime";
                }
                else if (step.Form == "Service Type")
                {
                    actionStr = "ServiceTypes";
                }
                else if (step.Form == "Unit Dates Next Available")
                {
                    actionStr = "UnitDatesNextAvailable";
                }
                else if (step.Form == "Unit AppType Date")
                {
                    actionStr = "UnitAppTypeDate";
                }
                else if (step.Form == "Welcome")
                {
                    actionStr = "Welcome";
                }
                else
                {
                    actionStr = "Confirmation";
                }
            }
            else
            {
                actionStr = "Confirmation";
            }

            return actionStr;
        }

        /// <summary>
        /// Clears the saved choices for the selected step and every step whose Id is at least that
        /// step's Id. Going back to a step therefore forgets what was chosen at it and after it. It
        /// returns true once done, including when SelectedStep is out of range and nothing is
        /// cleared.
        /// </summary>
        public static bool RemoveNextStepsSelection(ref CurrentInfo currentFlowInfromation)
        {
            bool result = false;
            Step currentStep = new Step();

            try
            {
                if (currentFlowInfromation.SelectedStep < currentFlowInfromation.FormSteps.Count)
                {
                    currentStep = currentFlowInfromation.FormSteps[currentFlowInfromation.SelectedStep];

                    foreach (Step fStep in currentFlowInfromation.FormSteps)
                    {
                        // The comparison uses step Ids rather than list positions, so it relies on
                        // Ids rising in flow order. Each form is accepted both with and without
                        // spaces.
                        if (fStep.Id >= currentStep.Id)
                        {
                            switch (fStep.Form)
                            {
                                case "ServiceType":
                                case "Service Type":
                                    currentFlowInfromation.ServiceTypeId = 0;
                                    break;
                                case "Service":
                                    currentFlowInfromation.ServiceId = 0;
                                    currentFlowInfromation.ServiceName = string.Empty;
                                    // The unit is kept when the flow has its own Unit or
                                    // UNITDATESNEXTAVAILABLE step, matched ignoring case. In that
                                    // case the unit belongs to that step and is cleared when that
                                    // step's own case runs.
                                    if ((currentFlowInfromation.UnitId > 0) && (!currentFlowInfromation.FormSteps.Exists(x => (x.Form.ToUpper() == "UNIT"))) &&
                                         (!currentFlowInfromation.FormSteps.Exists(x => (x.Form.ToUpper() == "UNITDATESNEXTAVAILABLE"))))
                                    {
                                        currentFlowInfromation.UnitId = 0;
                                    }
                                    break;
                                case "Unit":
                                case "Location":
                                    // A service chosen with no Service step of its own is treated
                                    // as tied to the unit, so it is cleared along with the unit.
                                    if (currentFlowInfromation.ServiceId > 0)
                                    {
                                        if (!currentFlowInfromation.FormSteps.Exists(m => m.Form == "Service"))
                                        {
                                            currentFlowInfromation.ServiceId = 0;
                                            currentFlowInfromation.ServiceName = string.Empty;
                                        }
                                    }
                                    currentFlowInfromation.UnitId = 0;                                    
                                    currentFlowInfromation.UnitName = string.Empty;
                                    break;
                                case "Date and Time":
                                case "DateandTime":
                                    // Today is the reset value for the date, and 0 is the reset
                                    // value for the time and calendar.
                                    currentFlowInfromation.SelectedDate = DateTime.Today;
                                    currentFlowInfromation.SelectedTime = 0;
                                    currentFlowInfromation.CalendarId = 0;
                                    break;
                                case "AppointmentType":
                                case "Appointment Type":
                                    // The service type is cleared when no Service Type step
                                    // exists, or when such a step comes after this one. For
                                    // example, with this step at Id 2 and a Service Type step at
                                    // Id 4, the service type chosen earlier is dropped.
                                    if (currentFlowInfromation.ServiceTypeId > 0)
                                    {
                                        if (!currentFlowInfromation.FormSteps.Exists(m => (m.Form == "ServiceType" || m.Form == "Service Type")))
                                        {
                                            currentFlowInfromation.ServiceTypeId = 0;
                                        }
                                    }
                                    if (currentFlowInfromation.ServiceTypeId > 0)
                                    {
                                        if (currentFlowInfromation.FormSteps.Exists(m => ((m.Form == "ServiceType" || m.Form == "Service Type") && m.Id > currentStep.Id))) 
                                        {
                                            currentFlowInfromation.ServiceTypeId = 0;
                                        }
                                    }
                                    currentFlowInfromation.ServiceAppointmentTypeId = 0;
                                    currentFlowInfromation.ServiceAppointmentTypeName = string.Empty;
                                    break;
                                case "Unit Dates Next Available":
                                case "UnitDatesNextAvailable":
                                    // This combined step chooses service, unit, date and time
                                    // together, so all of them are reset at once.
                                    currentFlowInfromation.ServiceId = 0;
                                    currentFlowInfromation.ServiceName = string.Empty;
                                    currentFlowInfromation.UnitId = 0;
                                    currentFlowInfromation.UnitName = string.Empty;
                                    currentFlowInfromation.SelectedDate = DateTime.Today;
                                    currentFlowInfromation.SelectedTime = 0;
                                    currentFlowInfromation.CalendarId = 0;
                                    break;
                                case "Unit AppType Date":
                                case "UnitAppTypeDate":
                                    // This combined step resets unit, appointment type, date and
                                    // time, but leaves the service untouched.
                                    currentFlowInfromation.UnitId = 0;
                                    currentFlowInfromation.UnitName = string.Empty;
                                    currentFlowInfromation.ServiceAppointmentTypeId = 0;
                                    currentFlowInfromation.ServiceAppointmentTypeName = string.Empty;
                                    currentFlowInfromation.SelectedDate = DateTime.Today;
                                    currentFlowInfromation.SelectedTime = 0;
                                    currentFlowInfromation.CalendarId = 0;
                                    break;
                                default:
                                    break;
                            }                            
                        }
                    }
                }

                result = true;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw EExceptionManager.EGetException(ACFClass.Util.MainURL(), ex, true);
            }

            return result;
        }

        /// <summary>
        /// Unknown is the fallback and is returned only if parsing never runs. In practice that
        /// happens only when an exception is thrown.
        /// </summary>
        public enum AssistantType
        {
            Unknown,
            Wizard,
            Widget            
        }
    }
        
    /// <summary>
    /// Sends one sale to the payment gateway for a payment token and exposes the gateway's reply.
    /// IsSuccessPayment starts false and is only ever set to true, by DecodeResponse.
    /// </summary>
    public class PaymentLogic
    {
        private string PaymentToken { get; set; }
        private string UserName { get; set; }
        private string Password { get; set; }

        public bool IsSuccessPayment { get; set; }
        public string FullWsMessage { get; set; }
        public string WsMessage { get; set; }
        public string AuthCode { get; set; }
        public string TransactionId { get; set; }
        public int ResponseCode { get; set; }

        /// <summary>
        /// The gateway URL comes from the PaymentGatewayURL app setting and is read once per
        /// instance.
        /// </summary>
        private readonly string PaymentUrl = System.Configuration.ConfigurationManager.AppSettings["PaymentGatewayURL"];
        /// <summary>
        /// A response_code equal to this value marks the payment as successful.
        /// </summary>
        private readonly int SUCCESS_CODE = 100;

        public PaymentLogic(string paymetnToken, string username, string password)
        {
            PaymentToken = paymetnToken;
            UserName = username;
            Password = password;
        }

        /// <summary>
        /// Posts the sale as a form-encoded body. If the request stream cannot be opened or
        /// written, only FullWsMessage is set, to the exception text, and IsSuccessPayment stays
        /// false.
        /// </summary>
        public void DoPayment(double amount)
        {
            string responseString = "";
            // Values are URL encoded before being joined into the form body. The amount is written
            // using the invariant culture's number format.
            string requestData = "username=" + HttpUtility.UrlEncode(UserName) +
                                 "&password=" + HttpUtility.UrlEncode(Password) +
                                 "&type=sale&amount=" + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                 "&payment_token=" + HttpUtility.UrlEncode(PaymentToken) +
                                 "&payment_token="+ HttpUtility.UrlEncode(PaymentToken);
            // The length is set before the stream is opened, because HttpWebRequest needs
            // ContentLength before the body is written.
            StreamWriter requestWriter = null;
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(PaymentUrl);
            webRequest.Method = "POST";
            webRequest.ContentLength = requestData.Length;
            webRequest.ContentType = "application/x-www-form-urlencoded";
            try
            {
                requestWriter = new StreamWriter(webRequest.GetRequestStream());
                requestWriter.Write(requestData);
            }
            catch (Exception ex)
            {
                FullWsMessage = ex.Message;
                return;
            }
            finally
            {
                // Closing the writer in finally flushes the body and closes the request stream,
                // and it runs even after a write fails.
                if (requestWriter != null)
                {
                    requestWriter.Close();
                }
            }

            // Errors from GetResponse, such as an HTTP error status or a timeout, are not caught
            // here and propagate to the caller.
            using (StreamReader responseReader = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                responseString = responseReader.ReadToEnd();
                responseReader.Close();
            }

            // The raw reply is kept in FullWsMessage after it has been decoded into the separate
            // fields.
            DecodeResponse(responseString);
            FullWsMessage = responseString;
        }

        /// <summary>
        /// Parses a reply such as
        /// response=1&amp;responsetext=OK&amp;authcode=A1&amp;transactionid=99&amp;response_code=100.
        /// Missing keys leave the text fields null. A missing or non-numeric response_code makes
        /// int.Parse throw.
        /// </summary>
        private void DecodeResponse(string querystring)
        {
            var parsedQueryString = System.Web.HttpUtility.ParseQueryString(querystring);
            WsMessage = parsedQueryString.Get("responsetext");
            AuthCode = parsedQueryString.Get("authcode");
            TransactionId = parsedQueryString.Get("transactionid");
            ResponseCode = int.Parse(parsedQueryString.Get("response_code"));

            if (ResponseCode == SUCCESS_CODE)
            {
                IsSuccessPayment = true;
            }
        }

    }

    /// <summary>
    /// Groups the lists shown on the home page, both created empty so a view can iterate them
    /// without null checks.
    /// </summary>
    public class HomeSummary
    {
        public List<Case> myCases { get; set; }
        public List<ModelAppointment> myAppointment { get; set; }

        public HomeSummary()
        {
            myCases = new List<Case>();
            myAppointment = new List<ModelAppointment>();
        }
    }

    /// <summary>
    /// Sign-in form model. Both fields are required, and their error messages come from the SignIn
    /// resource.
    /// </summary>
    public class ModelUserState
    {
        private string _UserName;
        private string _Password;

        [Required(ErrorMessageResourceType = typeof(SignIn), ErrorMessageResourceName = "rfvUserName")]
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        [Required(ErrorMessageResourceType = typeof(SignIn), ErrorMessageResourceName = "rfvPassword")]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
    }

    /// <summary>
    /// Inherits Id, Name and the other base fields, and starts its own numeric fields at 0.
    /// </summary>
    public class ModelAppointment : ModelBase
    {        
        public int StartTime { get; set; }
        public int Duration { get; set; }
        public int ProcessId { get; set; }
        public string Address { get; set; }
        public int UnitId { get; set; }
        
        public ModelAppointment()
            : base()
        {
            StartTime = 0;
            Duration = 0;
            ProcessId = 0;
        }
    }                           

    /// <summary>
    /// Shared base whose constructor sets all text fields to empty strings and IsActive to false,
    /// so new instances never hold null text.
    /// </summary>
    public class ModelBase            
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string ExtRef { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }

        public ModelBase()
        {
            Id = 0;
            Description = string.Empty;
            ExtRef = string.Empty;
            Name = string.Empty;
            IsActive = false;
        }
    } 

    public class ModelUnitNextAvailableItem
    {
        public Unit UnitInformation { get; set; }
        public int NextAvailableCalendar { get; set; }
        public Calendar NextAvailableCalendarInfo { get; set; }
        /// <summary>
        /// Nullable, so a unit with no available time can be told apart from a time of 0.
        /// </summary>
        public int? NextAvailableTime { get; set; }
        public int NextAvailableServiceId { get; set; }

        public ModelUnitNextAvailableItem()
        {
            UnitInformation = new Unit();
            NextAvailableCalendar = 0;
            NextAvailableTime = null;
            NextAvailableServiceId = 0;
            NextAvailableCalendarInfo = new Calendar();
        }
    }

    /// <summary>
    /// Wraps the list of units with their next available slot, created empty.
    /// </summary>
    public class ModelUnitsNextAvailable
    {
        public List<ModelUnitNextAvailableItem> UnlitNAIList { get; set; }

        public ModelUnitsNextAvailable()
        {
            UnlitNAIList = new List<ModelUnitNextAvailableItem>();
        }
    }   
    
    /// <summary>
    /// View model for the combined unit, appointment type and date step. It starts with empty lists
    /// and zero ids so the view can render before anything is chosen.
    /// </summary>
    public class UnitAppTypeDate
    {
        public List<string> WorkingHrsOperation { get; set; }
        public List<string> ContactInformation { get; set; }

        public int UnitId { get; set; }
        public string UnitName { get; set; }
        public int ServiceId { get; set; }
        public string ServiceName { get; set; }

        public int SelectedItem { get; set; }
        public List<SelectListItem> AppointmentsTypes { get; set; }
        public List<SelectListItem> AvailableDates { get; set; }
        public List<SelectListItem> AvailableTimes { get; set; }

        public UnitAppTypeDate()
        {
            WorkingHrsOperation = new List<string>();
            ContactInformation = new List<string>();
            UnitId = 0;
            UnitName = string.Empty;
            ServiceId = 0;
            ServiceName = string.Empty;
            AppointmentsTypes = new List<SelectListItem>();
            AvailableDates = new List<SelectListItem>();
            AvailableTimes = new List<SelectListItem>();
        }
    }
}
