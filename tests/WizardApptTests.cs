/*
 * Tests the appointment wizard end to end through its controller actions. A visitor object keeps
 * one session across requests, so the session's current-info state carries the flow, the picked
 * unit, service, date and time from step to step. Every step that completes redirects to Index
 * with the encrypted flow id, and Index redirects to the next step's action. The tests read the
 * flow's order from those redirects. Bookings, free slots and customers are checked directly
 * against the backend API, which shows what the wizard held, released or booked. The flows covered
 * include a paid service, a slot taken by a second visitor and a unit search by zip code.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using MVCEncrypt;
using VALREVEX;
using VALREVEX.Controllers;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// Booking with the wizard, behind the licence check, on the stand-in's seeded flows: 1 (Unit,
    /// Service, Date and Time, Customer) and 3 (Service Type, Service by name, Appointment Type, Unit,
    /// Date and Time, Customer).
    /// </summary>
    public class WizardApptTests
    {
        private static readonly string Url = ConfigurationManager.AppSettings["MAINURL"];

        /// <summary>
        /// One visitor: a session whose requests are the wizard's actions, called in browser order.
        /// </summary>
        private class Visitor
        {
            /// <summary>
            /// One session per visitor. Two visitors in one test never share a wizard state.
            /// </summary>
            private readonly TestContext session = new TestContext();
            public WizardApptController Controller;

            public ActionResult Do(string action, Func<WizardApptController, ActionResult> call)
            {
                // A new controller per request, as a browser would get. It is kept so Page and
                // Message read the result of the latest request.
                Controller = Site.Controller<WizardApptController>(action, true, session);
                return call(Controller);
            }

            public string Page(ActionResult result)
            {
                return Site.Render(Controller, result);
            }

            public CurrentInfo Info
            {
                // The wizard's state for this session. It is null until a wizard action has stored
                // it.
                get { return (CurrentInfo)session.Session["CurrentInfoState"]; }
            }

            public string Message
            {
                // Reads the message of the latest request only; it throws if that request set
                // none.
                get { return ((VALREVEX.ACFClass.MessageView)Controller.ViewData["MessageView"]).Message; }
            }

            /// <summary>
            /// Opens the flow; Index names the first step.
            /// </summary>
            public string Index(int flowId)
            {
                // Index answers with a redirect, and its action value is the name of the flow's
                // current step.
                return (string)((RedirectToRouteResult)Do("Index", c => c.Index(flowId))).RouteValues["action"];
            }

            /// <summary>
            /// A step ended: it sends the visitor back to Index with the encrypted flow id, and Index
            /// names the next step.
            /// </summary>
            public string Next(ActionResult stepResult)
            {
                RedirectToRouteResult redirect = Assert.IsType<RedirectToRouteResult>(stepResult);
                Assert.Equal("Index", redirect.RouteValues["action"]);
                // The flow id comes back encrypted as a string. It is decrypted and parsed, then
                // sent through Index again. Each Next call therefore costs two requests: the step
                // itself and the Index after it.
                return Index(int.Parse((string)Extensions.Decrypt((string)redirect.RouteValues["flowId"])));
            }

            public List<int> Times(string date)
            {
                JsonResponse slots = (JsonResponse)((JsonResult)Do("SlotsTime", c => c.SlotsTime(date))).Data;
                // Start times are minutes after midnight; 540 would be 9:00. Booked appointments
                // are compared below by adding these minutes to the date.
                return ((List<GroupCalendarSlot>)slots.Result).Select(s => s.GroupStartTime).ToList();
            }

            /// <summary>
            /// Flow 1 up to the date and time step, at this unit and service; the first date offered.
            /// </summary>
            public string ToDateAndTime(int unitId, int serviceId)
            {
                Assert.Equal("Units", Index(1));
                Assert.Equal("Services", Next(Do("SelectedUnit", c => c.SelectedUnit(unitId))));
                Assert.Equal("DateAndTime", Next(Do("SelectedService", c => c.SelectedService(0, serviceId.ToString()))));
                // Opening the date step without a form fills NextAvailableDate and CalendarId in
                // the session state.
                Do("DateAndTime", c => c.DateAndTime());
                // The invariant "M/d/yyyy" format has no leading zeros. It is the form the date
                // step and SlotsTime expect.
                return Info.NextAvailableDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
            }

            public string Customer(string personalId)
            {
                // Custom properties are posted as pcp plus an index. pcp1 and pcp12 land at
                // ProCustomProperties[1] and [12].
                return Next(Do("Customer", c => c.Customer(Site.Form("PersonalId", personalId, "FirstName", "Ann", "LastName", "Lee", "EMail", personalId + "@example.org", "pcp1", "Renewal", "pcp12", "2"))));
            }

            /// <summary>
            /// The wizard's last step sends the visitor to the booked appointment's detail page.
            /// </summary>
            public AppointmentGetResults Booked(ActionResult result)
            {
                RedirectToRouteResult detail = Assert.IsType<RedirectToRouteResult>(result);
                Assert.Equal("Appointment/Detail", detail.RouteValues["controller"] + "/" + detail.RouteValues["action"]);
                // The appointment id is decrypted from the redirect and the appointment is
                // reloaded from the backend. The checks therefore see what was stored, not what
                // the wizard held.
                return EAppointment.Get(Url, (string)Extensions.Decrypt((string)detail.RouteValues["appointmentId"])).AppointmentInformation;
            }
        }

        private static string Id()
        {
            // "W" plus ten hex digits gives an eleven-character personal id. Each booking then
            // creates a new customer rather than reusing one.
            return "W" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        [Fact]
        public void VisitorBooksFromTheFlowListToTheConfirmation()
        {
            Visitor ann = new Visitor();
            // The flow list links to each flow by its name.
            Assert.Contains(">Book by kind of visit</a>", ann.Page(ann.Do("SetFlow", c => c.SetFlow())));
            Assert.Equal("Units", ann.Index(1));
            Assert.Contains("action=\"/en/WizardAppt/GetLocations\"", ann.Page(ann.Do("Units", c => c.Units())));
            // Unit 1 is offered as a radio value for the unit step's form.
            Assert.Contains("name=\"unitId\" value=\"1\"", ann.Page(ann.Do("GetLocations", c => c.GetLocations(false, "", 1, ""))));
            Assert.Equal("Services", ann.Next(ann.Do("SelectedUnit", c => c.SelectedUnit(1))));
            Assert.Contains("name=\"value\" value=\"11\"", ann.Page(ann.Do("Services", c => c.Services("", 0))));
            Assert.Equal("DateAndTime", ann.Next(ann.Do("SelectedService", c => c.SelectedService(0, "11"))));
            string dates = ann.Page(ann.Do("DateAndTime", c => c.DateAndTime()));
            string day = ann.Info.NextAvailableDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
            Assert.Contains("name=\"Pickeddate\" value=\"" + day + "\"", dates);
            Assert.Contains("/en/WizardAppt/SlotsTime?date=", dates);
            int time = ann.Times(day).First();
            // Posting a date and a start time holds that slot and moves the flow to the customer
            // step.
            Assert.Equal("Customer", ann.Next(ann.Do("DateAndTime", c => c.DateAndTime(Site.Form("Pickeddate", day, "Pickedstartime", time.ToString())))));
            Assert.Contains("name=\"pcp1\"", ann.Page(ann.Do("Customer", c => c.Customer())));
            string personalId = Id();
            Assert.Equal("Confirmation", ann.Customer(personalId));
            Assert.Equal(new[] { "Renewal", "2" }, new[] { ann.Info.ProCustomProperties[1], ann.Info.ProCustomProperties[12] });
            Assert.Contains("<td>Driving licence</td>", ann.Page(ann.Do("Confirmation", c => c.Confirmation())));

            // Posting the confirmation with an empty form books the appointment for an unpaid
            // service.
            AppointmentGetResults booked = ann.Booked(ann.Do("Confirmation", c => c.Confirmation(Site.Form())));
            Assert.Equal(11, booked.ServiceId);
            // The booked time is the picked day plus the start time in minutes.
            Assert.Equal(DateTime.ParseExact(day, "M/d/yyyy", CultureInfo.InvariantCulture).AddMinutes(time), booked.AppointmentDate);
            Assert.Equal(personalId, ECustomer.Get(Url, booked.CustomerId.ToString()).Customer.PersonalId);
            // The booked start time is no longer among the times offered for that day.
            Assert.DoesNotContain(time, ann.Times(day));
        }

        [Fact]
        public void VisitorBooksTheNextFreeDateWithATypeDateAndTime()
        {
            Visitor gil = new Visitor();
            Assert.Equal("ServiceTypes", gil.Index(3));
            Assert.Equal("UnitDatesNextAvailable", gil.Next(gil.Do("SelectServiceType", c => c.SelectServiceType("1"))));
            // The result is a string split on '&'. Only its first part, the date, is used.
            string date = ((string)((JsonResponse)((JsonResult)gil.Do("GetUnitDatesNextAvailableCalendars", c => c.GetUnitDatesNextAvailableCalendars("11", "1"))).Data).Result).Split('&')[0];
            var slots = (List<GroupCalendarSlot>)((JsonResponse)((JsonResult)gil.Do("GetUnitDatesNextAvailableSlotsTime", c => c.GetUnitDatesNextAvailableSlotsTime("11", "1", date))).Data).Result;
            // Read before posting the step, this is the calendar of the date whose slots were just
            // listed.
            int picked = gil.Info.CalendarId;
            // Posting holds the picked time, which the next assertion sees as gone from the free
            // slots.
            Assert.Equal("UnitAppTypeDate", gil.Next(gil.Do("UnitDatesNextAvailable", c => c.UnitDatesNextAvailable(Site.Form("PickedserviceId", "11", "Pickeddateselected", date, "Pickedstartime", slots[0].GroupStartTime.ToString(), "PickedunitId", "1")))));
            // The step opens by releasing the time held on the date picked before.
            Assert.DoesNotContain(slots[0].GroupStartTime, Free(picked));
            gil.Do("UnitAppTypeDate", c => c.UnitAppTypeDate());
            // Opening the step without a form gives the held time back to that calendar.
            Assert.Contains(slots[0].GroupStartTime, Free(picked));
            // Lists the calendars offered for appointment type 102 and takes the third id. The
            // fourth id of its times is taken next.
            string calendar = Site.Json((JsonResult)gil.Do("Cascading_Get_AvailableDates", c => c.Cascading_Get_AvailableDates(102)), "id")[2];
            string time = Site.Json((JsonResult)gil.Do("Cascading_Get_AvailableTimes", c => c.Cascading_Get_AvailableTimes(Convert.ToInt32(calendar))), "id")[3];
            Assert.Equal("Customer", gil.Next(gil.Do("UnitAppTypeDate", c => c.UnitAppTypeDate(Site.Form("ddlAppType", "102", "ddlDates", calendar, "ddlTime", time)))));
            Assert.Equal("Confirmation", gil.Customer(Id()));
            Assert.Contains("<td>Main Street Office,", gil.Page(gil.Do("Confirmation", c => c.Confirmation())));
            AppointmentGetResults booked = gil.Booked(gil.Do("Confirmation", c => c.Confirmation(Site.Form())));
            // The booking keeps service 11, type 102 and the picked time as minutes after
            // midnight.
            Assert.Equal(new[] { 11, 102, int.Parse(time) }, new[] { booked.ServiceId, booked.AppointmentTypeId, (int)booked.AppointmentDate.TimeOfDay.TotalMinutes });
        }

        [Fact]
        public void AnotherDatePickedOnTheKeptPageReleasesTheTimeHeldOnTheFirst()
        {
            Visitor hal = new Visitor();
            string day = hal.ToDateAndTime(1, 11);
            int time = hal.Times(day).Last(), calendar = hal.Info.CalendarId;
            // The last time of the first date is now held.
            Assert.Equal("Customer", hal.Next(hal.Do("DateAndTime", c => c.DateAndTime(Site.Form("Pickeddate", day, "Pickedstartime", time.ToString())))));
            Assert.DoesNotContain(time, Free(calendar));
            // The last calendar date 8 to 14 days ahead is the second date. Its day differs from
            // the first date's, which lies within the week the date step offered first.
            string later = EService.GetCalendars(Url, 11, DateTime.Now.AddDays(8), DateTime.Now.AddDays(14)).Calendars.Last().CalendarDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
            string laterTime = hal.Times(later).Last().ToString();
            // The date page is posted again without being reopened. Picking another date this way
            // still gives the first held time back.
            Assert.Equal("Customer", hal.Next(hal.Do("DateAndTime", c => c.DateAndTime(Site.Form("Pickeddate", later, "Pickedstartime", laterTime)))));
            Assert.Contains(time, Free(calendar));
        }

        private static List<int> Free(int calendarId)
        {
            // Reads the free start times straight from the backend rather than through the wizard.
            // It therefore shows holds and bookings made by any session.
            return ECalendar.GetSlotsGrouped(Url, calendarId, 0, 0).GroupCalendarSlots.Select(s => s.GroupStartTime).ToList();
        }

        [Fact]
        public void APaidServiceIsDeclinedUntilTheTestApprovesTheCard()
        {
            Visitor bob = new Visitor();
            // Flow 2 with service 22, whose confirmation asks for a payment.
            string day = bob.ToDateAndTime(2, 22);
            int time = bob.Times(day).First();
            Assert.Equal("Customer", bob.Next(bob.Do("DateAndTime", c => c.DateAndTime(Site.Form("Pickeddate", day, "Pickedstartime", time.ToString())))));
            Assert.Equal("Confirmation", bob.Customer(Id()));
            // For a paid service, confirming without a form shows the payment page instead of
            // booking.
            ViewResult payment = Assert.IsType<ViewResult>(bob.Do("Confirmation", c => c.Confirmation()));
            Assert.Equal("ConfirmationPayment", payment.ViewName);
            Assert.Contains("<span id=\"amount\">25.00</span>", bob.Page(payment));

            // A payment without a token is refused with PE_1000, and the visitor stays on the
            // payment page.
            Assert.Equal("ConfirmationPayment", Assert.IsType<ViewResult>(bob.Do("ConfirmationPayment", c => c.ConfirmationPayment(Site.Form()))).ViewName);
            Assert.Equal(Resources.CustomErrors.PE_1000, bob.Message);
            string token = Id();
            Assert.Equal("ConfirmationPayment", Assert.IsType<ViewResult>(bob.Do("ConfirmationPayment", c => c.ConfirmationPayment(Site.Form("payment_token", token)))).ViewName);
            Assert.Equal(Resources.CustomErrors.PE_200, bob.Message);
            // A token that is not yet approved is refused with PE_200, and none is kept in the
            // session.
            Assert.Equal("", bob.Info.CurrentPaymentToken);

            // The backend's test endpoint approves the token; its answer carries
            // response_code=100.
            Assert.Contains("response_code=100", new WebClient().DownloadString(Url + "api/test/approve-token?payment_token=" + token));
            // The same token, now approved, books the appointment and is kept in the session.
            AppointmentGetResults booked = bob.Booked(bob.Do("ConfirmationPayment", c => c.ConfirmationPayment(Site.Form("payment_token", token))));
            Assert.Equal(22, booked.ServiceId);
            Assert.NotEqual("", bob.Info.CurrentPaymentToken);
        }

        [Fact]
        public void StepsFollowTheFlowAndSkipTheAppointmentTypeWhenNoneIsNeeded()
        {
            Visitor cat = new Visitor();
            // Flow 5 starts at the service type. The service is picked by name, and its
            // appointment type comes before the unit.
            Assert.Equal("ServiceTypes", cat.Index(5));
            Assert.Contains("name=\"serviceType\" value=\"3\"", cat.Page(cat.Do("ServiceTypes", c => c.ServiceTypes())));
            Assert.Equal("Services", cat.Next(cat.Do("SelectServiceType", c => c.SelectServiceType("3"))));
            Assert.Contains("name=\"value\" value=\"Birth certificate\"", cat.Page(cat.Do("Services", c => c.Services("", 1))));
            Assert.Equal("AppointmentTypes", cat.Next(cat.Do("SelectedService", c => c.SelectedService(1, "Birth certificate"))));
            // With no type needed, an empty choice moves straight on to the units.
            Assert.Equal("Units", cat.Next(cat.Do("AppointmentTypes", c => c.AppointmentTypes("", 0))));

            // Back at the first step, another kind of service needs an appointment type.
            cat.Do("ServiceTypes", c => c.ServiceTypes());
            // Reopening the first step clears the service picked by name, so the new type starts a
            // fresh choice.
            Assert.Equal("", cat.Info.ServiceName);
            Assert.Equal("Services", cat.Next(cat.Do("SelectServiceType", c => c.SelectServiceType("1"))));
            Assert.Equal("AppointmentTypes", cat.Next(cat.Do("SelectedService", c => c.SelectedService(1, "Driving licence"))));
            ViewResult types = Assert.IsType<ViewResult>(cat.Do("AppointmentTypes", c => c.AppointmentTypes("", 0)));
            // Here a type is required, so the page offers no way to skip it.
            Assert.True((bool)types.ViewData["AppointmentIsRequired"]);
            Assert.DoesNotContain(">Skip<", cat.Page(types));
            Assert.Equal("Units", cat.Next(cat.Do("SelectAppointmentType", c => c.SelectAppointmentType("First licence", 0))));
            // The type is picked by name and stored as its id, 102.
            Assert.Equal(102, cat.Info.ServiceAppointmentTypeId);
            Assert.Equal("DateAndTime", cat.Next(cat.Do("SelectedUnit", c => c.SelectedUnit(2))));
            // The service was chosen by name. It becomes an id, 21, only after the unit is picked.
            Assert.Equal(21, cat.Info.ServiceId);
        }

        [Fact]
        public void ASlotAlreadyTakenIsNotOfferedAndCannotBeTakenAgain()
        {
            // Two visitors with separate sessions reach the same first date for service 12.
            Visitor dan = new Visitor(), eve = new Visitor();
            string day = dan.ToDateAndTime(1, 12);
            Assert.Equal(day, eve.ToDateAndTime(1, 12));
            int time = dan.Times(day).First();
            Assert.Contains(time, eve.Times(day));
            Assert.Equal("Customer", dan.Next(dan.Do("DateAndTime", c => c.DateAndTime(Site.Form("Pickeddate", day, "Pickedstartime", time.ToString())))));
            Assert.Equal("Confirmation", dan.Customer(Id()));
            // The first visitor books the first time on that date.
            dan.Booked(dan.Do("Confirmation", c => c.Confirmation(Site.Form())));

            // Eve's page still shows the time she loaded; the wizard sends her back to pick another.
            RedirectToRouteResult back = Assert.IsType<RedirectToRouteResult>(eve.Do("DateAndTime", c => c.DateAndTime(Site.Form("Pickeddate", day, "Pickedstartime", time.ToString()))));
            Assert.Equal("DateAndTimeException", back.RouteValues["action"]);
            ViewResult again = Assert.IsType<ViewResult>(eve.Do("DateAndTimeException", c => c.DateAndTimeException()));
            Assert.Equal(Resources.WizardAppt.TimeNotLongerAvailable, eve.Message);
            Assert.Contains("name=\"Pickeddate\"", eve.Page(again));
            // The time the other visitor booked is no longer offered.
            Assert.DoesNotContain(time, eve.Times(day));
            // Booking the same time through the book-now action is refused the same way.
            Assert.Equal("DateAndTimeException", ((RedirectToRouteResult)eve.Do("DateAndTimeNextAvailableBookNow",
                c => c.DateAndTimeNextAvailableBookNow(eve.Info.CalendarId, time, DateTime.ParseExact(day, "M/d/yyyy", CultureInfo.InvariantCulture)))).RouteValues["action"]);
        }

        [Fact]
        public void UnitSearchByZipCodeListsTheNearestUnitFirst()
        {
            Visitor fay = new Visitor();
            Assert.Equal("Units", fay.Index(1));
            // Each search posts only a zip code, with the map view off and no unit input.
            Func<string, ActionResult> search = zip => fay.Do("UseZipCode", c => c.UseZipCode(Site.Form("input_units", "", "input_viewgooglemap", "false", "ZipCode", zip)));
            ViewResult harbour = Assert.IsType<ViewResult>(search("10004"));
            // Units are listed nearest first: unit 2 comes before unit 1 for this zip code.
            Assert.Equal(new[] { 2, 1 }, ((List<Unit>)harbour.Model).Select(u => u.Id));
            string page = fay.Page(harbour);
            // The rendered page keeps the order of the model.
            Assert.True(page.IndexOf("Harbour Office") < page.IndexOf("Main Street Office"));
            // Another zip code reverses the order, so the ranking depends on the code searched.
            Assert.Equal(new[] { 1, 2 }, ((List<Unit>)((ViewResult)search("10001")).Model).Select(u => u.Id));
        }
    }
}
