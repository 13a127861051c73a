namespace VALREVEX
{
   using System.Web.Mvc;
   using System.Web.Routing;
   using VALREVEX.ACFClass;
   public class RouteConfig
    {
       public static void RegisterRoutes(RouteCollection routes)
       {
           //Idioma por default
           string defaultLanguage = "en";
           // The configured default language applies only when language change is disabled.
           // Otherwise, or if loading configuration fails, URLs without a language use "en".
           Configurations objConfig;
           try
           {
               objConfig = null;
               objConfig = new Configurations();
               objConfig.LoadConfigurationsDB();

               if (!objConfig.EnableLanguageChange && 
                   !string.IsNullOrEmpty(objConfig.DefaultLanguage) && 
                   !string.IsNullOrWhiteSpace(objConfig.DefaultLanguage))
               {
                   //Idioma que se esta configurando en el dll de configuraciones
                   defaultLanguage = objConfig.DefaultLanguage;
               }
               
           }
           catch (System.Exception)
           {
               defaultLanguage = "en";
           }      
           //cuando solicita axd no mandar excepción
           routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

           // MVC anchors the constraint, so lang must be two word characters or two-dash-two, such
           // as "en" or "es-MX".
           routes.MapRoute(
                name: "Default",
                url: "{lang}/{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional, lang = defaultLanguage, UUID = "_", UUName = "_" },
                constraints: new { lang = @"(\w{2})|(\w{2}-\w{2})" }
               );

           // A phone app opens the mobile pages with its device id and name after the action; on
           // the route above they are "_", no device.
           routes.MapRoute(name: "Device", url: "{lang}/{controller}/{action}/{UUID}/{UUName}", defaults: null, constraints: new { lang = @"(\w{2})|(\w{2}-\w{2})" });
       }
    }
}
