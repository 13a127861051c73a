/*
 * Records a customer's trusted device: the customer id and username, the device's UUID and UUName,
 * an auto sign-in flag and two dates.
 */
using System;

namespace JalveTix.Library.Class
{
    public class VALREVEX_CustomerTrustedDevice : ObjectBase
    {
        public int CustomerId { get; set; }

        public string UUID { get; set; }

        public DateTime ReferenceDate { get; set; }

        public bool AutoSignIn { get; set; }

        public string UUName { get; set; }

        public DateTime LastActionDate { get; set; }

        public string Username { get; set; }

        public VALREVEX_CustomerTrustedDevice()
        {
            CustomerId = 0;
            UUID = string.Empty;
            // Both dates default to DateTime.Today, local midnight of the day the object is built,
            // not MinValue. An unset date therefore looks like a real one.
            ReferenceDate = DateTime.Today;
            AutoSignIn = false;
            UUName = string.Empty;
            LastActionDate = DateTime.Today;
            Username = string.Empty;
        }
    }
}
