// The stand-in's in-memory state: the seed, the calendars built from it, and what the requests add.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalveTix.Library.Class;
using Newtonsoft.Json;

namespace JalveTixServer
{
    /// <summary>
    /// The contents of seed.json.
    /// </summary>
    public class Seed
    {
        public string Version;
        public int CalendarDays;
        public int SlotMinutes;
        public int FirstNewId;
        public Dictionary<string, string> Parameters;
        public List<Language> Languages;
        public List<Unit> Units;
        public List<ServiceType> ServiceTypes;
        public List<Service> Services;
        public Dictionary<int, List<int>> ServiceClassifications;
        public List<AppointmentType> AppointmentTypes;
        public List<JalveTixFlow> Flows;
        public List<CustomerForm> CustomerForms;
        public List<ProcessCustomProperty> CustomProperties;
        public List<ContentTemplate> ContentTemplates;
        public List<AppointmentCancelationReason> CancelationReasons;
        public List<AppointmentCancelAllowance> CancelAllowances;
        public List<Customer> Customers;
        public List<Account> Accounts;
        public List<OT_ImageResource> Images;
        // Read only by the library's own calls (Library*Handlers.cs).
        public List<AppUser> AppUsers;
        public List<Script> Scripts;
        public List<CustomProperty> PropertyDefinitions;
        public List<EntityType> EntityTypes;
        public List<CustomerIdType> IdTypes;
        public List<MailMessageNotification> Mails;
        public List<MailAttachment> MailAttachments;
        public List<MailTemporalAttachment> MailTemporalAttachments;
        public List<MimeType> MimeTypes;
    }

    /// <summary>
    /// A customer's sign-in record.
    /// </summary>
    public class Account
    {
        public int CustomerId;
        public string UserName;
        public string Password;
        public string PasswordQuestion;
        public string PasswordAnswer;
        public DateTime LastSignInDate;
    }

    /// <summary>
    /// A slot held by Calendar/CustomLockSlots until it expires, is unlocked, or is booked.
    /// </summary>
    public class SlotLock
    {
        public int CalendarId;
        public int Ordinal;
        public int Start;
        public int Duration;
        public DateTime Expires;
    }

    public static partial class Program
    {
        private static Seed S;
        private static DateTime Today;
        private static readonly List<Calendar> Calendars = new List<Calendar>();
        private static readonly List<AppointmentGetResults> Appointments = new List<AppointmentGetResults>();
        private static readonly List<Process> Processes = new List<Process>();
        /// <summary>
        /// When each process was created or last requeued; e-tickets queue in this order.
        /// </summary>
        private static readonly Dictionary<int, DateTime> Queued = new Dictionary<int, DateTime>();
        private static readonly List<VALREVEX_CustomerTrustedDevice> Devices = new List<VALREVEX_CustomerTrustedDevice>();
        private static readonly List<SlotLock> Locks = new List<SlotLock>();
        private static int NextId;
        private static int EventCount;

        /// <summary>
        /// Reads the seed and opens one calendar per service for each of the coming CalendarDays days
        /// except Sundays, with the unit's working hours. A calendar's id is service id * 1000 + day.
        /// </summary>
        private static void Load(string file)
        {
            S = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(file));
            NextId = S.FirstNewId;
            DateTime now = DateTime.Now;
            Today = new DateTime(now.Year, now.Month, now.Day);
            foreach (Service service in S.Services)
            {
                Unit unit = UnitOf(service.UnitId);
                service.UnitName = unit.Name;
                service.UnitAddress = unit.Address;
                service.LocalTime = Today;
                for (int day = 1; day <= S.CalendarDays; day++)
                {
                    if (Today.AddDays(day).DayOfWeek != DayOfWeek.Sunday)
                    {
                        Calendars.Add(new Calendar
                        {
                            Id = service.Id * 1000 + day, Name = service.Name + " " + Today.AddDays(day).ToString("yyyy-MM-dd"), IsActive = true,
                            CalendarDate = Today.AddDays(day), ServiceId = service.Id, ServiceName = service.Name, UnitId = unit.Id,
                            WHFrom1 = unit.UnitFrom1, WHTo1 = unit.UnitTo1, WHFrom2 = unit.UnitFrom2, WHTo2 = unit.UnitTo2
                        });
                    }
                }
            }
        }

        private static T Known<T>(T item, string what, object id, int code = -1) where T : class
        {
            if (item == null)
            {
                throw new Fail("There is no " + what + " " + id + ".", code);
            }
            return item;
        }

        private static Unit UnitOf(int id)
        {
            return Known(S.Units.FirstOrDefault(x => x.Id == id), "unit", id);
        }

        private static Service ServiceOf(int id)
        {
            return Known(S.Services.FirstOrDefault(x => x.Id == id), "service", id);
        }

        private static Customer CustomerOf(int id)
        {
            return Known(S.Customers.FirstOrDefault(x => x.Id == id), "customer", id);
        }

        private static Calendar CalendarOf(int id)
        {
            return Known(Calendars.FirstOrDefault(x => x.Id == id), "calendar", id);
        }

