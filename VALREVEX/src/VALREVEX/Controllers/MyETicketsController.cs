/*
 * Lets a customer reach their e-ticket cases once the site knows who they are, which is recorded
 * in CurrentCustomerState. ETicketSearch clears that state on GET. Its POST fills it after a
 * personal ID plus one configured field match, or sends a phone number on to a search page that
 * lists masked matches. From that list, VerifyAppointmentOwnership and ConfirmAppointmentOwnership
 * can require the account's e-mail before setting the state. ETickets and ETicketsMobile then read
 * the cases for the stored customer id, and ETickets sends anyone with id 0 back to the search.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using VALREVEX.ACFClass;
using VALREVEX.Web;
using VALREVEX.Web.ViewModels;
using MVCEncrypt;
using Util = VALREVEX.ACFClass.Util;
#endregion
namespace VALREVEX.Controllers
{
    public class MyETicketsController : BaseController
    {
        #region Actions
        /// <summary>
        /// ETickets
        /// </summary>
        /// <returns></returns>
        public ActionResult ETickets()
        {
            // If the case lookup throws, the view still gets the CaseList of this freshly built
            // result rather than a server lookup.
            List<Case> vCaseList = new List<Case>();
            ObjectCase vResult = new ObjectCase();

            try
            {
                // An Id of 0 means no customer has been verified in this session yet, for example
                // right after ETicketSearch reset the state.
                if (CurrentCustomerState.Id == 0)
                {
                    return RedirectToAction("ETicketSearch");
                }
                // Cases come back in the visitor's selected language; the final empty string is
                // passed unchanged to the lookup.
                vResult = ECase.CaseGetbyCustomerId(Util.MainURL(), CurrentCustomerState.Id, CurrentInfo.SelectedLanguage, "");
            }
            catch (JalveTixException vEx)
            {
                ViewData["MessageView"] = new MessageView(vEx);
            }
            catch (Exception vEx)
            {
                // Exceptions not from the library are first passed through EExceptionManager, and
                // its result is shown in the view's message slot.
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), vEx, true));
            }
            return View(vResult.CaseList);
        }

        /// <summary>
        /// ETicketSearch
        /// </summary>
        /// <returns></returns>
        public ActionResult ETicketSearch()
        {
            CustomerForm vLabelPersonalId = new CustomerForm();
            try
            {
                // With no valid licence the search page is never shown and the visitor lands on
                // the home page.
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }
                // The POST handler reads ViewData["CustomControl"] to choose which extra field
                // must match, so both handlers call this first.
                GetCustomControl();
                // Falls back to the configured default language when no session info exists, so
                // the ID label can still be rendered.
                if (CurrentInfo != null)
                {
                    vLabelPersonalId = ShowLabelPersonalId(CurrentInfo.SelectedLanguage);
                }
                else
                {
                    vLabelPersonalId = ShowLabelPersonalId(Configurations.DefaultLanguage);
                }
                ViewData["LabelPersonalId"] = vLabelPersonalId.Name;
                // Opening the search page drops any customer verified earlier, so ETickets
                // redirects here until a new search succeeds.
                CurrentCustomerState = new Customer();
            }
            catch (JalveTixException vEx)
            {
                ViewData["MessageView"] = new MessageView(vEx);
            }
            catch (Exception vEx)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), vEx, true));
            }            
            return View();
        }

        /// <summary>
        /// The form is decrypted by the filter before binding, so the collection holds plain
        /// values.
        /// </summary>
        [HttpPost]
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult ETicketSearch(FormCollection collection)
        {
            string vPersonalId = "";
            string vEmail = "";
            string vName = "";
            string vLastName = "";
            string vFullName = "";
            string vPhoneNumber = "";
            string vPhoneNumber2 = "";
            string vUserId = "0";
            string vUrl = string.Empty;
            CustomerForm vLabelPersonalId = new CustomerForm();
            int vIdType = 0;
            Customer vCustomer = new Customer();

            try
            {
                GetCustomControl();
                if (CurrentInfo != null)
                {
                    vLabelPersonalId = ShowLabelPersonalId(CurrentInfo.SelectedLanguage);
                }
                else
                {
                    vLabelPersonalId = ShowLabelPersonalId(Configurations.DefaultLanguage);
                }
                ViewData["LabelPersonalId"] = vLabelPersonalId.Name;
                
                vUrl = Util.MainURL();
                // IsNullOrWhiteSpace already covers null and empty; a posted PersonalId takes
                // priority over a phone search in the same form.
                if (collection["PersonalId"] != null && !string.IsNullOrWhiteSpace(collection["PersonalId"]) && !string.IsNullOrEmpty(collection["PersonalId"]))
                {
                    vPersonalId = collection["PersonalId"].ToString();
                    // A missing IdType converts to 0, while a non-numeric value throws and ends in
                    // the general catch below.
                    vIdType = Convert.ToInt32(collection["IdType"]);
                    vCustomer = ECustomer.GetByPersonalId(vUrl, vPersonalId, vIdType.ToString(), "").Customer;
                    // An id of zero or less is treated as "not found", with the same generic
                    // message as a failed field match.
                    if (vCustomer.Id <= 0)
                        throw new Exception(Resources.MyAppointments.ErrorInfo);
                    
                    // The field checked is the one the site asks for, not whichever one is posted.
                    string vColumnName = collection.AllKeys.FirstOrDefault(x => x == (ViewData["CustomControl"] as CustomerForm)?.ColumnName);
                    if (vColumnName == "EMail")
                    {
                        vEmail = collection["EMail"].ToString();
                        if (vCustomer.EMail.Trim().ToUpper() != vEmail.Trim().ToUpper())
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }
                    else if (vColumnName == "FirstName")
                    {
                        vName = collection["FirstName"].ToString();
                        if (vCustomer.FirstName.Trim().ToUpper() != vName.Trim().ToUpper())
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }
                    else if (vColumnName == "LastName")
                    {
                        vLastName = collection["LastName"].ToString();
                        if (vCustomer.LastName.Trim().ToUpper() != vLastName.Trim().ToUpper())
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }
                    else if (vColumnName == "Name")
                    {
                        vFullName = collection["Name"].ToString();
                        if (vCustomer.Name.Trim().ToUpper() != vFullName.Trim().ToUpper())
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }
                    else if (vColumnName == "TelNumber1")
                    {
                        vPhoneNumber = collection["TelNumber1"].ToString();
                        if (vCustomer.TelNumber1.Trim().ToUpper() != vPhoneNumber.Trim().ToUpper())
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }
                    else if (vColumnName == "TelNumber2")
                    {
                        vPhoneNumber2 = collection["TelNumber2"].ToString();
                        if (vCustomer.TelNumber2.Trim().ToUpper() != vPhoneNumber2.Trim().ToUpper())
                            throw new Exception(Resources.MyETickets.ErrorInfo);
                    }
                    else if (vColumnName == "UserId")
                    {
                        vUserId = collection["UserId"].ToString();
                        // Unlike the other fields, the user id is compared exactly with the
                        // customer id as text, with no trimming.
                        if (vCustomer.Id.ToString() != vUserId)
                            throw new Exception(Resources.MyETickets.ErrorInfo);
                    }
                    else
                    {
                        // Reached when the configured column is not one of the fields above or was
                        // not posted, so nobody is signed in.
                        throw new Exception(Resources.MyETickets.ErrorInfo);
                    }

                    // Only after both the ID lookup and the field check pass is the customer
                    // stored for ETickets to use.
                    CurrentCustomerState = vCustomer;
                    return RedirectToAction("ETickets");
                }
                else if (collection["customPhoneSearch"] != null && !string.IsNullOrWhiteSpace(collection["customPhoneSearch"]) && !string.IsNullOrEmpty(collection["customPhoneSearch"]))
                {
                    // The phone number is encrypted into the route value; the decrypt filter on
                    // ETicketsPhoneSearch restores it.
                    return RedirectToAction("ETicketsPhoneSearch", new {phoneNumber = (collection["customPhoneSearch"].ToString()).Encrypt()});
                }
            }
            catch (JalveTixException vEx)
            {
                // Only this error number yields a "customer not found" warning; other library
                // errors return the page without a message.
                if (vEx.ErrorNumber == 58715)
                {
                    ViewData["MessageView"] = new MessageView(MessageView.Types.Warning, Resources.MyETickets.Customernotfound);
                }
            }
            catch (Exception vEx)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(vUrl, vEx, true));
            }
            // Also reached when neither a personal ID nor a phone number was posted, which simply
            // shows the form again.
            return View();
        }


        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult ETicketsPhoneSearch(string phoneNumber)
        {
            List<CustomerSearchResults> vResults = new List<CustomerSearchResults>();
            try
            {
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }
                // A message stored in TempData by a redirecting action is copied into ViewData for
                // this page and then cleared.
                if (TempData["MessageView"] != null)
                {
                    MessageView vMessageView = (MessageView)TempData["MessageView"];
                    if (vMessageView != null)
                    {
                        ViewData["MessageView"] = vMessageView;
                    }
                    TempData["MessageView"] = null;
                }
                
                // The decrypted phone number is passed straight to the customer search; the
                // trailing empty string goes through unchanged.
                vResults = ECustomer.CustomerSearchByPhoneNumber(Util.MainURL(), phoneNumber, "");

                // E-mail, first and last names are masked in place before reaching the view, using
                // the configured count of visible leading characters and the mask character.
                foreach (CustomerSearchResults vResult in vResults)
                {
                    vResult.EMail = Util.MaskPartOfString(Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters, vResult.EMail, Configurations.OwnershipValidationMaskedCharacter);
                    vResult.FirstName = Util.MaskPartOfString(Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters, vResult.FirstName, Configurations.OwnershipValidationMaskedCharacter);
                    vResult.LastName = Util.MaskPartOfString(Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters, vResult.LastName, Configurations.OwnershipValidationMaskedCharacter);
                }
            }
            catch (JalveTixException vEx)
            {
                ViewData["MessageView"] = new MessageView(vEx);
            }
            catch (Exception vEx)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), vEx, true));
            }
            // On failure the view still gets the list built so far, possibly empty.
            return View("ETicketsPhoneSearch", vResults);
        }

        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult VerifyAppointmentOwnership(int cId)
        {
            Dictionary<string, string> vResults = new Dictionary<string, string>();
            Customer vCustomer = new Customer();
            string vUrl = string.Empty;
            MailAddress vEmailAddress;
            string vHintEmail = string.Empty;
            
            try
            {
                if (TempData["MessageView"] != null)
                {
                    MessageView vMessageView = (MessageView)TempData["MessageView"];
                    if (vMessageView != null)
                    {
                        ViewData["MessageView"] = vMessageView;
                    }
                    TempData["MessageView"] = null;
                }

                vUrl = Util.MainURL();

                // With ownership validation disabled, choosing a customer signs them in at once
                // without any challenge.
                if (!Configurations.EnableAppointmentOwnershipValidation)
                {
                    Customer vCurrentCustomer = ECustomer.Get(vUrl, cId.ToString(), "").Customer;
                    CurrentCustomerState = vCurrentCustomer;
                    return RedirectToAction("ETickets");
                }

                vCustomer = ECustomer.Get(vUrl, cId.ToString(), "").Customer;
                // The view gets cId so the confirmation form can post it back to
                // ConfirmAppointmentOwnership.
                vResults.Add("cId", cId.ToString());
                
                // A customer with no e-mail cannot be challenged, so they are signed in directly.
                if (string.IsNullOrEmpty(vCustomer.EMail) || string.IsNullOrWhiteSpace(vCustomer.EMail))
                {
                    Customer vCurrentCustomer = ECustomer.Get(vUrl, cId.ToString(), "").Customer;
                    CurrentCustomerState = vCurrentCustomer;
                    return RedirectToAction("ETickets");
                }

                try
                {
                    // If the stored e-mail cannot be parsed as an address, the inner catch signs
                    // the customer in as in the no-e-mail case.
                    vEmailAddress = Util.getAddress(vCustomer.EMail);
                    vHintEmail = Util.MaskPartOfString(Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters, vEmailAddress.User, Configurations.OwnershipValidationMaskedCharacter);
                    vHintEmail = vHintEmail + "@" + vEmailAddress.Host;
                    vResults.Add("hintEmail", vHintEmail);
                }
                catch (Exception)
                {
                    Customer vCurrentCustomer = ECustomer.Get(vUrl, cId.ToString(), "").Customer;
                    CurrentCustomerState = vCurrentCustomer;
                    return RedirectToAction("ETickets");
                }
            }
            catch (JalveTixException vEx)
            {
                ViewData["MessageView"] = new MessageView(vEx);
            }
            catch (Exception vEx)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), vEx, true));
            }
            
            // The dictionary holds "cId" and, when the hint was built, "hintEmail"; if an
            // exception came before either was added, it is empty.
            return View("VerifyAppointmentOwnership", vResults);
        }

        [HttpPost]
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult ConfirmAppointmentOwnership(FormCollection collection)
        {
            // Declared but never read below; the action works only with cId, the posted e-mail and
            // the loaded customer.
            Dictionary<string, string> cIDateNTime = new Dictionary<string, string>();
            AppointmentGetResults vAppoint = new AppointmentGetResults();
            string vUrl = string.Empty;
            int cId = 0;            
            string vEmailConfirmed = string.Empty;
            Customer vCustomer = new Customer();
            try
            {
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }

                // Each missing field sends the visitor back to the challenge page, with an error
                // carried in TempData so it survives the redirect.
                if ((collection["cId"] == null))
                {
                    TempData["MessageView"] = new MessageView(MessageView.Types.Error,JalveTix.Library.Properties.ErrorMessages.ERR_100006);
                    return RedirectToAction("VerifyAppointmentOwnership", new { cId = cId.Encrypt() });
                }

                if ((collection["emailConfirm"] == null))
                {
                    TempData["MessageView"] = new MessageView(MessageView.Types.Error, JalveTix.Library.Properties.ErrorMessages.ERR_100005);
                    return RedirectToAction("VerifyAppointmentOwnership", new { cId = cId.Encrypt() });
                }

                // A value that does not parse leaves cId at 0, and that id is then passed to the
                // customer lookup.
                int.TryParse(collection["cId"], out cId);
                vEmailConfirmed = collection["emailConfirm"].Trim();
                vUrl = Util.MainURL();
                vCustomer = ECustomer.Get(vUrl, cId.ToString(), "").Customer;
                // The typed e-mail must equal the stored one apart from case and surrounding
                // spaces; an empty stored e-mail never matches.
                if (!string.IsNullOrEmpty(vCustomer.EMail) && vCustomer.EMail.ToUpper().Trim() == vEmailConfirmed.ToUpper().Trim())
                {
                    // Success records the customer in the session, which is what ETickets checks.
                    CurrentCustomerState = vCustomer;
                    return RedirectToAction("ETickets");
                }

                // A wrong e-mail returns to the challenge with an error, keeping cId encrypted in
                // the route for the decrypt filter.
                TempData["MessageView"] = new MessageView(MessageView.Types.Error, JalveTix.Library.Properties.ErrorMessages.ERR_100004);
                return RedirectToAction("VerifyAppointmentOwnership", new { cId = cId.Encrypt() });
            }
            catch (JalveTixException vEx)
            {
                ViewData["MessageView"] = new MessageView(vEx);
            }
            catch (Exception vEx)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), vEx, true));
            }

            // After an exception the message is set only in ViewData, and the redirect follows
            // with whatever cId was parsed.
            return RedirectToAction("VerifyAppointmentOwnership", new { cId = cId.Encrypt() });
        }

        public ActionResult ETicketsMobile()
        {
            // Restores the mobile session for this action and controller before the state below is
            // read.
            ReviveMobileSession("ETicketsMobile", "MyETickets");

            List<Case> vCaseList = new List<Case>();
            ObjectCase vResult = new ObjectCase();
            var deviceIdValidationFailed = false;
            var trustedDeviceLoginFailed = false;
            
            try
            {
                // Trusted-device state is restored from TempData into the session; the two failure
                // flags it sets are not read afterwards in this action.
                Util.ReviveTrustedDeviceSessionByTempData(TempData, Session, out deviceIdValidationFailed, out trustedDeviceLoginFailed);
                
                // Unlike ETickets, there is no check for a zero customer id here, so the lookup
                // runs with whatever id the restored state holds.
                vResult = ECase.CaseGetbyCustomerId(Util.MainURL(), CurrentCustomerState.Id, CurrentInfo.SelectedLanguage, "");
            }
            catch (JalveTixException vEx)
            {
                ViewData["MessageView"] = new MessageView(vEx);
            }
            catch (Exception vEx)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), vEx, true));
            }

            // As in ETickets, a failed lookup still gives the view the CaseList of the empty
            // result.
            return View(vResult.CaseList);
        }        
        #endregion
    }
}
