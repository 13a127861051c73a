/*
 * Adds a short country name to ObjectBase; it starts empty rather than null.
 */
namespace JalveTix.Library.Class
{
    public class VALREVEX_Country : ObjectBase
    {
        public string CountryShortName { get; set; }

        public VALREVEX_Country()
        {
            this.CountryShortName = string.Empty;
        }
    }
}
