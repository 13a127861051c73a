/*
 * An MVC action filter that sets the request thread's culture and UI culture from the "lang" route
 * value before the action runs.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Threading;
using System.Globalization;

namespace VALREVEX.ACFClass
{
    public class LocalizationAttribute : ActionFilterAttribute
    {
        private string _DefaultLanguage = "en";

        public LocalizationAttribute(string defaultLanguage)
        {
            _DefaultLanguage = defaultLanguage;
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var lang = (string)filterContext.RouteData.Values["lang"] ?? _DefaultLanguage;

            // An absent code or the default language leaves the thread culture as it already is;
            // an unknown code makes CultureInfo throw, and that is rethrown as
            // NotSupportedException.
            if (lang != _DefaultLanguage)
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
                }
                catch (Exception)
                {
                    throw new NotSupportedException(String.Format("ERROR: Invalid language code '{0}'.", lang));
                }
            }
        }
    }
}
