using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace JalveTix.Tests
{
    /// <summary>
    /// Test helpers for the site: HTTP against the started site, and controllers created the way a
    /// request creates them, with a working session.
    /// </summary>
    public static class Site
    {
        public static readonly RouteCollection Routes = CreateRoutes();

        private static RouteCollection CreateRoutes()
        {
            RouteCollection routes = new RouteCollection();
            VALREVEX.RouteConfig.RegisterRoutes(routes);
            return routes;
        }

        /// <summary>
        /// The site that scripts/start.sh started, as scripts/test.sh hands it over.
        /// </summary>
        public static string Url(string path)
        {
            return ConfigurationManager.AppSettings["SITEURL"].TrimEnd('/') + path;
        }

        /// <summary>
        /// One browser: it keeps its cookies, and does not follow redirects, so tests see them.
        /// </summary>
        public class Browser
        {
            private readonly CookieContainer cookies = new CookieContainer();

            public HttpWebResponse Send(string path, string form = null)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url(path));
                request.CookieContainer = cookies;
                request.AllowAutoRedirect = false;
                request.Timeout = 120000;
                if (form != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                        writer.Write(form);
                }
                try
                {
                    return (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    return (HttpWebResponse)ex.Response;
                }
            }

            public string Text(string path, string form = null)
            {
                using (HttpWebResponse response = Send(path, form))
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Creates a controller with a session, a request and URL helpers on the site's routes. When
        /// licensed, it loads Configurations as the [ActionExecute] filter does and, on this
        /// test-owned object only, marks the licence valid: the test begins behind the check.
        /// </summary>
        public static T Controller<T>(string action, bool licensed = true, TestContext context = null) where T : Controller, new()
        {
            context = context ?? new TestContext();
            T controller = new T();
            RouteData routeData = new RouteData();
            routeData.Values["lang"] = "en";
            routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            routeData.Values["action"] = action;
            RequestContext requestContext = new RequestContext(context, routeData);
            controller.ControllerContext = new ControllerContext(requestContext, controller);
            controller.Url = new UrlHelper(requestContext, Routes);
            if (licensed)
            {
                VALREVEX.ACFClass.Configurations configurations = new VALREVEX.ACFClass.Configurations();
                configurations.LoadConfigurationsDB();
                configurations.VALREVEXLicenseValid = true;
                controller.ViewData["Configurations"] = configurations;
            }
            return controller;
        }

        /// <summary>
        /// Form values as a posted form collection.
        /// </summary>
        public static FormCollection Form(params string[] namesAndValues)
        {
            FormCollection form = new FormCollection();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                form.Add(namesAndValues[i], namesAndValues[i + 1]);
            return form;
        }
    }

    /// <summary>
    /// The request context of one visitor: its session lives as long as this object.
    /// </summary>
    public class TestContext : HttpContextBase
    {
        private readonly TestSession session = new TestSession();
        private readonly TestRequest request = new TestRequest();
        private readonly TestResponse response = new TestResponse();
        private readonly Hashtable items = new Hashtable();

        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override IDictionary Items { get { return items; } }
        public override object GetService(Type serviceType) { return null; }
    }

    public class TestSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public override object this[string name]
        {
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }

        public override void Remove(string name) { values.Remove(name); }
        public override void Clear() { values.Clear(); }
        public override void Abandon() { values.Clear(); }
        public override HttpSessionStateBase Contents { get { return this; } }
        public override string SessionID { get { return "test"; } }
    }

    public class TestRequest : HttpRequestBase
    {
        private readonly NameValueCollection form = new NameValueCollection();
        private readonly NameValueCollection query = new NameValueCollection();

        public override string ApplicationPath { get { return "/"; } }
        public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
        public override string PathInfo { get { return ""; } }
        public override Uri Url { get { return new Uri("http://127.0.0.1/en/"); } }
        public override NameValueCollection Form { get { return form; } }
        public override NameValueCollection QueryString { get { return query; } }
        public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
        public override HttpCookieCollection Cookies { get { return new HttpCookieCollection(); } }
        public override string HttpMethod { get { return "GET"; } }
        public override bool IsLocal { get { return true; } }
        public override string UserHostAddress { get { return "127.0.0.1"; } }
    }

    public class TestResponse : HttpResponseBase
    {
        private readonly HttpCookieCollection cookies = new HttpCookieCollection();

        public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        public override HttpCookieCollection Cookies { get { return cookies; } }
    }
}
