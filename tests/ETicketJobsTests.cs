/*
 * Drives the site's controllers for the e-ticket widget, the ticket detail, check-in, requeue and
 * cancel, and the queue tracker, with one TestContext per visitor whose session carries state from
 * call to call, plus a few raw HTTP requests through Site.Browser. SignedIn signs a visitor in
 * first. The widget actions are then called in the order its page calls them (SetFlow, Index,
 * SelectUnit, SelectService, Create), because later steps depend on earlier ones: GetSteps, for
 * example, answers "Flow not selected" until Index has run. Results are read from redirect route
 * values, from the CurrentInfo kept under the session key CurrentInfoState, and from the tracker's
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using MVCEncrypt;
using VALREVEX;
using VALREVEX.Controllers;
using VALREVEX.Models;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// Getting in line with the widget (begun behind the licence check), the ticket's detail and
    /// what the visitor may do with it, and the queue tracker.
    /// </summary>
    public class ETicketJobsTests
    {
        /// <summary>
        /// Walks the whole widget path and checks each step. The flow list holds flow 2, and
        /// choosing it gives a customer form with an EMail column. The zip code 1000A is refused
        /// with code -1. After unit 1 and service 11 are chosen, the process properties partial
        /// lists Reason for visit. Create is posted with pcp1=renewal.
        /// </summary>
        [Fact]
        public void WidgetTakesATicketWhoseDetailShowsNumberBarcodeAndPlace()
        {
            TestContext visitor = SignedIn();
            Assert.Contains((List<JalveTixFlow>)((ViewResult)Widget("SetFlow", visitor).SetFlow()).Model, f => f.Id == 2);
            ViewResult index = (ViewResult)Widget("Index", visitor).Index(2);
            Assert.Contains((List<CustomerForm>)index.Model, f => f.ColumnName == "EMail");
            Assert.Contains(Result<List<Unit>>(Widget("Units", visitor).Units()), u => u.Id == 1);
            Assert.Equal(-1, ((JsonResponse)Widget("UseZipCode", visitor).UseZipCode("1000A").Data).Code);
            Widget("SelectUnit", visitor).SelectUnit(1);
            Assert.Contains(Result<List<Service>>(Widget("Services", visitor).Services()), s => s.Id == 11);
            Widget("SelectService", visitor).SelectService("11");
            PartialViewResult properties = (PartialViewResult)Widget("LoadProcessCustomProperties", visitor).LoadProcessCustomProperties("11");
            Assert.Equal("_ProcessCustomProperties", properties.ViewName);
            Assert.Contains((List<ProcessCustomProperty>)properties.Model, p => p.Name == "Reason for visit");

            // Create redirects to Details with the processId route value encrypted, and Decrypt
            // turns it back into the number used below.
            RedirectToRouteResult toDetails = (RedirectToRouteResult)Widget("Create", visitor).Create(Site.Form("pcp1", "renewal"));
            Assert.Equal("Details", toDetails.RouteValues["action"]);
            int processId = int.Parse((string)Extensions.Decrypt((string)toDetails.RouteValues["processId"]));
            Assert.IsType<ViewResult>(ETicket("Details", visitor).Details(processId));
            string summary = Info(visitor).HtmlSummary;
            // The summary must show the ticket code as A plus the process id, a queue place from 1
            // to 9, and a barcode link for the same code; for process 57 that is E-ticket A57 ...
            // BarcodeGenerator.ashx?cId=A57.
            Assert.Matches("E-ticket A" + processId + ".*Place in the queue: [1-9].*BarcodeGenerator.ashx\\?cId=A" + processId, summary);
            // A new TestContext that never signed in gets a redirect to ETicketSearch instead of
            // the ticket.
            Assert.Equal("ETicketSearch", ((RedirectToRouteResult)ETicket("Details", new TestContext()).Details(processId)).RouteValues["action"]);
        }

        /// <summary>
        /// GetSteps answers -1 until Index has chosen a flow, and flow 2's steps then come in the
        /// order Unit, Service, Customer.
        /// </summary>
        [Fact]
        public void StepsComeFromTheFlowChosenAtIndex()
        {
            TestContext visitor = SignedIn();
            JsonResponse none = (JsonResponse)Widget("GetSteps", visitor).GetSteps().Data;
            Assert.Equal(-1, none.Code);
            Assert.Equal("Flow not selected", none.Message.Message);
            Widget("Index", visitor).Index(2);
            Assert.Equal(new[] { "Unit", "Service", "Customer" }, Result<List<Step>>(Widget("GetSteps", visitor).GetSteps()).Select(s => s.Form));
            // The flow's Service step is grouped by id, so the services come one by one.
            Assert.Equal("OrderBy_Id", ((JsonResponse)Widget("Services", visitor).Services().Data).Options);
        }

        /// <summary>
        /// Unit 2's service 22 leads to the payment confirmation, which shows 25.00. Unit 1's
        /// service 11 leads to the confirmation without payment, which shows Driving licence.
        /// </summary>
        [Fact]
        public void PayingServiceConfirmsWithItsAmountAndOtherServicesWithout()
        {
            Assert.Contains("25.00", Confirmation(2, 22, "/en/WidgetETicket/ConfirmationPayment"));
            Assert.Contains("Driving licence", Confirmation(1, 11, "/en/WidgetETicket/ConfirmationNoPayment"));
        }

        /// <summary>
        /// Sent as a plain HTTP request so the redirect's Location header can be read; only its end
        /// is compared, so the host part does not matter.
        /// </summary>
        [Fact]
        public void ETicketCreateSendsTheVisitorToTheFlowOfTheDisplayMode()
        {
            // The seed's display mode is WIZARD; its e-ticket wizard controller is not in these sources.
            using (HttpWebResponse response = new Site.Browser().Send("/en/ETicket/Create"))
                Assert.EndsWith("/en/WizardETicket/SetFlow", response.Headers["Location"]);
        }

        /// <summary>
        /// Two tickets for service 11 at unit 1 are taken in turn, so the first starts ahead of the
        /// second.
        /// </summary>
        [Fact]
        public void CheckInRequeueAndCancelFollowTheTicketsState()
        {
            TestContext visitor = SignedIn();
            int first = TakeTicket(visitor, 1, "11"), second = TakeTicket(visitor, 1, "11");
            Assert.True(Place(visitor, first) < Place(visitor, second));
            // Another visitor's requests leave the ticket as it is.
            string before = Summary(visitor, first);
            // The stranger calls all three actions and only the summary is compared afterwards, so
            // a change by any of them would show as a difference.
            TestContext stranger = new TestContext();
            ETicket("CheckIn", stranger).CheckIn(first.Encrypt());
            ETicket("Requeue", stranger).Requeue(first.Encrypt());
            ETicket("Cancel", stranger).Cancel(first.Encrypt());
            Assert.Equal(before, Summary(visitor, first));
            // The same controller instance is kept so that the TempData filled by CheckIn can
            // still be read after the redirect.
            ETicketController checkIn = ETicket("CheckIn", visitor);
            Assert.Equal("MyETickets", ((RedirectToRouteResult)checkIn.CheckIn(first.Encrypt())).RouteValues["controller"]);
            Assert.Equal(Resources.ETicket.CheckInSucess, ((VALREVEX.ACFClass.MessageView)checkIn.TempData["MessageView"]).Message);
            Assert.Contains("Status: Waiting", Summary(visitor, first));
            // Requeue puts the ticket behind the ones that were after it.
            ETicket("Requeue", visitor).Requeue(first.Encrypt());
            // After Requeue the first ticket's place number is higher than the second's, the
            // reverse of the check at the start.
            Assert.True(Place(visitor, first) > Place(visitor, second));
            ETicket("Cancel", visitor).Cancel(second.Encrypt());
            Assert.Contains("Status: Cancelled", Summary(visitor, second));
            // A cancelled ticket is neither checked in nor requeued.
            ETicket("CheckIn", visitor).CheckIn(second.Encrypt());
            ETicket("Requeue", visitor).Requeue(second.Encrypt());
            Assert.Contains("Status: Cancelled", Summary(visitor, second));
            // A cancelled ticket has no tracker entry marked as its own position, which is also
            // why Place is not used for it here, since its Single call would throw.
            Assert.DoesNotContain(Tracker(visitor, second), x => x.IsProcessPosition);
        }

        /// <summary>
        /// A ticket for service 21 at unit 2 starts as Expected. After check-in and requeue, the
        /// tracker's last entry is Waiting, and after cancelling, the detail shows Cancelled.
        /// </summary>
        [Fact]
        public void MobileDetailAndTrackerShowTheTicketsNewState()
        {
            TestContext visitor = SignedIn();
            int ticket = TakeTicket(visitor, 2, "21");
            ETicket("DetailsMobile", visitor).DetailsMobile(ticket);
            Assert.Contains("Status: Expected", Info(visitor).HtmlSummary);
            // Another visitor neither sees nor cancels the ticket, and a link cannot cancel it.
            TestContext stranger = new TestContext();
            ETicket("DetailsMobile", stranger).DetailsMobile(ticket);
            // The stranger's session may hold no CurrentInfo at all, so the summary is read
            // through ?. and null is expected.
            Assert.Null(Info(stranger)?.HtmlSummary);
            ETicket("CancelMobile", stranger).CancelMobile(ticket.Encrypt());
            // A request from a new browser to the CancelMobile link gets 404 Not Found.
            using (HttpWebResponse link = new Site.Browser().Send("/en/ETicket/CancelMobile?processId=" + ticket.Encrypt()))
                Assert.Equal(HttpStatusCode.NotFound, link.StatusCode);
            ETicket("CheckInMobile", visitor).CheckInMobile(ticket.Encrypt());
            ETicketController requeue = ETicket("RequeueMobile", visitor);
            requeue.RequeueMobile(ticket.Encrypt());
            Assert.Equal(Resources.ETicket.RequeueSuccess, ((VALREVEX.ACFClass.MessageView)requeue.TempData["MessageView"]).Message);
            // IndexMobile takes the plain process id as a string and puts it back in
            // ViewData["QTracker"].
            ViewResult tracker = (ViewResult)Site.Controller<QTrackerController>("IndexMobile", true, visitor).IndexMobile(ticket.ToString());
            Assert.Equal(ticket.ToString(), tracker.ViewData["QTracker"]);
            Assert.Equal(EntityType.EntityStatus.Waiting, ((ObjectVALREVEX_QueueTracker)tracker.Model).ProcessQueueTrackerInfo.Last().CurrentEntityStatus);
            ETicket("CancelMobile", visitor).CancelMobile(ticket.Encrypt());
            ETicket("DetailsMobile", visitor).DetailsMobile(ticket);
            Assert.Contains("Status: Cancelled", Info(visitor).HtmlSummary);
        }

        /// <summary>
        /// Signs in as jane and then loads the home page with the same TestContext, so that session
        /// holds the sign-in for every call that follows.
        /// </summary>
        private static TestContext SignedIn()
        {
            TestContext visitor = new TestContext();
            Site.Controller<SignInController>("SignIn", false, visitor).SignIn(new ModelUserState { UserName = "jane", Password = "Secret#1" });
            Site.Controller<HomeController>("Index", false, visitor).Index();
            return visitor;
        }

        /// <summary>
        /// The widget's way to a ticket, as its page calls the actions; returns the process id.
        /// </summary>
        private static int TakeTicket(TestContext visitor, int unitId, string serviceId)
        {
            Widget("SetFlow", visitor).SetFlow();
            Widget("Index", visitor).Index(2);
            Widget("SelectUnit", visitor).SelectUnit(unitId);
            Widget("SelectService", visitor).SelectService(serviceId);
            // Create gets an empty form here, so no process custom property is posted, unlike the
            // first test's pcp1.
            RedirectToRouteResult toDetails = (RedirectToRouteResult)Widget("Create", visitor).Create(Site.Form());
            return int.Parse((string)Extensions.Decrypt((string)toDetails.RouteValues["processId"]));
        }

        /// <summary>
        /// Selects the unit and service as page requests in one Browser and checks that the
        /// properties fragment names the expected confirmation URL in data-confirmation. It then
        /// returns that page's text for the caller's own check.
        /// </summary>
        private static string Confirmation(int unitId, int serviceId, string expected)
        {
            Site.Browser browser = new Site.Browser();
            browser.Text("/en/WidgetETicket/SelectUnit?unitId=" + unitId);
            browser.Text("/en/WidgetETicket/SelectService?service=" + serviceId);
            Assert.Contains("data-confirmation=\"" + expected + "\"", browser.Text("/en/WidgetETicket/LoadProcessCustomProperties", "service=" + serviceId));
            return browser.Text(expected);
        }

        /// <summary>
        /// Details refreshes the session's CurrentInfo, and its HtmlSummary is read right after, so
        /// the state checks compare the current text.
        /// </summary>
        private static string Summary(TestContext visitor, int processId)
        {
            ETicket("Details", visitor).Details(processId);
            return Info(visitor).HtmlSummary;
        }

        /// <summary>
        /// The tracker's Index takes the encrypted id, unlike IndexMobile, which takes the plain
        /// one.
        /// </summary>
        private static List<VALREVEX_QueueTracker> Tracker(TestContext visitor, int processId)
        {
            return ((ObjectVALREVEX_QueueTracker)((ViewResult)Site.Controller<QTrackerController>("Index", true, visitor).Index(processId.Encrypt())).Model).ProcessQueueTrackerInfo;
        }

        /// <summary>
        /// Single needs exactly one entry marked as the ticket's own position; zero or several
        /// throw InvalidOperationException.
        /// </summary>
        private static int Place(TestContext visitor, int processId)
        {
            return Tracker(visitor, processId).Single(x => x.IsProcessPosition).QueuePosition;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the response's Result has another type than T.
        /// </summary>
        private static T Result<T>(JsonResult json)
        {
            return (T)((JsonResponse)json.Data).Result;
        }

        private static CurrentInfo Info(TestContext visitor)
        {
            return (CurrentInfo)visitor.Session["CurrentInfoState"];
        }

        private static WidgetETicketController Widget(string action, TestContext visitor)
        {
            return Site.Controller<WidgetETicketController>(action, true, visitor);
        }

        private static ETicketController ETicket(string action, TestContext visitor)
        {
            return Site.Controller<ETicketController>(action, true, visitor);
        }
    }
}
