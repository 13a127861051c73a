// The stand-in's answers to the library's own calls about units, services, statistics, calendars,
// appointments, processes, the web's current information and content templates.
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
        private static readonly List<OT_WebCurrentInformation> WebInformation = new List<OT_WebCurrentInformation>();

        /// <summary>
        /// True when the unit works at this minute of today (units close on Sundays).
        /// </summary>
        private static bool OpenNow(Unit unit)
        {
            int now = (int)DateTime.Now.TimeOfDay.TotalMinutes;
            return Today.DayOfWeek != DayOfWeek.Sunday && (now >= unit.UnitFrom1 && now < unit.UnitTo1 || now >= unit.UnitFrom2 && now < unit.UnitTo2);
        }

        private static decimal? Coordinate(Q q, string name)
        {
            decimal value;
            if (q.S(name) == "")
            {
                return null;
            }
            if (!decimal.TryParse(q.S(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new Fail("The parameter " + name + " is not a coordinate: " + q.S(name));
            }
            return value;
        }

        /// <summary>
        /// Waiting e-tickets and waits in minutes, check-ins, arrivals of the last hour, the next
        /// appointment, and how much of the service's calendars is booked or held.
        /// </summary>
        private static ServiceStats StatsOf(Service service)
        {
            List<Process> processes = Processes.Where(p => p.CurrentServiceId == service.Id).ToList();
            List<int> waits = processes.Where(p => p.CurrentAppoimentId == 0 && Waiting(p)).Select(p => (int)(DateTime.Now - Queued[p.Id]).TotalMinutes).ToList();
            List<Calendar> calendars = Calendars.Where(c => c.ServiceId == service.Id).Select(c => Counted(c, S.SlotMinutes)).ToList();
            int slots = calendars.Sum(c => (c.WHTo1 - c.WHFrom1 + c.WHTo2 - c.WHFrom2) / S.SlotMinutes);
            AppointmentGetResults next = Appointments.Where(a => Active(a) && a.ServiceId == service.Id && a.AppointmentDate >= DateTime.Now).OrderBy(a => a.AppointmentDate).FirstOrDefault();
            return new ServiceStats
            {
                ServiceId = service.Id, ServiceName = service.Name, UnitId = service.UnitId, WaitingCount = waits.Count, MaxWT = waits.DefaultIfEmpty().Max(),
                AvgWT = (int)waits.DefaultIfEmpty().Average(), InServiceCount = processes.Count(p => p.CurrentEntityStatus == EntityType.EntityStatus.CheckedIn),
                TotalServed = processes.Count(p => p.CurrentEntityStatus == EntityType.EntityStatus.Served), HourlyArrivalRate = processes.Count(p => Queued[p.Id] > DateTime.Now.AddHours(-1)),
                NextAppointmentTime = next == null ? new DateTime() : next.AppointmentDate, CalendarUtilizationWeight = slots,
                AvgCalendarUtilizationPct = slots == 0 ? 0 : Math.Round(100m * (slots - calendars.Sum(c => c.VacantSlotsCount)) / slots, 2)
            };
        }

        /// <summary>
        /// The unit's figures summed over its services, and its application users by status.
        /// </summary>
        private static UnitStats UnitStatsOf(Unit unit, bool withServices)
        {
            List<ServiceStats> services = S.Services.Where(s => s.UnitId == unit.Id).Select(StatsOf).ToList();
            List<AppUser> users = S.AppUsers.Where(u => u.CurrentUnitId == unit.Id).ToList();
            int waiting = services.Sum(s => s.WaitingCount);
            return new UnitStats
            {
                UnitId = unit.Id, UnitName = unit.Name, WaitingCount = waiting, MaxWT = services.Select(s => s.MaxWT).DefaultIfEmpty().Max(),
                AvgWT = waiting == 0 ? 0 : services.Sum(s => s.AvgWT * s.WaitingCount) / waiting, InServiceCount = services.Sum(s => s.InServiceCount), TotalServed = services.Sum(s => s.TotalServed),
                AvgCalendarUtilizationPct = services.Count == 0 ? 0 : Math.Round(services.Average(s => s.AvgCalendarUtilizationPct), 2),
                SignedInAgentsCount = users.Count(u => u.StatusId != AppUser.UserStatus.SignedOut), SignedOutAgentsCount = users.Count(u => u.StatusId == AppUser.UserStatus.SignedOut),
                IdleAgentsCount = users.Count(u => u.StatusId == AppUser.UserStatus.Idle), AvailableAgentsCount = users.Count(u => u.StatusId == AppUser.UserStatus.Available),
                InServiceAgentsCount = users.Count(u => u.StatusId == AppUser.UserStatus.InService), BackOfficeAgentsCount = users.Count(u => u.StatusId == AppUser.UserStatus.BackOfficeTask),
                ServiceStatsList = withServices ? services : new List<ServiceStats>()
            };
        }

        private static List<Service> LinkedServices(Q q)
        {
            return FindServices(q).Where(s => !q.B("OnlyLinked") || s.IsLinked).OrderBy(s => s.Name).ThenBy(s => s.UnitName).ToList();
        }

        private static OT_WebCurrentInformation InformationOf(string token)
        {
            return Known(WebInformation.FirstOrDefault(x => token != "" && x.Token == token), "current information with the token", token);
        }

        private static void AddLibraryQueueRoutes()
        {
            #region Units, services, service and appointment types, statistics
            // Units with a service that the filters allow, nearest first when a position or zip code
            // is given; the filterWHW variants keep the units working now.
            Action<Q, ObjectUnit> units = (q, r) =>
            {
                List<Service> services = LinkedServices(q);
                decimal? latitude = Coordinate(q, "Latitude"), longitude = Coordinate(q, "Longitude");
                int zip = q.I("ZipCode");
                bool open = q.B("FilterUnitWH") || q.B("filterWHW") || q.B("filterFIFOWHW");
                List<Unit> found = S.Units.Where(u => u.IsActive && (!q.B("OnlyLinked") || u.IsLinked) && services.Any(s => s.UnitId == u.Id) && (!open || OpenNow(u))).ToList();
                foreach (Unit unit in found)
                {
                    double dy = (double)(unit.Latitude - latitude.GetValueOrDefault()) * 111.2, dx = (double)(unit.Longitude - longitude.GetValueOrDefault()) * 111.2 * Math.Cos((double)latitude.GetValueOrDefault() * Math.PI / 180);
                    unit.Distance = unit.DistanceinKilometers = latitude.HasValue && longitude.HasValue ? (float)Math.Sqrt(dx * dx + dy * dy) : 0;
                    unit.DistanceinMiles = unit.DistanceinKilometers / 1.609f;
                    unit.UnitIsOpen = OpenNow(unit);
                }
                r.UnitList = (latitude.HasValue && longitude.HasValue ? found.OrderBy(u => u.Distance) : found.OrderBy(u => zip > 0 ? Math.Abs(u.OTZipCode - zip) : 0).ThenBy(u => u.OTUnitName)).ToList();
                r.Services = services.Where(s => found.Any(u => u.Id == s.UnitId)).ToList();
            };
            On("Unit/GetUnitsConfigured", units);
            On("Unit/GetUnitsConfiguredByZipCode", units);
            On("Unit/GetUnitsConfiguredByZipCodeServiceName", units);
            Action<Q, ObjectUnit> located = (q, r) =>
            {
                if (Coordinate(q, "Latitude") == null || Coordinate(q, "Longitude") == null)
                {
                    throw new Fail("A latitude and a longitude are needed.");
                }
                units(q, r);
            };
            On("Unit/GetUnitsConfiguredByLatLog", located);
            On("Unit/GetUnitsConfiguredByLatLogServiceName", located);

            On<ObjectService>("Service/GetServicesByFilteringByUnitIdAndName", (q, r) => r.ServiceList = LinkedServices(q));
            On<ObjectService>("Service/GetServicesByFilteringGroupByName", (q, r) =>
                r.ServicesListByGroup = LinkedServices(q).GroupBy(s => s.Name).Select((g, i) => new ServiceGroup
                {
                    Id = i + 1, Name = g.Key, OT_ServiceName = g.Key, ServicesInGroup = g.ToList(), UnitsInGroup = g.Select(s => UnitOf(s.UnitId)).ToList()
                }).ToList());
            On<ObjectServiceNameResult>("Service/GetServicesByFilteringGroupByNameAndUnits", (q, r) =>
                r.ServiceNameResult = LinkedServices(q).GroupBy(s => s.Name).Select(g =>
                {
                    List<ServiceStats> stats = g.Select(StatsOf).ToList();
                    List<Unit> inGroup = g.Select(s => UnitOf(s.UnitId)).ToList();
                    return new ServiceNameResult
                    {
                        Service = g.First(), Units = inGroup, WaitingCount = stats.Sum(s => s.WaitingCount), MaxWT = stats.Max(s => s.MaxWT), AvgWT = stats.Max(s => s.AvgWT),
                        UnitIsOpen = inGroup.Any(OpenNow), ServiceIsOpen = inGroup.Any(OpenNow)
                    };
                }).ToList());
            On<ObjectServiceType>("ServiceType/Get", (q, r) =>
                r.ListServiceType = q.I("ServiceTypeId") == 0 ? S.ServiceTypes : new List<ServiceType> { Known(S.ServiceTypes.FirstOrDefault(t => t.Id == q.I("ServiceTypeId")), "service type", q.I("ServiceTypeId")) });
            On<ObjectServiceType>("ServiceType/GetByFiltering", (q, r) =>
            {
                List<Service> services = LinkedServices(q);
                r.ListServiceType = S.ServiceTypes.Where(t => services.Any(s => s.ServiceTypeId == t.Id)).ToList();
            });
            On<ObjectServiceType>("ServiceType/GetByAppointmentTypeName", (q, r) =>
                r.ListServiceType = S.ServiceTypes.Where(t => (t.IsActive || !q.B("ActiveOnly")) && S.AppointmentTypes.Any(a => a.ServiceTypeId == t.Id && Same(a.Name, q.S("qfAppTypeName")))).ToList());
            On<ObjectAppoimentsTypes>("AppoimentsTypes/Get", (q, r) =>
            {
                // One group per appointment type, as GetGropedByFiltering groups them.
                List<AppointmentType> types = S.AppointmentTypes.Where(t => (q.I("AppointmentTypeId") == 0 || t.Id == q.I("AppointmentTypeId")) && (q.I("ServiceTypeId") == 0 || t.ServiceTypeId == q.I("ServiceTypeId"))).ToList();
                Known(types.FirstOrDefault(), "appointment type", q.I("AppointmentTypeId") + " of the service type " + q.I("ServiceTypeId"));
                r.AppoimentsTypes = types.Select(t => new AppointmentsTypes { Id = t.Id, Name = t.Name, ExtRef = t.ExtRef, IsActive = t.IsActive, ServiceTypeId = t.ServiceTypeId, OTName = t.OTAppointmentTypeName, IsLinked = true }).ToList();
                r.AppointmentsTypesGroup = types.Select(t => new AppointmentTypeGroup { Id = t.Id, Name = t.Name, ExtRef = t.ExtRef, GroupAppTypeDisplayName = t.OTAppointmentTypeName, AppointmentTypesDefinitionList = new List<AppointmentType> { t } }).ToList();
            });
            Routes["AppoimentsTypes/GetGropedByFilteringFIFO"] = Routes["AppoimentsTypes/GetGropedByFiltering"];

            On<ObjectServiceStats>("ServiceStats/Get", (q, r) => r.ServiceStats = StatsOf(ServiceOf(q.I("ServiceId"))));
            On<ObjectServiceStats>("ServiceStats/GetAll", (q, r) => r.ServiceStatsList = S.Services.Select(StatsOf).ToList());
            On<ObjectServiceStats>("ServiceStats/GetAllByUnit", (q, r) => r.ServiceStatsList = S.Services.Where(s => s.UnitId == UnitOf(q.I("UnitId")).Id).Select(StatsOf).ToList());
            On<ObjectUnitStats>("UnitStats/Get", (q, r) => r.UnitStats = UnitStatsOf(UnitOf(q.I("UnitId")), true));
            On<ObjectUnitStats>("UnitStats/GetAll", (q, r) => r.UnitStatsList = S.Units.Select(u => UnitStatsOf(u, false)).ToList());
            On<ObjectUnitStats>("UnitStats/GetAllWithServices", (q, r) => r.UnitStatsList = S.Units.Select(u => UnitStatsOf(u, true)).ToList());
            #endregion

            #region Calendars and appointments
            On<ObjectGroupCalendarSlots>("Calendar/GetSlotsGrouped", (q, r) =>
            {
                // The booked slots, and unless appointmentsOnly, the vacant and the held ones as asked;
                // a UserName must be an application user's.
                Calendar calendar = CalendarOf(q.I("CalendarId"));
                if (q.S("UserName") != "")
                {
                    Known(S.AppUsers.FirstOrDefault(u => Same(u.Name, q.S("UserName"))), "application user named", q.S("UserName"));
                }
                bool others = !q.B("appointmentsOnly");
                List<CalendarSlot> vacant = (others && q.B("includeVacantTime") ? FreeStarts(calendar, S.SlotMinutes) : new List<int>())
                    .Select(start => new CalendarSlot { StartTime = start, Duration = S.SlotMinutes, Status = CalendarSlot.CalendarSlotStatus.Vacant }).ToList();
                IEnumerable<CalendarSlot> slots = Appointments.Where(a => Active(a) && a.ServiceId == calendar.ServiceId && a.AppointmentDate.Date == calendar.CalendarDate)
                    .Select(a => new CalendarSlot { StartTime = (int)a.AppointmentDate.TimeOfDay.TotalMinutes, Duration = a.AppointmentDuration, Status = CalendarSlot.CalendarSlotStatus.Booked, AppointmentId = a.Id, QNumber = a.QNumber })
                    .Concat(Locks.Where(x => others && q.B("includeReservedTime") && x.CalendarId == calendar.Id)
                        .Select(x => new CalendarSlot { StartTime = x.Start, Duration = x.Duration, Status = CalendarSlot.CalendarSlotStatus.Locked, LockExpiration = x.Expires }))
                    .Concat(vacant);
                r.GroupCalendarSlots = slots.OrderBy(s => s.StartTime).Select(s =>
                {
                    s.CalendarId = calendar.Id;
                    s.CalendarDate = calendar.CalendarDate;
                    s.ServiceId = calendar.ServiceId;
                    s.ServiceName = calendar.ServiceName;
                    s.OrdinalNumber = Ordinal(s.StartTime);
                    return new GroupCalendarSlot
                    {
                        Id = s.OrdinalNumber, GroupStartTime = s.StartTime, GroupDuration = s.Duration, GroupEndTime = s.StartTime + s.Duration, CalendarSlotsList2 = new List<CalendarSlot> { s },
                        GroupStartTimeDisplay = Today.AddMinutes(s.StartTime).ToString("h:mm tt", CultureInfo.InvariantCulture),
                        GroupEntTimeDisplay = Today.AddMinutes(s.StartTime + s.Duration).ToString("h:mm tt", CultureInfo.InvariantCulture)
                    };
                }).ToList();
            });
            On<ResultObjectBase>("Calendar/CalendarFreeUpSlootsCustom", (q, r) =>
            {
                // Releases what is held at StartTime, so the slot is offered again.
                Calendar calendar = CalendarOf(q.I("CalendarId"));
                if (Locks.RemoveAll(x => x.CalendarId == calendar.Id && x.Start <= q.I("StartTime") && q.I("StartTime") < x.Start + x.Duration) == 0)
                {
                    throw new Fail("No slot is held at " + Util.MinutesToTimeString(q.I("StartTime")) + " in the calendar " + calendar.Id + ".");
                }
            });

            // All the appointments found, and the active one (else the last) as the appointment.
            Action<IEnumerable<AppointmentGetResults>, string, int, ObjectAppointmentGetResults> appointments = (list, what, id, r) =>
            {
                r.AppointmentSearchResults = list.Select(WithCustomer).OrderBy(a => a.AppointmentDate).ToList();
                r.AppointmentInformation = Known(r.AppointmentSearchResults.OrderByDescending(Active).FirstOrDefault(), "appointment for the " + what, id);
            };
            On<ObjectAppointmentGetResults>("Appointment/GetByProcessId", (q, r) => appointments(Appointments.Where(a => a.ProcessId == q.I("ProcessId")), "process", q.I("ProcessId"), r));
            On<ObjectAppointmentGetResults>("Appointment/GetByCaseId", (q, r) => appointments(Appointments.Where(a => a.CaseId == q.I("CaseId")), "case", q.I("CaseId"), r));
            Routes["Customer/GetFutureAppointments"] = Routes["Customer/GetFutureAppointments2"];
            On<ObjectCustomerGetFutureAppointmentsResults>("Customer/HasAppointmentsInServiceWithName", (q, r) =>
            {
                Known(S.Services.FirstOrDefault(s => q.S("ServiceName") != "" && Same(s.Name, q.S("ServiceName"))), "service named", q.S("ServiceName"));
                r.ListCustomerGetFutureAppointmentsResults = Call<ObjectCustomerGetFutureAppointmentsResults>("Customer/GetFutureAppointments2", q).ListCustomerGetFutureAppointmentsResults
                    .Where(a => Same(a.ServiceName, q.S("ServiceName"))).ToList();
                r.HasAppointments = r.ListCustomerGetFutureAppointmentsResults.Count > 0;
            });
            On<ObjectAppointmentCancelationReason>("AppointmentCancelationReason/GetAll", (q, r) =>
            {
                AppointmentCancelationReason.CancelationReasonType type;
                if (!Enum.TryParse(q.S("cancelationType") == "" ? "Any" : q.S("cancelationType"), true, out type) || !Enum.IsDefined(typeof(AppointmentCancelationReason.CancelationReasonType), type))
                {
                    throw new Fail("There is no cancellation type " + q.S("cancelationType") + ".");
                }
                r.AppointmentCancelationResonsList = S.CancelationReasons.Where(x => (x.IsActive || !q.B("activeOnly")) && (type == AppointmentCancelationReason.CancelationReasonType.Any
                    || type == AppointmentCancelationReason.CancelationReasonType.SingleAppointments && x.SingleAppointments || type == AppointmentCancelationReason.CancelationReasonType.EntireCalendars && x.EntireCalendars)).ToList();
            });
            On<ObjectAppointmentCancelationReason>("AppointmentCancelationReason/Get", (q, r) =>
                r.AppointmentCancelationResonDefiniton = Known(S.CancelationReasons.FirstOrDefault(x => x.Id == q.I("cancelationReasonId")), "cancellation reason", q.I("cancelationReasonId")));
            On<ObjectAppointmentCancelationReason>("AppointmentCancelationReason/GetByName", (q, r) =>
                r.AppointmentCancelationResonDefiniton = Known(S.CancelationReasons.FirstOrDefault(x => q.S("CancelationReasonName") != "" && (Same(x.Name, q.S("CancelationReasonName")) || Same(x.ExtRef, q.S("CancelationReasonName")))), "cancellation reason named", q.S("CancelationReasonName")));
            #endregion

            #region Processes, current information, content templates
            On<ResultObjectBase>("Process/Revive", (q, r) =>
            {
                // A cancelled, served or absent e-ticket waits again, at the end of its queue.
                Process process = ProcessOf(q.I("ProcessId"));
                if (process.CurrentAppoimentId != 0 || Waiting(process))
                {
                    throw new Fail("The process " + process.Id + " is not a closed e-ticket.");
                }
                process.CurrentUserId = q.I("DelegateId") == 0 ? process.CurrentUserId : UserOf(q.I("DelegateId")).Id;
                process.CurrentEntityStatus = EntityType.EntityStatus.Waiting;
                Queued[process.Id] = DateTime.Now;
            });
            Action<Process, Q> tip = (process, q) =>
            {
                if (q.S("TipMessage") == "")
                {
                    throw new Fail("The tip is empty.");
                }
                process.RecentNotes = ((process.RecentNotes ?? "") + "\n" + q.S("TipMessage")).Trim();
            };
            On<ResultObjectBase>("Process/AddTipToProcessCase", (q, r) => tip(ProcessOf(q.I("ProcessId")), q));
            On<ResultObjectBase>("Case/AddTipToProcessCase", (q, r) => tip(Known(Processes.FirstOrDefault(p => p.CaseId == q.I("CaseId")), "case", q.I("CaseId")), q));

            // Save holds the slot for blockingTime minutes as Calendar/CustomLockSlots does; Save2 only stores.
            Action<Q, ObjectOT_WebCurrentInformation, bool> save = (q, r, hold) =>
            {
                if (q.S("token") == "")
                {
                    throw new Fail("The token is empty.");
                }
                hold = hold && q.I("calendarId") != 0 && q.I("blockingTime") > 0;
                if (hold)
                {
                    Call<ResultObjectBase>("Calendar/CustomLockSlots", q);
                }
                OT_WebCurrentInformation information = WebInformation.FirstOrDefault(x => x.Token == q.S("token"));
                if (information == null)
                {
                    WebInformation.Add(information = new OT_WebCurrentInformation { Id = NextId++, GUID = Guid.NewGuid().ToString(), Token = q.S("token") });
                }
                information.XMLCurrentDataInformation = q.S("currentInfoData");
                information.ServiceId = q.I("serviceId");
                information.CalendarId = q.I("calendarId");
                information.StartTime = q.I("startTime");
                information.AppointmentTypeId = q.I("appointmentTypeId");
                information.SlotOrdinal = hold ? Ordinal(q.I("startTime")) : q.I("slotOrdinal");
                r.CurrentInforationData = information;
                r.GUID = information.GUID;
            };
            On<ObjectOT_WebCurrentInformation>("OT_WebCurrentInformation/Save", (q, r) => save(q, r, true));
            On<ObjectOT_WebCurrentInformation>("OT_WebCurrentInformation/Save2", (q, r) => save(q, r, false));
            On<ObjectOT_WebCurrentInformation>("OT_WebCurrentInformation/UpdateCurrentData", (q, r) =>
            {
                r.CurrentInforationData = InformationOf(q.S("token"));
                r.CurrentInforationData.XMLCurrentDataInformation = q.S("currentInfoData");
                r.GUID = r.CurrentInforationData.GUID;
            });
            On<ObjectOT_WebCurrentInformation>("OT_WebCurrentInformation/GetByToken", (q, r) => r.GUID = (r.CurrentInforationData = InformationOf(q.S("token"))).GUID);
            On<ObjectOT_WebCurrentInformation>("OT_WebCurrentInformation/SetProcessToPayment", (q, r) =>
            {
                // The information saved under the payment token now names the process (in ExtRef) that awaits the payment.
                OT_WebCurrentInformation information = InformationOf(q.S("paymentToken"));
                information.ExtRef = ProcessOf(q.I("processId")).Id.ToString();
                r.CurrentInforationData = information;
                r.GUID = information.GUID;
            });

            On<ObjectContentTemplate>("ContentTemplate/GetContentTemplate", (q, r) =>
                r.ContentTemplate = Known(S.ContentTemplates.FirstOrDefault(t => q.S("ContentTemplateKey") != "" && (Same(t.ParameterName, q.S("ContentTemplateKey")) || Same(t.ExtRef, q.S("ContentTemplateKey")))
                    && t.ContentItem.ObjectId == q.I("ObjectId") && (string.IsNullOrEmpty(t.ContentItem.LanguageCode) || Same(t.ContentItem.LanguageCode, q.S("LanguageCode")))),
                    "content template " + q.S("ContentTemplateKey") + " for the object", q.I("ObjectId") + " in the language " + q.S("LanguageCode")));
            #endregion
        }
    }
}
