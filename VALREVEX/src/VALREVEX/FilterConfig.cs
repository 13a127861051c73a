namespace VALREVEX
{
    using System.Web.Mvc;
    using VALREVEX.ACFClass;

    /// <summary>
    /// Indloue el filtro de localization a la aplicacion
    /// </summary>
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
            // The explicit Order of 0 places this filter among the others by Order, not by
            // registration sequence.
            filters.Add(new LocalizationAttribute("en"), 0);
        }
    }
}
