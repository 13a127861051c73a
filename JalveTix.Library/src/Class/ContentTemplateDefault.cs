/*
 * Holds the default value and decimal Duration of a content template for one language code; the
 * constructor starts with zero ids, empty strings and zero Duration.
 */
namespace JalveTix.Library.Class
{
	public class ContentTemplateDefault
	{
		#region Properties

		public int ContentTemplateDefaultId { get; set; }
		public int ContentTemplateId { get; set; }
		public string LanguageCode { get; set; }
		public string Value { get; set; }
		public decimal Duration { get; set; }
		#endregion

		#region Construction
		public ContentTemplateDefault()
		{
			ContentTemplateDefaultId = 0;
			ContentTemplateId = 0;
			LanguageCode = string.Empty;
			Value = string.Empty;
			Duration = decimal.Zero;
		}
		#endregion
	}
}
