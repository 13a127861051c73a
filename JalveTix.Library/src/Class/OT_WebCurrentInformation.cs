/*
 * Holds current web state: two identifying strings, an XML data string and the ids of the chosen
 * service, slot, calendar, start time and appointment type.
 */
namespace JalveTix.Library.Class
{
    public class OT_WebCurrentInformation : ObjectBase
    {


        #region properties
        public string GUID { set; get; }
        public string Token { set; get; }
        public string XMLCurrentDataInformation { set; get; }
        public int ServiceId { set; get; }
        public int SlotOrdinal { set; get; }
        public int CalendarId { set; get; }
        public int StartTime { set; get; }
        public int AppointmentTypeId { set; get; }

        #endregion

        #region contructor

        public OT_WebCurrentInformation()
            :base()
        {
            // XMLCurrentDataInformation is not set here, so unlike the other strings it starts as
            // null.
            this.GUID = string.Empty;
            this.Token = string.Empty;
            this.ServiceId = 0;
            this.SlotOrdinal = 0;
            this.CalendarId = 0;
            this.StartTime = 0;
            this.AppointmentTypeId = 0;

        }
        #endregion

    }
}
