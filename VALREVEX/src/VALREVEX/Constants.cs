namespace Resources
{
    /// <summary>
    /// The names MobileApptController uses for its ViewData keys, views, actions, step forms and
    /// form fields; each is the literal the other controllers write.
    /// </summary>
    public static class Constants
    {
        // ViewData keys
        public const string MESSAGE_VIEW = "MessageView";
        public const string PAGE_COUNT = "PageCount";
        public const string ROW_COUNT = "RowCount";
        public const string CURRENT_PAGE = "CurrentPage";
        public const string GROUP_BY = "GroupBy";
        public const string AppointmentIsRequired = "AppointmentIsRequired";
        public const string HAS_APPOINTMENT_TYPES = "HasAppointmentsTypes";

        // Controllers and actions
        public const string MOBILEAPPT = "MobileAppt";
        public const string APPOINTMENT = "Appointment";
        public const string HOME = "Home";
        public const string STEP_SET_FLOW = "SetFlow";
        public const string INDEX = "Index";
        public const string MOBILE_INDEX = "MobileIndex";
        public const string CREATE = "Create";

        // Views
        public const string UNITS = "Units";
        public const string SERVICES = "Services";
        public const string SERVICE_TYPES = "ServiceTypes";
        public const string APPOINTMENT_TYPES = "AppointmentTypes";
        public const string UNIT_DATES_NEXT_AVAILABLE = "UnitDatesNextAvailable";

        // Step forms, as GetNumberStep compares them
        public const string UNIT = "Unit";
        public const string SERVICE = "Service";
        public const string SERVICE_TYPE = "Service Type";
        public const string APPOINTMENT_TYPE = "Appointment Type";
        public const string DATE_AND_TIME = "Date and Time";
        public const string CUSTOMER = "Customer";
        public const string CONFIRMATION = "Confirmation";

        // Form fields
        public const string INPUT_UNITS = "input_units";
        public const string INPUT_VIEW_GOOGLE_MAP = "input_viewgooglemap";
        public const string ZIP_CODE = "ZipCode";
        public const string DATE = "Pickeddate";
        public const string TIME = "Pickedstartime";

        // Global resource key and date formats
        public const string APPOINTMENT_TYPE_REQUIRED = "AppointmentTypeRequired";
        public const string CLIENT_DATE_FORMAT = "MM/dd/yyyy";
        public const string CLIENT_DATE_FORMAT_2 = "dd/MM/yyyy";
    }
}
