/*
 * Holds the site-wide settings and licence state for the VALREVEX web front end, drawn from two
 * sources. Some values are read live from the application's AppSettings on every property get.
 * Others are copied by LoadConfigurationsDB from a system-parameter dictionary and three licence
 * checks. The constructor sets nothing, so the auto properties and backing fields stay at false,
 * zero or null until LoadConfigurationsDB has run, and callers must call it before reading them.
 * The AppSettings-backed properties fall back to fixed defaults when a key is absent, and the ones
 * that parse their text never throw on a malformed value.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using JalveTix.Library.Interfase;
using MVCEncrypt.Models;
using JalveTix.Library.Class;
using MVCEncrypt.Classes;

namespace VALREVEX.ACFClass
{
    public class Configurations
    {
        #region Licensing and Configuration

        /// <summary>
        /// Backing fields for properties with plain get/set bodies; like the auto properties, they
        /// are filled only by LoadConfigurationsDB.
        /// </summary>
        private bool _ForceSimultaneousAppointment;
        private bool _ForceWastedDuration;
        private Int32 _ACROnReschedule;
        private Int32 _MaxPageSize;
        private List<JalveTix.Library.Class.Language> _LanguageOptions;

        public bool LoginPage { get; set; }
        public string Theme { get; set; }
        public bool EnableWebMainURL { get; set; }
        public string WebMainURL { get; set; }
        public bool EnableGetInLine { get; set; }
        public bool EnableGetInLineCheckIn { get; set; }
        public bool EnableGetInLineRequeue { get; set; }
        public bool EnableWAAppt { get; set; }
        public Int32 TotalFlows { get; set; }
        public bool EnableOfficeSorts { get; set; }
        public string RedirectionMode { get; set; }
        public bool EnableLabels { get; set; }
        public bool ShowUnitAddress { get; set; }
        public bool EnableAppointmentCancelation { get; set; }
        public bool EnableAppointmentReschedule { get; set; }
        public bool EnableLanguageChange { get; set; }
        public String DefaultLanguage { get; set; }
        public string VALREVEXVersion { get; set; }
        public string VCIMWVersion { get; set; }
        public bool EnableGoogleMaps { get; set; }
        public Int32 VALREVEXClassificationMark { get; set; }
        /// <summary>
        /// Read from AppSettings on each access rather than cached, so a missing key yields an
        /// empty string instead of null; the three PayScape properties below follow the same
        /// pattern.
        /// </summary>
        public string GoogleAPIKey
        {
            get
            {
                if (ConfigurationManager.AppSettings["GoogleAPIKey"] == null)
                    return string.Empty;
                return ConfigurationManager.AppSettings["GoogleAPIKey"].ToString();
            }
        }
        public bool ForceSimultaneousAppointment
        {
            get { return _ForceSimultaneousAppointment; }
            set { _ForceSimultaneousAppointment = value; }
        }
        public bool ForceWastedDuration
        {
            get { return _ForceWastedDuration; }
            set { _ForceWastedDuration = value; }
        }

        public Int32 ACROnReschedule
        {
            get { return _ACROnReschedule; }
            set { _ACROnReschedule = value; }
        }

        public Int32 LookUpSecondValidationParameter { get; set; }
        public Int32 MaxPageSize
        {
            get { return _MaxPageSize; }
            set { _MaxPageSize = value; }
        }
        public List<JalveTix.Library.Class.Language> LanguageOptions
        {
            get { return _LanguageOptions; }
            set { _LanguageOptions = value; }
        }
        public bool VALREVEXLicenseValid { get; set; }
        public string VALREVEXLicenseMessage { get; set; }
        public bool VALREVEXLicenseAppointmentsValid { get; set; }
        public string VALREVEXLicenseAppointmentsMessage { get; set; }
        public bool VALREVEXLicenseETicketsValid { get; set; }
        public string VALREVEXLicenseETicketsMessage { get; set; }

        #endregion

        #region Payments Configurations
        public string PayScapeTokenizationKey
        {
            get
            {
                if (ConfigurationManager.AppSettings["PayScapeTokenizationKey"] == null)
                    return string.Empty;
                return ConfigurationManager.AppSettings["PayScapeTokenizationKey"].ToString();
            }
        }
        public string PayScapeUserName
        {
            get
            {
                if (ConfigurationManager.AppSettings["PayScapeUserName"] == null)
                    return string.Empty;
                return ConfigurationManager.AppSettings["PayScapeUserName"].ToString();
            }
        }
        public string PayScapePassword
        {
            get
            {
                if (ConfigurationManager.AppSettings["PayScapePassword"] == null)
                    return string.Empty;
                return ConfigurationManager.AppSettings["PayScapePassword"].ToString();
            }
        }
        #endregion

        #region Validation Configurations
        
        /// <summary>
        /// An absent key gives false; a present value goes through Boolean.TryParse, which accepts
        /// True or False in any letter case and leaves false for anything else, such as "1" or
        /// "yes".
        /// </summary>
        public bool EnableAppointmentOwnershipValidation
        {
            get
            {
                bool oReturn = false;
                if (ConfigurationManager.AppSettings["EnableAppointmentOwnershipValidation"] == null) {
                    return oReturn;
                }
                Boolean.TryParse(ConfigurationManager.AppSettings["EnableAppointmentOwnershipValidation"], out oReturn);
                return oReturn;
            }
        }
        /// <summary>
        /// The default of 3 applies only when the key is absent: Int32.TryParse resets its out
        /// value to 0 on failure, so a value like "abc" yields 0, not 3.
        /// </summary>
        public Int32 OwnershipValidationMaxUnmaskedCharacters
        {
            get
            {
                Int32 oReturn = 3;
                if (ConfigurationManager.AppSettings["OwnershipValidationMaxUnmaskedCharacters"] == null) {
                    return oReturn;
                }
                Int32.TryParse(ConfigurationManager.AppSettings["OwnershipValidationMaxUnmaskedCharacters"], out oReturn);
                return oReturn;
            }
        }
        /// <summary>
        /// char.TryParse succeeds only for a one-character string, so a present value such as "**"
        /// or an empty string fails and yields '\0', not '*'.
        /// </summary>
        public char OwnershipValidationMaskedCharacter
        {
            get
            {
                char oReturn = '*';
                if (ConfigurationManager.AppSettings["OwnershipValidationMaskedCharacter"] == null) {
                    return oReturn;
                }
                char.TryParse(ConfigurationManager.AppSettings["OwnershipValidationMaskedCharacter"], out oReturn);
                return oReturn;
            }
        }
        /// <summary>
        /// The setting is an integer code cast onto the enum. Non-numeric or out-of-Int32-range
        /// text such as "abc" throws and falls back to starting, but a number that matches no
        /// member is cast without error and returned as is.
        /// </summary>
        public Util.UnmaskedPartType OwnershipValidationUnmaskedPart
        {
            get
            {
                Util.UnmaskedPartType oReturn = Util.UnmaskedPartType.starting;
                if (ConfigurationManager.AppSettings["OwnershipValidationUnmaskedPart"] == null) {
                    return oReturn;
                }
                try
                {
                    oReturn = (Util.UnmaskedPartType)Convert.ToInt32(ConfigurationManager.AppSettings["OwnershipValidationUnmaskedPart"]);
                }
                catch (Exception)
                {
                    oReturn = Util.UnmaskedPartType.starting;
                }
                return oReturn;
            }
        }
        
        #endregion
        
        public Configurations()
        {
        }
    
        /// <summary>
        /// Fills most settable properties from the theme setting, three licence checks and the
        /// VALREVEX parameter dictionary fetched for Util.MainURL(). Each call re-reads all of
        /// these sources and overwrites earlier values.
        /// </summary>
        public void LoadConfigurationsDB()
        {
            string vMsg = string.Empty;
            string vMsgAppt = string.Empty;
            string vMsgTic = string.Empty;

            // White is used when the UseTheme app setting is missing; this is the only value in
            // this method that comes from AppSettings.
            Theme = "White";
            if (ConfigurationManager.AppSettings["UseTheme"] != null) Theme = ConfigurationManager.AppSettings["UseTheme"].ToString();

            Dictionary<string, string> Paramters = new Dictionary<string, string>();

            // This one fetch supplies every Util.FindSystemParameters lookup below, each of which
            // reads one key from this dictionary.
            Paramters = ESystemParameters.GetVALREVEXConfigurations(Util.MainURL());

            // The three licence checks are independent, so a failed VALREVEX licence does not stop the
            // appointment or e-ticket checks or the parameter load that follows.
            VALREVEXLicenseValid = EClassResultBase.CanAccessModule(Util.MainURL(), ref vMsg, "VALREVEX", "XML");
            VALREVEXLicenseMessage = vMsg;
            if(!VALREVEXLicenseValid)
            {
                // Only the main VALREVEX licence failure writes an event-log warning; the other two
                // record just their messages.
                EEventLog.Write(Util.MainURL(), EventLogEntryType.Warning, "VALREVEX Module", "VALREVEX License Expired");
            }

            // The appointment and e-ticket checks use their own message variables, so each Message
            // property holds only its own check's text.
            VALREVEXLicenseAppointmentsValid = EClassResultBase.CanAccessModule(Util.MainURL(), ref vMsgAppt, "WEBAPPT", "XML");
            VALREVEXLicenseAppointmentsMessage = vMsgAppt;
            VALREVEXLicenseETicketsValid = EClassResultBase.CanAccessModule(Util.MainURL(), ref vMsgTic, "WEBETICKET", "XML");
            VALREVEXLicenseETicketsMessage = vMsgTic;


            // Property names do not always match their keys: LoginPage reads
            // Appointment_EnableSignIn, ShowUnitAddress reads Appointment_EnableUnitInfoSummary,
            // VALREVEXClassificationMark reads Appointment_InLineClassMark and MaxPageSize reads
            // Appointment_ItemsPerPage.
            LoginPage = Util.FindSystemParametersBoolean("Appointment_EnableSignIn", Paramters);
            EnableWebMainURL = Util.FindSystemParametersBoolean("Appointment_EnableWebMainURL", Paramters);
            WebMainURL = Util.FindSystemParametersString("Appointment_WebMainURL", Paramters);
            EnableGetInLine = Util.FindSystemParametersBoolean("Appointment_EnableGetInLine", Paramters);
            EnableGetInLineCheckIn = Util.FindSystemParametersBoolean("Appointment_EnableGetInLineCheckIn", Paramters);
            EnableGetInLineRequeue = Util.FindSystemParametersBoolean("Appointment_EnableGetInLineRequeue", Paramters); 
            EnableWAAppt = Util.FindSystemParametersBoolean("Appointment_EnableWAAppt", Paramters);
            

            EnableOfficeSorts = Util.FindSystemParametersBoolean("Appointment_EnableOfficeSorts", Paramters);
            RedirectionMode = Util.FindSystemParametersString("Appointment_RedirectionMode", Paramters);
            EnableLabels = Util.FindSystemParametersBoolean("Appointment_EnableLabels", Paramters);
            ShowUnitAddress = Util.FindSystemParametersBoolean("Appointment_EnableUnitInfoSummary", Paramters);
            EnableAppointmentCancelation = Util.FindSystemParametersBoolean("Appointment_AllowCancelation", Paramters);
            EnableAppointmentReschedule = Util.FindSystemParametersBoolean("Appointment_AllowReschedule", Paramters);
            EnableLanguageChange =Util.FindSystemParametersBoolean("Appointment_EnableLanguageChange", Paramters);
            EnableGoogleMaps = Util.FindSystemParametersBoolean("Appointment_EnableGoogleMaps", Paramters);
            VALREVEXClassificationMark = Util.FindSystemParametersInteger("Appointment_InLineClassMark", Paramters);
            ForceSimultaneousAppointment = Util.FindSystemParametersBoolean("Appointment_ForceSimultaneousAppointment", Paramters);
            ForceWastedDuration = Util.FindSystemParametersBoolean("Appointment_ForceWastedDuration", Paramters);
            ACROnReschedule = Util.FindSystemParametersInteger("Appointment_ACROnReschedule", Paramters);
            LookUpSecondValidationParameter = Util.FindSystemParametersInteger("Appointment_LookUpSecondValidationParameter", Paramters);
            
            MaxPageSize = Util.FindSystemParametersInteger("Appointment_ItemsPerPage", Paramters);
            
            // The default language can be configured only when language change is off. With
            // EnableLanguageChange true it stays "en"; otherwise Appointment_DefaultLanguage is
            // used, and a null, empty or whitespace value such as "  " falls back to "en". This
            // must run after EnableLanguageChange is loaded above.
            DefaultLanguage = "en";
            if (!EnableLanguageChange)
            { 
                DefaultLanguage = Util.FindSystemParametersString("Appointment_DefaultLanguage", Paramters);
                if (string.IsNullOrEmpty(DefaultLanguage) || string.IsNullOrWhiteSpace(DefaultLanguage))   DefaultLanguage = "en";
            }

            // The language list comes from its own call rather than the parameter dictionary, and
            // it is loaded whatever EnableLanguageChange says.
            LanguageOptions =ELanguage.LanguageGetAll(Util.MainURL()).ListLanguages;
            VCIMWVersion = Util.GetMWVersionInf();
            VALREVEXVersion = Util.GetVersionInf();
        }
    }
}
