/*
 * Gives the tests two ways into the site. Browser sends real HTTP requests to the started site
 * named by SITEURL. Controller<T> builds a controller in process on a fake request context and
 * loads Configurations. Each TestContext owns its own session, request, response and items, so
 * controllers that share one context see each other's session writes. Render compiles the site's
 * Razor files from the source tree with CodeDom and caches the compiled page type per view path.
 * Json and Form convert action results and test data.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Razor;
using System.Web.Razor;
using System.Web.Routing;
using System.Web.WebPages;
using System.Xml.Linq;

namespace JalveTix.Tests
{
    /// <summary>
    /// Test helpers for the site: HTTP against the started site, and controllers created the way a
    /// request creates them, with a working session.
    /// </summary>
    public static class Site
    {
        /// <summary>
        /// Built once when the type is initialised and shared by every controller's UrlHelper;
        /// Render also locks on it.
        /// </summary>
        public static readonly RouteCollection Routes = CreateRoutes();

        /// <summary>
        /// Registers the site's own routes, so URLs generated in tests take the same shape as on
        /// the running site.
        /// </summary>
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
            // TrimEnd keeps the join to one slash: a base that ends in "/" and the path "/en"
            // still give a single "/" before "en".
            return ConfigurationManager.AppSettings["SITEURL"].TrimEnd('/') + path;
        }

        /// <summary>
        /// One browser: it keeps its cookies, and does not follow redirects, so tests see them.
        /// </summary>
        public class Browser
        {
            /// <summary>
            /// One jar per Browser, so cookies the site sets, such as the language cookie, are sent
            /// back on that browser's later requests.
            /// </summary>
            private readonly CookieContainer cookies = new CookieContainer();

            public HttpWebResponse Send(string path, string form = null)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url(path));
                request.CookieContainer = cookies;
                // Redirects come back as 302 responses with their Location header, so tests can
                // assert on them.
                request.AllowAutoRedirect = false;
                // The timeout is 120000 ms, two minutes per request.
                request.Timeout = 120000;
                // The form is an already URL-encoded body; passing one turns the request into a
                // POST.
                if (form != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                        writer.Write(form);
                }
                // GetResponse throws on 4xx and 5xx statuses; the filter hands back that error
                // response so tests can read error pages, while failures that bring no response,
                // such as a refused connection, still throw.
                try
                {
                    return (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    return (HttpWebResponse)ex.Response;
                }
            }

            /// <summary>
            /// Reads the whole body as text and disposes the response; use Send instead when the
            /// status or headers matter.
            /// </summary>
            public string Text(string path, string form = null)
            {
                using (HttpWebResponse response = Send(path, form))
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Creates a controller with a session, a request and URL helpers on the site's routes. It
        /// loads Configurations as the [ActionExecute] filter does and, when licensed, marks the
        /// licence valid on this test-owned object only: the test begins behind the check.
        /// </summary>
        public static T Controller<T>(string action, bool licensed = true, TestContext context = null) where T : Controller, new()
        {
            // Without a shared context each call gets a fresh, empty session.
            context = context ?? new TestContext();
            // Code that reads HttpContext.Current (CurrentInfo.SelectedLanguage's cookie) sees a request to the site.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/en/", ""), new HttpResponse(TextWriter.Null));
            T controller = new T();
            RouteData routeData = new RouteData();
            routeData.Values["lang"] = "en";
            // Replace strips "Controller" from the class name (MobileETicketController gives
            // MobileETicket), which is also the folder Render looks in for views.
            routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            // Render falls back to this value when a view result names no view.
            routeData.Values["action"] = action;
            RequestContext requestContext = new RequestContext(context, routeData);
            controller.ControllerContext = new ControllerContext(requestContext, controller);
            // Uses this class's Routes rather than the global RouteTable.
            controller.Url = new UrlHelper(requestContext, Routes);
            VALREVEX.ACFClass.Configurations configurations = new VALREVEX.ACFClass.Configurations();
            // Every controller built here loads the configurations from the database again.
            configurations.LoadConfigurationsDB();
            if (licensed)
                configurations.VALREVEXLicenseValid = true;
            // The key under which the site's pages and filter look for the configurations.
            controller.ViewData["Configurations"] = configurations;
            return controller;
        }

        /// <summary>
        /// The page a controller's view result renders (without the layout), through the site's
        /// own Razor views: what a test sees behind the licence check.
        /// </summary>
        public static string Render(Controller controller, ActionResult result)
        {
            // The lock keeps parallel tests from swapping the view engines twice; once a
            // PageEngine is first, later calls skip the block.
            lock (Routes)
            {
                if (!(ViewEngines.Engines.FirstOrDefault() is PageEngine))
                {
                    ViewEngines.Engines.Clear();
                    ViewEngines.Engines.Add(new PageEngine());
                    // Helpers that WebViewPage.InitHelpers creates take their routes from the
                    // global RouteTable, so it is filled once if still empty.
                    if (RouteTable.Routes.Count == 0)
                        VALREVEX.RouteConfig.RegisterRoutes(RouteTable.Routes);
                }
            }
            ViewResultBase view = (ViewResultBase)result;
            // As MVC does for View() with no name, an empty view name means the action's name:
            // Page("Units") returning View() renders Units.cshtml.
            string name = string.IsNullOrEmpty(view.ViewName) ? controller.ControllerContext.RouteData.GetRequiredString("action") : view.ViewName;
            // Find throws InvalidOperationException when neither the controller's folder nor
            // Shared has the file.
            IView page = PageEngine.Find(controller.ControllerContext, name).View;
            StringWriter writer = new StringWriter();
            page.Render(new ViewContext(controller.ControllerContext, page, view.ViewData, view.TempData, writer), writer);
            return writer.ToString();
        }

        /// <summary>
        /// Finds a view as MVC does (the controller's folder, then Shared) and compiles it with the
        /// site's Razor host and namespaces.
        /// </summary>
        private class PageEngine : IViewEngine
        {
            /// <summary>
            /// Goes four directories up from the test binaries to the site's source folder, so it
            /// depends on where the build puts the test output.
            /// </summary>
            private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../VALREVEX/src/VALREVEX"));
            /// <summary>
            /// Compiled page types keyed by virtual path, kept for the whole test run and only used
            /// under the lock in Compile.
            /// </summary>
            private static readonly Dictionary<string, Type> Compiled = new Dictionary<string, Type>();

            public static ViewEngineResult Find(ControllerContext context, string name)
            {
                // The controller's folder is tried before Shared and the first file that exists
                // wins; Substring(1) drops the "~", so "~/Views/X.cshtml" is looked up as Root +
                // "/Views/X.cshtml".
                string path = new[] { "~/Views/" + context.RouteData.GetRequiredString("controller") + "/" + name + ".cshtml", "~/Views/Shared/" + name + ".cshtml" }
                    .First(p => File.Exists(Root + p.Substring(1)));
                return new ViewEngineResult(new Page(path), new PageEngine());
            }

            /// <summary>
            /// The master name and the cache flag are ignored; every lookup goes through Find.
            /// </summary>
            public ViewEngineResult FindView(ControllerContext context, string viewName, string masterName, bool useCache) { return Find(context, viewName); }
            public ViewEngineResult FindPartialView(ControllerContext context, string partialViewName, bool useCache) { return Find(context, partialViewName); }
            public void ReleaseView(ControllerContext context, IView view) { }

            private class Page : IView
            {
                private readonly string path;

                public Page(string path) { this.path = path; }

                public void Render(ViewContext context, TextWriter writer)
                {
                    // Each render gets a new page instance, while the compiled type comes from the
                    // cache.
                    WebViewPage page = (WebViewPage)Activator.CreateInstance(Compile(path));
                    page.VirtualPath = path;
                    page.ViewContext = context;
                    page.ViewData = context.ViewData;
                    // InitHelpers builds the Html, Ajax and Url helpers from ViewContext, so it
                    // must come after ViewContext and ViewData are set.
                    page.InitHelpers();
                    page.ExecutePageHierarchy(new WebPageContext(context.HttpContext, null, null), writer, null);
                }
            }

            private static Type Compile(string path)
            {
                lock (Compiled)
                {
                    // A view is compiled only the first time its path is seen; the lock is held
                    // while compiling, so other renders wait rather than compile the same file
                    // twice.
                    if (!Compiled.ContainsKey(path))
                    {
                        // WebViewPage as the base class makes the generated page castable to
                        // WebViewPage in Render; @model views become WebViewPage<T>, which still
                        // derives from it.
                        MvcWebPageRazorHost host = new MvcWebPageRazorHost(path, Root + path.Substring(1)) { DefaultBaseClass = "System.Web.Mvc.WebViewPage" };
                        // The namespaces the site's views import, as Views/web.config names them.
                        foreach (XElement name in XDocument.Load(Root + "/Views/web.config").Descendants("namespaces").Elements("add"))
                            host.NamespaceImports.Add((string)name.Attribute("namespace"));
                        GeneratorResults code;
                        using (StreamReader reader = new StreamReader(Root + path.Substring(1)))
                            code = new RazorTemplateEngine(host).GenerateCode(reader);
                        // References every loaded assembly that has a file on disk, keeping the
                        // first path for each file name so the same assembly is not referenced
                        // twice, plus Microsoft.CSharp.dll, which compiled code needs for dynamic
                        // members such as ViewBag.
                        CompilerParameters options = new CompilerParameters(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "")
                            .Select(a => a.Location).GroupBy(Path.GetFileName).Select(g => g.First()).Concat(new[] { "Microsoft.CSharp.dll" }).ToArray());
                        CompilerResults results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromDom(options, code.GeneratedCode);
                        // The thrown message names the view path and each error as "line: text",
                        // joined by semicolons.
                        if (results.Errors.HasErrors)
                            throw new InvalidOperationException(path + ": " + string.Join("; ", results.Errors.Cast<CompilerError>().Select(e => e.Line + ": " + e.ErrorText)));
                        // The generated assembly's page class is the first type that derives from
                        // WebViewPage.
                        Compiled[path] = results.CompiledAssembly.GetTypes().First(t => typeof(WebViewPage).IsAssignableFrom(t));
                    }
                    return Compiled[path];
                }
            }
        }

        /// <summary>
        /// One property of each item of a JSON list that an action returns.
        /// </summary>
        public static List<string> Json(JsonResult result, string property)
        {
            // Reads the named property from each item by reflection; a missing property throws
            // NullReferenceException, and a null value becomes an empty string through
            // Convert.ToString.
            return ((IEnumerable)result.Data).Cast<object>().Select(o => Convert.ToString(o.GetType().GetProperty(property).GetValue(o))).ToList();
        }

        /// <summary>
        /// Form values as a posted form collection.
        /// </summary>
        public static FormCollection Form(params string[] namesAndValues)
        {
            FormCollection form = new FormCollection();
            // Arguments are read in name/value pairs: Form("ZipCode", "10002") adds one field, and
            // an odd count throws IndexOutOfRangeException on the last name.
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
        /// <summary>
        /// Each TestContext has its own session; tests that pass the same context share it, and a
        /// new context starts empty.
        /// </summary>
        private readonly TestSession session = new TestSession();
        private readonly TestRequest request = new TestRequest();
        private readonly TestResponse response = new TestResponse();
        private readonly Hashtable items = new Hashtable();

        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override IDictionary Items { get { return items; } }
        /// <summary>
        /// No services are offered; callers receive null.
        /// </summary>
        public override object GetService(Type serviceType) { return null; }
    }

    public class TestSession : HttpSessionStateBase
    {
        /// <summary>
        /// Keys ignore case, as the ASP.NET session's keys do.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public override object this[string name]
        {
            // A missing key reads as null rather than throwing.
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }

        public override void Remove(string name) { values.Remove(name); }
        public override void Clear() { values.Clear(); }
        /// <summary>
        /// Abandon only empties the dictionary; the session object and its id stay the same.
        /// </summary>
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
        /// <summary>
        /// A new empty collection on each read, so anything added to it is lost.
        /// </summary>
        public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
        /// <summary>
        /// Like ServerVariables, each read returns a fresh empty collection, so no request cookie
        /// ever reaches the code under test.
        /// </summary>
        public override HttpCookieCollection Cookies { get { return new HttpCookieCollection(); } }
        /// <summary>
        /// Every request looks like a GET, whichever action overload the test calls.
        /// </summary>
        public override string HttpMethod { get { return "GET"; } }
        public override bool IsLocal { get { return true; } }
        public override string UserHostAddress { get { return "127.0.0.1"; } }
    }

    public class TestResponse : HttpResponseBase
    {
        /// <summary>
        /// Unlike the request's cookies, cookies an action sets stay on the response for the life
        /// of the context.
        /// </summary>
        private readonly HttpCookieCollection cookies = new HttpCookieCollection();

        /// <summary>
        /// URL generation passes its paths through this, and they come back unchanged.
        /// </summary>
        public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        public override HttpCookieCollection Cookies { get { return cookies; } }
    }
}
