/*
 * On startup, Application_Start optionally sets TLS 1.1 and 1.2 for outgoing connections. It then
 * registers areas, global filters, routes and bundles, in that order.
 */
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using VALREVEX.ACFClass;
using System.Configuration;
using System.Web.Security;
using System.Net;
using System;


namespace VALREVEX
{
	/// <summary>
	/// Define the application's routes. Intialize the Filters, Bundles. Register this classes in a event
	/// </summary>
	public class MvcApplication : System.Web.HttpApplication
	{
		protected void Application_Start()
		{
            // Convert.ToBoolean throws on values other than "true" or "false", which stops
            // startup. The assignment replaces the protocol set rather than adding to it.
            if (ConfigurationManager.AppSettings["EnableTLS"] != null && Convert.ToBoolean(ConfigurationManager.AppSettings["EnableTLS"].ToString()))
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            AreaRegistration.RegisterAllAreas();
			FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
			RouteConfig.RegisterRoutes(RouteTable.Routes);
			BundleConfig.RegisterBundles(BundleTable.Bundles);
		}
	}
}
