/*
 * Drives MobileETicketController in process through Site.Controller, except for the SetFlow page,
 * which is fetched over HTTP from the running site. Each test creates one TestContext and passes
 * it to every controller it builds, so the choices made at each step survive in that visitor's
 * TestSession even though every action runs on a fresh controller. Next calls Index with a flow id
 * and returns the redirect, which shows the step the flow expects next. The tests alternate Next
 * with the step's own actions. After Confirmation, the enqueued ticket is read back from the
 * backend through ECustomer and ECase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using MVCEncrypt;
using VALREVEX.ACFClass;
using VALREVEX.Controllers;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// Getting in line on the mobile pages, behind the licence check: the flows, their steps in the
    /// order Index sends the visitor, and the ticket that Confirmation enqueues.
    /// </summary>
    public class MobileETicketTests
    {
        /// <summary>
        /// The backend address that the library lookups at the end of the enqueue test take as
        /// their first argument, read once when the class is first used.
        /// </summary>
        private static readonly string Backend = System.Configuration.ConfigurationManager.AppSettings["MAINURL"];

        /// <summary>
        /// Builds a new licensed controller around the given visitor on every call, so nothing but
        /// that visitor's session and items links one step to the next; the action name becomes the
        /// route's action value.
        /// </summary>
        private static MobileETicketController Page(string action, TestContext visitor)
        {
            return Site.Controller<MobileETicketController>(action, true, visitor);
        }

        /// <summary>
        /// Index as the step links reach it; returns the step it sends the visitor to.
        /// </summary>
        private static RedirectToRouteResult Next(TestContext visitor, int flowId)
        {
            // Assert.IsType fails the test if Index returns anything other than a redirect, such
            // as a view or an error, and otherwise returns the result already typed.
            return Assert.IsType<RedirectToRouteResult>(Page("Index", visitor).Index(flowId));
        }

        [Fact]
        public void SetFlowListsTheETicketFlowsAndIndexKeepsTheLicenceCheck()
        {
            // A new Browser has an empty cookie jar, so the page is fetched as a first-time
            // visitor would see it.
            string page = new Site.Browser().Text("/en/MobileETicket/SetFlow");
            Assert.Contains(">Get an e-ticket</a>", page);
            Assert.Contains(">Get an e-ticket by service type</a>", page);

            // Passing false leaves VALREVEXLicenseValid as LoadConfigurationsDB loaded it, and the
            // context is a fresh one; the test expects Index to send the visitor to Home's
            // MobileIndex instead of a step.
            RedirectToRouteResult refused = (RedirectToRouteResult)Site.Controller<MobileETicketController>("Index", false).Index(2);
            // Action and controller are compared as one array, so a failure shows both values at
            // once.
            Assert.Equal(new object[] { "MobileIndex", "Home" }, new[] { refused.RouteValues["action"], refused.RouteValues["controller"] });
        }

        [Fact]
        public void ATicketTakenThroughUnitServiceAndCustomerIsEnqueued()
        {
            TestContext visitor = new TestContext();
            // With an empty session, flow 2 starts at Units.
            Assert.Equal("Units", Next(visitor, 2).RouteValues["action"]);
            ViewResult units = (ViewResult)Page("Units", visitor).Units();
            Assert.Equal(new[] { "Harbour Office", "Main Street Office" }, ((List<Unit>)units.Model).Select(u => u.Name));
            // The action's result is ignored; the next Index call proves the choice was stored,
            // because it moves on to Services.
            Page("SelectedUnit", visitor).SelectedUnit(1);

            Assert.Equal("Services", Next(visitor, 2).RouteValues["action"]);
            ViewResult services = (ViewResult)Page("Services", visitor).Services();
            Assert.Equal(new[] { 11, 12 }, ((List<Service>)services.Model).Select(s => s.Id));
            // The service id is passed as a string; 12 is one of the two ids listed above, and the
            // final assertion expects it on the ticket.
            Page("SelectedService", visitor).SelectedService(0, "12");

            Assert.Equal("Customer", Next(visitor, 2).RouteValues["action"]);
            ViewResult form = (ViewResult)Page("Customer", visitor).Customer();
            Assert.Contains("EMail", ((List<CustomerForm>)form.Model).Select(f => f.ColumnName));
            // "M" plus eight hex characters of a new Guid gives every run a personal id no earlier
            // run used, so the lookup below finds this run's customer and, through it, exactly one
            // case.
            string personalId = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The posted field names match the form's column names, EMail among them as checked
            // above.
            Page("Customer", visitor).Customer(Site.Form("PersonalId", personalId, "FirstName", "Mia", "LastName", "Lopez", "EMail", "mia@example.org", "TelNumber1", "555-0177"));

            Assert.Equal("Confirmation", Next(visitor, 2).RouteValues["action"]);
            // The GET overload only renders the summary; the POST overload below, given an empty
            // form, enqueues the ticket and redirects.
            Assert.IsType<ViewResult>(Page("Confirmation", visitor).Confirmation());
            RedirectToRouteResult details = (RedirectToRouteResult)Page("Confirmation", visitor).Confirmation(new FormCollection());
            Assert.Equal(new object[] { "DetailsMobile", "ETicket" }, new[] { details.RouteValues["action"], details.RouteValues["controller"] });
            // The process id travels encrypted in the route values; Decrypt returns an object that
            // holds the plain text, which is then parsed as an integer.
            int processId = int.Parse((string)Extensions.Decrypt((string)details.RouteValues["processId"]));

            Customer customer = ECustomer.GetByPersonalId(Backend, personalId, "0").Customer;
            // Single fails if the new customer has no case or more than one.
            Case ticket = ECase.CaseGetbyCustomerId(Backend, customer.Id, "en", "").CaseList.Single();
            // The stored case must carry the process id from the redirect and the service chosen
            // at step two.
            Assert.Equal(new[] { processId, 12 }, new[] { ticket.ProcessId, ticket.QFServiceId });
        }

        [Fact]
        public void AServiceTypeNarrowsTheServicesOfTheChosenUnit()
        {
            TestContext visitor = new TestContext();
            // Flow 4 starts by asking for a service type, before any unit is chosen.
            Assert.Equal("ServiceTypes", Next(visitor, 4).RouteValues["action"]);
            ViewResult types = (ViewResult)Page("ServiceTypes", visitor).ServiceTypes();
            Assert.Equal(new[] { "Licences", "Documents", "Certificates" }, ((List<ServiceType>)types.Model).Select(t => t.Name));
            // The three types are expected on one page, so paging forward yields an empty list and
            // paging back yields all three again.
            Assert.Empty((List<ServiceType>)((ViewResult)Page("NextServiceType", visitor).NextServiceType()).Model);
            Assert.Equal(3, ((List<ServiceType>)((ViewResult)Page("PreviousServiceType", visitor).PreviousServiceType()).Model).Count);
            Page("SelectServiceType", visitor).SelectServiceType(1);

            // Once a type is chosen, the flow moves on to the unit step.
            Assert.Equal("Units", Next(visitor, 4).RouteValues["action"]);
            Page("SelectedUnit", visitor).SelectedUnit(2);
            Assert.Equal("Services", Next(visitor, 4).RouteValues["action"]);
            // Unit 2 combined with the chosen type leaves a single service, id 21.
            Assert.Equal(new[] { 21 }, ((List<Service>)((ViewResult)Page("Services", visitor).Services()).Model).Select(s => s.Id));
            // As with the types, the single service fills one page, so Next is empty and Previous
            // shows it again.
            Assert.Empty((List<Service>)((ViewResult)Page("NextServices", visitor).NextServices(0)).Model);
            Assert.Single((List<Service>)((ViewResult)Page("PreviousServices", visitor).PreviousServices(0)).Model);
        }

        [Fact]
        public void UnitsAreFoundByPageByLocationAndByZipCode()
        {
            TestContext visitor = new TestContext();
            // The redirect is ignored; the call only puts flow 2 into the visitor's session before
            // the unit pages are used.
            Next(visitor, 2);
            Page("Units", visitor).Units();
            Assert.Empty((List<Unit>)((ViewResult)Page("NextUnits", visitor).NextUnits()).Model);
            Assert.Equal(2, ((List<Unit>)((ViewResult)Page("PreviousUnits", visitor).PreviousUnits()).Model).Count);

            // Latitude and longitude are passed as strings, with an empty third argument and
            // false; the test expects these coordinates to put Harbour Office first.
            ViewResult near = (ViewResult)Page("UseLocation", visitor).UseLocation("40.7061", "-74.0087", "", false);
            Assert.Equal("Harbour Office", ((List<Unit>)near.Model).First().Name);
            // With the map flag "false" and an empty units field, the zip code alone decides the
            // order, and Main Street Office comes first.
            ViewResult zip = (ViewResult)Page("UseZipCode", visitor).UseZipCode(Site.Form("input_units", "", "input_viewgooglemap", "false", "ZipCode", "10002"));
            Assert.Equal("Main Street Office", ((List<Unit>)zip.Model).First().Name);

            // A map flag that is not a boolean does not throw: the action returns an empty unit
            // list and sets a MessageView with a non-empty message.
            ViewResult badFlag = (ViewResult)Page("UseZipCode", visitor).UseZipCode(Site.Form("input_viewgooglemap", "maybe", "ZipCode", "10002"));
            Assert.Empty((List<Unit>)badFlag.Model);
            Assert.NotEmpty(((MessageView)badFlag.ViewData["MessageView"]).Message);
        }
    }
}
