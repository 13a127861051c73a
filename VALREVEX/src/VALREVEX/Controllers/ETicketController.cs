/*
 * Handles a customer's e-ticket actions: starting a new ticket flow, showing one ticket's detail
 * page, and cancel, check-in and requeue requests, each with a desktop and a mobile variant.
 * Create reads the assistant type from Flow and the mobile flag on CurrentInfo, then redirects to
 * the matching flow controller. Every action that receives a processId loads the process through
 * EProcess and compares its CustomerId with CurrentCustomerState.Id before it acts. Errors become
 * a MessageView, stored in TempData when a redirect follows or in ViewData when a view is
 * rendered.
 */
using System;
using System.Web.Mvc;
using VALREVEX.ACFClass;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using VALREVEX.Models;
using Util = VALREVEX.ACFClass.Util;

namespace VALREVEX.Controllers
{
    /// <summary>
    /// Actions share per-user state through CurrentCustomerState and CurrentInfo, and build every
    /// backend call from the URL returned by Util.MainURL().
    /// </summary>
    public class ETicketController : BaseController
    {

        #region [ CREATE ]

        /// <summary>
        /// Entry point for a new e-ticket; it only routes and never renders a view.
        /// </summary>
        public ActionResult Create()
        {
            Flow.AssistantType assistantType = Flow.AssistantType.Unknown;

            try
            {
                // When the login page is turned off in Configurations, each call to Create
                // replaces the customer state with a fresh Customer object.
                if (!Configurations.LoginPage)
                    CurrentCustomerState = new JalveTix.Library.Class.Customer();

                // Clears the current information before a flow is chosen, so the new flow does not
                // start with data left by an earlier ticket.
                CurrentInfo.ResetCurrentInformationData();


                Util.MainURL();
                assistantType = Flow.GetAssistantType();

                // An assistant type that matches none of these cases leaves the switch and reaches
                // the fallback redirect at the end of the method.
                switch (assistantType)
                {
                    case Flow.AssistantType.Unknown:
                        if(CurrentInfo.IsMobile)
                        {
                            // On mobile, ReviveMobileSession is called with the same action and
                            // controller that the redirect on the next line uses.
                            ReviveMobileSession("ETicketsMobile", "MyETickets");
                            return RedirectToAction("ETicketsMobile", "MyETickets");
                        }
                        return RedirectToAction("ETickets", "MyETickets");
                      

                    // Wizard and Widget send mobile users to the same MobileETicket flow; they
                    // differ only in the desktop controller.
                    case Flow.AssistantType.Wizard:

                        if (CurrentInfo.IsMobile)
                        {
                            ReviveMobileSession("SetFlow", "MobileETicket");
                            return RedirectToAction("SetFlow", "MobileETicket");
                        }

                        return RedirectToAction("SetFlow", "WizardETicket");

                    case Flow.AssistantType.Widget:

                        if (CurrentInfo.IsMobile)
                        {
                            ReviveMobileSession("SetFlow", "MobileETicket");
                            return RedirectToAction("SetFlow", "MobileETicket");
                        }
                        return RedirectToAction("SetFlow", "WidgetETicket");
                }
            }
            catch (JalveTixException otex)
            {

                // TempData is used because a redirect follows, and the message has to survive into
                // the next request.
                TempData["MessageView"] = new MessageView(otex, MessageView.Types.Error);
            }

            catch (Exception ex)
            {


                // Exceptions outside the library are passed with the main URL to
                // EExceptionManager.EGetException, which supplies what the MessageView shows.
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);

            }
            // Reached after either catch block, or when the switch matched no case.
            return RedirectToAction("ETickets", "MyETickets");
        }

        #endregion



