/*
 * Every endpoint wrapper in this document sends its HTTP requests through WRequest, and this class
 * also holds a module-access check and a set of string return fields. WRequest builds an
 * HttpWebRequest from a full URL and applies settings read from the application configuration on
 * every call: TLS, a certificate callback, a proxy and credentials. For POST it writes a
 * form-encoded body, then returns the response text for the caller to deserialize. GetProxy and
 * GetCredentials are called only from WRequest, and any exception they throw is ignored there, so
 * the request still goes out. Transport failures surface as exceptions, not as return values.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Configuration;

namespace JalveTix.Library.Interfase
{
    public class EClassResultBase
    {
        /// <summary>
        /// Backing stores for the four string properties below; no code in this class reads or
        /// writes them except those accessors.
        /// </summary>
        private string _RetunrRows;
        private string _ReturnCode;
        private string _ReturnMessage;
        private string _ReturnPages;

        public string RetunCode
        {
            get
            {
                return this._ReturnCode;
            }
            set
            {
                this._ReturnCode = value;
            }
        }

        public string ReturnMessage
        {
            get
            {
                return this._ReturnMessage;
            }
            set
            {
                this._ReturnMessage = value;
            }
        }

        public string ReturnPages
        {
            get
            {
                return this._ReturnPages;
            }
            set
            {
                this._ReturnPages = value;
            }
        }

        public string ReturnRows
        {
            get
            {
                return this._RetunrRows;
            }
            set
            {
                this._RetunrRows = value;
            }
        }

        /// <summary>
        /// Reads EnableProxy, ProxyHostString and ProxyPort before testing the flag, so all three
        /// keys must exist and parse (bool, int) even when the proxy is off. A missing key throws
        /// NullReferenceException from ToString and a bad value throws FormatException, and both
        /// are rethrown to WRequest.
        /// </summary>
        private static WebProxy GetProxy(HttpWebRequest request)
        {
            var _proxyString = string.Empty;
            int _proxyPort = 0;

            try
            {                
                var enableProxy = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableProxy"].ToString());                
                _proxyString = ConfigurationManager.AppSettings["ProxyHostString"].ToString();
                _proxyPort = Convert.ToInt32(ConfigurationManager.AppSettings["ProxyPort"].ToString());
                if (enableProxy)
                {
                    // Example: ProxyPort "8080" becomes the int 8080, and the proxy is built from
                    // the host string and that port.
                    return new WebProxy(_proxyString, _proxyPort);
                }
                else
                {
                    // With the proxy disabled, the request's default proxy is reused. If that
                    // default is not a WebProxy, null is returned and the caller keeps the default.
                    if (request.Proxy == null)
                    {
                        return null;
                    }
                    else
                    {
                        return request.Proxy as WebProxy;
                    }
                }
            }
            catch(Exception _Error)
            {
                throw _Error;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetProxy: EnableCredentials, UserName and Password are all
        /// read first, so each key must be present even when credentials are disabled.
        /// </summary>
        private static NetworkCredential GetCredentials(HttpWebRequest request)
        {

            var _userName = string.Empty;
            var _password = string.Empty;

            try
            {                
                var enableCredentials = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableCredentials"].ToString());                
                _userName = ConfigurationManager.AppSettings["UserName"].ToString();
                _password = ConfigurationManager.AppSettings["Password"].ToString();
                if (enableCredentials)
                {
                    return new NetworkCredential(_userName, _password);
                }
                else
                {
                    if (request.Credentials == null)
                    {
                        return null;
                    }
                    else
                    {
                        // When credentials are disabled, the request's existing credentials are
                        // handed back. The cast throws InvalidCastException if they are an
                        // ICredentials other than NetworkCredential, and WRequest ignores that
                        // exception.
                        return (NetworkCredential)request.Credentials;
                    }
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
        }


        /// <summary>
        /// Comprueba si se tiene activo un módulo de gestión
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>        
        /// <param name="moduleCode">Código de idnetificación del módulo</param>
        /// <param name="TypeSerializer">Tipo de serialización</param>
        /// <returns></returns>
        public static ResultObjectBase CanAccessModule(string MainURL, string moduleCode = "VALREVEX",  string TypeSerializer = "XML")
        {
            // Adds a trailing slash so that "Base/CanAccessModule" joins the base URL; a base of
            // ".../api" becomes ".../api/".
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ResultObjectBase _resultado = new ResultObjectBase();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                _PostData.Append(MainURL + "Base/CanAccessModule?");
                _PostData.Append("moduleCode=" + moduleCode);
                _PostData.Append("&TypeSerializer" + TypeSerializer.ToString());
                _resultado = ResultObjectBase.Deserialization(WRequest(_PostData.ToString(), "GET", ""));
                // A nonzero ReturnCode becomes an exception carrying ReturnMessage, so a result is
                // returned only when the service answers with code 0.
                if (_resultado.ReturnCode != 0)
                {
                    throw new Exception(_resultado.ReturnMessage);
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return _resultado;
        }

        /// <summary>
        /// Comprueba si se tiene activo un módulo de gestión
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>        
        /// <param name="moduleCode">Código de idnetificación del módulo</param>
        /// <param name="LicenseMessage">Indica el motivo de denegacción de acceso</param>
        /// <param name="TypeSerializer">Tipo de serialización</param>
        /// <returns></returns>

        public static bool CanAccessModule(string MainURL, ref string LicenseMessage, string moduleCode = "VALREVEX", string TypeSerializer = "XML")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ResultObjectBase _resultado = new ResultObjectBase();
            bool actionResult = false;
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                _PostData.Append(MainURL + "Base/CanAccessModule?");
                _PostData.Append("moduleCode=" + moduleCode);
                _PostData.Append("&TypeSerializer" + TypeSerializer.ToString());

                _resultado = ResultObjectBase.Deserialization(WRequest(_PostData.ToString(), "GET", ""));
                // Code 0 means access is granted: true is returned at once and LicenseMessage is
                // left as the caller passed it.
                if (_resultado.ReturnCode == 0)
                {
                    actionResult = true;
                    return actionResult;
                }
                else
                {
                    // Any other code returns false with the service's message in LicenseMessage.
                    // Transport and deserialization errors still propagate as exceptions rather
                    // than returning false.
                    LicenseMessage = _resultado.ReturnMessage;                    
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return actionResult;
        }


        /// <summary>
        /// URL must be the complete request URL including its query, and POSTdata is sent only for
        /// POST. Returns the raw response body, or for a non-200 response a "Server Error MW:
        /// status, body" string, which callers pass on to their Deserialization.
        /// </summary>
        public static string WRequest(string URL, string method, string POSTdata)
        {
            string r = "";

            // Each GET gets a random rnd value so every URL differs and a cached reply is not
            // reused; a URL that already has rnd is left alone. The leading & assumes a query
            // already exists, so "...?CalendarId=5&TypeSerializer=" becomes
            // "...?CalendarId=5&TypeSerializer=&rnd=1234567".
            if (!URL.Contains("&rnd=") && method != "POST")
            {
                System.Random rnd = new Random();
                URL = URL + "&rnd=" + rnd.Next().ToString();
            }
            try
            {
                if (ConfigurationManager.AppSettings["EnableTLS"] != null
                   && Convert.ToBoolean(ConfigurationManager.AppSettings["EnableTLS"].ToString()))
                {
                    // ServicePointManager.SecurityProtocol is process-wide, so this setting
                    // affects every later connection in the application, not only this request. It
                    // is left unchanged when EnableTLS is absent or false.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;
                }

                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(URL);

                if (ConfigurationManager.AppSettings["EnableCertificateCallback"] != null
                    && Convert.ToBoolean(ConfigurationManager.AppSettings["EnableCertificateCallback"].ToString()))
                {
                    // The callback accepts a server certificate only when the SSL policy check
                    // reports no errors.
                    webRequest.ServerCertificateValidationCallback = (obj, certificate, chain, errors) => errors == SslPolicyErrors.None;
                }

                webRequest.Accept = "*/*";
                webRequest.AllowAutoRedirect = true;
                webRequest.UserAgent = "http_requester/0.1";
                // Timeout is in milliseconds, so 60000 allows one minute for GetRequestStream and
                // GetResponse.
                webRequest.Timeout = 60000;
                webRequest.Method = method;
                           
                try
                {                    
                    // GetProxy can return null when the proxy is disabled and the default is not a
                    // WebProxy; the existing proxy is then kept. If GetProxy throws, the catch
                    // below ignores it and Credentials is never assigned.
                    webRequest.Proxy = GetProxy(webRequest) ?? webRequest.Proxy;
                    webRequest.Credentials = GetCredentials(webRequest);

                }                
                catch (Exception)
                {
                    // No utilizar proxy                    
                }

                // si es POST añadimos los datos en POST
                if (webRequest.Method == "POST")
                {
                    // The body is the form-encoded text the callers build as name=value pairs
                    // joined by &, for example
                    // "CalendarId=5&firstLockedSlots=2&UserId=0&TypeSerializer=".
                    webRequest.ContentType = "application/x-www-form-urlencoded";
                    // Create POST data and convert it to a byte array.
                    string postData = POSTdata;
                    byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                    // ContentLength must be the UTF-8 byte count, not the character count; the two
                    // differ for non-ASCII text, which is why it is taken from byteArray.
                    webRequest.ContentLength = byteArray.Length;
                    Stream newStream = webRequest.GetRequestStream();
                    // Write the data to the request stream.
                    newStream.Write(byteArray, 0, byteArray.Length);
                    // Close the Stream object.
                    newStream.Close();
                }

                // GetResponse throws WebException for HTTP error statuses such as 404 or 500, so
                // those go to the WebException handler. The non-OK branch below only sees other
                // non-error codes, such as 201 or 204.
                var webResponse = (HttpWebResponse)webRequest.GetResponse();

                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    r = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                }
                else if (webResponse.StatusCode != HttpStatusCode.OK)
                {
                    r = string.Format("Server Error MW: {0}, {1}", webResponse.StatusCode.ToString(), new StreamReader(webResponse.GetResponseStream()).ReadToEnd());
                }

                webResponse.Close();
            }
            catch (WebException wex)
            {
                // Network and HTTP-error failures become a library exception with code 90000 and
                // Alert severity, with the WebException message as its one argument.
                throw Interfase.EExceptionManager.EGetException("", 90000,false, new string[1] { wex.Message }, JalveTix.Library.Class.JalveTixException.ExceptionSeverity.Alert);
            }
            catch (Exception ex)
            {
                // Any other failure is thrown as a plain Exception whose message starts with "An
                // error occurred: "; the original exception is not attached as InnerException.
                throw new Exception("An error occurred: " + ex.Message);
            }
            return r;
        }

    }
}
