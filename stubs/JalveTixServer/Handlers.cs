// The stand-in's dispatch table: one handler per path that the VALREVEX site reaches.
using System;
using System.Collections.Generic;
using System.Linq;
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using CultureInfo = System.Globalization.CultureInfo;
using NumberStyles = System.Globalization.NumberStyles;

namespace JalveTixServer
{
    public static partial class Program
    {
        private static void AddRoutes()
        {
            #region Licence, parameters, languages, event log
            On<ResultObjectBase>("Base/CanAccessModule", (q, r) =>
            {
                throw new Fail("The " + q.S("moduleCode") + " module has no valid licence on this server.", -4);
            });
            On<ObjectSystemParameter>("SystemParameter/GetVALREVEXConfigurations", (q, r) =>
                r.VALREVEXConfigurationsJson = string.Join("-*", S.Parameters.Select(p => p.Key + "|" + p.Value.Replace("&", "~"))));
            On<ObjectSystemParameter>("SystemParameter/Get", (q, r) =>
            {
                string value = Known(S.Parameters.ContainsKey(q.S("ParameterName")) ? S.Parameters[q.S("ParameterName")] : null, "system parameter", q.S("ParameterName"));
                r.SystemParameter = new SystemParameter { Name = q.S("ParameterName"), ParameterName = q.S("ParameterName"), ParameterValue = value };
            });
            On<ObjectSystemParameter>("SystemParameter/GetMWVersion", (q, r) => r.ReturnMessage = S.Version);
            On<ObjectLanguage>("Language/GetAll", (q, r) => r.ListLanguages = S.Languages);
            On<ResultObjectBase>("EventLog/Write", (q, r) =>
            {
                r.Id = ++EventCount;
                Console.WriteLine("Event " + r.Id + " [" + q.S("type") + "] " + q.S("source") + ": " + new string(q.S("description").Split('\n')[0].Take(200).ToArray()));
            });
            #endregion

            #region Customers and their sign-in
            On<ResultObjectBase>("Customer/Save", (q, r) =>
            {
                Customer customer = q.I("CustomerId") == 0 ? new Customer { Id = NextId++ } : CustomerOf(q.I("CustomerId"));
                if (q.S("PersonalId") != "" && S.Customers.Any(x => x.Id != customer.Id && Same(x.PersonalId, q.S("PersonalId"))))
                {
                    throw new Fail("Another customer has the personal id " + q.S("PersonalId") + ".");
                }
                if (q.S("PersonalId") + q.S("FirstName") + q.S("LastName") + q.S("EMail") == "")
                {
                    throw new Fail("A customer needs a personal id, a name or an e-mail address.");
                }
                customer.PersonalId = q.S("PersonalId");
                customer.FirstName = q.S("FirstName");
                customer.LastName = q.S("LastName");
                customer.Name = (customer.FirstName + " " + customer.LastName).Trim();
                customer.EMail = q.S("EMail");
                customer.TelNumber1 = q.S("TelNumber1");
                customer.TelNumber2 = q.S("TelNumber2");
                customer.Notes = q.S("Notes");
                customer.LanguageCode = q.S("LanguageCode");
                customer.IsActive = q.S("Active") != "false";
                Customer.CustomerSex sex;
                customer.Sex = Enum.TryParse(q.S("Sex"), true, out sex) && Enum.IsDefined(typeof(Customer.CustomerSex), sex) ? sex : Customer.CustomerSex.Unknown;
                customer.DOB = q.S("DOB") != "" ? q.D("DOB") : customer.DOB;
                customer.CustomProperties = q.S("CustomProperties") == "" ? new List<CustomProperty>()
                    : Util.CPStringToDictionary(q.S("CustomProperties")).Select(p => new CustomProperty { Id = p.Key, PropertyValue = p.Value }).ToList();
                if (!S.Customers.Contains(customer))
                {
                    S.Customers.Add(customer);
                }
                r.Id = customer.Id;
            });
            On<ObjectCustomer>("Customer/Get", (q, r) => r.Customer = CustomerOf(q.I("CustomerId")));
            On<ObjectCustomer>("Customer/GetByName", (q, r) => r.Customer = CustomerOf(Known(AccountOf(q.S("userName")), "account with the user name", q.S("userName")).CustomerId));
            On<ObjectCustomer>("Customer/GetByPersonalId", (q, r) =>
                r.Customer = Known(S.Customers.FirstOrDefault(x => q.S("PersonalId") != "" && Same(x.PersonalId, q.S("PersonalId"))), "customer with the personal id", q.S("PersonalId"), 58715));
            // The phone searches lead to a confirmation by e-mail, so they find only customers with a
            // name and an e-mail address.
            Func<Q, Customer, bool> byPhone = (q, c) => Digits(q.S("phoneNumber")) != "" && (Digits(c.TelNumber1) == Digits(q.S("phoneNumber")) || Digits(c.TelNumber2) == Digits(q.S("phoneNumber")))
                && !string.IsNullOrEmpty(c.EMail) && !string.IsNullOrEmpty(c.FirstName) && !string.IsNullOrEmpty(c.LastName);
            On<ObjectCustomerSearchResults>("Customer/SearchByPhoneNumber", (q, r) =>
                r.ListCustomerSearchResults = S.Customers.Where(c => byPhone(q, c))
                    .Select(c => new CustomerSearchResults { Id = c.Id, Name = c.Name, FirstName = c.FirstName, LastName = c.LastName, EMail = c.EMail, PersonalId = c.PersonalId }).ToList());
            On<ObjectCustomerGetFutureAppointmentsResults>("Customer/GetFutureAppointments2", (q, r) =>
            {
                CustomerOf(q.I("CustomerId"));
                r.ListCustomerGetFutureAppointmentsResults = Appointments.Where(a => a.CustomerId == q.I("CustomerId") && Active(a) && a.AppointmentDate >= Today).OrderBy(a => a.AppointmentDate)
                    .Select(a => new { a, s = ServiceOf(a.ServiceId) }).Where(x => q.I("UnitId") == 0 || x.s.UnitId == q.I("UnitId"))
                    .Select(x => new CustomerGetFutureAppointmentsResults
                    {
                        Id = x.a.Id, Name = x.s.Name, ProcessId = x.a.ProcessId, AppointmentDate = x.a.AppointmentDate, ServiceId = x.s.Id, ServiceName = x.s.Name,
                        ServiceTypeId = x.s.ServiceTypeId, ServiceTypeName = TypeOfService(x.s).Name, UnitId = x.s.UnitId, UnitName = x.s.UnitName, UnitAddress = x.s.UnitAddress,
                        ApptTypeId = x.a.AppointmentTypeId, ApptTypeName = x.a.AppointmentTypeName
                    }).ToList();
                r.HasAppointments = r.ListCustomerGetFutureAppointmentsResults.Count > 0;
            });
            On<ObjectCustomerForm>("CustomerForm/GetDefinitions", (q, r) =>
                r.CustomerForms = S.CustomerForms.Where(f => q.I("CustomerFormId") == 0 || f.CustomerFormId == q.I("CustomerFormId")).ToList());
            On<ObjectCustomerForm>("CustomerForm/GetDefinitionsWithCustomer", (q, r) =>
            {
                // Each field carries the customer's current value in DefaultValue.
                Customer customer = CustomerOf(q.I("CustomerId"));
                r.CustomerForms = S.CustomerForms.Where(f => q.I("CustomerFormId") == 0 || f.CustomerFormId == q.I("CustomerFormId")).Select(f => new CustomerForm
                {
                    Id = f.Id, CustomerFormId = f.CustomerFormId, Name = f.Name, FieldName = f.FieldName, ColumnName = f.ColumnName, ShowField = f.ShowField, IsMandatory = f.IsMandatory,
                    OrdinalPosition = f.OrdinalPosition, IsUsedAsPersonalId = f.IsUsedAsPersonalId, IsUsedAsSecondValidation = f.IsUsedAsSecondValidation,
                    DefaultValue = Convert.ToString(typeof(Customer).GetProperty(f.ColumnName) != null ? typeof(Customer).GetProperty(f.ColumnName).GetValue(customer) : f.DefaultValue) ?? ""
                }).ToList();
            });
            On<ObjectEntityTypes>("EntityTypes/GetCustomPropertiesWithFiltering", (q, r) =>
                r.ProcessCustomPropertiesDictionary = S.CustomProperties.Where(p => (p.IsActive || !q.B("activeOnly")) && Like(p.Name, q.S("cpNameLike")) && Like(p.Description, q.S("cpDescriptionLike"))
                    && Like(p.Argument1, q.S("cpArgument1Like")) && Like(p.Argument2, q.S("cpArgument2Like")) && Like(p.Argument3, q.S("cpArgument3Like"))).ToList());

            On<ObjectCustomerAuthentication>("CustomerAuthentication/ValidateCustomer", (q, r) =>
            {
                Account account = AccountOf(q.S("UserName"));
                if (account == null)
                {
                    throw new Fail("The user name or the password is not valid.", -3);
                }
                if (account.Password != q.S("Password"))
                {
                    throw new Fail("The password is not valid.", 1);
                }
                r.CustomerId = account.CustomerId;
                r.IsValidCustomer = r.IsValidUserName = true;
                r.PreviousSignInDate = account.LastSignInDate;
                r.LastSignInDate = account.LastSignInDate = new DateTime(DateTime.Now.Ticks);
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/CreateCustomerAuthentication", (q, r) =>
            {
                CustomerOf(q.I("CustomerId"));
                if (S.Accounts.Any(x => x.CustomerId == q.I("CustomerId")) || !Available(q.S("UserName"), q.I("CustomerId")) || q.S("Password") == "")
                {
                    throw new Fail("The customer already has an account, or the user name is taken or empty, or the password is empty.");
                }
                S.Accounts.Add(new Account { CustomerId = q.I("CustomerId"), UserName = q.S("UserName"), Password = q.S("Password"), PasswordQuestion = q.S("PasswordQuestion"), PasswordAnswer = q.S("PasswordAnswer") });
                r.CustomerId = r.Id = q.I("CustomerId");
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/AvailableNamesAccount", (q, r) => r.AvailableUserName = Available(q.S("username"), q.I("customerId")));
            On<ObjectCustomerAuthentication>("CustomerAuthentication/AvaialableUserName", (q, r) => r.AvailableUserName = Available(q.S("UserName"), q.I("customerId")));
            On<ObjectCustomerAuthentication>("CustomerAuthentication/CustomerAuthenticationUpdate", (q, r) =>
            {
                // Empty values keep what the account has.
                Account account = AccountOf(q.I("customerid"));
                if (!Available(q.S("userName"), account.CustomerId) && q.S("userName") != "")
                {
                    throw new Fail("The user name " + q.S("userName") + " is taken.");
                }
                account.UserName = q.S("userName") != "" ? q.S("userName") : account.UserName;
                account.Password = q.S("password") != "" ? q.S("password") : account.Password;
                account.PasswordQuestion = q.S("newpassquestion") != "" ? q.S("newpassquestion") : account.PasswordQuestion;
                account.PasswordAnswer = q.S("newpassanswerquestion") != "" ? q.S("newpassanswerquestion") : account.PasswordAnswer;
            });
            Action<Account, ObjectCustomerAuthentication> passInfo = (account, r) =>
            {
                r.Id = r.CustomerId = account.CustomerId;
                r.PasswordQuestion = account.PasswordQuestion;
                r.PasswordAnswer = account.PasswordAnswer;
            };
            On<ObjectCustomerAuthentication>("CustomerAuthentication/GetCustomerPassInfo", (q, r) => passInfo(AccountOf(q.I("CustomerId")), r));
            On<ObjectCustomerAuthentication>("CustomerAuthentication/GetPassInfoUserName", (q, r) => passInfo(Known(AccountOf(q.S("username")), "account with the user name", q.S("username")), r));
            On<ObjectCustomerAuthentication>("CustomerAuthentication/ResetPassword2", (q, r) =>
            {
                Account account = AccountOf(q.I("CustomerId"));
                if (!Same(account.PasswordAnswer, q.S("PasswordAnswer")) || q.S("PasswordAnswer") == "" || q.S("NewPassword") == "")
                {
                    throw new Fail("The answer to the password question is not correct, or the new password is empty.");
                }
                account.Password = q.S("NewPassword");
                r.CustomerId = account.CustomerId;
                r.WasNewPasswordReset = true;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/RecoverUserName", (q, r) =>
            {
                Customer customer = Known(S.Customers.FirstOrDefault(x => q.S("personalId") != "" && Same(x.PersonalId, q.S("personalId"))), "customer with the personal id", q.S("personalId"));
                r.CustomerId = AccountOf(customer.Id).CustomerId;
                r.ReturnMessage = "The user name was sent to " + customer.EMail + ".";
            });
            #endregion

            #region Flows, units, services, service and appointment types
            On<ObjectFlow>("Flow/GetFlowAll", (q, r) => r.FlowList = S.Flows.Where(f => q.S("FlowType") == "" || f.FlowType == q.I("FlowType")).ToList());
            On<ObjectFlow>("Flow/GetFlow", (q, r) => r.Flow = Known(S.Flows.FirstOrDefault(f => f.Id == q.I("FlowId")), "flow", q.I("FlowId")));
            On<ObjectStep>("Step/GetStepbyflowId", (q, r) => r.StepList = Known(S.Flows.FirstOrDefault(f => f.Id == q.I("FlowId")), "flow", q.I("FlowId")).Steps);

            On<ObjectUnit>("Unit/UnitsGetConfiguredFilteredWithPaging", (q, r) =>
            {
                // Sorted by distance when a position is given, else by nearness of zip code, else by name.
                List<Service> services = FindServices(q).ToList();
                decimal latitude, longitude;
                bool located = decimal.TryParse(q.S("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                    & decimal.TryParse(q.S("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude);
                List<Unit> units = S.Units.Where(u => u.IsActive && services.Any(s => s.UnitId == u.Id) && (Like(u.Name, q.S("searchPhrase")) || Like(u.Address, q.S("searchPhrase")))).ToList();
                foreach (Unit unit in units)
                {
                    double dy = (double)(unit.Latitude - latitude) * 111.2, dx = (double)(unit.Longitude - longitude) * 111.2 * Math.Cos((double)latitude * Math.PI / 180);
                    unit.Distance = unit.DistanceinKilometers = located ? (float)Math.Sqrt(dx * dx + dy * dy) : 0;
                    unit.DistanceinMiles = unit.DistanceinKilometers / 1.609f;
                    // The unit's first free slot among the asked services.
                    Calendar next = Calendars.Where(c => c.UnitId == unit.Id && services.Any(s => s.Id == c.ServiceId)).OrderBy(c => c.CalendarDate)
                        .FirstOrDefault(c => FreeStarts(c, DurationOf(q.I("appointmentTypeId"))).Count > 0);
                    unit.CloseNextAvailableCalendarInfo = next;
                    unit.CloseNextAvailableCalendarId = next == null ? 0 : next.Id;
                    unit.CloseNextAvailableServiceId = next == null ? 0 : next.ServiceId;
                    unit.CloseNextAvailableStartTime = next == null ? 0 : FreeStarts(next, DurationOf(q.I("appointmentTypeId")))[0];
                }
                r.UnitList = Page(r, located ? units.OrderBy(u => u.Distance) : q.I("zipcode") > 0 ? units.OrderBy(u => Math.Abs(u.OTZipCode - q.I("zipcode"))) : units.OrderBy(u => u.OTUnitName), q);
                r.Unit = null;
            });
            On<ObjectUnit>("Unit/Get", (q, r) => r.Unit = UnitOf(q.I("UnitId")));

            On<ObjectService>("Service/GetServicesByFilteringGroupByNameAndUnitsPaging", (q, r) =>
            {
                // groupingType 0 lists the services; otherwise they are grouped by name across units.
                IEnumerable<Service> services = FindServices(q).Where(s => Like(s.Name, q.S("searchPhrase"))).OrderBy(s => s.Name).ThenBy(s => s.UnitName);
                if (q.I("groupingType") == 0)
                {
                    r.ServiceList = Page(r, services, q);
                }
                else
                {
                    r.ServicesListByGroup = Page(r, services.GroupBy(s => s.Name).Select((g, i) => new ServiceGroup
                    {
                        Id = i + 1, Name = g.Key, OT_ServiceName = g.Key, ServicesInGroup = g.ToList(), UnitsInGroup = g.Select(s => UnitOf(s.UnitId)).ToList()
                    }), q);
                }
            });
            On<ObjectService>("Service/GetServicesByFiltering", (q, r) => r.ServiceList = FindServices(q).ToList());
            On<ObjectService>("Service/Get", (q, r) => r.ServiceList = FindServices(q).ToList());
            On<ObjectService>("Service/GetExtended", (q, r) =>
            {
                Service service = ServiceOf(q.I("serviceId"));
                r.ServiceInfoExtended = new ServiceInfoExtended
                {
                    ServiceInformation = service, UnitInformation = UnitOf(service.UnitId),
                    AllowedAppointmentsTypes = S.AppointmentTypes.Where(t => t.ServiceTypeId == service.ServiceTypeId).Select(t => new AppointmentsTypes
                    {
                        Id = t.Id, Name = t.Name, ExtRef = t.ExtRef, IsActive = t.IsActive, ServiceTypeId = t.ServiceTypeId, OTName = t.OTAppointmentTypeName, IsLinked = true
                    }).ToList()
                };
            });
            On<ObjectSystemParameter>("Service/CheckExistClassificationId", (q, r) =>
            {
                List<int> marks;
                ServiceOf(q.I("ServiceId"));
                bool has = S.ServiceClassifications.TryGetValue(q.I("ServiceId"), out marks) && marks.Contains(q.I("ClassificationId"));
                r.SystemParameter = new SystemParameter { ParameterName = "ClassificationExists", ParameterValue = has ? "1" : "0" };
            });
            On<ObjectServiceType>("ServiceType/GetByFilteringWithPaging", (q, r) =>
            {
                List<Service> services = FindServices(q).ToList();
                r.ListServiceType = Page(r, S.ServiceTypes.Where(t => services.Any(s => s.ServiceTypeId == t.Id)), q);
            });

            Func<Q, List<AppointmentType>> findTypes = q =>
            {
                List<Service> services = FindServices(q).ToList();
                string name = q.S("appointmentTypeName") != "" ? q.S("appointmentTypeName") : q.S("qfAppTypeName");
                return S.AppointmentTypes.Where(t => services.Any(s => s.ServiceTypeId == t.ServiceTypeId) && Same(t.Name, name) && Same(t.ExtRef, q.S("extRef")) && Like(t.Name, q.S("searchPhrase"))).ToList();
            };
            // groupingType 0 (and GetGroupName) makes one group per appointment type, with the type's id;
            // otherwise the types are grouped by service type.
            Action<Q, ObjectAppoimentsTypes, bool> groupTypes = (q, r, byServiceType) =>
            {
                List<AppointmentType> types = findTypes(q);
                foreach (AppointmentType type in types)
                {
                    ServiceType serviceType = S.ServiceTypes.First(x => x.Id == type.ServiceTypeId);
                    type.ServiceTypeName = serviceType.Name;
                    type.ServiceTypeExtRef = serviceType.ExtRef;
                }
                r.AppoimentsTypes = types.Select(t => new AppointmentsTypes { Id = t.Id, Name = t.Name, ExtRef = t.ExtRef, IsActive = t.IsActive, ServiceTypeId = t.ServiceTypeId, OTName = t.OTAppointmentTypeName, IsLinked = true }).ToList();
                r.AppointmentsTypesGroup = Page(r, types.GroupBy(t => byServiceType ? -t.ServiceTypeId : t.Id).Select(g => new AppointmentTypeGroup
                {
                    Id = Math.Max(0, g.Key), Name = byServiceType ? g.First().ServiceTypeName : g.First().Name, ExtRef = byServiceType ? g.First().ServiceTypeExtRef : g.First().ExtRef,
                    GroupAppTypeDisplayName = byServiceType ? g.First().ServiceTypeName : g.First().OTAppointmentTypeName, ServiceTypeName = g.First().ServiceTypeName,
                    ServiceTypeExtRef = g.First().ServiceTypeExtRef, AppointmentTypesDefinitionList = g.ToList()
                }), q);
                r.AllApptTypeSameServiceTypeExtref = types.Select(t => t.ServiceTypeExtRef).Distinct().Count() == 1;
            };
            On<ObjectAppoimentsTypes>("AppoimentsTypes/GetGropedByFiltering", (q, r) => groupTypes(q, r, q.I("groupingType") != 0));
            On<ObjectAppoimentsTypes>("AppoimentsTypes/GetGroupName", (q, r) => groupTypes(q, r, false));
            #endregion

            #region Calendars, slots and appointments
            Func<Q, IEnumerable<Calendar>> findCalendars = q =>
            {
                List<Service> services = FindServices(q).ToList();
                DateTime from = q.D("FromDate").Date, to = q.D("ToDate").Date;
                int duration = DurationOf(q.I("appointmentTypeId"));
                return Calendars.Where(c => services.Any(s => s.Id == c.ServiceId) && c.CalendarDate >= from && c.CalendarDate <= to).OrderBy(c => c.CalendarDate).ThenBy(c => c.ServiceId).Select(c => Counted(c, duration));
            };
            On<ObjectService>("Service/GetCalendars", (q, r) => r.Calendars = findCalendars(q).ToList());
            On<ObjectCalendar>("Calendar/GetCalendarsWithFiltering", (q, r) =>
            {
                r.CalendarsByFilteringResult = findCalendars(q).ToList();
                Calendar best = r.CalendarsByFilteringResult.FirstOrDefault(c => !c.IsFull);
                r.BestServiceMatch = best == null ? 0 : best.ServiceId;
                r.BestServiceTypeIdMatch = best == null ? 0 : ServiceOf(best.ServiceId).ServiceTypeId;
            });
            On<ObjectCalendar>("Calendar/GetCalendarById", (q, r) => r.Calendar = Counted(CalendarOf(q.I("CalendarId")), S.SlotMinutes));
            On<ObjectGroupCalendarSlots>("Calendar/GetSlotsGrouped2", (q, r) =>
            {
                Calendar calendar = CalendarOf(q.I("CalendarId"));
                int duration = DurationOf(q.I("AppointmentTypeId"));
                r.GroupCalendarSlots = FreeStarts(calendar, duration).Select(start => new GroupCalendarSlot
                {
                    Id = Ordinal(start), GroupStartTime = start, GroupDuration = duration, GroupEndTime = start + duration,
                    GroupStartTimeDisplay = Today.AddMinutes(start).ToString("h:mm tt", CultureInfo.InvariantCulture),
                    GroupEntTimeDisplay = Today.AddMinutes(start + duration).ToString("h:mm tt", CultureInfo.InvariantCulture)
                }).ToList();
            });
            On<ResultObjectBase>("Calendar/CustomLockSlots", (q, r) =>
            {
                // Holds the slot for blockingTime minutes; fistLockedSlot is the slot's ordinal.
                Calendar calendar = CalendarOf(q.I("calendarId"));
                int duration = DurationOf(q.I("appointmentTypeId"));
                if (!FreeStarts(calendar, duration).Contains(q.I("startTime")))
                {
                    throw new Fail("The slot at " + Util.MinutesToTimeString(q.I("startTime")) + " is not free.");
                }
                Locks.Add(new SlotLock { CalendarId = calendar.Id, Ordinal = Ordinal(q.I("startTime")), Start = q.I("startTime"), Duration = duration, Expires = DateTime.Now.AddMinutes(Math.Max(1, q.I("blockingTime"))) });
                r.fistLockedSlot = Ordinal(q.I("startTime"));
            });
            On<ResultObjectBase>("Calendar/CalendarUnlockSlots", (q, r) =>
            {
                Calendar calendar = CalendarOf(q.I("CalendarId"));
                Locks.RemoveAll(x => x.CalendarId == calendar.Id && x.Ordinal == q.I("firstLockedSlots"));
            });
            On<ResultObjectBase>("Service/ServiceSetAppoiment", (q, r) =>
                r.Id = Book(q.I("ServiceId"), q.I("CustomerId"), q.D("DateandTime"), q.I("CalendarId"), q.I("AppoimentTypeId"), q.I("SlotOrdinalNumber"), q.I("Duration")).Id);
            On<ResultObjectBase>("Process/ProcessRecheduleAppointment", (q, r) =>
            {
                AppointmentGetResults original = Appointments.FirstOrDefault(a => a.ProcessId == q.I("OriginalProcessId") && Active(a));
                Known(original, "active appointment for the process", q.I("OriginalProcessId"));
                ReasonOf(q.I("CancelReasonId"));
                // The original's own slot counts as free while the new one is booked.
                original.CurrentEntityStatus = EntityType.EntityStatus.Cancelled;
                try
                {
                    r.Id = Book(q.I("ServiceId"), original.CustomerId, q.D("DateandTime"), 0, q.I("AppoimentTypeId"), q.I("SlotOrdinalNumber"), 0).Id;
                }
                finally
                {
                    original.CurrentEntityStatus = EntityType.EntityStatus.Unknown;
                }
                Cancel(original.ProcessId, q.I("CancelReasonId"));
            });
            On<ResultObjectBase>("Process/ProcessCancelAppointment", (q, r) => Cancel(AllowedToCancel(q.I("ProccessId")), q.I("CancelReasonId")));
            On<ObjectAppointmentGetResults>("Appointment/Get", (q, r) =>
            {
                r.AppointmentInformation = WithCustomer(AppointmentOf(q.I("AppointmentId")));
                AppointmentType type = S.AppointmentTypes.FirstOrDefault(t => t.Id == r.AppointmentInformation.AppointmentTypeId);
                r.AppointmentAppTypeInformation = type == null ? null : new AppointmentsTypes { Id = type.Id, Name = type.Name, ExtRef = type.ExtRef, ServiceTypeId = type.ServiceTypeId, OTName = type.OTAppointmentTypeName };
            });
            On<ObjectAppointmentGetResults>("Appointment/GetByRelatedPhoneNumber", (q, r) =>
                r.AppointmentSearchResults = Appointments.Where(a => Active(a) && a.AppointmentDate >= Today && S.Customers.Any(c => c.Id == a.CustomerId && byPhone(q, c))).Select(WithCustomer).ToList());
            #endregion

            #region E-tickets and their queue
            On<ResultObjectBase>("Process/ProcessEnqueue", (q, r) =>
            {
                Service service = ServiceOf(q.I("serviceId"));
                if (q.I("CustomerId") != 0)
                {
                    CustomerOf(q.I("CustomerId"));
                }
                r.Id = NextId++;
                Processes.Add(new Process
                {
                    Id = r.Id, CaseId = r.Id, Name = q.S("Subject") != "" ? q.S("Subject") : service.Name, RecentNotes = q.S("Notes"), CurrentServiceId = service.Id, CurrentLocationId = service.UnitId,
                    CustomerId = q.I("CustomerId"), CurrentEntityStatus = EntityType.EntityStatus.Expected, EntityId = service.ServicePrefix + r.Id
                });
                Queued[r.Id] = DateTime.Now;
            });
            Func<Q, Process> ticket = q =>
            {
                Process process = ProcessOf(q.I("ProcessId"));
                if (process.CurrentAppoimentId != 0 || process.CurrentEntityStatus == EntityType.EntityStatus.Cancelled)
                {
                    throw new Fail("The process " + process.Id + " is not an open e-ticket.");
                }
                return process;
            };
            On<ResultObjectBase>("Process/CancelCase", (q, r) => ticket(q).CurrentEntityStatus = EntityType.EntityStatus.Cancelled);
            On<ResultObjectBase>("Process/UnfrezzeCase", (q, r) =>
            {
                Process process = ticket(q);
                if (process.CurrentEntityStatus != EntityType.EntityStatus.Expected)
                {
                    throw new Fail("The e-ticket " + process.Id + " is already checked in.");
                }
                process.CurrentEntityStatus = EntityType.EntityStatus.Waiting;
            });
            On<ResultObjectBase>("Process/RequeueAbsent", (q, r) =>
            {
                // The ticket goes back to the end of its queue.
                ticket(q).CurrentEntityStatus = EntityType.EntityStatus.Waiting;
                Queued[q.I("ProcessId")] = DateTime.Now;
            });
            On<ObjectProcess>("Process/Get", (q, r) => r.ProcessInfo = Placed(ProcessOf(q.I("ProcessId"))));
            On<ObjectCase>("Case/CaseGetbyCustomerId", (q, r) =>
            {
                CustomerOf(q.I("CustomerId"));
                r.CaseList = Processes.Where(p => p.CustomerId == q.I("CustomerId") && p.CurrentAppoimentId == 0 && p.CurrentEntityStatus != EntityType.EntityStatus.Cancelled).Select(p =>
                {
                    Service service = ServiceOf(p.CurrentServiceId);
                    Unit unit = UnitOf(service.UnitId);
                    return new Case
                    {
                        Id = p.Id, CaseId = p.CaseId, ProcessId = p.Id, Name = p.Name, Subject = p.Name, QCode = p.EntityId, QNumber = p.Id, ReferenceDate = new DateTime(Queued[p.Id].Ticks),
                        CustomerId = p.CustomerId, InitialServiceId = service.Id, LanguageCode = q.S("LanguageCode"), CurrentEntityStatus = p.CurrentEntityStatus,
                        QFServiceId = service.Id, QFUnitId = unit.Id, QFServiceName = service.Name, QFUnitName = unit.Name, OTServiceName = service.OTServiceName, OTUnitName = unit.OTUnitName,
                        UnitAddres = unit.Address, UnitTelephone = unit.TelNumber
                    };
                }).ToList();
            });
            On<ObjectVALREVEX_QueueTracker>("VALREVEXQueueTracker/Get", (q, r) =>
            {
                // The waiting e-tickets of the process's service up to it, at most MaxElements of them.
                Process process = Placed(ProcessOf(q.I("ProcessId")));
                r.ProcessQueueTrackerInfo = Processes.Where(p => p.CurrentAppoimentId == 0 && p.CurrentServiceId == process.CurrentServiceId && Waiting(p) && Queued[p.Id] <= Queued[process.Id])
                    .OrderBy(p => Queued[p.Id]).Select(p => new VALREVEX_QueueTracker
                    {
                        Id = p.Id, ProcessId = p.Id, CaseId = p.CaseId, QCode = p.EntityId, QNumber = p.Id, QueuePosition = Placed(p).QueuePosition.Value,
                        ExpectedArrivalDate = new DateTime(Queued[p.Id].Ticks), IsProcessPosition = p.Id == process.Id, CurrentEntityStatus = p.CurrentEntityStatus
                    }).Reverse().Take(Math.Max(1, q.I("MaxElements"))).Reverse().ToList();
            });
            #endregion

            #region Trusted devices, mail, images, content templates
            On<ObjectVALREVEX_CustomerTrustedDevice>("Customer/TrustedDeviceBelongToCustomer", (q, r) =>
            {
                // A device that no other customer has saved may be taken by this one.
                CustomerOf(q.I("CustomerId"));
                r.BelongsToCustomer = !Devices.Any(d => d.UUID == q.S("UUID") && d.CustomerId != q.I("CustomerId"));
            });
            On<ObjectVALREVEX_CustomerTrustedDevice>("Customer/CustomerTrustedDeviceSave", (q, r) =>
            {
                CustomerOf(q.I("CustomerId"));
                if (q.S("UUID") == "" || Devices.Any(d => d.UUID == q.S("UUID") && d.CustomerId != q.I("CustomerId")))
                {
                    throw new Fail("The device id is empty or belongs to another customer.");
                }
                VALREVEX_CustomerTrustedDevice device = Devices.FirstOrDefault(d => d.UUID == q.S("UUID"));
                if (device == null)
                {
                    Devices.Add(device = new VALREVEX_CustomerTrustedDevice { Id = NextId++, CustomerId = q.I("CustomerId"), UUID = q.S("UUID"), ReferenceDate = Today });
                }
                device.Name = device.UUName = q.S("UUName");
                device.AutoSignIn = q.B("AutoSignIn");
                device.LastActionDate = Today;
                device.Username = S.Accounts.Where(a => a.CustomerId == device.CustomerId).Select(a => a.UserName).FirstOrDefault();
                r.TrustedDeviceSaveResult = device.Id;
            });
            On<ObjectVALREVEX_CustomerTrustedDevice>("Customer/CustomerTrustedDeviceGet", (q, r) =>
                r.TrustedDeviceList = Devices.Where(d => d.CustomerId == CustomerOf(q.I("CustomerId")).Id && (q.I("CTDI") == 0 || d.Id == q.I("CTDI"))).ToList());
            On<ObjectVALREVEX_CustomerTrustedDevice>("Customer/CustomerTrustedDeviceDeleteByUUID", (q, r) =>
            {
                if (Devices.RemoveAll(d => d.CustomerId == q.I("CustomerId") && d.UUID == q.S("UUID")) == 0)
                {
                    throw new Fail("The customer " + q.I("CustomerId") + " has no trusted device " + q.S("UUID") + ".");
                }
                r.TrustedDeviceDeleteResult = true;
            });
            On<ResultObjectBase>("Mail/GetBody", (q, r) =>
            {
                // The HTML summary of an appointment (ActionType 1) or an e-ticket (ActionType 5).
                Process process = Placed(ProcessOf(q.I("ProcessId")));
                Service service = ServiceOf(process.CurrentServiceId);
                Customer customer = S.Customers.FirstOrDefault(c => c.Id == process.CustomerId) ?? new Customer();
                AppointmentGetResults appointment = Appointments.FirstOrDefault(a => a.ProcessId == process.Id);
                string what = appointment != null
                    ? "<h3>Appointment " + appointment.QCode + "</h3><p>" + appointment.AppointmentDate.ToString("dddd, MMMM d, yyyy 'at' h:mm tt", CultureInfo.InvariantCulture) + (appointment.AppointmentTypeName != "" ? ", " + appointment.AppointmentTypeName : "") + "</p>"
                    : "<h3>E-ticket " + process.EntityId + "</h3><p>Place in the queue: " + process.QueuePosition + "</p>";
                // The images and the barcode go as [IMAGE:id] and [BARCODE:code] markers, which the site turns into img tags.
                r.ReturnExtraMessage = string.Concat(S.Images.Select(i => "[IMAGE:" + i.Id + "]")) + what + "<p>" + service.Name + ", " + service.UnitName + ", " + service.UnitAddress + "</p><p>" + customer.Name + "</p><p>Status: " + process.CurrentEntityStatus + "</p>"
                    + "<p>[BARCODE:" + (appointment != null ? appointment.QCode : process.EntityId) + "]</p>";
            });
            // An address sent for validation answers from its white-list status; others need an "@".
            On<ObjectVALREVEX_EmailWhiteList>("VALREVEX_EmailWhiteList/IsEmailValid", (q, r) => r.IsEmailValid = WhiteList.ContainsKey(q.I("customerId"))
                ? WhiteList[q.I("customerId")].Status == VALREVEX_EmailWhiteList.EmailStatus.Valid : (CustomerOf(q.I("customerId")).EMail ?? "").Contains("@"));
            On<ObjectImage>("Mail/GetImage", (q, r) => r.ImageResult = Known(S.Images.FirstOrDefault(x => x.Id == q.I("ImageId")), "image", q.I("ImageId")));
            On<ObjectContentTemplate>("ContentTemplate/GetObjectContentTemplatesItems", (q, r) =>
                r.ContentTemplateItems = S.ContentTemplates.Where(t => t.ObjectType == q.I("objectType") && t.ContentItem.ObjectId == q.I("objectId") && (string.IsNullOrEmpty(t.ContentItem.LanguageCode) || Same(t.ContentItem.LanguageCode, q.S("languageCode")))).ToList());
            #endregion
        }
    }
}
