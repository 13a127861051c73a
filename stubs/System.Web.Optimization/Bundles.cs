// Stand-in for the Microsoft.AspNet.Web.Optimization package, which is not served: bundles that
// list the site's script and style files and render one tag per file (no minification).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();

        /// <summary>
        /// Maps a "~/" path to a file path: through the hosting environment when the site runs,
        /// otherwise against the application base folder.
        /// </summary>
        internal static string MapPath(string virtualPath)
        {
            if (HostingEnvironment.IsHosted)
                return HostingEnvironment.MapPath(virtualPath);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        }

        internal static string ToUrl(string virtualPath)
        {
            return HostingEnvironment.IsHosted ? VirtualPathUtility.ToAbsolute(virtualPath) : virtualPath.TrimStart('~');
        }
    }

    public class BundleCollection : IEnumerable<Bundle>
    {
        private readonly List<Bundle> _bundles = new List<Bundle>();

        public void Add(Bundle bundle)
        {
            _bundles.RemoveAll(b => string.Equals(b.Path, bundle.Path, StringComparison.OrdinalIgnoreCase));
            _bundles.Add(bundle);
        }

        public Bundle GetBundleFor(string virtualPath)
        {
            return _bundles.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<Bundle> GetEnumerator() { return _bundles.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Bundle
    {
        private readonly List<string> _patterns = new List<string>();

        public Bundle(string virtualPath) { Path = virtualPath; }

        public string Path { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            _patterns.AddRange(virtualPaths);
            return this;
        }

        /// <summary>
        /// The "~/" paths of the files that exist, in the order included. In the file name,
        /// {version} matches a version number such as 3.4.1 and * matches any text; debugger
        /// companions (-vsdoc, .intellisense.) and .min files beside their full file are skipped.
        /// </summary>
        public IEnumerable<string> EnumerateFiles()
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pattern in _patterns)
            {
                int slash = pattern.LastIndexOf('/');
                string dirPath = pattern.Substring(0, slash + 1), name = pattern.Substring(slash + 1);
                string dir = BundleTable.MapPath(dirPath);
                if (dir == null || !Directory.Exists(dir))
                    continue;
                var regex = new Regex("^" + Regex.Escape(name).Replace(Regex.Escape("{version}"), @"\d+(\.\d+)*").Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
                string[] files = Directory.GetFiles(dir).Select(System.IO.Path.GetFileName).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
                foreach (string file in files)
                {
                    if (!regex.IsMatch(file) || file.Contains("-vsdoc") || file.Contains(".intellisense.") || (file.Contains(".min.") && files.Contains(file.Replace(".min.", "."))))
                        continue;
                    if (seen.Add(dirPath + file))
                        yield return dirPath + file;
                }
            }
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return Tags.Render(paths, "<script src=\"{0}\"></script>");
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return Tags.Render(paths, "<link href=\"{0}\" rel=\"stylesheet\"/>");
        }
    }

    internal static class Tags
    {
        /// <summary>
        /// One tag per file of each named bundle; a bundle whose files are absent renders nothing,
        /// and a path that names no bundle is rendered as it is.
        /// </summary>
        internal static IHtmlString Render(string[] paths, string format)
        {
            var html = new StringBuilder();
            foreach (string path in paths)
            {
                Bundle bundle = BundleTable.Bundles.GetBundleFor(path);
                foreach (string file in bundle != null ? bundle.EnumerateFiles() : new[] { path })
                    html.AppendFormat(format, WebUtility.HtmlEncode(BundleTable.ToUrl(file))).AppendLine();
            }
            return new HtmlString(html.ToString());
        }
    }
}
