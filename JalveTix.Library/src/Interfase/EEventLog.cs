/*
 * Sends an event-log entry to the EventLog/Write service. Error entries are sent regardless of
 * configuration, while other types go out only when the EnableVALREVEXTrace app setting parses as
 * true. A nonzero ReturnCode raises JalveTixException. Any other failure is converted through
 * EExceptionManager.EGetException with logging turned off, because that method can itself call
 * Write.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Configuration;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class EEventLog
    {
        public static ResultObjectBase Write(string MainURL
            , EventLogEntryType type
            , string source
            , string description
            , int severity = 0
            , int errorNumber = 0
            , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            // When the entry is not sent, this empty ResultObjectBase is what the caller gets
            // back.
            ResultObjectBase result = new ResultObjectBase();
            bool enableTrace = false;

            try
            {
                if (ConfigurationManager.AppSettings["EnableVALREVEXTrace"] != null)
                {
                    // A missing or unparsable EnableVALREVEXTrace setting leaves tracing off.
                    bool.TryParse(ConfigurationManager.AppSettings["EnableVALREVEXTrace"].ToString(), out enableTrace);
                }
                if (enableTrace || type == EventLogEntryType.Error)
                {
                    StringBuilder parameters = new StringBuilder();
                    parameters.Append(MainURL + "EventLog/Write?");
                    // The type is sent as the first character of its enum name, so Error becomes
                    // "E".
                    parameters.Append("type=" + type.ToString()[0].ToString());
                    parameters.Append("&source=" + System.Web.HttpUtility.UrlEncode(source));
                    // Angle brackets are stripped before encoding. A null description fails here
                    // and lands in the general catch below.
                    parameters.Append("&description=" + System.Web.HttpUtility.UrlEncode(description.Replace("<", "").Replace(">", "")));
                    parameters.Append("&severity=" + severity);
                    parameters.Append("&errorNumber=" + errorNumber);
                    parameters.Append("&TypeSerializer=" + TypeSerializer);
                    result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(parameters.ToString()
                                                                , "GET"
                                                                , "")
                                                                );
                    if (result.ReturnCode != 0)
                    {
                        throw new JalveTixException(result.ReturnMessage, result.ReturnCode);
                    }
                }
            }

            catch (JalveTixException)
            {
                // Service failures are rethrown unchanged, so the general catch does not wrap them
                // a second time.
                throw;
            }
            catch (Exception ex)
            {
                // Logging is passed as false. With true, EGetException would call Write again for
                // the same failure and could recurse.
                throw EExceptionManager.EGetException(MainURL, ex, false);
            }
            return result;
        }
    }
}
