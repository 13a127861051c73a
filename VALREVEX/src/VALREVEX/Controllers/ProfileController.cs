/*
 * Serves the signed-in customer's profile pages in desktop and mobile variants. One pair of
 * actions edits the customer form fields and the other changes login name, password and security
 * question and answer. Each GET loads data for CurrentCustomerState.Id in the selected language,
 * and each POST saves and then rebuilds the view model. No exception leaves an action: a
 * JalveTixException is shown as it is, and any other exception is first wrapped by
 * EExceptionManager; both end up in ViewData["MessageView"] for the view. Each mobile action calls
 * ReviveMobileSession with fixed route values and then repeats the desktop logic.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Web.Mvc;

namespace VALREVEX.Controllers
{
	/// <summary>
	/// Every action reads the customer id from the inherited CurrentCustomerState. If that state is
	/// null, the resulting exception is caught by the general catch and shown as an error message
	/// rather than failing the request.
	/// </summary>
	public class ProfileController : BaseController
    {
        // GET: Profile
        public ActionResult UpdateProfile()
        {
            // Starts as an empty list so the view still gets a non-null model when loading the
            // forms throws.
            System.Collections.Generic.List<CustomerForm> _forms = new System.Collections.Generic.List<CustomerForm>();
            try
            {

                // Loads the form definitions under the MyProfile_Theme filter for the current
                // customer, localised to the selected language.
                _forms = VALREVEX.ACFClass.Util.GetCustomerForm(CustomerForm.FormTypeFilter.MyProfile_Theme, CurrentCustomerState.Id,
                                                           CurrentInfo.SelectedLanguage);
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                // Any exception outside the library type is first passed through
                // EExceptionManager.EGetException with the site URL. The result is then shown with
                // the same error type as library errors.
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            return View(_forms);
        }

        [HttpPost]
        public ActionResult UpdateProfile(FormCollection collection)
        {
            // Stays empty if the first load throws, so the view then renders with no fields.
            System.Collections.Generic.List<CustomerForm> _forms = new System.Collections.Generic.List<CustomerForm>();
            int _id = 0;
            try
            {
                // Forms are loaded before saving so that, if SaveCustomer throws, the view still
                // re-renders with the fields it had.
                _forms = VALREVEX.ACFClass.Util.GetCustomerForm(CustomerForm.FormTypeFilter.MyProfile_Theme, CurrentCustomerState.Id,
                                                                               CurrentInfo.SelectedLanguage);


                // Saves the posted fields under the MyProfile filter, while display uses
                // MyProfile_Theme. It returns the customer id that the refresh below relies on.
                _id = VALREVEX.ACFClass.Util.SaveCustomer(collection, CustomerForm.FormTypeFilter.MyProfile, CurrentCustomerState.Id,
                                                     CurrentInfo.SelectedLanguage);

                // Replaces the cached customer state with a fresh copy fetched by that id, sent as
                // a string, so later steps and later requests see the saved values.
                CurrentCustomerState = ECustomer.Get(VALREVEX.ACFClass.Util.MainURL(), _id.ToString()).Customer;


                // Set only after both the save and the refresh succeed. If the form reload below
                // throws, the catch overwrites this success message with the error.
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Success, Resources.Profile.UpdateSuccess);

                // Reloads the forms from the refreshed state so the view shows the values just
                // saved.
                _forms = VALREVEX.ACFClass.Util.GetCustomerForm(CustomerForm.FormTypeFilter.MyProfile_Theme, CurrentCustomerState.Id,
                                                                               CurrentInfo.SelectedLanguage);
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            return View(_forms);
        }

        /// <summary>
        /// Only Answer, Question and Username are filled. The question and answer come from the
        /// stored password info, and the name comes from the inherited UserName.
        /// </summary>
        public ActionResult UpdateAccount()
        {
            ObjectCustomerAuthentication _record = new ObjectCustomerAuthentication();
            Models.CustomerAuthentication _model = new Models.CustomerAuthentication();

            try
            {
                // On failure the view still gets the blank model created above, together with the
                // error message.
                _record = ECustomerAuthentication.GetCustomerPassInfo(VALREVEX.ACFClass.Util.MainURL(), CurrentCustomerState.Id);

                _model.Answer = _record.PasswordAnswer;
                _model.Question = _record.PasswordQuestion;
                _model.Username = UserName;
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            return View(_model);
        }

        [HttpPost]
        public ActionResult UpdateAccount(FormCollection collection)
        {
            // The model starts blank and is only filled inside the ModelState.IsValid branch.
            ObjectCustomerAuthentication _record = new ObjectCustomerAuthentication();
            Models.CustomerAuthentication _model = new Models.CustomerAuthentication();
            string _answer = "";
            string _question = "";
            string _currentpass = "";
            string _newpass = "";
            string _username = "";
            ObjectCustomerAuthentication _recordAuth = new ObjectCustomerAuthentication();
            string _ipaddress = string.Empty;

            try
            {
                // When model validation fails, nothing is loaded or saved and the view receives
                // the blank model with no message.
                if (ModelState.IsValid)
                {
                    // Prefills the model with the stored values so that, if the password check or
                    // the update fails, the view shows the current data rather than what was
                    // posted.
                    _record = ECustomerAuthentication.GetCustomerPassInfo(VALREVEX.ACFClass.Util.MainURL(), CurrentCustomerState.Id);

                    _model.Answer = _record.PasswordAnswer;
                    _model.Question = _record.PasswordQuestion;
                    _model.Username = UserName;

                    // Getting IpV4 Address
                    _ipaddress = JalveTix.Library.Class.Util.GetHostIPv4();
                    // patch for if we have ipv6 we change to paramenter, we need validate ip ?
                    if (_ipaddress == "::1")
                    {
                        _ipaddress = "127.0.0.1";
                    }

                    // Each field stays an empty string when its key is absent from the post, and
                    // that empty value is what the update receives.
                    if (collection.AllKeys.Contains("Username"))
                    {
                        _username = collection["Username"].ToString();
                    }

                    if (collection.AllKeys.Contains("Password"))
                    {
                        _currentpass = collection["Password"].ToString();
                    }

                    if (collection.AllKeys.Contains("NewPassword"))
                    {
                        _newpass = collection["NewPassword"].ToString();
                    }

                    if (collection.AllKeys.Contains("Question"))
                    {
                        _question = collection["Question"].ToString();
                    }

                    if (collection.AllKeys.Contains("Answer"))
                    {
                        _answer = collection["Answer"].ToString();
                    }

                    // Checks the posted current password against the name already in use
                    // (UserName), not the posted new name. Its return value is not read, so the
                    // update is stopped only if this call throws; the catch turns error 100012
                    // into the not-current-password message.
                    ECustomerAuthentication.ValidateCustomer(VALREVEX.ACFClass.Util.MainURL(), UserName, _currentpass, _ipaddress, 3, 10);

                    // Writes all four posted values in one call. A false result is turned into
                    // library error 100011 so it reaches the same catch path as other failures.
                    if (VALREVEX.ACFClass.Util.UpdateAuthenticationdata(CurrentCustomerState.Id,
                                                                   _username,
                                                                   _newpass,
                                                                   _question,
                                                                   _answer))
                    {
                        // Keeps Session["UserName"] in step with the new login name;
                        // SignInController writes the same key after a successful sign-in.
                        Session["UserName"] = _username;
                        _model.Answer = _answer;
                        _model.Question = _question;
                        _model.Username = _username;
                        ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Success, Resources.Profile.UpdateSuccess);
                    }
                    else
                    {
                        throw EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), 100011, false);
                    }
                }
            }
            catch (JalveTixException exError)
            {
                // Error 100012 gets the localised not-current-password text instead of the
                // exception's own message; other library errors are shown as they are.
                if (exError.ErrorNumber == 100012)
                {
                    ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Error, Resources.Profile.IsNotCurrentPass);
                }
                else
                {
                    ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
                }

            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            // After success the model holds the posted values; after a failure it holds the stored
            // values loaded above.
            return View(_model);
        }
        /// <summary>
        /// Mobile Version
        /// </summary>

        public ActionResult UpdateProfileMobile()
        {

            // Revives the mobile session with this action's route values before
            // CurrentCustomerState is read; the rest matches UpdateProfile.
            ReviveMobileSession(controller: "Profile", action: "UpdateProfileMobile");
            System.Collections.Generic.List<CustomerForm> _forms = new System.Collections.Generic.List<CustomerForm>();
            try
            {
                _forms = VALREVEX.ACFClass.Util.GetCustomerForm(CustomerForm.FormTypeFilter.MyProfile_Theme, CurrentCustomerState.Id,
                                                           CurrentInfo.SelectedLanguage);
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            return View(_forms);
        }

        [HttpPost]
        public ActionResult UpdateProfileMobile(FormCollection collection)
        {

            // Same order as the desktop POST: load forms, save, refresh the customer state, then
            // reload the forms from the new state.
            ReviveMobileSession(controller: "Profile", action: "UpdateProfileMobile");
            System.Collections.Generic.List<CustomerForm> _forms = new System.Collections.Generic.List<CustomerForm>();
            int _id = 0;
            try
            {
                _forms = VALREVEX.ACFClass.Util.GetCustomerForm(CustomerForm.FormTypeFilter.MyProfile_Theme, CurrentCustomerState.Id,
                                                                               CurrentInfo.SelectedLanguage);


                _id = VALREVEX.ACFClass.Util.SaveCustomer(collection, CustomerForm.FormTypeFilter.MyProfile, CurrentCustomerState.Id,
                                                     CurrentInfo.SelectedLanguage);

                // The refreshed state is what the second GetCustomerForm call below reads its id
                // from.
                CurrentCustomerState = ECustomer.Get(VALREVEX.ACFClass.Util.MainURL(), _id.ToString()).Customer;


                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Success, Resources.Profile.UpdateSuccess);

                _forms = VALREVEX.ACFClass.Util.GetCustomerForm(CustomerForm.FormTypeFilter.MyProfile_Theme, CurrentCustomerState.Id,
                                                                               CurrentInfo.SelectedLanguage);
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            return View(_forms);
        }

        public ActionResult UpdateAccountMobile()
        {

            // Passes the UpdateProfileMobile route values, the same ones the profile actions use,
            // then loads the model as UpdateAccount does.
            ReviveMobileSession(controller: "Profile", action: "UpdateProfileMobile");
            ObjectCustomerAuthentication _record = new ObjectCustomerAuthentication();
            Models.CustomerAuthentication _model = new Models.CustomerAuthentication();

            try
            {
                _record = ECustomerAuthentication.GetCustomerPassInfo(VALREVEX.ACFClass.Util.MainURL(), CurrentCustomerState.Id);

                _model.Answer = _record.PasswordAnswer;
                _model.Question = _record.PasswordQuestion;
                _model.Username = UserName;
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            return View(_model);
        }

        [HttpPost]
        public ActionResult UpdateAccountMobile(FormCollection collection)
        {

            // After reviving the session, the body repeats UpdateAccount step for step, including
            // the 100011 and 100012 handling.
            ReviveMobileSession(controller: "Profile", action: "UpdateProfileMobile");
            ObjectCustomerAuthentication _record = new ObjectCustomerAuthentication();
            Models.CustomerAuthentication _model = new Models.CustomerAuthentication();
            string _answer = "";
            string _question = "";
            string _currentpass = "";
            string _newpass = "";
            string _username = "";
            ObjectCustomerAuthentication _recordAuth = new ObjectCustomerAuthentication();
            string _ipaddress = string.Empty;

            try
            {
                if (ModelState.IsValid)
                {
                    _record = ECustomerAuthentication.GetCustomerPassInfo(VALREVEX.ACFClass.Util.MainURL(), CurrentCustomerState.Id);

                    _model.Answer = _record.PasswordAnswer;
                    _model.Question = _record.PasswordQuestion;
                    _model.Username = UserName;

                    // Getting IpV4 Address
                    _ipaddress = JalveTix.Library.Class.Util.GetHostIPv4();
                    // patch for if we have ipv6 we change to paramenter, we need validate ip ?
                    if (_ipaddress == "::1")
                    {
                        _ipaddress = "127.0.0.1";
                    }

                    if (collection.AllKeys.Contains("Username"))
                    {
                        _username = collection["Username"].ToString();
                    }

                    if (collection.AllKeys.Contains("Password"))
                    {
                        _currentpass = collection["Password"].ToString();
                    }

                    if (collection.AllKeys.Contains("NewPassword"))
                    {
                        _newpass = collection["NewPassword"].ToString();
                    }

                    if (collection.AllKeys.Contains("Question"))
                    {
                        _question = collection["Question"].ToString();
                    }

                    if (collection.AllKeys.Contains("Answer"))
                    {
                        _answer = collection["Answer"].ToString();
                    }

                    // As on desktop, the check uses the current UserName and only a thrown
                    // exception stops the update.
                    ECustomerAuthentication.ValidateCustomer(VALREVEX.ACFClass.Util.MainURL(), UserName, _currentpass, _ipaddress, 3, 10);

                    if (VALREVEX.ACFClass.Util.UpdateAuthenticationdata(CurrentCustomerState.Id,
                                                                   _username,
                                                                   _newpass,
                                                                   _question,
                                                                   _answer))
                    {
                        Session["UserName"] = _username;
                        _model.Answer = _answer;
                        _model.Question = _question;
                        _model.Username = _username;
                        ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Success, Resources.Profile.UpdateSuccess);
                    }
                    else
                    {
                        throw EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), 100011, false);
                    }
                }
            }
            catch (JalveTixException exError)
            {
                if (exError.ErrorNumber == 100012)
                {
                    ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Error, Resources.Profile.IsNotCurrentPass);
                }
                else
                {
                    ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
                }

            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }
            // Names the view explicitly; it is the same view the action name would select.
            return View("UpdateAccountMobile", _model);
        }
    }
}
