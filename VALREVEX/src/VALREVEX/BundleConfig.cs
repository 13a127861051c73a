namespace VALREVEX
{
   using System.Web;
   using System.Web.Optimization;
   public class BundleConfig
    {
       // For more information on bundling, visit http://go.microsoft.com/fwlink/?LinkId=254725
       public static void RegisterBundles(BundleCollection bundles)
       {
           // {version} selects the jQuery file by its version number, so a package upgrade needs
           // no change here.
           bundles.Add(new ScriptBundle("~/bundles/jquery").Include(
			           "~/Scripts/jquery-{version}.js"
			           ));

           // Trailing * wildcards include every matching file in Scripts.
           bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                       "~/Scripts/jquery.validate*"));

           // Use the development version of Modernizr to develop with and learn from. Then, when you're
           // ready for production, use the build tool at http://modernizr.com to pick only the tests you need.
           bundles.Add(new ScriptBundle("~/bundles/modernizr").Include(
                       "~/Scripts/modernizr-*"));

           bundles.Add(new ScriptBundle("~/bundles/bootstrap").Include(
                     "~/Scripts/bootstrap.js"));

           bundles.Add(new StyleBundle("~/Content/css").Include(
                     "~/Content/bootstrap.css"));
                    

           // Files load in the listed order, and the MVC wrapper script needs the Kendo core
           // loaded first.
           bundles.Add(new ScriptBundle("~/bundles/kendo").Include(
                 "~/Scripts/kendo/kendo.custom.min.js",   
     		     "~/Scripts/kendo/kendo.aspnetmvc.min.js"));

           bundles.Add(new StyleBundle("~/Content/kendo/css").Include(
                         "~/Content/kendo/kendo.common.min.css"));
       }       
    }
}
