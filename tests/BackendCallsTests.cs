/*
 * Calls the library's E* classes directly against the backend at the MAINURL setting and checks
 * the data it returns: the licence and settings, customer sign-up and sign-in, flows and filters,
 * booking and cancelling a slot, queue tickets, and trusted devices. Each fact is independent, but
 * they rely on fixed backend data such as customer 1001, units 1 and 2, and services 11, 12, 21
 * and 22.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// The library calls that the site makes, through the library's own E* classes, against the
    /// backend stand-in that scripts/test.sh starts (its URL is the MAINURL app setting).
    /// </summary>
    public class BackendCallsTests
    {
        /// <summary>
        /// Read once per process and passed as the first argument to every library call.
        /// </summary>
        private static readonly string Url = ConfigurationManager.AppSettings["MAINURL"];

        [Fact]
        public void LicenceCheckAnswersFalseWithItsMessageAndTheSettingsLoad()
        {
            string message = "";
            // The licence check reports through its return value and fills the message passed by
            // ref.
            Assert.False(EClassResultBase.CanAccessModule(Url, ref message, "VALREVEX", "XML"));
            Assert.Contains("VALREVEX module has no valid licence", message);
            Assert.Equal("WIZARD", ESystemParameters.GetVALREVEXConfigurations(Url)["Appointment_DisplayMode"]);
            // The languages must come back in this order, not just as this set.
            Assert.Equal(new[] { "en", "es" }, ELanguage.LanguageGetAll(Url).ListLanguages.Select(l => l.LanguageCode));
        }

        [Fact]
        public void CustomerSignsUpThenSignsIn()
        {
            // The name must be free before the customer is created with it.
            Assert.True(ECustomerAuthentication.AvailableNamesAccount(Url, "sam").AvailableUserName);
            // Save returns the new customer, whose Id links the authentication record.
            int id = ECustomer.Save(Url, "Z7654321", EMail: "sam@example.org", FirstName: "Sam", LastName: "Roe", TelNumber1: "555-0199").Id;
            ECustomerAuthentication.CreateCustomerAuthentication(Url, id, "sam", "Pass#2", "Favourite colour?", "Blue", "127.0.0.1");
            Assert.Equal(id, ECustomerAuthentication.ValidateCustomer(Url, "sam", "Pass#2", "127.0.0.1").CustomerId);
            // A wrong password does not return a result; it throws, and ErrorNumber carries
            // 100012.
            Assert.Equal(100012, Assert.Throws<JalveTixException>(() => ECustomerAuthentication.ValidateCustomer(Url, "sam", "wrong", "127.0.0.1")).ErrorNumber);
            Assert.Equal("Favourite colour?", ECustomerAuthentication.GetPassInfoUserName(Url, "sam").PasswordQuestion);
            Assert.Equal(id, ECustomer.GetByName(Url, "sam").Customer.Id);
            Assert.Equal("Sam Roe", ECustomer.GetByPersonalId(Url, "Z7654321", "0").Customer.Name);
        }

        [Fact]
        public void FlowUnitsServicesAndTypesFollowTheFilters()
        {
            Assert.Equal(new[] { "Unit", "Service", "Date and Time", "Customer" }, EFlow.GetFlowAll(Url, "en", "1").FlowList.First().Steps.Select(s => s.Form));
            // A page size of 1 must still give exactly one unit, unit 2, for this zip code.
            Assert.Equal(2, EUnit.UnitsGetConfiguredFilteredWithPaging(Url, zipcode: 10004, pageSize: 1).UnitList.Single().Id);
            Assert.Equal(new[] { 11, 12 }, EService.GetServicesByFilteringGroupByNameAndUnitsPaging(Url, unitId: 1).ServiceList.Select(s => s.Id));
            Assert.Equal(new[] { 101, 102 }, EAppointmentType.GetGropedByFiltering(Url, serviceId: 21).AppointmentsTypesGroup.Select(g => g.Id));
        }

        [Fact]
        public void BookingASlotRemovesItFromTheOfferedSlotsAndCancellingOffersItAgain()
        {
            // Takes the first calendar of service 12 between tomorrow and fifteen days out, so a
            // day with slots is used.
            var calendar = EService.GetCalendars(Url, 12, DateTime.Now.AddDays(1), DateTime.Now.AddDays(15)).Calendars.First();
            // A delegate, so each call asks the backend again and sees the effect of the booking
            // and the cancellation.
            Func<List<int>> offered = () => ECalendar.GetSlotsGrouped(Url, calendar.Id, 201, 0).GroupCalendarSlots.Select(s => s.GroupStartTime).ToList();
            int start = offered().First();
            // The lock returns the ordinal of the first slot it held, which the booking must pass
            // as SlotOrdinalNumber.
            int held = ECalendar.CustomLockSlots(Url, calendar.Id, 20, 0, start, 201).fistLockedSlot;
            // GroupStartTime is a count of minutes after midnight, so the appointment time is the
            // calendar date plus start minutes.
            int id = EService.ServiceSetAppoiment(Url, 12, calendar.CalendarDate.AddMinutes(start), 1001, 0, 201, ClassificationsIdinJson: new List<int> { 7 }, SlotOrdinalNumber: held, CalendarId: calendar.Id).Id;
            Assert.DoesNotContain(start, offered());
            // The booked slot can no longer be locked.
            Assert.ThrowsAny<Exception>(() => ECalendar.CustomLockSlots(Url, calendar.Id, 20, 0, start, 201));
            Assert.Equal(1001, EAppointment.Get(Url, id.ToString()).AppointmentInformation.CustomerId);
            Assert.Contains("Passport", EMail.GetBody(Url, id.ToString(), "1", "en").ReturnExtraMessage);
            EProcess.ProcessCancelAppointment(Url, id, 1);
            // Cancelling must hand the same start time back to the offered slots.
            Assert.Contains(start, offered());
        }

        [Fact]
        public void ETicketIsEnqueuedThenCancelled()
        {
            int id = EProcess.ProcessEnqueue(Url, 22, CustomerId: 1001, ListIntClassificationId: new List<int> { 7 }).Id;
            Assert.Contains(id, ECase.CaseGetbyCustomerId(Url, 1001).CaseList.Select(c => c.ProcessId));
            // The last tracker entry is the one for this process's own place in the queue.
            Assert.True(EVCI_QueueTracker.GetProcessCurrentQueueTrackerInfo(Url, id).ProcessQueueTrackerInfo.Last().IsProcessPosition);
            EProcess.CancelCase(Url, id);
            Assert.DoesNotContain(id, ECase.CaseGetbyCustomerId(Url, 1001).CaseList.Select(c => c.ProcessId));
            // A second cancel of the same case throws.
            Assert.Throws<JalveTixException>(() => EProcess.CancelCase(Url, id));
        }

        [Fact]
        public void TrustedDeviceIsSavedListedAndDeleted()
        {
            ECustomer.TrustedDeviceSave(Url, 1001, "phone-1", "Jane's phone", true);
            Assert.True(ECustomer.TrustedDeviceBelongToCustomer(Url, 1001, "phone-1"));
            Assert.Equal("Jane's phone", ECustomer.TrustedDeviceGet(Url, 1001).TrustedDeviceList.Single().UUName);
            // Delete reports success in its result rather than only through the list.
            Assert.True(ECustomer.TrustedDeviceDelete(Url, 1001, "phone-1").TrustedDeviceDeleteResult);
            Assert.Empty(ECustomer.TrustedDeviceGet(Url, 1001).TrustedDeviceList);
        }
    }
}
