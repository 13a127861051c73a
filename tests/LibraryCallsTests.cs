/*
 * Calls the JalveTix library's E* classes directly against the server at the MAINURL app setting,
 * one test per area of calls the site does not make. The tests rely on fixed data such as customer
 * 1001, services 11, 12, 21 and 22, units 1 and 2, and app users 7 and 8. Some tests create their
 * own customer, ticket or slot hold, and those that take a ticket, slot or lock cancel or free it
 * at the end, so later tests see the same queues and slots. Checks are made through return values,
 * ReturnCode, or thrown exceptions, depending on how each call reports a refusal.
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
    /// The library's public calls that the site does not make, through its E* classes, against the
    /// backend stand-in that scripts/test.sh starts (its URL is the MAINURL app setting).
    /// </summary>
    public class LibraryCallsTests
    {
        /// <summary>
        /// Read once, when the class is first used. A missing setting gives null, which is then
        /// passed to every call as the URL.
        /// </summary>
        private static readonly string Url = ConfigurationManager.AppSettings["MAINURL"];

        private static int NewCustomer(string personalId, string firstName)
        {
            return ECustomer.Save(Url, personalId, EMail: firstName.ToLower() + "@example.org", FirstName: firstName, LastName: "Test").Id;
        }

        /// <summary>
        /// Enqueues customer 1001 at the given service with classification 7 and returns the new
        /// process id.
        /// </summary>
        private static int Enqueue(int serviceId)
        {
            return EProcess.ProcessEnqueue(Url, serviceId, CustomerId: 1001, ListIntClassificationId: new List<int> { 7 }).Id;
        }

        [Fact]
        public void MailsAreListedUntilMarkedSentAndTheWhiteListNeedsTheMailedCode()
        {
            // Recreates the mail for a new ticket at service 21 with {Unit} replaced by Harbour.
            // Single requires that exactly one notification comes back.
            var mail = EMailMessageNotification.ReCreateMailMessage(Url, Enqueue(21).ToString(), "5", AddTemplateResplacementDictionary: "{Unit}|Harbour").NotificaitonList.Single();
            // Queried anew on each call, so it reflects the updates made between the checks.
            Func<IEnumerable<int>> toSend = () => EMailMessageNotification.GetMailsToSent(Url).NotificaitonList.Select(m => m.Id);
            Assert.Contains("at Harbour.", mail.Body);
            Assert.Contains(mail.Id, toSend());
            // Once the mail is marked sent it leaves the to-send list, and its mail message then
            // reports a MainMessageResponse of 1.
            EMailMessageNotification.UpdateMailMessageNotificationIdAuto(Url, mail.Id, "Sent", true);
            Assert.DoesNotContain(mail.Id, toSend());
            Assert.Equal(1, EOT_MailMessage.MailMessageGetByNotificationMessageId(Url, mail.Id).MainMessageResponse);
            // A second status update, to 9, on the same mail must throw.
            Assert.ThrowsAny<Exception>(() => EMailMessageNotification.UpdateMailMessageNotificationId(Url, mail.Id, 9));
            Assert.Equal("terms.pdf", EMailAttachment.GetMailMessageNotificationIdAttachemnts(Url, 1).AttachmentsList.Single().FileName);
            Assert.Equal("map.png", EMailTemporalAttachment.GetMailTemporalAttachment(Url, 1).TemporalAttachmentsList.Single().FileName);
            Assert.Equal("application/pdf", EMimeTypes.Get(Url, "pdf").MimeTypeExtension);
            Assert.Equal("logo.PNG", EOT_ImageResource.GetImages(Url, 1).ImageResult.ObjectFileName);
            EOT_MailMessage.ActivateNotifications(Url, 1001);
            // Activating notifications for customer 1001 queues a confirmation mail whose ExtRef
            // is the validation code; Last takes the most recent one in the list.
            string code = EMailMessageNotification.GetMailsToSent(Url).NotificaitonList.Last(m => m.Subject == "Confirm your e-mail address").ExtRef;
            var entry = new VALREVEX_EmailWhiteList { CustomerId = 1001, ValidationCode = "000", Status = VALREVEX_EmailWhiteList.EmailStatus.Valid };
            // The status change is refused (non-zero) with the wrong code 000 and accepted (0)
            // once the mailed code is set.
            Assert.NotEqual(0, EVCI_EmailWhiteList.ChangeEmailStatus(Url, entry));
            entry.ValidationCode = code;
            Assert.Equal(0, EVCI_EmailWhiteList.ChangeEmailStatus(Url, entry));
        }

        [Fact]
        public void ScriptsResolveTheirDataWithTheCallersContext()
        {
            // The Greeting system script resolves with name Jane and customer 1001, and the
            // expected text has #Name, #CustomerId and the stored name Jane Doe filled in.
            DefaultHelper greeting = EACFScripting.ExecuteSystemScript(Url, "Greeting", name: "Jane", customerId: "1001").DefaultHelperInfo;
            Assert.Equal("Hello Jane, customer 1001 (Jane Doe)", greeting.Data);
            // ResolveContextParameters ends by writing the helper's properties into
            // ScriptContextParams, so #CustomerId is present there as the string 1001.
            Assert.Equal("1001", greeting.ScriptContextParams["#CustomerId"]);
            Assert.Equal("Customer 1001: Jane Doe", EACFScripting.ExecuteGroupScript(Url, "AGENT7", "GetCustomerInfo", customerId: "1001").DefaultHelperInfo.Data);
            Assert.Equal("CheckIn?service=11", EACFScripting.ExecuteServiceScript(Url, 11, "CheckIn", serviceId: 11).DefaultHelperInfo.GotoPage);
            Assert.Equal("Looked up 42 for unit 2", EACFScripting.ExecuteQFScript(Url, 301, "Lookup", "Run", unitId: 2, data: "42").DefaultHelperInfo.Data);
            // A group script for an unknown user reference and a system script with an unknown
            // command both throw JalveTixException.
            Assert.Throws<JalveTixException>(() => EACFScripting.ExecuteGroupScript(Url, "NOBODY", "GetCustomerInfo"));
            Assert.Throws<JalveTixException>(() => EACFScripting.ExecuteSystemScript(Url, "NoSuchCommand"));
        }

        [Fact]
        public void ApplicationUsersAreFoundByIdAndUserName()
        {
            Assert.Equal("Ann Agent", EAppUser.AppUserGetById(Url, 7).UserInformation.FullName);
            Assert.Equal(8, EAppUser.AppUserGetByUsername(Url, "ben.clerk").UserInformation.Id);
            // An unknown app user id, 99, is reported through a non-zero ReturnCode rather than an
            // exception.
            Assert.NotEqual(0, EAppUser.AppUserGetById(Url, 99).ReturnCode);
        }

        [Fact]
        public void StatsOfAUnitCountAnEnqueuedTicket()
        {
            int id = Enqueue(22);
            var unit = EUnitStats.GetUnitStats(Url, 2).UnitStats;
            // The counts are only required to be at least 1, since the queue may hold tickets
            // besides the one just taken.
            Assert.True(unit.WaitingCount >= 1 && EServiceStats.GetServiceStats(Url, 22).ServiceStats.HourlyArrivalRate >= 1);
            // A unit's waiting count must equal the sum of its services' waiting counts.
            Assert.Equal(unit.WaitingCount, unit.ServiceStatsList.Sum(s => s.WaitingCount));
            Assert.Equal(new[] { 2 }, EServiceStats.GetAllServiceStatsByUnit(Url, 2).ServiceStatsList.Select(s => s.UnitId).Distinct());
            Assert.Contains(EServiceStats.GetAllServiceStats(Url).ServiceStatsList, s => s.ServiceId == 11);
            Assert.Equal(1, EUnitStats.GetAllUnitStats(Url).UnitStatsList.Single(u => u.UnitId == 1).AvailableAgentsCount);
            Assert.Equal(3, EUnitStats.GetAllUnitStatsWithServices(Url).UnitStatsList.Single(u => u.UnitId == 2).ServiceStatsList.Count);
            Assert.ThrowsAny<Exception>(() => EUnitStats.GetUnitStats(Url, 99));
            // Cancels the ticket so it does not stay in service 22's queue.
            EProcess.CancelCase(Url, id);
        }

        [Fact]
        public void WebCurrentInformationIsSavedReadUpdatedAndHoldsItsSlot()
        {
            // Takes the last calendar of service 11 from 2 to 15 days ahead and the last grouped
            // slot start in it, a minute offset into the calendar's day.
            var calendar = EService.GetCalendars(Url, 11, DateTime.Now.AddDays(2), DateTime.Now.AddDays(15)).Calendars.Last();
            int start = ECalendar.GetSlotsGrouped(Url, calendar.Id, 101, 0).GroupCalendarSlots.Last().GroupStartTime;
            string token = Guid.NewGuid().ToString();
            // Saving the web state with that slot holds it, so the start must no longer be
            // offered, as the next line checks.
            string guid = EOT_WebCurrentInformation.SaveCurrentData(Url, token, "<step>1</step>", start, calendar.Id, 20, 11, 0, 101).GUID;
            Assert.DoesNotContain(start, ECalendar.GetSlotsGrouped(Url, calendar.Id, 101, 0).GroupCalendarSlots.Select(s => s.GroupStartTime));
            // The update keeps the GUID from the save and replaces only the XML.
            EOT_WebCurrentInformation.UpdateCurrentData(Url, token, "<step>2</step>");
            var saved = EOT_WebCurrentInformation.GetCurrentData(Url, token);
            Assert.Equal(new[] { guid, "<step>2</step>" }, new[] { saved.GUID, saved.CurrentInforationData.XMLCurrentDataInformation });
            // SaveCurrentData2 uses its own token and zero slot values and must hand back the XML
            // it was given.
            Assert.Equal("<step>3</step>", EOT_WebCurrentInformation.SaveCurrentData2(Url, token + "b", "<step>3</step>", 0, 0).CurrentInforationData.XMLCurrentDataInformation);
            int process = Enqueue(12);
            // Linking the ticket to the token sets the saved state's ExtRef to the process id as
            // text.
            Assert.Equal(process.ToString(), EOT_WebCurrentInformation.SetProcessToPaymentToken(Url, process, token).CurrentInforationData.ExtRef);
            EProcess.CancelCase(Url, process);
            Assert.ThrowsAny<Exception>(() => EOT_WebCurrentInformation.GetCurrentData(Url, "no-such-token"));
            // Frees the slot held by the save, so the same start is offered again afterwards.
            ECalendar.CalendarFreeUpSlootsCustom(Url, calendar.Id, start);
        }

        [Fact]
        public void CustomPropertiesAndEntityTypesAreListedAndACustomersPropertyIsSet()
        {
            // Active entity types come back as Customer, then Process, and entity type 1 has a
            // single property, Reason for visit.
            Assert.Equal(new[] { "Customer", "Process" }, EEntityType.GetAll(Url, true).EntityTypesList.Select(t => t.Name));
            Assert.Equal("Reason for visit", EEntityType.EntityGetCustomProperties(Url, 1).ProcessCustomPropertiesDictionary.Single().Name);
            // Properties 51 and 52 are both listed, and only 52 carries the ext ref MEMBER.
            Assert.Equal(new[] { 51, 52 }, ECustomProperty.GetAll(Url, true).ListCustomProperty.Select(p => p.Id));
            Assert.Equal(52, ECustomProperty.GetAllByExtRef(Url, true, "MEMBER").ListCustomProperty.Single().Id);
            Assert.Equal("Preferred contact", ECustomProperty.Get(Url, 51).CustomProperty.Name);
            int id = NewCustomer("P5550001", "Pat");
            // Phone is accepted for Preferred contact and 123456 for property 52. The later values
            // 12ab and Fax are refused, so the first two values stay.
            ECustomer.CustomerSetCustomPropertyByPropertyName(Url, id, "Preferred contact", "Phone");
            ECustomer.CustomerSetCustomPropertyByPropertyId(Url, id, 52, "123456");
            Assert.ThrowsAny<Exception>(() => ECustomer.CustomerSetCustomPropertyByPropertyId(Url, id, 52, "12ab"));
            Assert.ThrowsAny<Exception>(() => ECustomer.CustomerSetCustomPropertyByPropertyName(Url, id, "Preferred contact", "Fax"));
            // The values come back in the order they were set.
            Assert.Equal(new[] { "Phone", "123456" }, ECustomer.Get(Url, id.ToString()).Customer.CustomProperties.Select(p => p.PropertyValue));
        }

        [Fact]
        public void PasswordChangesLockAfterWrongAttemptsUntilUnlockedAndResetGivesANewPassword()
        {
            var auth = new ECustomerAuthentication();
            int id = NewCustomer("K5550002", "Kim");
            // Creates a sign-in for the new customer with user name kim, password Pass#1, question
            // Pet? and answer Tom.
            ECustomerAuthentication.CreateCustomerAuthentication(Url, id, "kim", "Pass#1", "Pet?", "Tom", "127.0.0.1");
            Assert.Equal(id, auth.ValidateUserName(Url, "kim").CustomerId);
            Assert.ThrowsAny<Exception>(() => auth.ValidateUserName(Url, "nobody-here"));
            // Two wrong old passwords with MaxInvalidPasswordAttempts 2 lock the account, so even
            // the right password is refused until Unlock.
            Assert.ThrowsAny<Exception>(() => auth.ChangePassword(Url, id, "wrong", "New#2", MaxInvalidPasswordAttempts: 2));
            Assert.ThrowsAny<Exception>(() => auth.ChangePassword(Url, id, "wrong", "New#2", MaxInvalidPasswordAttempts: 2));
            Assert.ThrowsAny<Exception>(() => auth.ChangePassword(Url, id, "Pass#1", "New#2"));
            auth.Unlock(Url, id, "127.0.0.1");
            auth.ChangePassword(Url, id, "Pass#1", "New#2");
            // Replaces the question and answer, so the old answer Tom is refused at the reset
            // below and Oslo is accepted.
            auth.ChangePasswordQuestionAndAnswer(Url, id, "New#2", "Town?", "Oslo", "127.0.0.1");
            Assert.Equal("Town?", auth.GetPasswordQuestion(Url, id).PasswordQuestion);
            Assert.ThrowsAny<Exception>(() => auth.ResetPassword(Url, id, "Tom", "127.0.0.1"));
            string password = auth.ResetPassword(Url, id, "Oslo", "127.0.0.1", MinRequiredPasswordLength: 10).NewPassword;
            // The reset password has the requested length of 10 and is accepted for signing in as
            // kim.
            Assert.Equal(10, password.Length);
            Assert.Equal(id, ECustomerAuthentication.ValidateCustomer(Url, "kim", password, "127.0.0.1").CustomerId);
            DateTime before = auth.GetSigInReference(Url, id.ToString()).LastSignInDate;
            auth.UpdateCustomerSigInReference(Url, id);
            // The sign-in date read after UpdateCustomerSigInReference must be later than the one
            // read before.
            Assert.True(auth.GetSigInReference(Url, id.ToString()).LastSignInDate > before);
            // Recovery finds the customer by personal id, its message names the address the mail
            // goes to, and the queued mail carries the current question Town?.
            Assert.Contains("kim@example.org", ECustomerAuthentication.RecoverUserPassword(Url, "K5550002").ReturnMessage);
            Assert.Contains(EMailMessageNotification.GetMailsToSent(Url).NotificaitonList, m => m.To == "kim@example.org" && m.Body.Contains("Town?"));
        }

        [Fact]
        public void AppointmentsAreFoundByProcessCaseServiceAndCustomer()
        {
            int customer = NewCustomer("A5550003", "Alex");
            var calendar = EService.GetCalendars(Url, 21, DateTime.Now.AddDays(2), DateTime.Now.AddDays(15)).Calendars.Last();
            int start = ECalendar.GetSlotsGrouped(Url, calendar.Id, 101, 0).GroupCalendarSlots.Last().GroupStartTime;
            // Books service 21 for the new customer at the last slot start, added as minutes to
            // the calendar date, with classification 7.
            int id = EService.ServiceSetAppoiment(Url, 21, calendar.CalendarDate.AddMinutes(start), customer, 0, 101, ClassificationsIdinJson: new List<int> { 7 }, CalendarId: calendar.Id).Id;
            // The booking's id is used as both the process id and the case id for these lookups.
            Assert.Equal(id, EAppointment.GetByProcessId(Url, id.ToString()).AppointmentInformation.Id);
            Assert.Equal(customer, EAppointment.GetByCaseId(Url, id.ToString()).AppointmentInformation.CustomerId);
            Assert.Equal(id, ECustomer.GetFutureAppointments(Url, customer).ListCustomerGetFutureAppointmentsResults.Single().Id);
            Assert.True(ECustomer.HasAppointmentsInServiceWithName(Url, customer, "Driving licence").HasAppointments);
            Assert.False(ECustomer.HasAppointmentsInServiceWithName(Url, customer, "Passport").HasAppointments);
            Assert.True(EAppointmentCancelAllowance.AllowToCancel(Url, 21, "REN").AppointmentCancelAllowance.AllowedToCancel);
            Assert.Contains(EAppointmentCancelationReason.GetAll(Url, true).AppointmentCancelationResonsList, r => r.Id == 1);
            Assert.Equal("Cancelled by the customer on the web", EAppointmentCancelationReason.GeByIdt(Url, 1).AppointmentCancelationResonDefiniton.Name);
            Assert.Equal(2, EAppointmentCancelationReason.GeByName(Url, "Rescheduled by the customer on the web").AppointmentCancelationResonDefiniton.Id);
            Assert.ThrowsAny<Exception>(() => EAppointmentCancelationReason.GeByName(Url, "No such reason"));
            EProcess.ProcessCancelAppointment(Url, id, 1);
            // Once the appointment is cancelled with reason 1, the customer has no appointment
            // left in Driving licence.
            Assert.False(ECustomer.HasAppointmentsInServiceWithName(Url, customer, "Driving licence").HasAppointments);
        }

        [Fact]
        public void UnitsAreLookedUpByConfigurationCoordinatesAndZipCode()
        {
            // GetAll lists unit 2 before unit 1.
            Assert.Equal(new[] { 2, 1 }, EUnit.GetAll(Url).UnitList.Select(u => u.Id));
            Assert.Equal(2, EUnit.GetByLocation(Url, "40.7060", "-74.0086").UnitList.First().Id);
            Assert.Equal(1, EUnit.GetByZipCode(Url, "10001").UnitList.First().Id);
            Assert.Equal(new[] { 22, 12 }, EUnit.GetByZipCodeServiceName(Url, "10005", "Passport").Services.Select(s => s.Id));
            Assert.Equal(1, EUnit.GetByLocationServiceName(Url, "40.7128", "-74.0060", "Driving licence").UnitList.First().Id);
            // Coordinates are passed as strings, and a non-numeric one such as north gives a
            // non-zero ReturnCode.
            Assert.NotEqual(0, EUnit.GetByLocation(Url, "north", "-74").ReturnCode);
        }

        [Fact]
        public void AFreedSlotIsOfferedAgainAndGroupedSlotsShowItsState()
        {
            // Uses the last calendar of service 22 and the last start offered for 201 in it.
            var calendar = EService.GetCalendars(Url, 22, DateTime.Now.AddDays(2), DateTime.Now.AddDays(15)).Calendars.Last();
            Func<List<int>> offered = () => ECalendar.GetSlotsGrouped(Url, calendar.Id, 201, 0).GroupCalendarSlots.Select(s => s.GroupStartTime).ToList();
            int start = offered().Last();
            // Locking that start removes it from the offered slots, and the full list with
            // reserved time shows its slot as Locked.
            ECalendar.CustomLockSlots(Url, calendar.Id, 20, 0, start, 201);
            Assert.DoesNotContain(start, offered());
            var slots = ECalendar.GetSlotsGrouped(Url, calendar.Id, includeReservedTime: true).GroupCalendarSlots;
            Assert.Equal(CalendarSlot.CalendarSlotStatus.Locked, slots.First(s => s.GroupStartTime == start).CalendarSlotsList2.Single().Status);
            // Freeing the slot offers it again, and freeing it a second time throws.
            ECalendar.CalendarFreeUpSlootsCustom(Url, calendar.Id, start, 201);
            Assert.Contains(start, offered());
            Assert.ThrowsAny<Exception>(() => ECalendar.CalendarFreeUpSlootsCustom(Url, calendar.Id, start, 201));
        }

        [Fact]
        public void AClosedTicketIsRevivedAndTipsAreAddedToIt()
        {
            int id = Enqueue(11);
            // Reviving a ticket that is still waiting is refused with a non-zero code. After the
            // ticket is cancelled, Revive brings it back to Waiting.
            Assert.NotEqual(0, EProcess.Revive(Url, id).ReturnCode);
            EProcess.CancelCase(Url, id);
            EProcess.Revive(Url, id);
            Assert.Equal(EntityType.EntityStatus.Waiting, EProcess.Get(Url, id).ProcessInfo.CurrentEntityStatus);
            EProcess.AddTipToProcessCase(Url, id, "Bring the form");
            ECase.AddTipToCase(Url, id, "Ask for desk 3 & wait");
            // Both tips are kept in order and joined with a newline into RecentNotes, the
            // ampersand unchanged, and an empty tip is refused.
            Assert.Equal("Bring the form\nAsk for desk 3 & wait", EProcess.Get(Url, id).ProcessInfo.RecentNotes);
            Assert.NotEqual(0, EProcess.AddTipToProcessCase(Url, id, "").ReturnCode);
            EProcess.CancelCase(Url, id);
        }

        [Fact]
        public void ContentTemplateIsFoundByKeyObjectAndLanguage()
        {
            // Service 21's RequiresPayment template in en has the value 0, and asking for the same
            // key for service 12 throws.
            Assert.Equal("0", EContentTemplate.GetContentTemplate(Url, "RequiresPayment", 21, "en").ContentTemplate.ContentItem.Value);
            Assert.ThrowsAny<Exception>(() => EContentTemplate.GetContentTemplate(Url, "RequiresPayment", 12, "en"));
        }
    }
}
