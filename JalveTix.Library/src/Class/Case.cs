/*
 * Holds one case: status, reference date, QCode and QNumber, customer, process and entity status,
 * unit address and telephone, and QF- and OT-prefixed service and unit fields. The constructor
 * makes a new case Active with zero ids, empty strings, language "en", a Closed process status and
 * Unknown entity status. Nested byte enumerations list case statuses and resolutions.
 */
using System;

namespace JalveTix.Library.Class
{
    public class Case : ObjectBase
	{
		#region Properties.
		public Case.CaseStatus Status { get; set; }
		public int CaseId { get; set; }
		public DateTime ReferenceDate { get; set; }
		public string QCode { get; set; }
		public string Subject { get; set; }
		public int QNumber { get; set; }
		public int InitialServiceId { get; set; }
		public int CustomerId { get; set; }
		public string LanguageCode { get; set; }
		public int ProcessId { get; set; }
		public EntityType.EntityStatus CurrentEntityStatus { get; set; }
		public Process.ProcessStatus ProcessStatus { get; set; }
		public string UnitAddres { get; set; }
        public string UnitTelephone { get; set; }
        public int QFServiceId { get; set; }
        public int QFUnitId { get; set; }
        public string QFServiceName { get; set; }
        public string QFUnitName { get; set; }
        public string OTServiceName { get; set; }
        public string OTUnitName { get; set; }
        public string OTServiceDescription { get; set; }
        public string OTUnitDescription { get; set; }
        public string OTServiceExtRef { get; set; }
        public string OTUnitExtRef { get; set; }
        public bool OTServiceIsLinked { get; set; }
        public bool OTUnitIsLinked { get; set; }
        #endregion

		public Case()
		{
			//SetDefaults
			Status = CaseStatus.Active;
			CaseId = 0;
			// new DateTime() equals DateTime.MinValue, which stands for an unset date.
			ReferenceDate = new DateTime();
			QCode = string.Empty;
			Subject = string.Empty;
			QNumber = 0;
			InitialServiceId = 0;
			CustomerId = 0;
			LanguageCode = "en";
			ProcessId = 0;
			QFServiceId = 0;
			QFUnitId = 0;
			QFServiceName = string.Empty;
			QFUnitName = string.Empty;
			OTServiceName = string.Empty;
			OTUnitName = string.Empty;
			OTServiceDescription = string.Empty;
			OTUnitDescription = string.Empty;
			OTServiceExtRef = string.Empty;
			OTUnitExtRef = string.Empty;
			OTServiceIsLinked = false;
			OTUnitIsLinked = false;
			// A new case starts Active while its process status starts Closed; code that opens a
			// process sets this separately.
			ProcessStatus = Process.ProcessStatus.Closed;
			CurrentEntityStatus = EntityType.EntityStatus.Unknown;
			UnitAddres = string.Empty;
			UnitTelephone = string.Empty;
		}

		#region Enumerations
		public enum CaseResolution : byte
		{
			Completed = 0,
			Canceled,
			/// <summary>
			/// Unresolved is 3, leaving 2 unnamed; values are bytes, so renumbering changes what
			/// stored values mean.
			/// </summary>
			Unresolved = 3
		}

		public enum CaseStatus : byte
		{
			Active = 0,
			Closed
		}
		#endregion
	}
}
