/*
 * Runs the appointment pages against the live server named by the MAINURL setting. Booked creates
 * a fresh customer and books through the library; each test then drives controllers directly or a
 * signed-in Site.Browser over HTTP. Controller instances built on one TestContext share its
 * Session, so "CurrentCustomerState" and "CurrentInfoState" set by one call are read by the next,
 * and tests also seed or inspect them. Appointment ids travel encrypted in links and route values
 * and are decrypted with Extensions.Decrypt before comparing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using MVCEncrypt;
using VALREVEX.Controllers;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// My appointments: create, list, detail, search, the ownership check, reschedule and cancel,
    /// through the site's controllers (behind the licence check where it guards) or over HTTP.
    /// </summary>
    public class MyAppointmentsTests
    {
        private static readonly string Url = ConfigurationManager.AppSettings["MAINURL"];
        /// <summary>
        /// Counts customers made in this run, so two made within the same tick remainder still get
        /// distinct personal ids.
        /// </summary>
        private static int customers;

        /// <summary>
        /// A new customer with one appointment in each service, on the first free slot a week ahead.
        /// </summary>
        private static Customer Booked(out int[] appointments, params int[] services)
        {
            // The tick remainder plus the counter: remainder 123456 and counter 1 give
            // "T81234561". E-mail and phone are built from it as well, so they are unique too.
            string personalId = "T8" + DateTime.Now.Ticks % 1000000 + ++customers;
            int id = ECustomer.Save(Url, personalId, EMail: "paula." + personalId + "@example.org", FirstName: "Paula", LastName: "Smith", TelNumber1: "555-" + personalId).Id;
            appointments = services.Select(service =>
            {
                // The first calendar that is not full between 7 and 20 days ahead; start is a
                // minute offset added to that calendar's date.
                var calendar = EService.GetCalendars(Url, service, DateTime.Now.AddDays(7), DateTime.Now.AddDays(20)).Calendars.First(c => !c.IsFull);
                int start = ECalendar.GetSlotsGrouped(Url, calendar.Id, 0, 0).GroupCalendarSlots.First().GroupStartTime;
                // Every booking carries classification 7 and the chosen calendar id; the returned
                // Id is the appointment id.
                return EService.ServiceSetAppoiment(Url, service, calendar.CalendarDate.AddMinutes(start), id, 0, 0, ClassificationsIdinJson: new List<int> { 7 }, CalendarId: calendar.Id).Id;
            }).ToArray();
            // Reading the customer back gives the server's record, whose PersonalId, EMail,
            // FirstName and TelNumber1 later tests type into forms.
            return ECustomer.Get(Url, id.ToString()).Customer;
        }

        private static string Target(ActionResult result)
        {
            // Fails the test unless the result is a redirect; gives "controller/action", e.g.
            // "WizardAppt/SetFlow".
            RedirectToRouteResult redirect = Assert.IsType<RedirectToRouteResult>(result);
            return redirect.RouteValues["controller"] + "/" + redirect.RouteValues["action"];
        }

        private static List<int> Future(Customer customer)
        {
            // The server's list of the customer's future appointment ids, used to tell whether a
            // cancel or reschedule took effect.
            return ECustomer.GetFutureAppointments2(Url, customer.Id, 0, 0).ListCustomerGetFutureAppointmentsResults.Select(a => a.Id).ToList();
        }

        private static Site.Browser SignedIn(Customer customer)
        {
            Site.Browser browser = new Site.Browser();
            // Posts the search form with the personal id and the URL-encoded e-mail; the redirect
            // to Appointments proves sign-in, and the returned browser keeps it for later
            // requests.
            using (HttpWebResponse response = browser.Send("/en/MyAppointments/CancelReschedule", "IdType=0&PersonalId=" + customer.PersonalId + "&EMail=" + WebUtility.UrlEncode(customer.EMail)))
                Assert.EndsWith("/en/MyAppointments/Appointments", response.Headers["Location"]);
            return browser;
        }

        [Fact]
        public void CreateSendsTheVisitorToTheBookingFlowOfTheDisplayMode()
        {
            TestContext context = new TestContext();
            // The first Create leaves a CurrentInfo in the shared session; setting IsMobile on it
            // switches the second Create to the mobile flow.
            Assert.Equal("WizardAppt/SetFlow", Target(Site.Controller<AppointmentController>("Create", context: context).Create()));
            ((CurrentInfo)context.Session["CurrentInfoState"]).IsMobile = true;
            Assert.Equal("MobileAppt/SetFlow", Target(Site.Controller<AppointmentController>("Create", context: context).Create()));
        }

        [Fact]
        public void CancelRescheduleFindsTheCustomerByPersonalIdAndTheSecondField()
        {
            // No services are given, so the customer has no appointments.
            Customer customer = Booked(out _);
            TestContext context = new TestContext();
            MyAppointmentsController search = Site.Controller<MyAppointmentsController>("CancelReschedule", context: context);
            Assert.IsType<ViewResult>(search.CancelReschedule());
            // The form asks for the e-mail as the second field, which the following submissions
            // must match.
            Assert.Equal("EMail", ((CustomerForm)search.ViewData["CustomControl"]).ColumnName);
            search = Site.Controller<MyAppointmentsController>("CancelReschedule", context: context);
            Assert.IsType<ViewResult>(search.CancelReschedule(Site.Form("IdType", "0", "PersonalId", customer.PersonalId, "EMail", "someone@example.org")));
            // A wrong e-mail keeps the visitor on the form with the ErrorInfo message.
            Assert.Equal(Resources.MyAppointments.ErrorInfo, ((VALREVEX.ACFClass.MessageView)search.ViewData["MessageView"]).Message);
            // Another field than the one the site asks for proves nothing.
            Site.Controller<MyAppointmentsController>("CancelReschedule", context: context).CancelReschedule(Site.Form("IdType", "0", "PersonalId", customer.PersonalId, "FirstName", customer.FirstName));
            Assert.Null(context.Session["CurrentCustomerState"]);
            // The right pair redirects to the list and stores the customer in the session.
            Assert.Equal("MyAppointments/Appointments", Target(Site.Controller<MyAppointmentsController>("CancelReschedule", context: context)
                .CancelReschedule(Site.Form("IdType", "0", "PersonalId", customer.PersonalId, "EMail", customer.EMail))));
            Assert.Equal(customer.Id, ((Customer)context.Session["CurrentCustomerState"]).Id);
            // With an empty personal id a phone number starts a phone search, and the number is
            // passed on encrypted.
            RedirectToRouteResult phone = (RedirectToRouteResult)Site.Controller<MyAppointmentsController>("CancelReschedule", context: context).CancelReschedule(Site.Form("PersonalId", "", "customPhoneSearch", customer.TelNumber1));
            Assert.Equal("AppointmentSearch", phone.RouteValues["action"]);
            Assert.Equal(customer.TelNumber1, Extensions.Decrypt((string)phone.RouteValues["phoneNumber"]));
        }

        [Fact]
        public void AppointmentsListTheCustomersFutureAppointmentsOnBothPages()
        {
            Customer customer = Booked(out int[] ids, 11, 12);
            Site.Browser browser = SignedIn(customer);
            foreach (string page in new[] { "Appointments", "AppointmentsMobile" })
            {
                string list = browser.Text("/en/MyAppointments/" + page);
                Assert.Contains("Driving licence", list);
                Assert.Contains("Passport", list);
                // Two bookings give two detail links; the mobile page links to DetailMobile
                // instead of Detail.
                Assert.Equal(2, Regex.Matches(list, "/en/Appointment/Detail" + (page == "Appointments" ? "" : "Mobile") + "\\?appointmentId=").Count);
            }
        }

        [Fact]
        public void DetailShowsTheSummaryWithItsImageAndBarcode()
        {
            Customer customer = Booked(out int[] ids, 11);
            string link = "/en/Appointment/Detail?appointmentId=" + ids[0].Encrypt();
            // A browser that has not signed in is sent back to the search form.
            using (HttpWebResponse response = new Site.Browser().Send(link))
                Assert.EndsWith("/en/MyAppointments/CancelReschedule", response.Headers["Location"]);
            Site.Browser browser = SignedIn(customer);
            foreach (string page in new[] { link, link.Replace("Detail", "DetailMobile") })
            {
                string detail = browser.Text(page);
                Assert.Contains("<img src=\"" + Site.Url("/Handler/ImageFramework.ashx?ImgId=1") + "\"", detail);
                // The barcode address here uses the prefix "A" before the id; the ownership check
                // below expects "B".
                Assert.Contains("<img src=\"" + Site.Url("/Handler/BarcodeGenerator.ashx?cId=A" + ids[0]) + "\"", detail);
            }
        }

        [Fact]
        public void RescheduleMovesTheAppointmentThroughTheWizard()
        {
            Customer customer = Booked(out int[] ids, 11);
            TestContext context = new TestContext();
            // Seeding the session customer stands in for the sign-in that SignedIn does over HTTP.
            context.Session["CurrentCustomerState"] = customer;
            Assert.Equal("MobileAppt/SetFlow", Target(Site.Controller<AppointmentController>("RescheduleMobile", context: context).RescheduleMobile(ids[0])));
            Assert.Equal("WizardAppt/SetFlow", Target(Site.Controller<AppointmentController>("Reschedule", context: context).Reschedule(ids[0])));
            // Both reschedule actions store the appointment being moved as ProcessId in the shared
            // CurrentInfo; the wizard steps below then run on that state.
            Assert.Equal(ids[0], ((CurrentInfo)context.Session["CurrentInfoState"]).ProcessId);
            Site.Controller<WizardApptController>("Index", context: context).Index(1);
            Site.Controller<WizardApptController>("SelectedUnit", context: context).SelectedUnit(2);
            Site.Controller<WizardApptController>("SelectedService", context: context).SelectedService(0, "21");
            // The last date of the range: the mobile cascading test reads the times of an early one.
            var calendar = EService.GetCalendars(Url, 21, DateTime.Now.AddDays(3), DateTime.Now.AddDays(9)).Calendars.Last(c => !c.IsFull);
            int start = ECalendar.GetSlotsGrouped(Url, calendar.Id, 0, 0).GroupCalendarSlots.Last().GroupStartTime;
            Site.Controller<WizardApptController>("DateAndTimeNextAvailableBookNow", context: context).DateAndTimeNextAvailableBookNow(calendar.Id, start, calendar.CalendarDate);
            // Confirming ends on the detail page of the moved appointment, whose new id comes back
            // encrypted.
            RedirectToRouteResult detail = (RedirectToRouteResult)Site.Controller<WizardApptController>("Confirmation", context: context).Confirmation(new FormCollection());
            Assert.Equal("Appointment/Detail", Target(detail));
            int moved = int.Parse((string)Extensions.Decrypt((string)detail.RouteValues["appointmentId"]));
            // Only the moved id remains in the future list, so the old booking no longer counts.
            Assert.Equal(new[] { moved }, Future(customer));
            Assert.Equal(calendar.CalendarDate.AddMinutes(start), EAppointment.Get(Url, moved.ToString()).AppointmentInformation.AppointmentDate);
        }

        [Fact]
        public void CancelAndCancelMobileCancelTheAppointmentsAndOfferTheirSlotsAgain()
        {
            Customer customer = Booked(out int[] ids, 11, 12);
            var booked = EAppointment.Get(Url, ids[0].ToString()).AppointmentInformation;
            // Calendar ids are derived as service × 1000 + days ahead: a booking 8 days from today
            // in service 11 gives 11008.
            int calendar = 11 * 1000 + (booked.AppointmentDate.Date - DateTime.Today).Days;
            // True when that calendar lists a group starting at the booked minute of the day; it
            // is false while the booking holds the slot.
            Func<bool> offered = () => ECalendar.GetSlotsGrouped(Url, calendar, 0, 0).GroupCalendarSlots.Any(s => s.GroupStartTime == (int)booked.AppointmentDate.TimeOfDay.TotalMinutes);
            Assert.False(offered());
            TestContext context = new TestContext();
            context.Session["CurrentCustomerState"] = customer;
            Assert.Equal("MyAppointments/Appointments", Target(Site.Controller<AppointmentController>("Cancel", context: context).Cancel(ids[0])));
            Assert.True(offered());
            // Built with licensed: false, and the cancel below still redirects with the success
            // message.
            AppointmentController mobile = Site.Controller<AppointmentController>("CancelMobile", licensed: false, context: context);
            Assert.Equal("MyAppointments/AppointmentsMobile", Target(mobile.CancelMobile(ids[1])));
            Assert.Equal(Resources.MyAppointments.AppointmentCancelSucess, ((VALREVEX.ACFClass.MessageView)mobile.TempData["MessageView"]).Message);
            Assert.Empty(Future(customer));
            Customer other = Booked(out int[] others, 11);
            // Cancelling another customer's appointment with this session changes nothing: the
            // other list is unchanged.
            Site.Controller<AppointmentController>("Cancel", context: context).Cancel(others[0]);
            Site.Controller<AppointmentController>("CancelMobile", context: context).CancelMobile(others[0]);
            Assert.Equal(others, Future(other));
            // The cancelled appointment keeps cancellation reason 1.
            Assert.Equal(1, EAppointment.Get(Url, ids[0].ToString()).AppointmentInformation.CancelationReasonId);
        }

        [Fact]
        public void CancellationIsOfferedAndDoneOnlyWhereTheServiceAllowsIt()
        {
            Customer customer = Booked(out int[] ids, 21, 22);
            string list = SignedIn(customer).Text("/en/MyAppointments/Appointments");
            // Of the two bookings only one shows a Cancel link, while both can be rescheduled.
            Assert.Single(Regex.Matches(list, "/en/Appointment/Cancel\\?"));
            Assert.Equal(2, Regex.Matches(list, "/en/Appointment/Reschedule\\?").Count);
            TestContext context = new TestContext();
            context.Session["CurrentCustomerState"] = customer;
            Site.Controller<AppointmentController>("Cancel", context: context).Cancel(ids[1]);
            // The appointment without a Cancel link stays booked after Cancel is called anyway.
            Assert.Contains(ids[1], Future(customer));
        }

        [Fact]
        public void PhoneSearchListsTheAppointmentsWithTheCustomerMasked()
        {
            Customer customer = Booked(out int[] ids, 12);
            ViewResult found = (ViewResult)Site.Controller<MyAppointmentsController>("AppointmentSearch").AppointmentSearch(customer.TelNumber1);
            AppointmentGetResults appointment = ((List<AppointmentGetResults>)found.Model).Single();
            Assert.Equal(ids[0], appointment.Id);
            // Names keep three letters then "**" ("Paula" becomes "Pau**"); the e-mail keeps three
            // characters and stars over all the rest.
            Assert.Equal(new[] { "Pau**", "Smi**", "pau" + new string('*', customer.EMail.Length - 3) }, new[] { appointment.CusFirstName, appointment.CusLastName, appointment.CusEmail });
            // A number with no appointments gives an empty list rather than an error.
            Assert.Empty((List<AppointmentGetResults>)((ViewResult)Site.Controller<MyAppointmentsController>("AppointmentSearch").AppointmentSearch("555-0000000")).Model);
        }

        [Fact]
        public void OwnershipCheckRefusesAWrongAnswerAndOpensTheDetailOnTheRightOne()
        {
            Customer customer = Booked(out int[] ids, 12);
            TestContext context = new TestContext();
            ViewResult verify = (ViewResult)Site.Controller<MyAppointmentsController>("VerifyAppointmentOwnership", context: context).VerifyAppointmentOwnership(ids[0]);
            // The hint keeps three characters and the domain: a 9-character local part becomes
            // "pau", six stars, then "@example.org".
            Assert.Equal("pau" + new string('*', customer.EMail.IndexOf('@') - 3) + customer.EMail.Substring(customer.EMail.IndexOf('@')), ((Dictionary<string, string>)verify.Model)["hintEmail"]);
            MyAppointmentsController confirm = Site.Controller<MyAppointmentsController>("ConfirmAppointmentOwnership", context: context);
            RedirectToRouteResult refused = (RedirectToRouteResult)confirm.ConfirmAppointmentOwnership(Site.Form("apptId", ids[0].ToString(), "emailConfirm", "someone@example.org"));
            Assert.Equal("VerifyAppointmentOwnership", refused.RouteValues["action"]);
            // A wrong e-mail sends the visitor back to the check for the same encrypted
            // appointment and stores no customer.
            Assert.Equal(ids[0].ToString(), Extensions.Decrypt((string)refused.RouteValues["appointmentId"]));
            Assert.Equal("The e-mail address does not match the one on the record.", ((VALREVEX.ACFClass.MessageView)confirm.TempData["MessageView"]).Message);
            Assert.Null(context.Session["CurrentCustomerState"]);
            RedirectToRouteResult opened = (RedirectToRouteResult)Site.Controller<MyAppointmentsController>("ConfirmAppointmentOwnership", context: context)
                .ConfirmAppointmentOwnership(Site.Form("apptId", ids[0].ToString(), "emailConfirm", " " + customer.EMail.ToUpper()));
            Assert.Equal("Appointment/Detail", Target(opened));
            Assert.Equal(ids[0].ToString(), Extensions.Decrypt((string)opened.RouteValues["appointmentId"]));
            Assert.IsType<ViewResult>(Site.Controller<AppointmentController>("Detail", context: context).Detail(ids[0]));
            // After the ownership check, Detail builds a summary whose barcode address uses the
            // prefix "B".
            Assert.Contains("BarcodeGenerator.ashx?cId=B" + ids[0], ((CurrentInfo)context.Session["CurrentInfoState"]).HtmlSummary);
            Booked(out int[] others, 12);
            // The session opened through one appointment does not open another customer's: Detail
            // throws with InvalidAppointmentOwner.
            Assert.Equal(Resources.Appointment.InvalidAppointmentOwner, Assert.Throws<Exception>(() => Site.Controller<AppointmentController>("Detail", context: context).Detail(others[0])).Message);
        }
    }
}
