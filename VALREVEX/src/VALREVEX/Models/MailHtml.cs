using System;
using System.Text.RegularExpressions;
using System.Net;

namespace VALREVEX.Models
{
    /// <summary>
    /// Turns the [BARCODE:code] markers of a mail body into images drawn by
    /// Handler/BarcodeGenerator.ashx?cId=code. For example "[BARCODE:A123]" becomes
    /// &lt;img src="http://host/Handler/BarcodeGenerator.ashx?cId=A123" alt="A123" /&gt;.
    /// </summary>
    public class BarCode
    {
        private readonly string _handlerUrl;

        public BarCode(string scheme, string authority, string applicationPath)
        {
            _handlerUrl = MailHtml.SiteUrl(scheme, authority, applicationPath) + "Handler/BarcodeGenerator.ashx?cId=";
        }

        public string ParseBarCode(string html)
        {
            return MailHtml.Replace(html, "BARCODE", code => "<img src=\"" + _handlerUrl + Uri.EscapeDataString(code) + "\" alt=\"" + WebUtility.HtmlEncode(code) + "\" />");
        }
    }

    /// <summary>
    /// Turns the [IMAGE:id] markers of a mail body into the stored images served by
    /// Handler/ImageFramework.ashx?ImgId=id. For example "[IMAGE:7]" becomes
    /// &lt;img src="http://host/Handler/ImageFramework.ashx?ImgId=7" alt="" /&gt;.
    /// </summary>
    public class Image
    {
        private readonly string _handlerUrl;

        public Image(string scheme, string authority, string applicationPath)
        {
            _handlerUrl = MailHtml.SiteUrl(scheme, authority, applicationPath) + "Handler/ImageFramework.ashx?ImgId=";
        }

        public string ParseImages(string html)
        {
            return MailHtml.Replace(html, "IMAGE", id => "<img src=\"" + _handlerUrl + id + "\" alt=\"\" />");
        }
    }

    internal static class MailHtml
    {
        /// <summary>
        /// "http", "host:8080" and "/" or "/app" give "http://host:8080/" or "http://host:8080/app/".
        /// </summary>
        internal static string SiteUrl(string scheme, string authority, string applicationPath)
        {
            string path = (applicationPath ?? string.Empty).Trim('/');
            return scheme + "://" + authority + "/" + (path.Length > 0 ? path + "/" : string.Empty);
        }

        /// <summary>
        /// Image ids are digits; barcode codes are any text up to the closing bracket.
        /// </summary>
        internal static string Replace(string html, string kind, Func<string, string> tag)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            string value = kind == "IMAGE" ? @"(\d+)" : @"([^\]<>""]+)";
            return Regex.Replace(html, @"\[" + kind + ":" + value + @"\]", m => tag(m.Groups[1].Value.Trim()));
        }
    }
}
