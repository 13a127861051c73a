using JalveTix.Library.Class.EntityProperties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// Session state for one visitor's booking or queue flow. It is serialized to XML as a whole,
    /// so every public read-write property here becomes part of the stored session text.
    /// </summary>
    public class CurrentInfo
    {
        #region Vars

        private List<Step> _FormSteps;
        private bool _VisibleGoogleMaps;
        private string _Input;

        #endregion

        #region Properties

        public int UnitId { get; set; }

        public string UnitName { get; set; }

        public int ServiceId { get; set; }

        public string ServiceName { get; set; }

        public Customer Customer { get; set; }

        public DateTime SelectedDate { get; set; }

        public int SelectedTime { get; set; }

        public int ServiceTypeId { get; set; }

        public int ServiceAppointmentTypeId { get; set; }

        public string ServiceAppointmentTypeName { get; set; }

        public int CaseId { get; set; }

        public int ProcessId { get; set; }

        public string ZipCode { get; set; }

        public string ExtRef { get; set; }

        public string Subject { get; set; }

        /// <summary>
        /// Read-only and built from the request cookie, so XmlSerializer skips it. It needs a live
        /// HttpContext and throws outside a request.
        /// </summary>
        public string SelectedLanguage
        {
            get
            {
                // With no "Language" cookie, or a cookie with no value, this falls back to "en".
                var reqLanguage = HttpContext.Current.Request.Cookies["Language"];
                if (reqLanguage != null && reqLanguage.Value != null)
                { return reqLanguage.Value; }
                else
                { return "en"; }
            }
        }

        public int SelectedFlowId { get; set; }

        public bool UseLoginPage { get; set; }

        public int TotalFlows { get; set; }

        public int SelectedStep { get; set; }

        public int CalendarId { get; set; }

        public int PreviousCalendarId { get; set; }

        public string PaymentType { get; set; }

        public string PaymentDate { get; set; }

        public string PaymentLastDigitsOfCard { get; set; }

        public double PaymentServiceCost { get; set; }

        public string PaymentAppointmentURL { get; set; }

        public bool FailedSetAppointment { get; set; }

        /// <summary>
        /// Declares the first lock slot number. Is used to help identify when a DC appt or Group appt. is clicked so the system can
        /// determine how many slots has to re-move back to the select slot
        /// </summary>
        public int FirstLockSlot { get; set; }

        public bool AppointmentTypeIsRequired { get; set; }

        public AppUser AppUser { get; set; }

        public bool ShowStatusApp { get; set; }

        public bool HasAppt { get; set; }

        public DateTime MaxEligibilityDay { get; set; }

        public string userName { get; set; }

        public string password { get; set; }

        public string CurrentUUID { get; set; }

        public string CurrentUUName { get; set; }

        public bool AutoSignIn { get; set; }

        public bool IsMobile { get; set; }

        public bool IsAppointment { get; set; }

        /// <summary>
        /// Declares the appointment Id
        /// </summary>
        public int AppointmentId { get; set; }

        /// <summary>
        /// Holds the Html code for the Calendar Display Sumary
        /// </summary>
        public string HtmlSummary { get; set; }

        /// <summary>
        /// Property uset to declare whether the email is valid or not
        /// </summary>
        public bool IsEmailValid { get; set; }

        /// <summary>
        /// A null backing list is replaced by a new empty list on first read, so items added to
        /// that list are kept.
        /// </summary>
        public List<Step> FormSteps
        {
            get
            {
                if (_FormSteps == null)
                {
                    _FormSteps = new List<Step>();
                }
                return _FormSteps;
            }
            set
            {
                _FormSteps = value;
            }
        }

        public bool VisibleGoogleMaps
        {
            get { return _VisibleGoogleMaps; }
            set { _VisibleGoogleMaps = value; }
        }

        public string Input
        {
            get { return _Input; }
            set { _Input = value; }
        }

        #region OT Objects

        public string OT_CurrentUnitAddress { get; set; }

        public string OT_CurrentUnitDescription { get; set; }

        public string OT_CurrentUnitExtRef { get; set; }

        public int OT_CurrentUnitWHFrom1 { get; set; }

        public int OT_CurrentUnitWHTo1 { get; set; }

        public int OT_CurrentUnitWHFrom2 { get; set; }

        public int OT_CurrentUnitWHTo2 { get; set; }

        public string OT_CurrentServiceDescription { get; set; }

        public string OT_CurrentServiceExtRef { get; set; }

        public int OT_CurrentServiceWHFrom1 { get; set; }

        public int OT_CurrentServiceWHTo1 { get; set; }

        public int OT_CurrentServiceWHFrom2 { get; set; }

        public int OT_CurrentServiceWHTo2 { get; set; }

        public int OT_AvgServiceST { get; set; }

        public int OT_AvgServiceWT { get; set; }

        public int OT_AvgUnitST { get; set; }

        public int OT_AvgUnitWT { get; set; }

        #endregion OT objects

        public string SearchPhrase { get; set; }

        public int CurrentPage { get; set; }

        public bool HasAcceptedTerms { get; set; }

        public string AppointmentTypeExtRefFilter { get; set; }

        public string UnitAddress { get; set; }

        public int from1 { get; set; }

        public int to1 { get; set; }

        public int from2 { get; set; }
        public int to2 { get; set; }

        #region GILO

        /// <summary>
        /// Check-In date that will be used when booking the appointment
        /// </summary>
        public DateTime CaseCreation { get; set; }

        /// <summary>
        /// This Dictionary is used to store Customer Properties or temporary GIL CheckIn Queue entries Properties.
        /// The key is the PropertyTypeId and the string the ID/ExtRef/Name of the custom property.
        /// </summary>
        public SerializableDictionary<int, string> ProCustomProperties { get; set; }

        /// <summary>
        /// Defines wether or not the service will need a mandatory payment. We set the value once we
        /// get the service information from the API.
        /// </summary>
        public bool ServiceRequirePayment { get; set; }

        /// <summary>
        /// Defines the mandatory payment amount for the service which is needed to create an appointment.
        /// We set the value once we get the service information from the API.
        /// </summary>
        public double ServicePaymentCost { get; set; }

        /// <summary>
        /// Defines wether or not the appointment type will need a mandatory payment. We set the value
        /// once we get the information from the API. This value takes priority over the payment information
        /// saved in the Service object.
        /// </summary>
        public bool AppointmentTypeRequirePayment { get; set; }

        /// <summary>
        /// Defines the mandatory payment amount for the appointment type which is needed to create an appointment.
        /// We set the value once we get the information from the API. This value takes priority over the
        /// payment information stored in the Service object.
        /// </summary>
        public double AppointmentTypePaymentCost { get; set; }

        /// <summary>
        /// Receives the generated token in the case a payment is required
        /// </summary>
        public string CurrentPaymentToken { get; set; }

        #endregion GILO

        #region Virtual Check-In

        public int NextAvailableCalendarId { get; set; }

        public int NextAvailableStartTime { get; set; }

        public DateTime NextAvailableDate { get; set; }

        #endregion Virtual Check-In

        #region VirtuaMeeting

        /// <summary>
        /// Gets and sets the number of participants when creating a virtual appointment
        /// </summary>
        public string NumberOfParticipants { get; set; }

        #endregion

        #endregion Properties

        #region Constructor and Methods

        /// <summary>
        /// Strings start empty rather than null so the XML round trip and the pages see "" instead
        /// of a missing element. CurrentPage starts at 1, not 0.
        /// </summary>
        public CurrentInfo()
        {
            this.UnitName = String.Empty;
            this.ServiceName = String.Empty;
            this.ServiceAppointmentTypeName = String.Empty;
            this.ZipCode = String.Empty;
            this.ExtRef = String.Empty;
            this.Subject = String.Empty;
            this.PaymentType = String.Empty;
            this.PaymentDate = String.Empty;
            this.PaymentLastDigitsOfCard = String.Empty;
            this.PaymentAppointmentURL = String.Empty;
            this.PaymentServiceCost = 0;
            this.FirstLockSlot = 0;
            this.ShowStatusApp = false;
            this.HasAppt = false;
            // DateTime.MinValue serves as the "not set" marker for MaxEligibilityDay, and likewise
            // for NextAvailableDate.
            this.MaxEligibilityDay = DateTime.MinValue;
            this.userName = String.Empty;
            this.password = String.Empty;
            this.CurrentUUID = String.Empty;
            this.CurrentUUName = String.Empty;
            this.AutoSignIn = false;
            this.IsMobile = false;
            this.SearchPhrase = String.Empty;
            this.CurrentPage = 1;
            this.HasAcceptedTerms = false;
            this.AppointmentTypeExtRefFilter = String.Empty;
            UnitAddress = string.Empty;
            this.IsAppointment = true;
            this.from1 = 0;
            this.to1 = 0;
            this.from2 = 0;
            this.to2 = 0;
            this.NextAvailableCalendarId = 0;
            this.NextAvailableStartTime = 0;
            this.NextAvailableDate = DateTime.MinValue;
            this.CurrentPaymentToken = String.Empty;
            this.NumberOfParticipants = string.Empty;
        }

        /// <summary>
        /// Conerts an XML string into something ASP.Net can understand
        /// </summary>
        /// <param name="XMLString">Specifies the XML string value</param>
        /// <returns>A CurrentInfo object</returns>
        public static CurrentInfo Deserialization(string XMLString)
        {
            CurrentInfo objCurrentInfo = new CurrentInfo();
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(CurrentInfo));
                // A reader over a StringReader keeps the input text intact, so no encoding
                // conversion takes place before parsing.
                XmlTextReader xr = new XmlTextReader(new StringReader(XMLString));
                objCurrentInfo = (CurrentInfo)xs.Deserialize(xr);
                // The reader is closed only on success. A failed parse leaves it to the garbage
                // collector.
                xr.Close();
            }
            catch (Exception)
            {
                throw;
            }
            return objCurrentInfo;
        }

        /// <summary>
        /// Flushes all session current attributes that contain data regarding the calendar, unit, service, appointment type information.
        /// It does not affect customer information.
        /// </summary>
        public void ResetCurrentInformationData()
        {
            this.CalendarId = 0;
            this.ProcessId = 0;
            this.SelectedDate = DateTime.MinValue;
            this.SelectedStep = 0;
            this.SelectedTime = 0;
            this.ServiceAppointmentTypeId = 0;
            this.ServiceAppointmentTypeName = String.Empty;
            this.PaymentServiceCost = 0;
            this.ServiceId = 0;
            this.ServiceName = String.Empty;
            this.ServiceTypeId = 0;
            this.Subject = String.Empty;
            this.UnitId = 0;
            this.UnitName = String.Empty;
            this.FailedSetAppointment = false;
            this.HasAcceptedTerms = false;
            this.SearchPhrase = String.Empty;
            // Resets to page 1, matching the constructor, not to 0.
            this.CurrentPage = 1;
            this.AppointmentTypeExtRefFilter = String.Empty;
            UnitAddress = string.Empty;
            this.CurrentPaymentToken = String.Empty;
            this.NumberOfParticipants = string.Empty;
        }

        /// <summary>
        /// Serializes an object into an XML string. Mostly used to save current information object into a DB field
        /// </summary>
        /// <returns>A string containing the CurrentInformation object in XML</returns>
        public string SerializerXML()
        {
            string xmlstr = "";
            try
            {
                XmlSerializer xs = new XmlSerializer(this.GetType());
                MemoryStream mem = new MemoryStream();
                xs.Serialize(mem, this);
                mem.Seek(0, SeekOrigin.Begin);
                XmlDocument doc = new XmlDocument();
                doc.Load(mem);
                xmlstr = doc.InnerXml;
            }
            catch (XmlException ex)
            {
                // "throw ex" resets the stack trace to this method, so a logged failure points
                // here rather than into the serializer.
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return xmlstr;
        }


        #endregion
    }
}
