/*
 * This controller lets a customer reach their upcoming appointments and open one appointment's
 * detail page. There are three ways in. The CancelReschedule POST either identifies the customer
 * by personal id plus one configured field, or sends a phone number to AppointmentSearch, which
 * lists matches with masked contact details. VerifyAppointmentOwnership and
 * ConfirmAppointmentOwnership gate one appointment behind an email check. Each path that succeeds
 * stores the customer in CurrentCustomerState, which Appointments and AppointmentsMobile read
 * later. Error messages cross redirects in TempData, and the receiving action moves them into
 * ViewData. Caught exceptions become a MessageView in ViewData instead of propagating.
 */
using System;
using System.Net.Mail;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using JalveTix.Library.Class;
using VALREVEX.ACFClass;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using JalveTix.Library;
using MVCEncrypt;
using Util = VALREVEX.ACFClass.Util;

namespace VALREVEX.Controllers
{
    public class MyAppointmentsController : BaseController
    {
        /// <summary>
        /// This method is used to view a customer's pending appointment.
        /// </summary>
        /// <returns></returns>
        public ActionResult Appointments()
        {
            // Created up front so the return statement below has an object to read even when the
            // fetch throws and the catch blocks run.
            ObjectCustomerGetFutureAppointmentsResults congetfutapps = new ObjectCustomerGetFutureAppointmentsResults();

            try
            {
                // Depends on CurrentCustomerState having been set by one of the identification
                // paths below; if it was not, the dereference throws and the generic catch turns
                // it into an error message.
                congetfutapps = ECustomer.GetFutureAppointments2(Util.MainURL(), CurrentCustomerState.Id, 0, 0, string.Empty);

                // Each appointment costs two more service calls, one for its unit and one for its
                // service, so ten appointments mean twenty extra round trips before the view
                // renders.
                foreach (CustomerGetFutureAppointmentsResults New in congetfutapps.ListCustomerGetFutureAppointmentsResults)
                {
                    ObjectUnit objUnits = EUnit.Get(Util.MainURL(), New.UnitId.ToString(), CurrentInfo.SelectedLanguage, string.Empty);
                    ObjectService oService = EService.GetById(Util.MainURL(), 0, New.ServiceId, CurrentInfo.SelectedLanguage, string.Empty);

                    if (objUnits.Unit != null)
                    {
                        // The IsNullOrWhiteSpace test already covers the empty case. A blank or
                        // all-space OTUnitName keeps the name the appointment already carried, so
                        // "   " leaves the original unit name in place.
                        New.UnitName = (string.IsNullOrEmpty(objUnits.Unit.OTUnitName) || string.IsNullOrWhiteSpace(objUnits.Unit.OTUnitName))
                            ? New.UnitName
                            : objUnits.Unit.OTUnitName;
                    }

                    // Only the first entry of ServiceList is used; an empty list leaves the
                    // appointment's own ServiceName untouched.
                    if (oService != null && oService.ServiceList.Count > 0)
                    {
                        New.ServiceName = (string.IsNullOrEmpty(oService.ServiceList[0].OTServiceName) || string.IsNullOrWhiteSpace(oService.ServiceList[0].OTServiceName))
                            ? New.ServiceName
                            : oService.ServiceList[0].OTServiceName;
                    }
                }

                // The flag is stored on the shared CurrentInfo. It is written only after every
                // appointment has been processed, so any earlier exception skips it and the
                // previous value stays.
                CurrentInfo.IsEmailValid =
                    EVCI_EmailWhiteList.IsEmailValid(Util.MainURL(), CurrentCustomerState.Id, string.Empty);


            }
            catch (JalveTixException exJalveTix)
            {
                // The view still renders below with whatever was loaded. If the loop failed
                // midway, some appointments carry localized names and others do not.
                ViewData["MessageView"] = new MessageView(exJalveTix, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(congetfutapps.ListCustomerGetFutureAppointmentsResults);
        }

        public ActionResult CancelReschedule()
        {
            CustomerForm objCustomerForm = new CustomerForm();

            try
            {
                // Without a valid license the lookup form is never shown; the user goes back to
                // the home page.
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }

                // The POST action reads ViewData["CustomControl"] after this same call to learn
                // which extra field must match the stored customer.
                GetCustomControl();
                if (CurrentInfo != null)
                {
                    // The label for the personal id field follows the session's language and falls
                    // back to the configured default when there is no CurrentInfo yet.
                    objCustomerForm = ShowLabelPersonalId(CurrentInfo.SelectedLanguage);
                }
                else
                {
                    objCustomerForm = ShowLabelPersonalId(Configurations.DefaultLanguage);
                }

                ViewData["LabelPersonalId"] = objCustomerForm.Name;
            }
            catch (JalveTixException objJalveTixException)
            {
                ViewData["MessageView"] = new MessageView(objJalveTixException);
            }
            catch (Exception objException)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), objException, true));
            }

            return View();
        }

        [HttpPost]
        public ActionResult CancelReschedule(FormCollection collection)
        {
            string PersonalId = "";
            string EMail = "";
            string FirstName = "";
            string LastName = "";
            string Name = "";
            string TelNumber1 = "";
            string TelNumber2 = "";
            // Starts as "0" rather than empty; it is overwritten only when UserId is the
            // configured check column.
            string UserId = "0";
            string URL = string.Empty;
            CustomerForm objCustomerForm = new CustomerForm();

            try
            {
                // The custom control and label are loaded first so that a redisplayed form, after
                // a failure, still shows the correct personal id label.
                GetCustomControl();
                if (CurrentInfo != null)
                {
                    objCustomerForm = ShowLabelPersonalId(CurrentInfo.SelectedLanguage);
                }
                else
                {
                    objCustomerForm = ShowLabelPersonalId(Configurations.DefaultLanguage);
                }

                ViewData["LabelPersonalId"] = objCustomerForm.Name;
                URL = Util.MainURL();
                // IsNullOrWhiteSpace subsumes the other two tests. A personal id of only spaces
                // falls through to the phone search branch.
                if (collection["PersonalId"] != null && !string.IsNullOrWhiteSpace(collection["PersonalId"]) && !string.IsNullOrEmpty(collection["PersonalId"]))
                {
                    PersonalId = collection["PersonalId"].ToString();

                    GetCustomControl();
                    PersonalId = collection["PersonalId"].ToString();
                    // A missing IdType converts to 0; a non-numeric value throws FormatException,
                    // which the generic catch reports as an error.
                    int IdTypeFromConf = Convert.ToInt32(collection["IdType"]);
                    Customer objCustomer = ECustomer.GetByPersonalId(URL, PersonalId, IdTypeFromConf.ToString(), string.Empty).Customer;

                    // An Id of zero or less is taken to mean no customer matched the personal id
                    // and id type.
                    if (objCustomer.Id <= 0)
                    {
                        throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }

                    // The field checked is the one the site asks for, not whichever one is posted.
                    string ColumnName = collection.AllKeys.FirstOrDefault(x => x == (ViewData["CustomControl"] as CustomerForm)?.ColumnName);
                    if (ColumnName == "EMail")
                    {
                        EMail = collection["EMail"].ToString();
                        if (objCustomer.EMail.Trim().ToUpper() != EMail.Trim().ToUpper())
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else if (ColumnName == "FirstName")
                    {
                        FirstName = collection["FirstName"].ToString();
                        if (objCustomer.FirstName.Trim().ToUpper() != FirstName.Trim().ToUpper())
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else if (ColumnName == "LastName")
                    {
                        LastName = collection["LastName"].ToString();
                        if (objCustomer.LastName.Trim().ToUpper() != LastName.Trim().ToUpper())
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else if (ColumnName == "Name")
                    {
                        Name = collection["Name"].ToString();
                        if (objCustomer.Name.Trim().ToUpper() != Name.Trim().ToUpper())
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else if (ColumnName == "TelNumber1")
                    {
                        TelNumber1 = collection["TelNumber1"].ToString();
                        if (objCustomer.TelNumber1.Trim().ToUpper() != TelNumber1.Trim().ToUpper())
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else if (ColumnName == "TelNumber2")
                    {
                        TelNumber2 = collection["TelNumber2"].ToString();
                        if (objCustomer.TelNumber2.Trim().ToUpper() != TelNumber2.Trim().ToUpper())
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else if (ColumnName == "UserId")
                    {
                        UserId = collection["UserId"].ToString();
                        // Unlike the other columns, this one is compared exactly, without trimming
                        // or case folding, so " 42" does not match a customer whose Id is 42.
                        if (objCustomer.Id.ToString() != UserId)
                        {
                            throw new Exception(Resources.MyAppointments.ErrorInfo);
                        }
                    }
                    else
                    {
                        // Any configured column outside this list rejects every attempt with the
                        // same generic message the mismatches use.
                        throw new Exception(Resources.MyAppointments.ErrorInfo);
                    }

                    // The customer is stored only after the extra field matched; Appointments then
                    // reads it to load that customer's future appointments.
                    CurrentCustomerState = objCustomer;
                    return RedirectToAction("Appointments");
                }

                else if (collection["customPhoneSearch"] != null && !string.IsNullOrWhiteSpace(collection["customPhoneSearch"]) && !string.IsNullOrEmpty(collection["customPhoneSearch"]))
                {
                    // The phone number travels encrypted in the route value; the MVCDecryptFilter
                    // on AppointmentSearch turns it back into plain text before the action runs.
                    return RedirectToAction("AppointmentSearch", new { phoneNumber = Extensions.Encrypt(collection["customPhoneSearch"].ToString()) });
                }
            }
            catch (JalveTixException exJalveTix)
            {
                ViewData["MessageView"] = new MessageView(exJalveTix);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(URL, ex, true));
            }

            // When neither a personal id nor a phone number was supplied, the form is shown again
            // with no message.
            return View();
        }

        /// <summary>
        /// This method is used to view a customer's pending appointment.
        /// </summary>
        /// <returns></returns>
        public ActionResult AppointmentsMobile()
        {
            // Runs before the try block, so any exception from reviving the session is not caught
            // by this action's handlers.
            ReviveMobileSession("AppointmentsMobile", "MyAppointments");
            ObjectCustomerGetFutureAppointmentsResults congetfutapps = new ObjectCustomerGetFutureAppointmentsResults();
            bool oHasync = false;
            bool oHasClosed = false;
            try
            {
                Util.ReviveTrustedDeviceSessionByTempData(TempData, Session, out oHasync, out oHasClosed);
                // Unlike Appointments, this version does not replace unit and service names with
                // localized ones.
                congetfutapps = ECustomer.GetFutureAppointments2(Util.MainURL(), CurrentCustomerState.Id, 0, 0, string.Empty);
                CurrentInfo.IsEmailValid =
                   EVCI_EmailWhiteList.IsEmailValid(Util.MainURL(), CurrentCustomerState.Id, string.Empty);
            }
            catch (JalveTixException exJalveTix)
            {
                ViewData["MessageView"] = new MessageView(exJalveTix, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(congetfutapps.ListCustomerGetFutureAppointmentsResults);
        }

        /// <summary>
        /// This method is used to search for future appointments based on the customer's phone number.
        /// </summary>
        /// <returns></returns>
        /// 
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult AppointmentSearch(string phoneNumber)
        {
            List<AppointmentGetResults> lstresult = new List<AppointmentGetResults>();

            try
            {
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }
                // A message placed in TempData by a redirecting action is moved to ViewData for
                // this render. It is then cleared so it does not show again on a later request.
                if (TempData["MessageView"] != null)
                {
                    MessageView objMessageView = (MessageView)TempData["MessageView"];

                    if (objMessageView != null)
                    {
                        ViewData["MessageView"] = objMessageView;
                    }

                    TempData["MessageView"] = null;
                }

                // The phoneNumber parameter has already been decrypted by the filter on this
                // action.
                lstresult = EAppointment.GetByRelatedPhoneNumber(Util.MainURL(), phoneNumber, string.Empty).AppointmentSearchResults;

                foreach (AppointmentGetResults oAppointmentGetResults in lstresult)
                {
                    // Email, first name and last name are masked before they reach the view, using
                    // the configured unmasked count and mask character. The caller sees only
                    // partial contact details for each match.
                    oAppointmentGetResults.CusEmail = Util.MaskPartOfString(
                        Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters,
                        oAppointmentGetResults.CusEmail, Configurations.OwnershipValidationMaskedCharacter);

                    oAppointmentGetResults.CusFirstName = Util.MaskPartOfString(
                       Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters,
                       oAppointmentGetResults.CusFirstName, Configurations.OwnershipValidationMaskedCharacter);

                    oAppointmentGetResults.CusLastName = Util.MaskPartOfString(
                       Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters,
                       oAppointmentGetResults.CusLastName, Configurations.OwnershipValidationMaskedCharacter);
                }
            }
            catch (JalveTixException exJalveTix)
            {
                ViewData["MessageView"] = new MessageView(exJalveTix);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            return View("AppointmentSearch", lstresult);
        }



        /// <summary>
        /// Callers pass appointmentId through Extensions.Encrypt, and this filter decrypts it
        /// before binding to the int parameter.
        /// </summary>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult VerifyAppointmentOwnership(int appointmentId)
        {
            Dictionary<string, string> vDictionary = new Dictionary<string, string>();
            AppointmentGetResults objAppointmentGetResults = new AppointmentGetResults();
            string URL = string.Empty;

            try
            {
                if (TempData["MessageView"] != null)
                {
                    MessageView objMessageView = (MessageView)TempData["MessageView"];

                    if (objMessageView != null)
                    {
                        ViewData["MessageView"] = objMessageView;
                    }

                    TempData["MessageView"] = null;
                }

                URL = Util.MainURL();
                objAppointmentGetResults =
                    EAppointment.Get(Util.MainURL(), appointmentId.ToString(), "")
                        .AppointmentInformation;
                // With ownership validation switched off, any caller who reaches this action is
                // treated as the appointment's customer and goes straight to the detail page.
                if (!Configurations.EnableAppointmentOwnershipValidation)
                {
                    /* Load with the information from the appointment and continue with the operation */
                    Customer vCustomer = ECustomer.Get(URL, objAppointmentGetResults.CustomerId.ToString(), "").Customer;
                    CurrentCustomerState = vCustomer;

                    return RedirectToAction("Detail", "Appointment", new { appointmentId = Extensions.Encrypt(appointmentId) });
                }

                // Added first so the verification view always receives the appointment id, even
                // when a later step fails.
                vDictionary.Add("AppointmentId", appointmentId.ToString());

                // An appointment with no usable email cannot be challenged, so its customer is
                // loaded and the check is skipped.
                if (string.IsNullOrEmpty(objAppointmentGetResults.CusEmail) ||
                    string.IsNullOrWhiteSpace(objAppointmentGetResults.CusEmail))
                {
                    /* No email is available for this appointment, but it exists. Load with the information from the appointment and continue */
                    Customer vCustomer = ECustomer.Get(URL, objAppointmentGetResults.CustomerId.ToString(), "").Customer;
                    CurrentCustomerState = vCustomer;

                    return RedirectToAction("Detail", "Appointment", new { appointmentId = Extensions.Encrypt(appointmentId) });
                }
                else
                {
                    try
                    {
                        // Only the local part before '@' is masked and the host is kept. With user
                        // "jsmith" and host "example.com", the hint is the masked form of "jsmith"
                        // followed by "@example.com".
                        MailAddress oEmailAddress = Util.getAddress(objAppointmentGetResults.CusEmail);

                        string maskedEmail = Util.MaskPartOfString(
                            Util.UnmaskedPartType.starting, Configurations.OwnershipValidationMaxUnmaskedCharacters,
                        oEmailAddress.User, Configurations.OwnershipValidationMaskedCharacter);

                        maskedEmail = maskedEmail + '@' + oEmailAddress.Host;

                        vDictionary.Add("hintEmail", maskedEmail);
                    }
                    catch (Exception)
                    {
                        /* Load with the information from the appointment and continue with the operation */
                        Customer vCustomer = ECustomer.Get(URL, objAppointmentGetResults.CustomerId.ToString(), "").Customer;
                        // If the stored email cannot be parsed into a MailAddress, no hint can be
                        // built, so the check is skipped the same way as for a missing email.
                        CurrentCustomerState = vCustomer;

                        return RedirectToAction("Detail", "Appointment", new { appointmentId = Extensions.Encrypt(appointmentId) });
                    }
                }
            }
            catch (JalveTixException exJalveTix)
            {
                ViewData["MessageView"] = new MessageView(exJalveTix);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            // The view gets AppointmentId and hintEmail, or only AppointmentId when the hint could
            // not be added because an exception was caught.
            return View("VerifyAppointmentOwnership", vDictionary);
        }

        [HttpPost]
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult ConfirmAppointmentOwnership(FormCollection collection)
        {
            AppointmentGetResults objAppointmentGetResults = new AppointmentGetResults();
            String emailConfirm = string.Empty;
            int appointmentId = 0;
            string URL = string.Empty;

            try
            {
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }

                // When apptId is missing, appointmentId is still 0 here, so the redirect carries
                // an encrypted 0 back to the verification page.
                if ((collection["apptId"] == null))
                {
                    TempData["MessageView"] = new MessageView(MessageView.Types.Error, JalveTix.Library.Properties.ErrorMessages.ERR_100004);

                    return RedirectToAction("VerifyAppointmentOwnership", new { appointmentId = Extensions.Encrypt(appointmentId) });
                }

                if ((collection["emailConfirm"] == null))
                {
                    TempData["MessageView"] = new MessageView(MessageView.Types.Error, JalveTix.Library.Properties.ErrorMessages.ERR_100005);

                    return RedirectToAction("VerifyAppointmentOwnership", new { appointmentId = Extensions.Encrypt(appointmentId) });
                }

                // A non-numeric apptId leaves appointmentId at 0, which is then used for the
                // lookup below.
                int.TryParse(collection["apptId"], out appointmentId);
                emailConfirm = collection["emailConfirm"].Trim();
                URL = Util.MainURL();
                objAppointmentGetResults =
                    EAppointment.Get(Util.MainURL(), appointmentId.ToString(), "")
                        .AppointmentInformation;
                Customer objCustomer =
                   ECustomer.Get(URL, objAppointmentGetResults.CustomerId.ToString(), "").Customer;

                // The typed email is compared to the appointment's stored email ignoring case and
                // surrounding spaces. Only a match stores the customer and opens the detail page.
                if (objAppointmentGetResults.CusEmail.ToUpper().Trim() == emailConfirm.ToUpper().Trim())
                {
                    CurrentCustomerState = objCustomer;

                    return RedirectToAction("Detail", "Appointment", new { appointmentId = Extensions.Encrypt(appointmentId) });
                }
                else
                {
                    // A mismatch sends the user back to the same verification page, which moves
                    // this TempData message into ViewData.
                    TempData["MessageView"] = new MessageView(MessageView.Types.Error, JalveTix.Library.Properties.ErrorMessages.ERR_100003);

                    return RedirectToAction("VerifyAppointmentOwnership", new { appointmentId = Extensions.Encrypt(appointmentId) });
                }
            }
            catch (JalveTixException exJalveTix)
            {
                ViewData["MessageView"] = new MessageView(exJalveTix);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true));
            }

            // Reached only after a caught exception; the user is sent back to the verification
            // page for the current appointmentId.
            return RedirectToAction("VerifyAppointmentOwnership", new { appointmentId = Extensions.Encrypt(appointmentId) });
        }
    }
}
