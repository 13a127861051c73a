/*
 * Tests the my e-tickets pages, which list a customer's e-tickets once the session holds that
 * customer. Each test first creates a fresh customer with one e-ticket through the backend API. It
 * then drives the controller actions or the site's pages. The session reaches a customer by the
 * personal id plus the asked field, by a phone search, or by confirming ownership with the
 * customer's e-mail. The licence flag passed to the controller decides whether any of these
 * actions runs at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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
    /// My e-tickets: the list of the current customer's tickets, the search by the customer form's
    /// fields or by phone number, and the ownership check that opens the list.
    /// </summary>
    public class MyETicketsTests
    {
        private static readonly string Backend = System.Configuration.ConfigurationManager.AppSettings["MAINURL"];

        /// <summary>
        /// A new customer with one e-ticket for service 22; returns the customer.
        /// </summary>
        private static Customer CustomerWithTicket(string firstName, string phone)
        {
            // A "T" plus eight hex digits gives a nine-character personal id that differs on each
            // run, so repeated runs never find an older customer with the same id.
            string personalId = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int id = ECustomer.Save(Backend, personalId, "0", "", "0", "", "", firstName.ToLower() + ".kent@example.org", firstName, "true", "false", "false", "en", "Kent", "", "", "0", "0", phone, "", "0", "0", "true", "", "").Id;
            // Queues one process for service 22 for the new customer; the last test expects
            // exactly this case in the list.
            EProcess.ProcessEnqueue(Backend, 22, 0, 0, id, "en", "", "", "", new List<int> { 7 }, false, 0, 0, 0, 0, "", 0, 0, 0, "", null);
            // Reloads the customer so PersonalId and EMail are the values the backend stored.
            return ECustomer.Get(Backend, id.ToString(), "").Customer;
        }

        /// <summary>
        /// Each call builds a new controller for one request. Passing the same TestContext carries
        /// its session from one request to the next.
        /// </summary>
        private static MyETicketsController Page(string action, TestContext visitor, bool licensed = true)
        {
            return Site.Controller<MyETicketsController>(action, licensed, visitor);
        }

        /// <summary>
        /// Casts without checking, so a ViewResult where a redirect was expected fails the test
        /// with an InvalidCastException.
        /// </summary>
        private static object Target(ActionResult result)
        {
            return ((RedirectToRouteResult)result).RouteValues["action"];
        }

        [Fact]
        public void TheSearchedCustomersTicketsAreListedOnBothPages()
        {
            Customer customer = CustomerWithTicket("Clark", "555-0611");
            Site.Browser browser = new Site.Browser();
            // With no customer in the session, the list redirects to the search page.
            using (HttpWebResponse none = browser.Send("/en/MyETickets/ETickets"))
                Assert.EndsWith("/en/MyETickets/ETicketSearch", none.Headers["Location"]);
            // A matching search by IdType 0, personal id and e-mail redirects back to the list.
            // The list requests after it show the found customer's tickets.
            using (HttpWebResponse found = browser.Send("/en/MyETickets/ETicketSearch", "IdType=0&PersonalId=" + customer.PersonalId + "&EMail=" + customer.EMail))
                Assert.EndsWith("/en/MyETickets/ETickets", found.Headers["Location"]);
            foreach (string page in new[] { browser.Text("/en/MyETickets/ETickets"), browser.Text("/en/MyETickets/ETicketsMobile") })
            {
                Assert.Contains("Passport", page);
                Assert.Contains("Harbour Office", page);
            }
        }

        [Fact]
        public void ETicketSearchMatchesThePersonalIdWithTheAskedFieldOrGoesToThePhoneSearch()
        {
            Customer customer = CustomerWithTicket("Lois", "555-0612");
            // Without a licence the search goes to Index before any form is read.
            Assert.Equal("Index", Target(Page("ETicketSearch", new TestContext(), false).ETicketSearch()));
            TestContext visitor = new TestContext();
            ViewResult search = (ViewResult)Page("ETicketSearch", visitor).ETicketSearch();
            // The asked field is EMail, so only the e-mail proves the personal id.
            Assert.Equal("EMail", ((CustomerForm)search.ViewData["CustomControl"]).ColumnName);
            Assert.Equal("Personal Id", search.ViewData["LabelPersonalId"]);

            ViewResult wrong = (ViewResult)Page("ETicketSearch", visitor).ETicketSearch(Site.Form("PersonalId", customer.PersonalId, "EMail", "other@example.org", "FirstName", "Lois"));
            Assert.Equal(Resources.MyETickets.ErrorInfo, ((MessageView)wrong.ViewData["MessageView"]).Message);
            // The site asks for the e-mail, so another field of the customer's proves nothing.
            Assert.IsType<ViewResult>(Page("ETicketSearch", visitor).ETicketSearch(Site.Form("PersonalId", customer.PersonalId, "IdType", "0", "FirstName", "Lois")));
            // The null-conditional is needed because the session may hold no customer at all after
            // the failed searches.
            Assert.NotEqual(customer.Id, ((Customer)visitor.Session["CurrentCustomerState"])?.Id);
            Assert.Equal("ETickets", Target(Page("ETicketSearch", visitor).ETicketSearch(Site.Form("PersonalId", customer.PersonalId, "IdType", "0", "EMail", " LOIS.kent@example.org "))));
            Assert.Equal(customer.Id, ((Customer)visitor.Session["CurrentCustomerState"]).Id);

            // An empty personal id with customPhoneSearch filled redirects to the phone search.
            // The phone is passed encrypted and exactly as typed, spaces included.
            RedirectToRouteResult phone = (RedirectToRouteResult)Page("ETicketSearch", visitor).ETicketSearch(Site.Form("PersonalId", "", "customPhoneSearch", "555 0612"));
            Assert.Equal(new object[] { "ETicketsPhoneSearch", "555 0612" }, new[] { phone.RouteValues["action"], Extensions.Decrypt((string)phone.RouteValues["phoneNumber"]) });
        }

        [Fact]
        public void PhoneSearchMasksTheNamesAndEMailsAsTheOwnershipSettingsAsk()
        {
            Customer customer = CustomerWithTicket("Jonathan", "555-0613");
            Assert.Equal("Index", Target(Page("ETicketsPhoneSearch", new TestContext(), false).ETicketsPhoneSearch("555-0613")));
            // "(555) 0613" finds the customer stored with "555-0613", so the search ignores how
            // the number is punctuated.
            ViewResult found = (ViewResult)Page("ETicketsPhoneSearch", new TestContext()).ETicketsPhoneSearch("(555) 0613");
            CustomerSearchResults result = ((List<CustomerSearchResults>)found.Model).Single(r => r.Id == customer.Id);
            // Names keep their first three letters and star the rest. "Jonathan" (8 letters)
            // becomes "Jon" plus 5 stars. The whole e-mail is masked the same way: the address has
            // 25 characters, so it becomes "jon" plus 22 stars.
            Assert.Equal(new[] { "Jon*****", "Ken*", "jon" + new string('*', 22) }, new[] { result.FirstName, result.LastName, result.EMail });
            // No match gives an empty list, not a null model.
            Assert.Empty((List<CustomerSearchResults>)((ViewResult)Page("ETicketsPhoneSearch", new TestContext()).ETicketsPhoneSearch("555-9999")).Model);
        }

        [Fact]
        public void OwnershipIsConfirmedOnlyByTheCustomersEMail()
        {
            Customer customer = CustomerWithTicket("Martha", "555-0614");
            TestContext visitor = new TestContext();
            Dictionary<string, string> hint = (Dictionary<string, string>)((ViewResult)Page("VerifyAppointmentOwnership", visitor).VerifyAppointmentOwnership(customer.Id)).Model;
            // Unlike the phone search, the hint keeps the domain. Only the local part
            // "martha.kent" (11 characters) is masked, to "mar" plus 8 stars.
            Assert.Equal("mar********@example.org", hint["hintEmail"]);

            MyETicketsController wrong = Page("ConfirmAppointmentOwnership", visitor);
            RedirectToRouteResult refused = (RedirectToRouteResult)wrong.ConfirmAppointmentOwnership(Site.Form("cId", hint["cId"], "emailConfirm", "martha@example.org"));
            // A wrong e-mail sends the visitor back to the check with the same encrypted customer
            // id. The refusal message is carried in TempData across that redirect.
            Assert.Equal(new object[] { "VerifyAppointmentOwnership", customer.Id.ToString() }, new[] { refused.RouteValues["action"], Extensions.Decrypt((string)refused.RouteValues["cId"]) });
            Assert.Equal("The ownership of the record could not be confirmed.", ((MessageView)wrong.TempData["MessageView"]).Message);
            Assert.Null(visitor.Session["CurrentCustomerState"]);
            // The right e-mail is still refused without a licence.
            Assert.Equal("Index", Target(Page("ConfirmAppointmentOwnership", visitor, false).ConfirmAppointmentOwnership(Site.Form("cId", hint["cId"], "emailConfirm", customer.EMail))));

            Assert.Equal("ETickets", Target(Page("ConfirmAppointmentOwnership", visitor).ConfirmAppointmentOwnership(Site.Form("cId", hint["cId"], "emailConfirm", " MARTHA.KENT@example.org "))));
            // After confirmation the list holds exactly the one case queued for service 22.
            Assert.Equal(22, ((List<Case>)((ViewResult)Page("ETickets", visitor).ETickets()).Model).Single().QFServiceId);
        }
    }
}
