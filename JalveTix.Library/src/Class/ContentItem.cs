/*
 * Holds one content value for an object, template and language code, with a decimal Duration and
 * an inherited flag; the constructor zeroes the ids and Duration, empties both strings and clears
 * the flag.
 */
using System;

namespace JalveTix.Library.Class
{
	public class ContentItem
	{
		#region Properties
		public int ContentItemId { get; set; }
		public int ContentTemplateId { get; set; }
		public int ObjectId { get; set; }
		public string LanguageCode { get; set; }
		public string Value { get; set; }
		public decimal Duration { get; set; }
		public bool IsInherited { get; set; }
		#endregion

		#region Construction
		public ContentItem()
		{
			ContentItemId = 0;
			ContentTemplateId = 0;
			ObjectId = 0;
			LanguageCode = string.Empty;
			Value = string.Empty;
			Duration = Decimal.Zero;
			IsInherited = false;
		}
		#endregion
	}
}