        #region [ DETAILS ]

        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Details(int processId)
        {
            ResultObjectBase resultEmail = null;

            string url = string.Empty;

            string htmlSummary = string.Empty;

            ObjectProcess process = null;

            bool invalidTicket = false;

            try
            {

                // A customer Id of 0 sends the user to the search page before any process lookup
                // is made.
                if (CurrentCustomerState.Id == 0)
                {
                    return RedirectToAction("ETicketSearch", "MyETickets");
                }

                url = Util.MainURL();

                process = EProcess.Get(url, processId);



                // An ownership mismatch only sets a flag here; the exception is thrown after the
                // catch blocks, so it escapes this action instead of turning into a MessageView.
                if (CurrentCustomerState.Id != process.ProcessInfo.CustomerId)
                {
                    invalidTicket = true;
                }
                else
                {
                    // Fetches the e-mail body for the process in the selected language; its HTML
                    // comes back in ReturnExtraMessage.
                    resultEmail = EMail.GetBody(url, processId.ToString(), "5", CurrentInfo.SelectedLanguage);

                    // A body that is empty or all whitespace sends the user back to the ticket
                    // list, and no summary is stored.
                    if (String.IsNullOrEmpty(resultEmail.ReturnExtraMessage) || String.IsNullOrWhiteSpace(resultEmail.ReturnExtraMessage))
                    {
                        return RedirectToAction("ETickets", "MyETickets");
                    }


                    // Both helpers are built from the request's scheme, authority and application
                    // root, and the HTML is transformed in order: images first, then barcodes.
                    BarCode _barCode = new BarCode(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                    Image _img = new Image(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                    htmlSummary = resultEmail.ReturnExtraMessage;
                    htmlSummary = _img.ParseImages(htmlSummary);
                    htmlSummary = _barCode.ParseBarCode(htmlSummary);
                    // View() is returned without a model, so these CurrentInfo values are the
                    // result this action leaves for the page.
                    CurrentInfo.ProcessId = processId;

                    // The "_IMG" marker is stripped only after both parsers have run over the
                    // HTML.
                    CurrentInfo.HtmlSummary = htmlSummary.Replace("_IMG", "");
                    // The e-mail whitelist check is keyed by the current customer's Id.
                    CurrentInfo.IsEmailValid = EVCI_EmailWhiteList.IsEmailValid(url, CurrentCustomerState.Id);
                }

            }


            catch (JalveTixException otex)
            {

                // ViewData is used because the view is rendered in this same request; CurrentInfo
                // fields assigned before the failure keep their new values.
                ViewData["MessageView"] = new MessageView(otex);
            }

            catch (Exception ex)
            {


                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));

            }


            // Runs outside the try, so the owner mismatch reaches the caller as an unhandled
            // exception.
            if (invalidTicket)
            {
                throw new Exception(Resources.ETicket.InvalidTicketOwner);
            }

            return View();


        }



        /// <summary>
        /// Mobile detail page. Unlike Details, it has no Id-0 check, and an ownership mismatch is
        /// thrown inside the try, so it ends up as a MessageView on the rendered view.
        /// </summary>
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult DetailsMobile(int processId)
        {
            // Called first, before any lookup, with the mobile ticket list as its target.
            ReviveMobileSession("ETicketsMobile", "MyETickets");
            ResultObjectBase resultEmail = null;

            string url = string.Empty;

            string htmlSummary = string.Empty;

            try
            {


                url = Util.MainURL();

                // The process is fetched only for this comparison; a mismatch stops the method
                // before the e-mail body is requested.
                if (CurrentCustomerState.Id != EProcess.Get(url, processId).ProcessInfo.CustomerId)
                    throw new Exception(Resources.ETicket.InvalidTicketOwner);

                resultEmail = EMail.GetBody(url, processId.ToString(), "5", CurrentInfo.SelectedLanguage);

                if (String.IsNullOrEmpty(resultEmail.ReturnExtraMessage) || String.IsNullOrWhiteSpace(resultEmail.ReturnExtraMessage) || CurrentInfo == null)
                {
                    // A blank body leads to the mobile list rather than the desktop list that
                    // Details uses.
                    return RedirectToAction("ETicketsMobile", "MyETickets");
                }

                BarCode _barCode = new BarCode(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                Image _img = new Image(Request.Url.Scheme, Request.Url.Authority, Url.Content("~"));
                htmlSummary = resultEmail.ReturnExtraMessage;
                htmlSummary = _img.ParseImages(htmlSummary);
                htmlSummary = _barCode.ParseBarCode(htmlSummary);
                CurrentInfo.ProcessId = processId;

                CurrentInfo.HtmlSummary = htmlSummary.Replace("_IMG", "");
                CurrentInfo.IsEmailValid = EVCI_EmailWhiteList.IsEmailValid(url, CurrentCustomerState.Id);

            }


            catch (JalveTixException otex)
            {

                ViewData["MessageView"] = new MessageView(otex);
            }

            catch (Exception ex)
            {


                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));

            }

