/*
 * Web MVC controller that takes a customer into creating, viewing, rescheduling or cancelling an
 * appointment, with a desktop and a mobile action for most steps. Create, Reschedule and
 * RescheduleMobile reset the per-session CurrentInfo and hand off to another controller's SetFlow,
 * chosen by Flow.GetAssistantType() or by the mobile flag. The appointment actions load the
 * appointment through EAppointment.Get and compare its CustomerId with CurrentCustomerState.Id
 * before acting. Errors are stored as a MessageView, in TempData when the action redirects so the
 * message survives the redirect, and in ViewData when it renders a view.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using System;
using System.Web;
using System.Web.Mvc;
using VALREVEX.ACFClass;
using VALREVEX.Models;
using Util = VALREVEX.ACFClass.Util;
namespace VALREVEX.Controllers

{
    public class AppointmentController : BaseController
    {

        #region [ CREATE ]

        public ActionResult Create()
        {
            // Starts as Unknown so that, if the flow lookup below is never reached, the value
            // matches the case that sends the customer to the appointment list.
            var assistantType = Flow.AssistantType.Unknown;
            try
            {

                // A value above zero means an earlier visit left calendar slots locked; they are
                // released before a new flow begins, and both counters are zeroed so a later call
                // does not release them again.
                if (CurrentInfo.FirstLockSlot > 0)
                {
                    // Releases the slots held from FirstLockSlot on PreviousCalendarId; the
                    // trailing 0 is passed as given.
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), CurrentInfo.PreviousCalendarId, CurrentInfo.FirstLockSlot, 0);
                    CurrentInfo.FirstLockSlot = 0;
                    CurrentInfo.PreviousCalendarId = 0;
                }
            }
            catch (Exception)
            {

            }





            // Any failure in the unlock block above is swallowed, so Create still starts a new
            // flow even if the calendar service call throws.
            try
            {
                // Without a login page the customer state is replaced by an empty Customer, so
                // each new booking starts with no customer data carried over.
                if (!Configurations.LoginPage)
                    CurrentCustomerState = new JalveTix.Library.Class.Customer();

                CurrentInfo.ResetCurrentInformationData();


                Util.MainURL();
                assistantType = Flow.GetAssistantType();

                // Each handled case returns a redirect; an assistant type outside these three
                // cases leaves the switch and ends at the final redirect to the appointment list.
                switch (assistantType)
                {
                    case Flow.AssistantType.Unknown:
                        // Mobile clients go to the mobile list, with ReviveMobileSession called
                        // first using the same action and controller as the redirect.
                        if(CurrentInfo.IsMobile)
                        {
                            ReviveMobileSession("AppointmentsMobile", "MyAppointments");
                            return RedirectToAction("AppointmentsMobile", "MyAppointments");
                        }
                        return RedirectToAction("Appointments", "MyAppointments");

                    case Flow.AssistantType.Wizard:

                        // Wizard and widget flows share one mobile flow controller; only desktop
                        // clients are split between WizardAppt and WidgetAppt.
                        if (CurrentInfo.IsMobile)
                        {
                            ReviveMobileSession("SetFlow", "MobileAppt");
                            return RedirectToAction("SetFlow", "MobileAppt");
                        }

                        return RedirectToAction("SetFlow", "WizardAppt");

                    case Flow.AssistantType.Widget:

                        if (CurrentInfo.IsMobile)
                        {
                            ReviveMobileSession("SetFlow", "MobileAppt");
                            return RedirectToAction("SetFlow", "MobileAppt");
                        }
                        return RedirectToAction("SetFlow", "WidgetAppt");
                }
            }
            catch (JalveTixException otex)
            {

                // TempData is used because the action ends in a redirect, and the message has to
                // reach the next request.
                TempData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }

            catch (Exception ex)
            {


                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);

            }




            // Reached only after an exception, or when the switch matched no case.
            return RedirectToAction("Appointments", "MyAppointments");
        }
        #endregion

        #region [ DETAILS ]

        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Detail(int appointmentId)
        {
            var appointment = new ObjectAppointmentGetResults();

            ResultObjectBase resultEmail = null;

            string url = string.Empty;

            string htmlSummary = string.Empty;

            bool invalidAppointment = false;




            try
            {
                // An Id of 0 means no customer is loaded, so the customer is sent to
                // CancelReschedule before any appointment is fetched.
                if (CurrentCustomerState.Id == 0)
                {
                    return RedirectToAction("CancelReschedule", "MyAppointments");
                }

                url = Util.MainURL();

                appointment = EAppointment.Get(url, appointmentId.ToString());



                // Only a status of 0 is shown; any other status throws here, the catch below turns
                // it into a view message, and the view still renders with no summary stored.
                if (appointment.AppointmentInformation.CurrentEntityStatus != 0)
                {
                    throw new Exception(Resources.Appointment.AppointmentNotAvailable);
                }


                // An owner mismatch only sets a flag here; the exception is raised after the catch
                // blocks, so it leaves the action rather than becoming a view message.
                if (appointment.AppointmentInformation.CurrentEntityStatus == 0 && CurrentCustomerState.Id != appointment.AppointmentInformation.CustomerId)
                {
                    invalidAppointment = true;
                }
                else
                {
                    // Fetches the body of the appointment's message by process id, with the "1"
                    // argument and the selected language; an empty or blank body sends the
                    // customer back to the list.
                    resultEmail = EMail.GetBody(url, appointment.AppointmentInformation.ProcessId.ToString(), "1", CurrentInfo.SelectedLanguage);

                    // IsNullOrWhiteSpace alone already covers the null and empty cases that the
                    // first test checks.
                    if (String.IsNullOrEmpty(resultEmail.ReturnExtraMessage) || String.IsNullOrWhiteSpace(resultEmail.ReturnExtraMessage))
                    {
                        return RedirectToAction("Appointments", "MyAppointments");
                    }


                    // Both helpers are built from the request's scheme, authority and application
                    // root, and image tags in the body are rewritten before barcode tags.
                    BarCode _barCode = new BarCode(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                    Image _img = new Image(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                    htmlSummary = resultEmail.ReturnExtraMessage;
                    htmlSummary = _img.ParseImages(htmlSummary);
                    htmlSummary = _barCode.ParseBarCode(htmlSummary);
                    CurrentInfo.AppointmentId = appointmentId;

                    // The "_IMG" marker is stripped only after both parsers have run, and the
                    // result is kept in CurrentInfo together with the appointment id for the view.
                    CurrentInfo.HtmlSummary = htmlSummary.Replace("_IMG", "");
                    CurrentInfo.IsEmailValid = EVCI_EmailWhiteList.IsEmailValid(url, CurrentCustomerState.Id);
                }

            }


            catch (JalveTixException otex)
            {

                ViewData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }

            catch (Exception ex)
            {


                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);

            }

            // Thrown outside the try, so neither catch handles it and the error propagates out of
            // the action.
            if (invalidAppointment)
            {
                throw new Exception(Resources.Appointment.InvalidAppointmentOwner);
            }
            return View();


        }



        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult DetailMobile(int appointmentId)
        {
            // Called before anything else, with the mobile appointment list as its target.
            ReviveMobileSession("AppointmentsMobile", "MyAppointments");

            var appointment = new ObjectAppointmentGetResults();

            ResultObjectBase resultEmail = null;

            string url = string.Empty;

            string htmlSummary = string.Empty;

            try
            {

                url = Util.MainURL();

                appointment = EAppointment.Get(url, appointmentId.ToString());

                if (appointment.AppointmentInformation.CurrentEntityStatus != 0)
                {
                    throw new Exception(Resources.Appointment.AppointmentNotAvailable);
                }

                // Unlike Detail, an owner mismatch throws inside the try, so it ends up as a view
                // message and the view is still returned.
                if (CurrentCustomerState.Id != appointment.AppointmentInformation.CustomerId)
                {
                    throw new Exception(Resources.Appointment.InvalidAppointmentOwner);
                }

                resultEmail = EMail.GetBody(url, appointment.AppointmentInformation.ProcessId.ToString(), "1", CurrentInfo.SelectedLanguage);
                // A blank body returns the customer to the mobile list instead of the desktop one.
                if (String.IsNullOrEmpty(resultEmail.ReturnExtraMessage) || String.IsNullOrWhiteSpace(resultEmail.ReturnExtraMessage))
                    return RedirectToAction("AppointmentsMobile", "MyAppointments");

                BarCode _barCode = new BarCode(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                Image _img = new Image(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                htmlSummary = resultEmail.ReturnExtraMessage;
                htmlSummary = _img.ParseImages(htmlSummary);
                htmlSummary = _barCode.ParseBarCode(htmlSummary);
                CurrentInfo.AppointmentId = appointmentId;

                CurrentInfo.HtmlSummary = htmlSummary.Replace("_IMG", "");
                CurrentInfo.IsEmailValid = EVCI_EmailWhiteList.IsEmailValid(url, CurrentCustomerState.Id);

            }

            catch (JalveTixException otex)
            {

                ViewData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }

            catch (Exception ex)
            {


                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);

            }
            return View();
        }


        #endregion

        #region [ RESCHEDULE ]

        /// <summary>
        ///  CLIENT - MY APPOINTMENTS - RESCHEDULE
        /// </summary>
        /// <param name="appointmentId">INT | Appointment ID</param>
        /// <returns></returns>
        /// 
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Reschedule(int appointmentId)
        {
            ObjectAppointmentGetResults appointment = null;
            var assistantType = Flow.AssistantType.Unknown;
            try
            {
                // With no valid license the customer goes back to the home page, and nothing is
                // reset.
                if (!Configurations.VALREVEXLicenseValid)
                    return RedirectToAction("Index", "Home");

                // Reset must happen before ProcessId is set below, or the reset would clear the
                // process the flow is meant to reschedule.
                CurrentInfo.ResetCurrentInformationData();

                string url = Util.MainURL();



                appointment = new ObjectAppointmentGetResults();
                appointment = EAppointment.Get(url, appointmentId.ToString());
                // A mismatched owner throws before ProcessId is stored, so the flow controllers
                // never see another customer's process.
                if (CurrentCustomerState.Id != appointment.AppointmentInformation.CustomerId)
                    throw new Exception(Resources.Appointment.InvalidAppointmentOwner);
                // SetFlow in the target controller receives the appointment through this ProcessId
                // rather than through a route value.
                CurrentInfo.ProcessId = appointment.AppointmentInformation.ProcessId;


                assistantType = Flow.GetAssistantType();

                // Reschedule has no mobile branch; an Unknown assistant type sends the customer
                // back to the list without starting a flow.
                switch (assistantType)
                {
                    case Flow.AssistantType.Unknown:

                        return RedirectToAction("Appointments", "MyAppointments");

                    case Flow.AssistantType.Wizard:

                        return RedirectToAction("SetFlow", "WizardAppt");

                    case Flow.AssistantType.Widget:

                        return RedirectToAction("SetFlow", "WidgetAppt");
                }//switch
            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }//catch


            return RedirectToAction("Appointments", "MyAppointments");
        }//Reschedule


        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult RescheduleMobile(int appointmentId)
        {
            ReviveMobileSession("AppointmentsMobile", "MyAppointments");

            ObjectAppointmentGetResults appointment = null;
            try
            {
                // Same reset-then-store order as Reschedule, so the ProcessId survives into the
                // mobile flow.
                CurrentInfo.ResetCurrentInformationData();

                string url = Util.MainURL();



                appointment = new ObjectAppointmentGetResults();
                appointment = EAppointment.Get(url, appointmentId.ToString());
                if (CurrentCustomerState.Id != appointment.AppointmentInformation.CustomerId)
                    throw new Exception(Resources.Appointment.InvalidAppointmentOwner);
                CurrentInfo.ProcessId = appointment.AppointmentInformation.ProcessId;




                // The mobile version does not ask Flow for an assistant type; on success it always
                // goes to MobileAppt.SetFlow.
                return RedirectToAction("SetFlow", "MobileAppt");



            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }//catch


            // Reached only when the lookup or the owner check threw.
            return RedirectToAction("AppointmentsMobile", "MyAppointments");
        }


        #endregion

        #region [ CANCEL ]


        /// <summary>
        /// CLIENT - MY APPOINTMENTS - CANCEL
        /// </summary>
        /// <param name="appointmentId">INT | Appointment ID</param>
        /// <returns></returns>
        /// 
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Cancel(int appointmentId)
        {
            // Stays 0 unless the system parameter parses as an integer.
            int ACRCode = 0;
            ObjectAppointmentGetResults _appointment = null;


            try
            {

                if (!Configurations.VALREVEXLicenseValid)
                    return RedirectToAction("Index", "Home");

                string url = Util.MainURL();


                _appointment = EAppointment.Get(Util.MainURL(), appointmentId.ToString());
                if (CurrentCustomerState.Id != _appointment.AppointmentInformation.CustomerId)
                    throw new Exception(Resources.Appointment.InvalidAppointmentOwner);


                // Reads the Appointment_ACROnCancel parameter; TryParse sets the code to 0 when
                // the text is not an integer, so "12" gives 12 and "abc" or null gives 0.
                int.TryParse(ESystemParameters.Get(url, "Appointment_ACROnCancel").SystemParameter.ParameterValue, out ACRCode);
                // Cancels through the appointment's process, not its id; the remaining arguments
                // are passed as given.
                EProcess.ProcessCancelAppointment(url, _appointment.AppointmentInformation.ProcessId, ACRCode, 0, 0, "", false);
                // Set only if the cancel call returned without throwing; an exception skips it and
                // replaces it with an error message.
                TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.MyAppointments.AppointmentCancelSucess);
            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }//catch

            // Both success and failure end on the appointment list, where the TempData message is
            // shown.
            return RedirectToAction("Appointments", "MyAppointments");
        }//Cancel


        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult CancelMobile(int appointmentId)
        {
            ReviveMobileSession("AppointmentsMobile", "MyAppointments");

            int ACRCode = 0;
            ObjectAppointmentGetResults _appointment = null;


            try
            {



                string url = Util.MainURL();


                _appointment = EAppointment.Get(Util.MainURL(), appointmentId.ToString());
                if (CurrentCustomerState.Id != _appointment.AppointmentInformation.CustomerId)
                    throw new Exception(Resources.Appointment.InvalidAppointmentOwner);


                // Same parsing as in Cancel: a missing or non-numeric parameter cancels with code
                // 0.
                int.TryParse(ESystemParameters.Get(url, "Appointment_ACROnCancel").SystemParameter.ParameterValue, out ACRCode);
                EProcess.ProcessCancelAppointment(url, _appointment.AppointmentInformation.ProcessId, ACRCode, 0, 0, "", false);
                TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.MyAppointments.AppointmentCancelSucess);
            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }//catch

            // Success and error messages both go to the mobile appointment list.
            return RedirectToAction("AppointmentsMobile", "MyAppointments");
        }
        #endregion
    }
}
