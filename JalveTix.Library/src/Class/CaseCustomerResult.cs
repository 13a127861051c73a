/*
 * Extends Case with the service and unit a case belongs to, their names, and ACF-prefixed name
 * fields.
 */
using System;

namespace JalveTix.Library.Class
{
    public class CaseCustomerResult : Case
	{
		#region Properties.
		public int ServiceId { get; set; }
		public int UnitId { get; set; }
		public string ServiceName { get; set; }
		public string UnitName { get; set; }
		public string ACFServiceName { get; set; }
		public string ACFUnitName { get; set; }
		#endregion

		/// <summary>
		/// The Case constructor has already run, so these repeats reset the same defaults. Fields
		/// set only there, such as ProcessStatus Closed and the OT fields, still come from the
		/// base.
		/// </summary>
		public CaseCustomerResult()
		{
			//SetDefaults
			Status = CaseStatus.Active;
			CaseId = 0;
			ReferenceDate = new DateTime();
			QCode = string.Empty;
			Subject = string.Empty;
			QNumber = 0;
			InitialServiceId = 0;
			CustomerId = 0;
			LanguageCode = "en";
			ProcessId = 0;
			ACFServiceName = string.Empty;
			ACFUnitName = string.Empty;
			ServiceId = 0;
			UnitId = 0;
			ServiceName = string.Empty;
			UnitName = string.Empty;
		}
	}
}