            // The view is returned on success and on error alike; on error, ViewData carries the
            // message.
            return View();
        }


        #endregion



        #region [ CANCEL ]


        /// <summary>
        /// CLIENT - MY ETICKETS - CANCEL
        /// </summary>
        /// <param name="processId">STRING | Encrypted process ID</param>
        /// <returns></returns>  
        /// 
        [HttpPost]
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Cancel(string processId)
        {

            // pid stays 0 if the decrypted value does not parse.
            int pid = 0;
            try
            {


                // The decrypted value is turned into a string and parsed; for example "42" gives
                // pid 42. If it does not parse, the block is skipped, no message is set, and the
                // user is simply redirected.
                if (Int32.TryParse(Convert.ToString(MVCEncrypt.Extensions.Decrypt(processId)), out pid))
                {
                    // A mismatch throws before CancelCase, and the general catch below turns it
                    // into an error message.
                    if (CurrentCustomerState.Id != EProcess.Get(Util.MainURL(), pid).ProcessInfo.CustomerId)
                        throw new Exception(Resources.ETicket.InvalidTicketOwner);
                    EProcess.CancelCase(Util.MainURL(), pid);
                    // The success message is set only once CancelCase returns without throwing.
                    TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.ETicket.SucessETicket);
                }


            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));
            }//catch

            // Each outcome (success, error, or unparsed id) ends on the desktop ticket list.
            return RedirectToAction("ETickets", "MyETickets");
        }//Cancel

        /// <summary>
        /// CLIENT - MY ETICKETS - CHECK IN
        /// </summary>
        /// <param name="processId">STRING | Encrypted process ID</param>
        /// <returns></returns>
        /// 
        [HttpPost]
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult CheckIn(string processId)
        {

            int pid = 0;

            try
            {

                // Same decrypt-and-parse step as Cancel; input that does not parse produces no
                // message.
                if (Int32.TryParse(Convert.ToString(MVCEncrypt.Extensions.Decrypt(processId)), out pid))
                {
                    // Same ownership check as Cancel, made before the process state is changed.
                    if (CurrentCustomerState.Id != EProcess.Get(Util.MainURL(), pid).ProcessInfo.CustomerId)
                        throw new Exception(Resources.ETicket.InvalidTicketOwner);
                    // Check-in calls UnfrezzeCase; the success message is set only after it
                    // completes.
                    EProcess.UnfrezzeCase(Util.MainURL(), pid);
                    TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.ETicket.CheckInSucess);
                }

            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));
            }//catch

            return RedirectToAction("ETickets", "MyETickets");
        }

        [HttpPost]
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Requeue(string processId)
        {

            int pid = 0;
            try
            {

                // Same decrypt, parse and ownership sequence as Cancel and CheckIn.
                if (Int32.TryParse(Convert.ToString(MVCEncrypt.Extensions.Decrypt(processId)), out pid))
                {
                    if (CurrentCustomerState.Id != EProcess.Get(Util.MainURL(), pid).ProcessInfo.CustomerId)
                        throw new Exception(Resources.ETicket.InvalidTicketOwner);
                    // Requeue calls RequeueAbsent, then records the requeue success message.
                    EProcess.RequeueAbsent(Util.MainURL(), pid);
                    TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.ETicket.RequeueSuccess);
                }


            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));
            }//catch


            return RedirectToAction("ETickets", "MyETickets");
        }



        [HttpPost]
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult CancelMobile(string processId)
        {
            // Mobile twin of Cancel: it revives the mobile session first and ends on the mobile
            // ticket list.
            ReviveMobileSession("ETicketsMobile", "MyETickets");
            int pid = 0;
            try
            {

                // Input that does not parse skips the cancel and leaves no message, as in Cancel.
                if (Int32.TryParse(Convert.ToString(MVCEncrypt.Extensions.Decrypt(processId)), out pid))
                {
                    if (CurrentCustomerState.Id != EProcess.Get(Util.MainURL(), pid).ProcessInfo.CustomerId)
                        throw new Exception(Resources.ETicket.InvalidTicketOwner);
                    EProcess.CancelCase(Util.MainURL(), pid);
                    TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.ETicket.SucessETicket);
                }


            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));
            }//catch

            // Every outcome ends on the mobile ticket list.
            return RedirectToAction("ETicketsMobile", "MyETickets");
        }

     
        /// <summary>
        /// Unlike CancelMobile, this action has no HttpPost attribute, so any HTTP verb reaches it.
        /// </summary>
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult CheckInMobile(string processId)
        {
            ReviveMobileSession("ETicketsMobile", "MyETickets");
            int pid = 0;

            try
            {

                // The decrypt, parse and ownership steps match CheckIn; only the session revive
                // and the redirect target differ.
                if (Int32.TryParse(Convert.ToString(MVCEncrypt.Extensions.Decrypt(processId)), out pid))
                {
                    if (CurrentCustomerState.Id != EProcess.Get(Util.MainURL(), pid).ProcessInfo.CustomerId)
                        throw new Exception(Resources.ETicket.InvalidTicketOwner);
                    EProcess.UnfrezzeCase(Util.MainURL(), pid);
                    TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.ETicket.CheckInSucess);
                }

            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));
            }//catch

            return RedirectToAction("ETicketsMobile", "MyETickets");
        }

        /// <summary>
        /// Like CheckInMobile, it has no HttpPost attribute, and it mirrors Requeue with the mobile
        /// session and the mobile list.
        /// </summary>
        [MVCEncrypt.MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult RequeueMobile(string processId)
        {
            ReviveMobileSession("ETicketsMobile", "MyETickets");
            int pid = 0;
            try
            {

                if (Int32.TryParse(Convert.ToString(MVCEncrypt.Extensions.Decrypt(processId)), out pid))
                {
                    if (CurrentCustomerState.Id != EProcess.Get(Util.MainURL(), pid).ProcessInfo.CustomerId)
                        throw new Exception(Resources.ETicket.InvalidTicketOwner);
                    // RequeueAbsent runs only after the ownership check passes, and the success
                    // message follows it.
                    EProcess.RequeueAbsent(Util.MainURL(), pid);
                    TempData["MessageView"] = new MessageView(MessageView.Types.Success, Resources.ETicket.RequeueSuccess);
                }


            }//try
            catch (JalveTixException otex)
            {
                TempData["MessageView"] = new MessageView(otex);
            }//catch
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex));
            }//catch


            // Errors and successes alike return to the mobile ticket list with their message in
            // TempData.
            return RedirectToAction("ETicketsMobile", "MyETickets");
        }
        #endregion


    }
}
