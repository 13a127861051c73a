// An example caller of the JalveTix library: it lists the units with their queue statistics, runs
// an ACF script, lists the mails waiting to be sent, and shows how a refused call surfaces.
// Run: mono LibraryExample.exe BACKEND_URL   (for example the stand-in: http://127.0.0.1:8091/)
using System;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;

namespace LibraryExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: mono LibraryExample.exe BACKEND_URL");
                return 2;
            }
            string url = args[0];
            foreach (Unit unit in EUnit.GetAll(url).UnitList)
            {
                UnitStats stats = EUnitStats.GetUnitStats(url, unit.Id).UnitStats;
                Console.WriteLine("{0}, {1}: {2} waiting, {3} agent(s) signed in", unit.Name, unit.Address, stats.WaitingCount, stats.SignedInAgentsCount);
                foreach (ServiceStats service in stats.ServiceStatsList)
                {
                    Console.WriteLine("  {0}: {1} waiting, calendars {2}% booked", service.ServiceName, service.WaitingCount, service.AvgCalendarUtilizationPct);
                }
            }
            Console.WriteLine("Script: " + EACFScripting.ExecuteSystemScript(url, "Greeting", name: "Jane", customerId: "1001").DefaultHelperInfo.Data);
            foreach (MailMessageNotification mail in EMailMessageNotification.GetMailsToSent(url).NotificaitonList)
            {
                Console.WriteLine("Mail {0} to {1}: {2}", mail.Id, mail.To, mail.Subject);
            }
            try
            {
                EContentTemplate.GetContentTemplate(url, "NoSuchTemplate", 11, "en");
            }
            catch (Exception e)
            {
                Console.WriteLine("Refused: " + e.Message);
            }
            return 0;
        }
    }
}
