using System.Collections.Generic;

namespace JalveTix.Library.Class
{
	public class ContentTemplate
	{
		#region Properties
		public int ContentTemplateId { get; set; }
		public string ParameterName { get; set; }
		public string Description { get; set; }
		public string ExtRef { get; set; }
		public bool IsActive { get; set; }
		public int ContentCategoryId { get; set; }
		public short ObjectType { get; set; }
		public short ContentType { get; set; }
		public string FilesFilter { get; set; }
		public string ValueList { get; set; }
		public string ValidationExpression { get; set; }
		public string ValidationDescription { get; set; }
		/// <summary>
		/// Starts as an empty list and a blank ContentItem, so callers can read both without null
		/// checks.
		/// </summary>
		public List<ContentTemplateDefault> ContentTemplateDefaultList { get; set; }
		public ContentItem ContentItem { get; set; }
		#endregion

		#region Methods
		public ContentTemplate()
		{
			ContentTemplateId = 0;
			ParameterName = string.Empty;
			Description = string.Empty;
			ExtRef = string.Empty;
			IsActive = false;
			ContentCategoryId = 0;
			ObjectType = 0;
			ContentType = 0;
			FilesFilter = string.Empty;
			ValueList = string.Empty;
			ValidationExpression = string.Empty;
			ValidationDescription = string.Empty;
			ContentTemplateDefaultList = new List<ContentTemplateDefault>();
			ContentItem = new ContentItem();
		}

		#endregion

		#region Enumerations

		public enum ContentTemplateContentType : int
		{
			All = 9,
			Text = 0,
			Image = 1,
			Movie = 2,
			Flag = 3,
			ValueList = 4,
			Date = 5,
			Property = 6
		}

		public enum ContentTemplateObjectType : int
		{
			/// <summary>
			/// The values are listed out of numeric order, and the stored integers are what count.
			/// </summary>
			Global = 0,
			Unit = 1,
			Service = 2,
			Location = 4,
			Unit_Customer_Level = 5,
			Customer_Level = 3,
			Service_Type = 6,
			Service_Type_Customer_Level = 7,
			Appointment_Type = 8,
			Composite_Appointment_Type = 11,
			Avatar = 9,
			Avatar_Theme = 10
		}
		#endregion
	}
}
