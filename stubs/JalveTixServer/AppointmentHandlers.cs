// The stand-in's answers on whether an appointment may be cancelled: each service's cancellation
// allowance comes from seed.json (CancelAllowances); a service not listed there allows it.
using System.Linq;
using JalveTix.Library.Class;
using JalveTix.Library.Result;

namespace JalveTixServer
{
    public static partial class Program
    {
        private static void AddAppointmentRoutes()
        {
            On<ObjectAppointmentCanceAllowance>("AppointmentCancelAllowance/AllowToCancel", (q, r) =>
                r.AppointmentCancelAllowance = new AppointmentCancelAllowance { ServiceId = ServiceOf(q.I("ServiceId")).Id, AllowedToCancel = Allows(q.I("ServiceId")) });
        }

        private static bool Allows(int serviceId)
        {
            return S.CancelAllowances.Where(a => a.ServiceId == serviceId).Select(a => a.AllowedToCancel).DefaultIfEmpty(true).First();
        }

        /// <summary>
        /// Returns the process id when the service of its active appointment allows cancelling; refuses otherwise.
        /// </summary>
        private static int AllowedToCancel(int processId)
        {
            AppointmentGetResults appointment = Appointments.FirstOrDefault(a => a.ProcessId == processId && Active(a));
            if (appointment != null && !Allows(appointment.ServiceId))
            {
                throw new Fail("Appointments of the service " + appointment.ServiceName + " cannot be cancelled.");
            }
            return processId;
        }
    }
}
