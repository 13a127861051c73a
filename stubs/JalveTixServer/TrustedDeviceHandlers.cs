// The stand-in's trusted-device look-up by device id, which the site's session revival uses.
using System.Linq;
using JalveTix.Library.Class;
using JalveTix.Library.Result;

namespace JalveTixServer
{
    public static partial class Program
    {
        private static void AddTrustedDeviceRoutes()
        {
            // An unknown device leaves the empty record (Id 0), which the library reads as not found.
            On<ObjectVALREVEX_CustomerTrustedDevice>("Customer/CustomerTrustedDeviceGetByUUID", (q, r) =>
            {
                VALREVEX_CustomerTrustedDevice device = Devices.FirstOrDefault(d => q.S("UUID") != "" && d.UUID == q.S("UUID"));
                if (device != null)
                {
                    device.Username = S.Accounts.Where(a => a.CustomerId == device.CustomerId).Select(a => a.UserName).FirstOrDefault();
                    r.TrustedDeviceInformation = device;
                }
            });
        }
    }
}
