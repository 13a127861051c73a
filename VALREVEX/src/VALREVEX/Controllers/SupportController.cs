/*
 * Drives password recovery and username recovery across several requests, keeping progress in
 * session state. A username post looks up the stored question and answer and saves them, with the
 * customer id, in Session["CustomerAInfo"] and Session["CustomerId"]. An answer post compares the
 * typed answer with that saved record and sets IsValidAnswer. A change post calls the reset
 * service only when the id is non-zero and IsValidAnswer is true; otherwise it redirects back to
 * the start. The mobile actions repeat these steps but take display settings from a Configurations
 * object loaded from the database and render their own view.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using VALREVEX.ACFClass;
using VALREVEX.Models;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Modules;
using JalveTix.Library.Result;
using Resources;
using Util = VALREVEX.ACFClass.Util;

#endregion

namespace VALREVEX.Controllers
{
    /// <summary>
    /// None of the actions reads a signed-in customer; all per-user state comes from the session
    /// keys written by these actions themselves.
    /// </summary>
    public class SupportController : Controller
    {

        /// <summary>
        /// Opening the page starts the flow over: CustomerId becomes 0, so ChangePassword keeps
        /// redirecting here until a username is submitted again, and the personal id saved by
        /// username recovery is dropped.
        /// </summary>
        public ActionResult RecoveryPassword()
        {
            var customerAuthentication = new CustomerAuthentication();

            try
            {
                // Fills ViewData["CustomerForm"]; it throws when the register form has no matching
                // rows, and the handlers below report that.
                getcustomerform();
                Session["personalid"] = null;

                ViewData["EnableLabels"] = Util.ReadSystemParametersBoolean("Appointment_EnableLabels", Util.MainURL());

                ViewData["VALREVEXVersion"] = Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = Util.GetVersionInf();

                // This is set after the lookups above, so if any of them throws, the previous
                // CustomerId stays in the session.
                Session["CustomerId"] = 0;
            }

            catch (JalveTixException Exception)
            {
                // Errors are shown as a message on the same page instead of propagating; the view
                // still renders with an empty model.
                ViewData["MessageView"] = new MessageView(Exception);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            // Every desktop action renders the shared RecoveryPassword view, and this flag is
            // false on all of them except Validatepersonalid, which sets it to true.
            ViewData["RecoverUsername"] = false;

            return View(customerAuthentication);

        }

        /// <summary>
        /// Step one of the password flow: loads the question and stored answer for the typed
        /// username and keeps them in the session for the answer step.
        /// </summary>
        [HttpPost]
        public ActionResult RecoveryPassword(FormCollection collection)
        {
            var customerAuthentication = new CustomerAuthentication();
            var result = new ObjectCustomerAuthentication();

            string Username = string.Empty;

            try
            {
                var UrlServer = Util.MainURL();

                ViewData["EnableLabels"] = Util.ReadSystemParametersBoolean("Appointment_EnableLabels", Util.MainURL());

                ViewData["VALREVEXVersion"] = Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = Util.GetVersionInf();

                // A missing Username field makes ToString throw a NullReferenceException, which
                // the generic handler below turns into a page message.
                Username = collection["Username"].ToString();

                customerAuthentication.Username = Username;

                // If this lookup throws, neither session key below is written, so the values from
                // an earlier attempt remain.
                result = ECustomerAuthentication.GetPassInfoUserName(UrlServer, Username);

                customerAuthentication.Question = result.PasswordQuestion;
                customerAuthentication.Answer = result.PasswordAnswer;

                // The stored answer is kept server-side in the session record;
                // ValidatePasswordAnswer compares against it.
                Session["CustomerAInfo"] = customerAuthentication;

                // This id is what ChangePassword reads; an id of 0 keeps that action redirecting
                // back to the start.
                Session["CustomerId"] = result.Id;

            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            // This runs whether or not the lookup succeeded, ending any username-recovery state.
            Session["personalid"] = null;
            getcustomerform();
            ViewData["RecoverUsername"] = false;
            return View("RecoveryPassword", customerAuthentication);

        }

        /// <summary>
        /// Step two: checks the typed answer against the answer saved in Session["CustomerAInfo"]
        /// by the username post and records the outcome on that record.
        /// </summary>
        public ActionResult ValidatePasswordAnswer(FormCollection collection)
        {
            var customerAuthentication = new CustomerAuthentication();

            try
            {
                var UrlServer = Util.MainURL();

                ViewData["EnableLabels"] = Util.ReadSystemParametersBoolean("Appointment_EnableLabels", Util.MainURL());
                ViewData["VALREVEXVersion"] = Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = Util.GetVersionInf();

                // If no record was saved, the cast yields null and the next dereference throws;
                // the generic handler reports it, and the view gets a null model.
                customerAuthentication = (CustomerAuthentication)Session["CustomerAInfo"];

                ViewData["PasswordQuestion"] = Session["PasswordQuestion"];

                customerAuthentication.CurrentAnswer = collection["SecretAnswer"].ToString().Trim();

                // Plain case-sensitive string equality, with only the typed answer trimmed: a
                // stored "Blue" against a typed " blue " becomes "blue" != "Blue", so the answer
                // is invalid.
                customerAuthentication.IsValidAnswer = customerAuthentication.CurrentAnswer == customerAuthentication.Answer;

                if (customerAuthentication.CurrentAnswer != customerAuthentication.Answer)
                {
                    // IsValidAnswer is already false when this is thrown; the handlers below turn
                    // error 100008 into the page message.
                    throw EExceptionManager.EGetException(UrlServer, 100008);
                }
            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            getcustomerform();
            ViewData["RecoverUsername"] = false;
            return View("RecoveryPassword", customerAuthentication);
        }

        /// <summary>
        /// Step three: resets the password, but only after both session guards pass; any guard
        /// failure redirects to the entry page instead of showing an error.
        /// </summary>
        public ActionResult ChangePassword(FormCollection collection)
        {
            var result = new ObjectCustomerAuthentication();
            var customerAuthentication = new CustomerAuthentication();

            string strIpOfClient = string.Empty;
            int CustomerId = 0;

            try
            {
                ViewData["EnableLabels"] = Util.ReadSystemParametersBoolean("Appointment_EnableLabels", Util.MainURL());
                ViewData["VALREVEXVersion"] = Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = Util.GetVersionInf();

                // A missing or non-numeric CustomerId ends the request here; for example, "abc"
                // fails TryParse and redirects.
                if (Session["CustomerId"] == null || !Int32.TryParse(Session["CustomerId"].ToString(), out CustomerId))
                {
                    return RedirectToAction("RecoveryPassword");
                }

                // The entry page stores 0, so reaching this action straight after opening it
                // redirects.
                if (CustomerId == 0)
                {
                    return RedirectToAction("RecoveryPassword");
                }

                // The "as" cast gives null for a missing or wrong-typed entry instead of throwing,
                // and anything other than a true IsValidAnswer counts as not yet answered.
                var recoveryInfo = Session["CustomerAInfo"] as CustomerAuthentication;
                if (recoveryInfo == null || recoveryInfo.IsValidAnswer != true)
                {
                    return RedirectToAction("RecoveryPassword");
                }

                var UrlServer = Util.MainURL();

                strIpOfClient = JalveTix.Library.Class.Util.GetHostIPv4();
                // Maps the IPv6 loopback text to its IPv4 form before it is sent with the reset.
                if (strIpOfClient == "::1")
                {
                    strIpOfClient = "127.0.0.1";
                }

                // Only the confirmation field is read and sent to the service as the new password.
                string newPwd = collection["ConfirmNewPassword"].ToString();
                
                string answer = collection["CorrectAnswer"].ToString();
                
                
                // The customer id comes from the session, not from the form, so the reset targets
                // the account found in step one.
                result = ECustomerAuthentication.ResetPassword2(
                    UrlServer,
                    CustomerId,
                    newPwd,
                    answer,
                    strIpOfClient);

                // A non-zero ReturnCode becomes a plain Exception carrying the service message,
                // which the catch-all handler reports.
                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnMessage);
                }

                ViewData["MessageView"] = new MessageView(MessageView.Types.Success, Support.ChangeSucess);
            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            getcustomerform();
            ViewData["RecoverUsername"] = false;
            // The page is rendered with a new empty model, and the session keys are left as they
            // are after success.
            return View("RecoveryPassword", customerAuthentication);
        }

        //Mobile Password Recovery

        public ActionResult RecoveryPasswordMobile()
        {
            // Mobile entry page: like RecoveryPassword it sets CustomerId to 0, but it leaves
            // Session["personalid"] alone and does not fill ViewData["CustomerForm"].
            var customerAuthentication = new CustomerAuthentication();
            var configurations = new Configurations();

            try
            {
                //get parameters from DB
                configurations.LoadConfigurationsDB();

                // Display values come from the Configurations object filled by
                // LoadConfigurationsDB rather than from Util system parameters.
                ViewData["EnableLabels"] = configurations.EnableLabels;
                ViewData["VALREVEXVersion"] = configurations.VCIMWVersion;
                ViewData["VCIMWVersion"] = configurations.VALREVEXVersion;

                ViewData["UseTheme"] = configurations.Theme;
                // The whole configurations object is also handed to the view, together with the
                // theme.
                ViewData["Configurations"] = configurations;

                Session["CustomerId"] = 0;
            }

            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            // If loading the configurations fails, CustomerId is not reset and the view receives
            // no Configurations entry.
            return View(customerAuthentication);

        }

        [HttpPost]
        public ActionResult RecoveryPasswordMobile(FormCollection collection)
        {
            // Same lookup as the desktop username post, with the same session keys, so desktop and
            // mobile steps share one session state.
            var customerAuthentication = new CustomerAuthentication();
            var result = new ObjectCustomerAuthentication();

            string Username = string.Empty;
            var configurations = new Configurations();

            try
            {
                var UrlServer = Util.MainURL();

                //get parameters from DB
                configurations.LoadConfigurationsDB();

                ViewData["EnableLabels"] = configurations.EnableLabels;
                ViewData["VALREVEXVersion"] = configurations.VCIMWVersion;
                ViewData["VCIMWVersion"] = configurations.VALREVEXVersion;

                ViewData["UseTheme"] = configurations.Theme;
                ViewData["Configurations"] = configurations;


                Username = collection["Username"].ToString();

                customerAuthentication.Username = Username;

                // A failed lookup leaves the earlier CustomerAInfo and CustomerId in place, as on
                // desktop.
                result = ECustomerAuthentication.GetPassInfoUserName(UrlServer, Username);

                customerAuthentication.Question = result.PasswordQuestion;
                customerAuthentication.Answer = result.PasswordAnswer;

                Session["CustomerAInfo"] = customerAuthentication;

                Session["CustomerId"] = result.Id;

            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            return View("RecoveryPasswordMobile", customerAuthentication);

        }

        public ActionResult ValidatePasswordAnswerMobile(FormCollection collection)
        {
            // Same answer check as ValidatePasswordAnswer; the settings load happens first, so a
            // database failure stops the check before the answer is read.
            var customerAuthentication = new CustomerAuthentication();
            try
            {
                var UrlServer = Util.MainURL();
                var configurations = new Configurations();

                //get parameters from DB
                configurations.LoadConfigurationsDB();

                ViewData["EnableLabels"] = configurations.EnableLabels;
                ViewData["VALREVEXVersion"] = configurations.VCIMWVersion;
                ViewData["VCIMWVersion"] = configurations.VALREVEXVersion;

                ViewData["UseTheme"] = configurations.Theme;
                ViewData["Configurations"] = configurations;

                customerAuthentication = (CustomerAuthentication)Session["CustomerAInfo"];

                ViewData["PasswordQuestion"] = Session["PasswordQuestion"];

                customerAuthentication.CurrentAnswer = collection["SecretAnswer"].ToString().Trim();

                // This is the IsValidAnswer flag that ChangePasswordMobile tests.
                customerAuthentication.IsValidAnswer = customerAuthentication.CurrentAnswer == customerAuthentication.Answer;

                if (customerAuthentication.CurrentAnswer != customerAuthentication.Answer)
                {
                    throw EExceptionManager.EGetException(UrlServer, 100008);
                }
            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            return View("RecoveryPasswordMobile", customerAuthentication);
        }

        /// <summary>
        /// Mobile reset: the settings load runs before the session guards, so a load failure shows
        /// an error page instead of redirecting.
        /// </summary>
        public ActionResult ChangePasswordMobile(FormCollection collection)
        {
            var result = new ObjectCustomerAuthentication();
            var customerAuthentication = new CustomerAuthentication();

            string strIpOfClient = string.Empty;
            int CustomerId = 0;

            try
            {
                var configurations = new Configurations();

                //get parameters from DB
                configurations.LoadConfigurationsDB();

                ViewData["EnableLabels"] = configurations.EnableLabels;
                ViewData["VALREVEXVersion"] = configurations.VCIMWVersion;
                ViewData["VCIMWVersion"] = configurations.VALREVEXVersion;

                ViewData["UseTheme"] = configurations.Theme;
                ViewData["Configurations"] = configurations;

                // The guards match ChangePassword but send the user back to the mobile entry page.
                if (Session["CustomerId"] == null || !Int32.TryParse(Session["CustomerId"].ToString(), out CustomerId))
                {
                    return RedirectToAction("RecoveryPasswordMobile");
                }

                if (CustomerId == 0)
                {
                    return RedirectToAction("RecoveryPasswordMobile");
                }

                var recoveryInfo = Session["CustomerAInfo"] as CustomerAuthentication;
                if (recoveryInfo == null || recoveryInfo.IsValidAnswer != true)
                {
                    return RedirectToAction("RecoveryPasswordMobile");
                }

                var UrlServer = Util.MainURL();

                strIpOfClient = JalveTix.Library.Class.Util.GetHostIPv4();
                if (strIpOfClient == "::1")
                {
                    strIpOfClient = "127.0.0.1";
                }

                string newPwd = collection["ConfirmNewPassword"].ToString();

                string answer = collection["CorrectAnswer"].ToString();


                // The call is the same reset service as desktop, with the session customer id, the
                // confirmation password and the posted answer.
                result = ECustomerAuthentication.ResetPassword2(
                    UrlServer,
                    CustomerId,
                    newPwd,
                    answer,
                    strIpOfClient);

                if (result.ReturnCode != 0)
                {
                    throw new Exception(result.ReturnMessage);
                }

                ViewData["MessageView"] = new MessageView(MessageView.Types.Success, Support.ChangeSucess);
            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            // Like the desktop version, this renders a new empty model whatever the outcome.
            return View("RecoveryPasswordMobile", customerAuthentication);
        }


        // forgot UserName
        public ActionResult Validatepersonalid(FormCollection collection)
        {

            // Username recovery, step one: finds the customer by personal id and saves that
            // customer's question and answer under the separate Questionuser and Answeruser
            // fields.
            var customerAuthentication = new CustomerAuthentication();
            var customer = new ObjectCustomer();

            var customerAuthenticationResult = new ObjectCustomerAuthentication();

            string personalid = string.Empty;

            try
            {
                var UrlServer = Util.MainURL();

                ViewData["EnableLabels"] = Util.ReadSystemParametersBoolean("Appointment_EnableLabels", Util.MainURL());

                ViewData["VALREVEXVersion"] = Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = Util.GetVersionInf();

                
                    // When the form has no personalid field, the id saved in the session on an
                    // earlier pass is reused; with neither present, Convert.ToString of a null
                    // session value gives an empty string.
                    personalid = collection["personalid"] != null ? collection["personalid"].ToString() : Convert.ToString(Session["personalid"]);

                    // Username holds the personal id here; ValidatePasswordAnswerUser later passes
                    // this value to RecoverUserName and puts it in the success text.
                    customerAuthentication.Username = personalid;
                    customer = ECustomer.GetByPersonalId(UrlServer, personalid, "0", "");

                    // The password info is fetched by the internal customer id returned from the
                    // personal-id lookup.
                    customerAuthenticationResult = ECustomerAuthentication.GetCustomerPassInfo(UrlServer, customer.Customer.Id);
                    getcustomerform();

                    customerAuthentication.Questionuser = customerAuthenticationResult.PasswordQuestion;
                    customerAuthentication.Answeruser = customerAuthenticationResult.PasswordAnswer;

                    Session["CustomerAInfo"] = customerAuthentication;

                    // This writes the same CustomerId key that the password-change guards read,
                    // but it sets no IsValidAnswer, so the change step still redirects.
                    Session["CustomerId"] = customerAuthenticationResult.Id;
                    Session["personalid"] = personalid;
            }
            catch (JalveTixException Exception)
            {
                // Every library exception, whatever its cause, is shown as the fixed no-username
                // warning under MessageView2, not MessageView.
                ViewData["MessageView2"] = new MessageView(MessageView.Types.Warning, Support.Nousernamefound.ToString());
                
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            getcustomerform();
            // This is the only action that sets the flag to true.
            ViewData["RecoverUsername"] = true;
            return View("RecoveryPassword", customerAuthentication);

        }

        /// <summary>
        /// Username recovery, step two: when the typed answer matches Answeruser, the recovery
        /// service is asked to send the username.
        /// </summary>
        public ActionResult ValidatePasswordAnswerUser(FormCollection collection)
        {
            var customerAuthentication = new CustomerAuthentication();
            try
            {
                var UrlServer = Util.MainURL();

                ViewData["EnableLabels"] = Util.ReadSystemParametersBoolean("Appointment_EnableLabels", Util.MainURL());

                ViewData["VALREVEXVersion"] = Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = Util.GetVersionInf();
                // A post with no fields skips all checks and just renders the empty page.
                if (collection.Count > 0)
                {

               
                customerAuthentication = (CustomerAuthentication)Session["CustomerAInfo"];

                ViewData["PasswordQuestion"] = Session["PasswordQuestion"];

                customerAuthentication.CurrentAnswer = collection["SecretAnswer"].ToString().Trim();

                customerAuthentication.IsValidAnswer = customerAuthentication.CurrentAnswer == customerAuthentication.Answer;

                // The decision is made by comparing with Answeruser, the answer loaded by
                // Validatepersonalid.
                if (customerAuthentication.CurrentAnswer != customerAuthentication.Answeruser)
                {

                        // A wrong answer reuses the no-username warning text.
                        ViewData["MessageView"] = new MessageView(MessageView.Types.Warning, Support.Nousernamefound.ToString());

                }
                else
                {
                        // The language is fixed to "en", and the return value is not inspected;
                        // only an exception changes the outcome shown.
                        ECustomerAuthentication.RecoverUserName(UrlServer, customerAuthentication.Username, "en", "");

                    // The resource text's #customerEmail placeholder is replaced with the Username
                    // value, which holds the personal id.
                    ViewData["MessageView"] = new MessageView(MessageView.Types.Success, Support.successusername.ToString().Replace("#customerEmail", customerAuthentication.Username));
                }
                    }
            }
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }
            // The model is replaced before rendering whatever the outcome, so the form comes back
            // blank.
            customerAuthentication = new CustomerAuthentication();
            getcustomerform();
            ViewData["RecoverUsername"] = false;
            return View("RecoveryPassword", customerAuthentication);
        }

        /// <summary>
        /// Finds the register-form row whose ColumnName is PersonalId, then uses that row's
        /// DefaultValue as the Id of another row and exposes that row as ViewData["CustomerForm"].
        /// For example, a PersonalId row with DefaultValue "12" selects the row whose Id is 12.
        /// First throws InvalidOperationException when either match is missing.
        /// </summary>
        public void getcustomerform()
        {
            List<CustomerForm> customerForms = new List<CustomerForm>();
            CustomerForm customerpersonalid = new CustomerForm();
            CustomerForm customerForm = new CustomerForm();
            customerForms = Util.GetCustomerForm(CustomerForm.FormTypeFilter.Register, 0, "en");



            customerpersonalid = customerForms.First(x => x.ColumnName == "PersonalId");
            customerForm = customerForms.First(x => Convert.ToString(x.Id) == customerpersonalid.DefaultValue);

            ViewData["CustomerForm"] = customerForm;
        }

    }
}