        private static Process ProcessOf(int id)
        {
            return Known(Processes.FirstOrDefault(x => x.Id == id), "process", id);
        }

        private static AppointmentGetResults AppointmentOf(int id)
        {
            return Known(Appointments.FirstOrDefault(x => x.Id == id), "appointment", id);
        }

        private static ServiceType TypeOfService(Service service)
        {
            return S.ServiceTypes.FirstOrDefault(x => x.Id == service.ServiceTypeId) ?? new ServiceType();
        }

        private static bool Active(AppointmentGetResults appointment)
        {
            return appointment.CurrentEntityStatus == EntityType.EntityStatus.Unknown;
        }

        private static bool Waiting(Process process)
        {
            return process.CurrentEntityStatus == EntityType.EntityStatus.Expected || process.CurrentEntityStatus == EntityType.EntityStatus.Waiting;
        }

        /// <summary>
        /// True when the filter is empty or the value contains it, whatever the case.
        /// </summary>
        private static bool Like(string value, string filter)
        {
            return filter == "" || (value ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool Same(string value, string filter)
        {
            return filter == "" || string.Equals((value ?? "").Trim(), filter, StringComparison.OrdinalIgnoreCase);
        }

        private static string Digits(string text)
        {
            return new string((text ?? "").Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Sets ReturnRows and ReturnPages and returns the asked page (pageSize 0 means all).
        /// </summary>
        private static List<T> Page<T>(JalveTix.Library.Result.ResultObjectBase result, IEnumerable<T> items, Q q)
        {
            List<T> all = items.ToList();
            int size = q.I("pageSize");
            int page = Math.Max(1, q.I("currentPage"));
            result.ReturnRows = all.Count;
            result.ReturnPages = size > 0 ? Math.Max(1, (all.Count + size - 1) / size) : 1;
            return size > 0 ? all.Skip((page - 1) * size).Take(size).ToList() : all;
        }

        /// <summary>
        /// The services that the request's unit, service, service type, service name and appointment
        /// type parameters (under any of the names the library uses) allow.
        /// </summary>
        private static IEnumerable<Service> FindServices(Q q)
        {
            string name = q.S("ServiceName") != "" ? q.S("ServiceName") : q.S("QFServiceName");
            string typeName = q.S("AppTypeName") != "" ? q.S("AppTypeName") : q.S("appointmentTypeName");
            int typeId = q.I("appointmentTypeId") != 0 ? q.I("appointmentTypeId") : q.I("AppointmentTypeId");
            return S.Services.Where(s => s.IsActive && (q.I("UnitId") == 0 || s.UnitId == q.I("UnitId")) && (q.I("ServiceId") == 0 || s.Id == q.I("ServiceId"))
                && (q.I("ServiceTypeId") == 0 || s.ServiceTypeId == q.I("ServiceTypeId")) && Same(s.Name, name)
                && (typeName == "" && typeId == 0 || S.AppointmentTypes.Any(t => t.ServiceTypeId == s.ServiceTypeId && Same(t.Name, typeName) && (typeId == 0 || t.Id == typeId))));
        }

        private static int DurationOf(int appointmentTypeId)
        {
            AppointmentType type = S.AppointmentTypes.FirstOrDefault(x => x.Id == appointmentTypeId);
            return type != null && type.Duration > 0 ? type.Duration : S.SlotMinutes;
        }

        /// <summary>
        /// The start times (minutes after midnight) in the calendar's working hours where an
        /// appointment of this length fits between the booked appointments and the held slots.
        /// </summary>
        private static List<int> FreeStarts(Calendar calendar, int duration)
        {
            Locks.RemoveAll(x => x.Expires < DateTime.Now);
            List<int[]> busy = Appointments.Where(a => Active(a) && a.ServiceId == calendar.ServiceId && a.AppointmentDate.Date == calendar.CalendarDate)
                .Select(a => new[] { (int)a.AppointmentDate.TimeOfDay.TotalMinutes, a.AppointmentDuration })
                .Concat(Locks.Where(x => x.CalendarId == calendar.Id).Select(x => new[] { x.Start, x.Duration })).ToList();
            List<int> starts = new List<int>();
            foreach (int[] hours in new[] { new[] { calendar.WHFrom1, calendar.WHTo1 }, new[] { calendar.WHFrom2, calendar.WHTo2 } })
            {
                for (int start = hours[0]; start + duration <= hours[1]; start += S.SlotMinutes)
                {
                    if (!busy.Any(b => start < b[0] + b[1] && b[0] < start + duration))
                    {
                        starts.Add(start);
                    }
                }
            }
            return starts;
        }

        /// <summary>
        /// Refreshes the calendar's counts for an appointment of this length and returns it.
        /// </summary>
        private static Calendar Counted(Calendar calendar, int duration)
        {
            calendar.VacantSlotsCount = FreeStarts(calendar, duration).Count;
            calendar.IsFull = calendar.VacantSlotsCount == 0;
            calendar.AppointmentsCount = calendar.BookedSlotsCount = Appointments.Count(a => Active(a) && a.ServiceId == calendar.ServiceId && a.AppointmentDate.Date == calendar.CalendarDate);
            return calendar;
        }

        private static int Ordinal(int start)
        {
            return start / S.SlotMinutes + 1;
        }

        /// <summary>
        /// Books an appointment, taking the slot held under this ordinal if there is one, and gives
        /// the new appointment, process and case one shared id.
        /// </summary>
        private static AppointmentGetResults Book(int serviceId, int customerId, DateTime when, int calendarId, int appointmentTypeId, int ordinal, int duration)
        {
            Service service = ServiceOf(serviceId);
            CustomerOf(customerId);
            AppointmentType type = appointmentTypeId == 0 ? new AppointmentType() : Known(S.AppointmentTypes.FirstOrDefault(x => x.Id == appointmentTypeId && x.ServiceTypeId == service.ServiceTypeId), "appointment type of service " + serviceId + " with the id", appointmentTypeId);
            Calendar calendar = Known(Calendars.FirstOrDefault(c => c.ServiceId == serviceId && c.CalendarDate == when.Date && (calendarId == 0 || c.Id == calendarId)), "calendar of service " + serviceId + " on", when.ToString("yyyy-MM-dd") + (calendarId == 0 ? "" : " with the id " + calendarId));
            int start = (int)when.TimeOfDay.TotalMinutes;
            duration = duration > 0 ? duration : DurationOf(appointmentTypeId);
            Locks.RemoveAll(x => x.CalendarId == calendar.Id && x.Ordinal == ordinal && x.Start == start);
            if (!FreeStarts(calendar, duration).Contains(start))
            {
                throw new Fail("The slot at " + Util.MinutesToTimeString(start) + " on " + when.ToString("yyyy-MM-dd") + " is not free.");
            }
            int id = NextId++;
            AppointmentGetResults appointment = new AppointmentGetResults
            {
                Id = id, ProcessId = id, CaseId = id, Name = service.Name, AppointmentDate = new DateTime(when.Ticks), AppointmentDuration = duration,
                ServiceId = serviceId, ServiceName = service.Name, AppointmentTypeId = appointmentTypeId, AppointmentTypeName = type.Name, CustomerId = customerId,
                QNumber = id, QCode = service.ServicePrefix + id
            };
            Appointments.Add(appointment);
            Processes.Add(new Process { Id = id, CaseId = id, Name = service.Name, CurrentAppoimentId = id, CurrentServiceId = serviceId, CustomerId = customerId, AppointmentTypeId = appointmentTypeId, CurrentEntityStatus = EntityType.EntityStatus.Expected, EntityId = appointment.QCode });
            Queued[id] = DateTime.Now;
            return appointment;
        }

        /// <summary>
        /// Cancels an active appointment and its process; its slot is offered again.
        /// </summary>
        private static void Cancel(int processId, int reasonId)
        {
            AppointmentGetResults appointment = Appointments.FirstOrDefault(a => a.ProcessId == processId && Active(a));
            if (appointment == null)
            {
                throw new Fail("The process " + processId + " has no active appointment.");
            }
            AppointmentCancelationReason reason = ReasonOf(reasonId);
            appointment.CurrentEntityStatus = EntityType.EntityStatus.Cancelled;
            appointment.CancelationReasonId = reasonId;
            appointment.CancelationReasonName = reason.Name;
            ProcessOf(processId).CurrentEntityStatus = EntityType.EntityStatus.Cancelled;
        }

        private static AppointmentCancelationReason ReasonOf(int id)
        {
            return id == 0 ? new AppointmentCancelationReason() : Known(S.CancelationReasons.FirstOrDefault(x => x.Id == id), "cancellation reason", id);
        }

        /// <summary>
        /// The appointment with its customer's current name, e-mail and personal id.
        /// </summary>
        private static AppointmentGetResults WithCustomer(AppointmentGetResults appointment)
        {
            Customer customer = S.Customers.FirstOrDefault(x => x.Id == appointment.CustomerId) ?? new Customer();
            appointment.CusFirstName = customer.FirstName;
            appointment.CusLastName = customer.LastName;
            appointment.CusEmail = customer.EMail;
            appointment.CusPersonalId = customer.PersonalId;
            return appointment;
        }

        /// <summary>
        /// The process with its place among the waiting e-tickets of its service (0 once it is not waiting).
        /// </summary>
        private static Process Placed(Process process)
        {
            process.QueuePosition = !Waiting(process) ? 0 : Processes.Count(p => p.CurrentAppoimentId == 0 && p.CurrentServiceId == process.CurrentServiceId && Waiting(p) && Queued[p.Id] <= Queued[process.Id]);
            return process;
        }

        private static Account AccountOf(string userName)
        {
            return S.Accounts.FirstOrDefault(x => string.Equals(x.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        private static Account AccountOf(int customerId)
        {
            return Known(S.Accounts.FirstOrDefault(x => x.CustomerId == customerId), "account for the customer", customerId);
        }

        /// <summary>
        /// True when no other customer's account uses the name.
        /// </summary>
        private static bool Available(string userName, int customerId)
        {
            return userName != "" && S.Accounts.All(x => !string.Equals(x.UserName, userName, StringComparison.OrdinalIgnoreCase) || x.CustomerId == customerId);
        }
    }
}
