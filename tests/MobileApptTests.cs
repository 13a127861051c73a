/*
 * Walks the mobile booking flows by calling MobileApptController actions in process, one new
 * controller per request, all sharing one visitor's session through TestContext. Each step posts
 * its choice and redirects to Index with an encrypted flowId, and Index redirects to the flow's
 * next step, which Next and Start follow to return that step's action name. Book fills the
 * customer step, confirms, and checks the booked appointment against the backend. The order of
 * calls matters: each step reads what earlier steps left in the session, such as CurrentInfoState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using MVCEncrypt;
using VALREVEX;
using VALREVEX.Controllers;
using VALREVEX.Models;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// Booking on the mobile pages, begun behind the licence check: each request is a new
    /// MobileApptController on the visitor's session, called in the order a browser calls them.
    /// </summary>
    public class MobileApptTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test starts with its own empty
        /// session.
        /// </summary>
        private readonly TestContext visitor = new TestContext();

        private MobileApptController Page(string action)
        {
            // Each call gives a new controller for the named action, bound to the shared visitor.
            return Site.Controller<MobileApptController>(action, true, visitor);
        }

        /// <summary>
        /// The model of a page that shows no message.
        /// </summary>
        private static T Model<T>(ActionResult result)
        {
            // A MessageView in ViewData means the page is showing a message, such as a validation
            // error, instead of its normal content.
            VALREVEX.ACFClass.MessageView message = ((ViewResult)result).ViewData["MessageView"] as VALREVEX.ACFClass.MessageView;
            // The message text becomes the failure text, so a failing step says why.
            Assert.True(message == null, message == null ? "" : message.Message);
            return (T)((ViewResult)result).Model;
        }

        private static JsonResponse Json(JsonResult result)
        {
            return (JsonResponse)result.Data;
        }

        private static List<int> Starts(JsonResult result)
        {
            // Reduces a slots response to its start minutes, so two answers can be compared as
            // plain lists.
            return ((List<GroupCalendarSlot>)Json(result).Result).Select(s => s.GroupStartTime).ToList();
        }

        /// <summary>
        /// Follows a step's redirect to Index and Index's redirect to the next step; returns that step.
        /// </summary>
        private string Next(ActionResult result)
        {
            RedirectToRouteResult toIndex = (RedirectToRouteResult)result;
            Assert.Equal("Index", toIndex.RouteValues["action"]);
            // flowId was encrypted for the route, so it is decrypted before Index is called, as
            // the browser's next request would do.
            return Start(Convert.ToInt32(Extensions.Decrypt((string)toIndex.RouteValues["flowId"])));
        }

        private string Start(int flowId)
        {
            // Index's redirect names the step to show next; with no prior step in the session that
            // is the flow's first.
            return (string)((RedirectToRouteResult)Page("Index").Index(flowId)).RouteValues["action"];
        }

        /// <summary>
        /// Fills the customer step as a new visitor and confirms; returns the booked appointment.
        /// </summary>
        private AppointmentGetResults Book(string personalId)
        {
            // The GET must list an EMail field before the form that fills it is posted.
            Assert.Contains("EMail", Model<List<CustomerForm>>(Page("Customer").Customer()).Select(f => f.ColumnName));
            Assert.Equal("Confirmation", Next(Page("Customer").Customer(Site.Form("PersonalId", personalId, "FirstName", "Ann", "LastName", "Lee", "EMail", "ann@example.org", "TelNumber1", ""))));
            Assert.IsType<ViewResult>(Page("Confirmation").Confirmation());
            // An empty form is enough to confirm, because the choices are already held in the
            // session.
            RedirectToRouteResult detail = (RedirectToRouteResult)Page("Confirmation").Confirmation(new FormCollection());
            Assert.Equal("Appointment/DetailMobile", detail.RouteValues["controller"] + "/" + detail.RouteValues["action"]);
            // The appointment id is decrypted from the route and read back from the backend, not
            // from the session.
            AppointmentGetResults booked = EAppointment.Get(VALREVEX.ACFClass.Util.MainURL(), Convert.ToString(Extensions.Decrypt((string)detail.RouteValues["appointmentId"]))).AppointmentInformation;
            // Ties the booking to the customer just created, through the personal id that was
            // entered.
            Assert.Equal(personalId, ECustomer.Get(VALREVEX.ACFClass.Util.MainURL(), booked.CustomerId.ToString()).Customer.PersonalId);
            return booked;
        }

        [Fact]
        public void BooksThroughUnitServiceDateAndTime()
        {
            List<JalveTixFlow> flows = Model<List<JalveTixFlow>>(Page("SetFlow").SetFlow());
            // Assert.Subset checks that flows 1 and 3 are among those offered; other flows may
            // exist.
            Assert.Subset(new HashSet<int>(flows.Select(f => f.Id)), new HashSet<int> { 1, 3 });
            Assert.Equal("Units", Start(1));
            Assert.Equal(new[] { "Harbour Office", "Main Street Office" }, Model<List<Unit>>(Page("Units").Units()).Select(u => u.Name));
            Assert.Equal("Services", Next(Page("SelectedUnit").SelectedUnit(2)));
            // The service order differs from id order, so this checks the order the page sets.
            Assert.Equal(new[] { 23, 21, 22 }, Model<List<Service>>(Page("Services").Services()).Select(s => s.Id));
            Assert.Equal("DateAndTime", Next(Page("SelectedService").SelectedService(0, "22")));
            // The model is an '&'-separated string of dates, from which the second entry is taken.
            string date = Model<string>(Page("DateAndTime").DateAndTime()).Split('&')[1];
            List<GroupCalendarSlot> slots = (List<GroupCalendarSlot>)Json(Page("SlotsTime").SlotsTime(date)).Result;
            // The third slot's start minutes are posted as the picked time.
            Assert.Equal("Customer", Next(Page("DateAndTime").DateAndTime(Site.Form("Pickeddate", date, "Pickedstartime", slots[2].GroupStartTime.ToString()))));
            // A random personal id makes a new customer each run, so Book takes the new-visitor
            // path.
            AppointmentGetResults booked = Book("M-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Assert.Equal(22, booked.ServiceId);
            // The date is month-first, so it is parsed as en-US and the slot's minutes are added
            // to compare with the stored time.
            Assert.Equal(DateTime.Parse(date, new System.Globalization.CultureInfo("en-US")).AddMinutes(slots[2].GroupStartTime), booked.AppointmentDate);
        }

        [Fact]
        public void BooksThroughServiceTypeNextFreeDateAndCascadingChoices()
        {
            Assert.Equal("ServiceTypes", Start(3));
            Assert.Equal(new[] { "Licences", "Documents", "Certificates" }, Model<List<ServiceType>>(Page("ServiceTypes").ServiceTypes()).Select(t => t.Name));
            Assert.Equal("UnitDatesNextAvailable", Next(Page("SelectServiceType").SelectServiceType("1")));
            ModelUnitNextAvailableItem main = Model<ModelUnitsNextAvailable>(Page("UnitDatesNextAvailable").UnitDatesNextAvailable()).UnlitNAIList.Single(u => u.UnitInformation.Id == 1);
            Assert.Equal(11, main.NextAvailableServiceId);
            // The first '&'-separated date of service 11 at unit 1.
            string date = ((string)Json(Page("GetUnitDatesNextAvailableCalendars").GetUnitDatesNextAvailableCalendars("11", "1")).Result).Split('&')[0];
            List<GroupCalendarSlot> slots = (List<GroupCalendarSlot>)Json(Page("GetUnitDatesNextAvailableSlotsTime").GetUnitDatesNextAvailableSlotsTime("11", "1", date)).Result;
            Assert.Equal("UnitAppTypeDate", Next(Page("UnitDatesNextAvailable").UnitDatesNextAvailable(Site.Form("PickedserviceId", "11", "Pickeddateselected", date, "Pickedstartime", slots[0].GroupStartTime.ToString(), "PickedunitId", "1"))));
            Assert.Equal(new[] { "Mon-Fri 9:00-12:00", "Mon-Fri 13:00-17:00" }, Model<UnitAppTypeDate>(Page("UnitAppTypeDate").UnitAppTypeDate()).WorkingHrsOperation);
            // Site.Json reads the named property of each item as text, which is why ids are
            // compared as strings.
            Assert.Equal(new[] { "101", "102" }, Site.Json(Page("Cascading_Get_UnitAppTypes").Cascading_Get_UnitAppTypes(), "Id"));
            // The third calendar offered for type 102 and the fourth time on it are chosen.
            string calendar = Site.Json(Page("Cascading_Get_AvailableDates").Cascading_Get_AvailableDates(102), "Id")[2];
            string time = Site.Json(Page("Cascading_Get_AvailableTimes").Cascading_Get_AvailableTimes(Convert.ToInt32(calendar)), "GroupStartTime")[3];
            Assert.Equal("Customer", Next(Page("UnitAppTypeDate").UnitAppTypeDate(Site.Form("ddlAppType", "102", "ddlDates", calendar, "ddlTime", time))));
            // The session now holds the name of unit 1, the unit that was picked.
            Assert.Equal("Main Street Office", ((CurrentInfo)visitor.Session["CurrentInfoState"]).UnitName);
            AppointmentGetResults booked = Book("N-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // Service 11, type 102 and a 30-minute duration must all come from the cascading
            // picks.
            Assert.Equal(new[] { 11, 102, 30 }, new[] { booked.ServiceId, booked.AppointmentTypeId, booked.AppointmentDuration });
            // The stored time of day in minutes equals the picked start, e.g. 540 would be 9:00.
            Assert.Equal(Convert.ToInt32(time), (int)booked.AppointmentDate.TimeOfDay.TotalMinutes);
        }

        [Fact]
        public void NextFreeDatesMatchEachUnitsNextSlotAndThePickIsChecked()
        {
            Start(3);
            Next(Page("SelectServiceType").SelectServiceType("1"));
            ModelUnitNextAvailableItem harbour = Model<ModelUnitsNextAvailable>(Page("UnitDatesNextAvailable").UnitDatesNextAvailable()).UnlitNAIList.Single(u => u.UnitInformation.Id == 2);
            // The dates are month-first (M/d/yyyy); empty parts from the separators are dropped.
            List<DateTime> dates = ((string)Json(Page("GetUnitDatesNextAvailableCalendars").GetUnitDatesNextAvailableCalendars("21", "2")).Result).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(d => DateTime.ParseExact(d, "M/d/yyyy", null)).ToList();
            Assert.Equal(harbour.NextAvailableCalendarInfo.CalendarDate, dates[0]);
            List<GroupCalendarSlot> first = (List<GroupCalendarSlot>)Json(Page("GetUnitDatesNextAvailableSlotsTime").GetUnitDatesNextAvailableSlotsTime("21", "2", dates[0].ToString("M/d/yyyy"))).Result;
            // The unit's next free time must be the first slot of its first date.
            Assert.Equal(harbour.NextAvailableTime, first[0].GroupStartTime);
            // A day-first date is understood too.
            DateTime late = dates.First(d => d.Day > 12);
            Assert.Equal(Starts(Page("GetUnitDatesNextAvailableSlotsTime").GetUnitDatesNextAvailableSlotsTime("21", "2", late.ToString("MM/dd/yyyy"))),
                Starts(Page("GetUnitDatesNextAvailableSlotsTime").GetUnitDatesNextAvailableSlotsTime("21", "2", late.ToString("dd/MM/yyyy"))));
            // A service that the unit does not have offers no dates.
            JsonResponse none = Json(Page("GetUnitDatesNextAvailableCalendars").GetUnitDatesNextAvailableCalendars("21", "1"));
            // Code -1 with the no-calendar message means the unit has no calendars for that
            // service.
            Assert.Equal(-1, none.Code);
            Assert.Equal(Resources.WidgetAppt.NoCalendar, none.Message.Message);
            // A pick without a date, or without a time, stays on the step with its message.
            foreach (string[] pick in new[] { new[] { "", "540", Resources.MobileAppt.MustSelectDate }, new[] { dates[0].ToString("M/d/yyyy"), "-1", Resources.MobileAppt.MustSelectTime } })
            {
                ViewResult again = (ViewResult)Page("UnitDatesNextAvailable").UnitDatesNextAvailable(Site.Form("PickedserviceId", "21", "Pickeddateselected", pick[0], "Pickedstartime", pick[1], "PickedunitId", "2"));
                Assert.Equal(pick[2], ((VALREVEX.ACFClass.MessageView)again.ViewData["MessageView"]).Message);
                // The page is shown again with both units of service type 1, not an empty model.
                Assert.Equal(2, ((ModelUnitsNextAvailable)again.Model).UnlitNAIList.Count);
            }
            // Book now takes the unit's next free slot.
            Assert.Equal("UnitAppTypeDate", Next(Page("UnitDatesNextAvailableBookNow").UnitDatesNextAvailableBookNow(harbour.NextAvailableServiceId, 2, harbour.NextAvailableCalendar,
                harbour.NextAvailableTime.Value, harbour.NextAvailableCalendarInfo.CalendarDate, "Driving licence", "Harbour Office")));
            // Book now puts the unit's next free service into the session.
            Assert.Equal(21, ((CurrentInfo)visitor.Session["CurrentInfoState"]).ServiceId);
        }

        [Fact]
        public void CascadingChoicesNarrowEachOther()
        {
            Start(3);
            // Fixed values reach the next step: service 21, unit 2, calendar 21001, start 480
            // (8:00) and tomorrow.
            Next(Page("UnitDatesNextAvailableBookNow").UnitDatesNextAvailableBookNow(21, 2, 21001, 480, DateTime.Today.AddDays(1)));
            // Opening the step first sets up the session that the cascading lists read.
            Model<UnitAppTypeDate>(Page("UnitAppTypeDate").UnitAppTypeDate());
            // The service's appointment types only; another service type's type offers no dates.
            Assert.Equal(new[] { "101", "102" }, Site.Json(Page("Cascading_Get_UnitAppTypes").Cascading_Get_UnitAppTypes(), "Id"));
            Assert.Empty(Site.Json(Page("Cascading_Get_AvailableDates").Cascading_Get_AvailableDates(201), "Id"));
            // The dates are the service's calendars; a longer type leaves fewer times on a date.
            List<string> calendars = Site.Json(Page("Cascading_Get_AvailableDates").Cascading_Get_AvailableDates(101), "Id");
            // Calendar ids are the service id times 1000 plus a number, e.g. 21001 / 1000 = 21.
            Assert.All(calendars, c => Assert.Equal(21, Convert.ToInt32(c) / 1000));
            List<string> short15 = Site.Json(Page("Cascading_Get_AvailableTimes").Cascading_Get_AvailableTimes(Convert.ToInt32(calendars[1])), "GroupStartTime");
            // Asking the dates for a type makes it the type whose times are offered.
            Site.Json(Page("Cascading_Get_AvailableDates").Cascading_Get_AvailableDates(102), "Id");
            List<string> long30 = Site.Json(Page("Cascading_Get_AvailableTimes").Cascading_Get_AvailableTimes(Convert.ToInt32(calendars[1])), "GroupStartTime");
            // Every time offered for the 30-minute type is also offered for the 15-minute one.
            Assert.Subset(new HashSet<string>(short15), new HashSet<string>(long30));
            // 885 minutes is 14:45, offered for the shorter type only.
            Assert.Contains("885", short15);
            Assert.DoesNotContain("885", long30);
            // Calendar 0 has no times.
            Assert.Empty(Site.Json(Page("Cascading_Get_AvailableTimes").Cascading_Get_AvailableTimes(0), "GroupStartTime"));
        }
    }
}
