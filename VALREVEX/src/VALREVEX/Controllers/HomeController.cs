/*
 * Serves the home pages. Each action first turns the session's signed-in user name into the
 * current customer, and MobileSummary then loads that customer's expected cases and appointments.
 * A JalveTixException is shown as it is, while any other exception first goes through
 * EExceptionManager.EGetException with the main URL. Either way the message lands in
 * ViewData["MessageView"] and the view is still rendered.
 */
using System;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using VALREVEX.ACFClass;
using VALREVEX.Models;
using Util = VALREVEX.ACFClass.Util;

namespace VALREVEX.Controllers
{
    /// <summary>
    /// The landing pages that the guards and the sign-in pages send the visitor to.
    /// </summary>
    public class HomeController : BaseController
    {
        public ActionResult Index()
        {
            try
            {
                // Errors are caught rather than rethrown, so the page renders with the message
                // instead of failing.
                LoadSignedInCustomer();
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new MessageView(exError);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), exError, true));
            }
            return View();
        }

        public ActionResult MobileIndex()
        {
            // View() takes its name from the route's action, so this renders the MobileIndex view
            // with the same data as Index.
            return Index();
        }

        public ActionResult MobileSummary()
        {
            HomeSummary summary = new HomeSummary();
            try
            {
                LoadSignedInCustomer();
                // An Id of 0 or less means no customer was loaded, so the summary's lists stay as
                // HomeSummary creates them.
                if (CurrentCustomerState.Id > 0)
                {
                    summary.myCases = Util.LoadExpectedCases(CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                    summary.myAppointment = Util.LoadExpectedAppointments(CurrentCustomerState.Id);
                }
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new MessageView(exError);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), exError, true));
            }
            // The summary goes to the view even after an error, possibly half filled.
            return View(summary);
        }

        /// <summary>
        /// Sign-in keeps only the user name in the session; the customer behind it becomes the
        /// current customer that the other pages read.
        /// </summary>
        private void LoadSignedInCustomer()
        {
            // With no user name in the session, the current customer is left as it was.
            if (!string.IsNullOrEmpty(UserName))
            {
                CurrentCustomerState = ECustomer.GetByName(Util.MainURL(), UserName).Customer;
            }
        }
    }
}
