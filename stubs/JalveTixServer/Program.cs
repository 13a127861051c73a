// A plain stand-in for the JalveTix backend server, which is not in this repository. It answers, over
// HTTP on 127.0.0.1, the library calls that the VALREVEX site makes, with the library's own result
// classes serialized by XmlSerializer. State lives in memory, seeded at start from seed.json beside
// the program. Base/CanAccessModule always refuses: this stand-in grants no licence.
// Run: mono JalveTixServer.exe PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using JalveTix.Library.Result;

namespace JalveTixServer
{
    /// <summary>
    /// A refused request: the reply carries this code and message.
    /// </summary>
    public class Fail : Exception
    {
        public int Code { get; private set; }

        public Fail(string message, int code = -1) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>
    /// The query and form values of a request. Names match whatever their case; a name sent without
    /// "=" (the library's "&amp;TypeSerializerXML") has an empty value; the first of repeated names wins.
    /// </summary>
    public class Q
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Q(params string[] parts)
        {
            foreach (string part in parts)
            {
                foreach (string pair in part.Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    string name = HttpUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    if (name != "" && !values.ContainsKey(name))
                    {
                        values[name] = eq < 0 ? "" : HttpUtility.UrlDecode(pair.Substring(eq + 1));
                    }
                }
            }
        }

        public string S(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value.Trim() : "";
        }

        public int I(string name)
        {
            int number = 0;
            if (S(name) == "" || int.TryParse(S(name), out number))
            {
                return number;
            }
            throw new Fail("The parameter " + name + " is not a number: " + S(name));
        }

        public bool B(string name)
        {
            return S(name).Equals("true", StringComparison.OrdinalIgnoreCase) || S(name) == "1";
        }

        /// <summary>
        /// Reads the library's date form M-D-YYYY-Thh:mm:ss[.fffffff].
        /// </summary>
        public DateTime D(string name)
        {
            string[] parts = S(name).Split(new[] { "-T" }, StringSplitOptions.None);
            DateTime date;
            TimeSpan time;
            if (parts.Length == 2 && DateTime.TryParseExact(parts[0], "M-d-yyyy", null, System.Globalization.DateTimeStyles.None, out date) && TimeSpan.TryParse(parts[1], out time))
            {
                return date + time;
            }
            throw new Fail("The parameter " + name + " is not a date: " + S(name));
        }
    }

    public static partial class Program
    {
        private static readonly Dictionary<string, Func<Q, ResultObjectBase>> Routes = new Dictionary<string, Func<Q, ResultObjectBase>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, XmlSerializer> Serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Adds a path to the dispatch table. The handler fills a new result; a Fail, or any other
        /// error, becomes a non-zero ReturnCode with its message in ReturnMessage and ReturnException.
        /// </summary>
        private static void On<T>(string path, Action<Q, T> handler) where T : ResultObjectBase, new()
        {
            Routes[path] = q =>
            {
                T result = new T();
                try
                {
                    handler(q, result);
                }
                catch (Exception e)
                {
                    if (!(e is Fail))
                    {
                        Console.WriteLine(path + ": " + e);
                    }
                    result.ReturnCode = e is Fail ? ((Fail)e).Code : -1;
                    result.ReturnMessage = result.ReturnException = e.Message;
                }
                return result;
            };
        }

        public static void Main(string[] args)
        {
            Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
            AddRoutes();
            AddTrustedDeviceRoutes();
            AddPaymentRoutes();
            AddAppointmentRoutes();
            AddLibraryRoutes();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("JalveTix backend stand-in listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// Requests are answered one at a time, so the handlers share the state without locks.
        /// </summary>
        private static void Answer(HttpListenerContext context)
        {
            string body = "";
            if (context.Request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
            }
            string rawUrl = context.Request.RawUrl;
            int mark = rawUrl.IndexOf('?');
            string path = (mark < 0 ? rawUrl : rawUrl.Substring(0, mark)).Trim('/');
            Func<Q, ResultObjectBase> handler;
            Func<Q, string> text;
            byte[] reply;
            if (TextRoutes.TryGetValue(path, out text))
            {
                reply = Encoding.UTF8.GetBytes(text(new Q(mark < 0 ? "" : rawUrl.Substring(mark + 1), body)));
                context.Response.ContentType = "text/plain; charset=utf-8";
            }
            else if (Routes.TryGetValue(path, out handler))
            {
                ResultObjectBase result = handler(new Q(mark < 0 ? "" : rawUrl.Substring(mark + 1), body));
                if (!Serializers.ContainsKey(result.GetType()))
                {
                    Serializers[result.GetType()] = new XmlSerializer(result.GetType());
                }
                MemoryStream stream = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    Serializers[result.GetType()].Serialize(writer, result);
                }
                reply = stream.ToArray();
                context.Response.ContentType = "text/xml; charset=utf-8";
            }
            else
            {
                reply = Encoding.UTF8.GetBytes("The stand-in does not serve " + path);
                context.Response.StatusCode = 404;
            }
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }
    }
}
