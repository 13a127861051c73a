/*
 * Base MVC controller that keeps the user's state in the ASP.NET session and gives its subclasses
 * shared helpers. The session holds the user name, the current customer and a CurrentInfo object.
 * Configuration is read from ViewData, and the trace flag from the application settings. Any
 * exception an action throws is turned into the shared error page. Some of these exceptions are
 * first written to the event log. The helpers look up a form's step number in a flow and pick the
 * customer field used as the personal id. They can also restore a mobile session from route values
 * and change the UI language before redirecting to a landing action chosen by controller.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MVCEncrypt;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using TextImageGenerator;

namespace VALREVEX
{
    #region BaseController
    /// <summary>
    /// Base Controler que incluye las variable de session necesarias
    /// </summary>
    [ActionExecute]
    public class BaseController : Controller
    {
        /// <summary>
        /// Usuario de la session
        /// </summary>
        public string UserName
        {
            get
            {
                // No login in the session yields an empty string rather than null, so callers can
                // test with string.IsNullOrEmpty.
                if (Session["UserName"] == null)
                    return string.Empty;
                else
                    return Session["UserName"].ToString();
            }
        }

        /// <summary>
        /// Cliente Actual
        /// </summary>
        public Customer CurrentCustomerState {
            get 
            {
                // A missing entry returns a new Customer without storing it in the session.
                // Changes made to that object are lost unless it is assigned back through the
                // setter.
                if (Session["CurrentCustomerState"] == null)
                    return new Customer();
                else
                   return (Customer)Session["CurrentCustomerState"];
                              
            }
           
            set
            {
                Session["CurrentCustomerState"] = value;               
            }
        }

        /// <summary>
        /// Configuraciones cargadas en la base de datos 
        /// </summary>
        public VALREVEX.ACFClass.Configurations Configurations
        {
            get
            {
                // This is read from ViewData, not the session, so something earlier in the request
                // must have stored "Configurations". If nothing did, the cast yields null and
                // ResetData and GetCustomControl throw NullReferenceException when they read a
                // member.
                return (VALREVEX.ACFClass.Configurations)ViewData["Configurations"];
            }
        }

        /// <summary>
        /// Current Info
        /// </summary>
        public CurrentInfo CurrentInfo {
            get
            {
                // Unlike CurrentCustomerState, the new instance is stored before it is returned.
                // Changes made to the returned object therefore stay in the session.
                if (Session["CurrentInfoState"] == null)
                    Session["CurrentInfoState"] = new CurrentInfo();

                return (CurrentInfo)Session["CurrentInfoState"]; 
            }
           
            set
            {
                Session["CurrentInfoState"] = value;              
            }
        }

        public bool EnableVALREVEXTrace
        {
            get
            {
                bool boolVal = false;
                // TryParse leaves false when the setting is missing, empty or anything other than
                // "true" or "false" in any letter case.
                bool.TryParse(ConfigurationManager.AppSettings["EnableVALREVEXTrace"], out boolVal);
                return boolVal;
            }
        }

        /// <summary>
        /// On Exception
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnException(ExceptionContext filterContext)
        {
            string nameController = string.Empty;
            string actionController = string.Empty;
            string actionWithController = string.Empty;
            int num = 0;
            EventLogEntry model = null;

            // These route values form the log source and the error model's source, for example
            // "Home.Index".
            nameController = (string)filterContext.RouteData.Values["controller"];
            actionController = (string)filterContext.RouteData.Values["action"];
            actionWithController = string.Format("{0}.{1}", nameController, actionController);

            // Any JalveTixException except number 90000 is written to the event log, and the page
            // shows that entry's Id. Number 90000 is not logged and shows its own number. Other
            // exceptions are not logged and show 0.
            if (filterContext.Exception != null && filterContext.Exception is JalveTixException && ((JalveTixException)filterContext.Exception).ErrorNumber != 90000)
            {
                // The error page shows the Id of the event-log entry just written, so a user can
                // quote it.
                num = EEventLog.Write(ACFClass.Util.MainURL(), EventLogEntryType.Error, actionWithController, filterContext.Exception.ToString(), 0, 0, string.Empty).Id;
            }
            else if (filterContext.Exception != null && filterContext.Exception is JalveTixException)
            {
                num = ((JalveTixException)filterContext.Exception).ErrorNumber;
            }
            else if (filterContext.Exception != null)
            {
                num = 0;
            }
            EventLogEntry.EventData eventData = EventLogEntry.EventData.NULL;
            // This model is what the error page receives: the number chosen above, the current
            // time, the source and the exception message.
            model = new EventLogEntry(num, DateTime.Now, EventLogEntryType.Error, actionWithController, filterContext.Exception.Message, eventData, 0);
            HandleErrorInfo model2 = new HandleErrorInfo(filterContext.Exception, nameController, actionController);

            // This replaces whatever result the action would have produced with the shared error
            // view, typed on EventLogEntry.
            filterContext.Result = new ViewResult
            {
                ViewName = "~/Views/Shared/ErrorPage.cshtml",
                ViewData = new ViewDataDictionary<EventLogEntry>(model)
            };

            // The exception is marked as handled so the framework does not rethrow it. Other
            // exception filters that check this flag, such as the globally registered
            // HandleErrorAttribute, leave the result alone.
            filterContext.ExceptionHandled = true;
        }

        public void ResetData()
        {
            try
            {
                // The reset happens only when the configuration's LoginPage flag is false. New
                // instances replace both session objects, which drops the current customer and the
                // current info.
                if (!Configurations.LoginPage)
                {
                    CurrentCustomerState = new Customer();
                    CurrentInfo = new CurrentInfo();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lleva al control al content del app
        /// </summary>
        public void GetCustomControl()
        {
            ObjectCustomerForm objCustomerForm = new ObjectCustomerForm();
            try
            {
                if (Configurations.LookUpSecondValidationParameter > 0)
                {
                    // The configured parameter is passed as the form-definition id, and the
                    // language comes from CurrentInfo.
                    objCustomerForm = ECustomerForm.GetDefinitions(ACFClass.Util.MainURL(), CurrentInfo.SelectedLanguage, Configurations.LookUpSecondValidationParameter.ToString(), "");
                    // Only the first definition is exposed to the view. An empty list would throw
                    // ArgumentOutOfRangeException, which the catch below rethrows.
                    ViewData["CustomControl"] = objCustomerForm.CustomerForms[0];
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public int GetNumberStep(string form, int flowId, string selectedLanguage = "en")
        {
            int intResult = 0;
            ObjectFlow objFlow = new ObjectFlow();
            string traslateStepForm = string.Empty;
            try
            {
                // Each known form name is mapped both ways between its spaced and unspaced
                // spelling, so either spelling matches a step's Form. For example, "Unit" also
                // matches "Location". Names not listed leave the alternative empty.
                switch (form.Trim())
                {
                    case "ServiceType":
                        traslateStepForm = "Service Type";
                        break;
                    case "Service Type":
                        traslateStepForm = "ServiceType";
                        break;
                    case "Unit":
                        traslateStepForm = "Location";
                        break;
                    case "Location":
                        traslateStepForm = "Unit";
                        break;
                    case "Date and Time":
                        traslateStepForm = "DateandTime";
                        break;
                    case "DateandTime":
                        traslateStepForm = "Date and Time";
                        break;
                    case "AppointmentType":
                        traslateStepForm = "Appointment Type";
                        break;
                    case "Appointment Type":
                        traslateStepForm = "AppointmentType";
                        break;
                    case "Unit Dates Next Available":
                        traslateStepForm = "UnitDatesNextAvailable";
                        break;
                    case "UnitDatesNextAvailable":
                        traslateStepForm = "Unit Dates Next Available";
                        break;
                    case "Unit AppType Date":
                        traslateStepForm = "UnitAppTypeDate";
                        break;
                    case "UnitAppTypeDate":
                        traslateStepForm = "Unit AppType Date";
                        break;
                    default:
                        break;
                }

                // The flow is fetched again on every call; nothing is cached here.
                objFlow = EFlow.GetFlow(ACFClass.Util.MainURL(), selectedLanguage, flowId.ToString(), "");

                for (int i = 0; i < objFlow.Flow.Steps.Count; i++)
                {
                    Step stp = objFlow.Flow.Steps[i];
                    // "Confirmation" is compared untrimmed. It returns one more than the step
                    // count, so 3 steps give 4. This only happens if the flow has at least one
                    // step, since the check sits inside the loop.
                    if (form == "Confirmation")
                    {                        
                        intResult = objFlow.Flow.Steps.Count + 1;
                        break;
                    }
                    else if (form.Trim() == stp.Form.Trim() || traslateStepForm.Trim() == stp.Form.Trim())
                    {                        
                        // Steps are zero-based. With steps ["Unit", "DateandTime"], the form "Date
                        // and Time" is translated to "DateandTime" and matches at i = 1.
                        intResult = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // No match leaves 0, the same value as a match on the first step. A null form throws
            // at Trim before any lookup.
            return intResult;
        }

        /// <summary>
        /// Get Personal Id
        /// </summary>
        /// <param name="selectedLanguage"></param>
        /// <returns></returns>
        public static CustomerForm ShowLabelPersonalId(string selectedLanguage = "en")
        {

            ObjectCustomerForm allFields = new ObjectCustomerForm();
            // Definitions are fetched once with id "0", and every search below runs over that list
            // in memory.
            allFields = ECustomerForm.GetDefinitions(ACFClass.Util.MainURL(), selectedLanguage, "0", "");
            CustomerForm cusFrmDefault = new CustomerForm();            
            // This unsaved placeholder, named "Personal Id", is returned whenever no matching
            // field exists.
            cusFrmDefault.Name = "Personal Id";

            if (allFields != null && allFields.CustomerForms != null)
            {
                //Configurado filtrado por:"Custom Field on Personal Id"
                if (allFields.CustomerForms.Exists(x => x.ColumnName.ToUpper().Trim() == "PERSONALID" && !x.ShowField && !string.IsNullOrEmpty(x.DefaultValue)
                    && !string.IsNullOrWhiteSpace(x.DefaultValue) && x.DefaultValue.Trim().ToUpper() != "-1"))
                {                   
                    // A PERSONALID field is handled specially when it is hidden and its
                    // DefaultValue is neither blank nor "-1". That DefaultValue is read as the id
                    // of another field to use instead. A value of "12" selects the field whose
                    // CustomerFormId is 12. A non-numeric value parses to 0.
                    int customFieldId = 0;
                    //Si el campo custom existe se manda ese campo, si no se manda el default.
                    int.TryParse(allFields.CustomerForms.Find(x => x.ColumnName.ToUpper().Trim() == "PERSONALID" && !x.ShowField && !string.IsNullOrEmpty(x.DefaultValue)
                        && !string.IsNullOrWhiteSpace(x.DefaultValue) && x.DefaultValue.Trim().ToUpper() != "-1").DefaultValue, out customFieldId);
                    // If no field has the referenced id, the code falls back to the PERSONALID
                    // field itself.
                    if (allFields.CustomerForms.Exists(m2 => m2.CustomerFormId == customFieldId))
                    {
                        return allFields.CustomerForms.Find(m2 => m2.CustomerFormId == customFieldId);   
                    }
                    else if (allFields.CustomerForms.Exists(x => x.ColumnName.ToUpper().Trim() == "PERSONALID"))
                    {                       
                        return allFields.CustomerForms.Find(x => x.ColumnName.ToUpper().Trim() == "PERSONALID");
                    }
                    else
                    {
                        return cusFrmDefault;
                    }

                }
                else
                {
                    // Without such a redirect, the PERSONALID field is used as-is, or the
                    // placeholder if there is none.
                    if (allFields.CustomerForms.Exists(x => x.ColumnName.ToUpper().Trim() == "PERSONALID"))
                    {
                        return allFields.CustomerForms.Find(x => x.ColumnName.ToUpper().Trim() == "PERSONALID");
                    }
                    else
                    {
                        return cusFrmDefault;
                    }
                } 
            }
            else
            {
                return cusFrmDefault;
            }
            
        }

        /// <summary>
        /// Revives mobile session
        /// </summary>
        /// <param name="action"></param>
        /// <param name="controller"></param>
        public void ReviveMobileSession(string action, string controller)
        {
            bool hasSessionExpired = false;
            bool isUsingCookies = false;
            // A revival is tried only when the session has lost the user name. For example, this
            // can happen after the session times out.
            if (HttpContext.Session.Contents["UserName"] == null)
            {
                // The helper reads the device from the route values and may fill the session.
                // Through the out parameters, it reports whether cookies were used and whether the
                // session had expired.
                VALREVEX.ACFClass.Util.ReviveTrustedDeviceSessionByRoute(this.RouteData.Values, this.Session, out hasSessionExpired, out isUsingCookies);
                if (isUsingCookies && hasSessionExpired)
                {
                    // The redirect sends the request back to the given action with the current
                    // route values, so the action runs again with the revived session.
                    // Response.Redirect with one argument also ends the current response.
                    this.Response.Redirect(this.Url.Action(action, controller, this.RouteData.Values));
                }
            }
        }



        /// <summary>
        /// Cambia el idioma actual
        /// </summary>
        /// <param name="collectionData"></param>
        /// <returns>View</returns>
        public ActionResult ChangeLanguage(FormCollection collectionData)
        {
            string contentType = string.Empty;
            string currentCulture = string.Empty;
            // Controller and action start from the current route. The return URL below may
            // override them.
            string actionController = this.ControllerContext.RouteData.Values["action"].ToString();
            string controller = this.ControllerContext.RouteData.Values["controller"].ToString();
            string[] arrRoute = new string[0];
            string actionMethod = string.Empty;
            string selectedLanguage = string.Empty;
            string returnURL = string.Empty;
            try
            {
                if (collectionData["currentLang"] != null)
                    currentCulture = collectionData["currentLang"];
                if (collectionData["ddlLang"] != null)
                    selectedLanguage = collectionData["ddlLang"];
                if (collectionData["returnUrl"] != null)
                    returnURL = collectionData["returnUrl"];

                // The return URL is split on '/'. For "/en/Home/Index" the parts are ["", "en",
                // "Home", "Index"], so segment 1 goes to actionMethod, "Home" becomes the
                // controller and "Index" the action. Split never yields a null element, and it
                // always returns at least one.
                arrRoute = returnURL.Split('/');
                if (arrRoute.ToList().Count > 0)
                {
                    if (arrRoute.ToList().Count >= 2)
                    {
                        if (arrRoute.ToList()[1] != null)
                            actionMethod = arrRoute.ToList()[1];
                    }
                    if (arrRoute.ToList().Count >= 3)
                    {
                        if (arrRoute.ToList()[2] != null)
                            controller = arrRoute.ToList()[2];
                    }
                    if (arrRoute.ToList().Count >= 4)
                    {
                        if (arrRoute.ToList()[3] != null)
                            actionController = arrRoute.ToList()[3];
                    }
                }

                // Both culture and UI culture are switched, and the language is put into the
                // route, ViewData and the helper. An unknown culture name throws here. The catch
                // then swallows it, which skips the switch, and the redirect uses the values
                // gathered so far.
                if (selectedLanguage != null && selectedLanguage != string.Empty)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
                    this.ControllerContext.RouteData.Values["lang"] = selectedLanguage;
                    ViewData["lang"] = selectedLanguage;
                    VALREVEX.ACFClass.Util.ChangeLanguageMethod(selectedLanguage.ToLower());
                }

                // The action parsed from the URL is overridden by a fixed landing action per
                // controller. "qtracker" is also sent to MyETickets, and any unlisted controller
                // goes to Home/Index.
                switch (controller.ToLower())
                {
                    case "widgetappt":
                    case "widgetaticket":
                    case "wizardappt":
                    case "wizardeticket":
                    case "mobileappt":
                    case "mobileeticket":
                        actionController = "SetFlow";
                        break;
                    case "appointment":
                    case "aticket":
                        actionController = "Create";
                        break;
                    case "myetickets":
                        actionController = "ETicketSearch";
                        break;
                    case "myappointments":
                        actionController = "CancelReschedule";
                        break;
                    case "qtracker":
                        actionController = "ETicketSearch";
                        controller = "MyETickets";
                        break;
                    case "profile":
                        actionController = "UpdateProfile";
                        break;
                    case "signin":
                        actionController = "SignIn";
                        break;
                    case "signup":
                        actionController = "SignUp";
                        break;
                    case "support":
                        actionController = "RecoveryPassword";
                        break;
                    case "trusteddevice":
                        actionController = "Index";
                        break;
                    default:
                        controller = "Home";
                        actionController = "Index";
                        break;
                }

            }
            catch (Exception)
            {

            }

            // The redirect happens even after an exception, because the catch above discards
            // errors. The new language is carried in the "lang" route value.
            return RedirectToAction(actionController, new System.Web.Routing.RouteValueDictionary { { "controller", controller }, { "action", actionController }, { "lang", selectedLanguage } });
        }
    } 
    #endregion
}
