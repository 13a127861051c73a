/*
 * A classification with a code, a double cost and flags for sale use, uniqueness and system-only
 * use; the constructor starts with an empty code, zero cost and all three flags false.
 */
namespace JalveTix.Library.Class
{
    public class Classifications : ObjectBase
	{

		#region Properties Assignment

		public string ClassificationCode { get; set; }
		public double Cost { get; set; }
		public bool SaleClassification { get; set; }
		public bool IsUnique { get; set; }
		public bool IsSystemOnly { get; set; }

		#region Default Values
		public Classifications()
		{
			this.ClassificationCode = string.Empty;
			this.Cost = 0;
			this.SaleClassification = false;
			this.IsUnique = false;
			this.IsSystemOnly = false;
		}
		#endregion
		#endregion

	}
}
