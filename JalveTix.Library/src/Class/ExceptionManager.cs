/*
 * Turns error numbers and caught exceptions into JalveTixException objects that carry a resource
 * message, a severity, the caller's Type.Method as Source and, when logged, an event id. Both
 * GetException overloads read their caller from the stack. Both take their message text from
 * GetMessage, which looks up ERR_<number> in the ErrorMessages resources and fills in numbered
 * placeholders. A SqlException raised through RAISERROR is mapped to a resource message and an
 * error number taken from the text before its first colon.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using JalveTix.Library.Properties;
using System.Data.SqlClient;

namespace JalveTix.Library.Class
{

    /// <summary>
    /// Builds JalveTixException objects from numbered error codes or from caught exceptions, sets
    /// their source and severity, and can record them in the event log.
    /// </summary>
    [Serializable()]
    public class ExceptionManager 
    {
        //.................................................................................
        public static JalveTixException GetException(int errorNumber, bool writeToLog = false, string[] @params = null, JalveTixException.ExceptionSeverity severity = JalveTixException.ExceptionSeverity.Low)
        {
            string errorCode = "ERR_" + Convert.ToString(errorNumber);

            //............................
            StackFrame callStack = new StackTrace().GetFrame(1);
            // Frame 1 is the direct caller of GetException, so a helper that wraps this call is
            // reported as Source instead of its own caller.
            MethodBase callingMethod = callStack.GetMethod();
            // Short type name plus method name, e.g. Orders.Save, with no namespace or parameter
            // list.
            string callingMethodFullName = callingMethod.DeclaringType.Name + "." + callingMethod.Name;
            //............................

            JalveTixException customException = new JalveTixException(GetMessage(errorNumber, @params), errorNumber);
            customException.Source = callingMethodFullName;
            customException.Severity = severity;

            if (writeToLog)
            {
                EventLogEntry entry = new EventLogEntry(EventLogEntryType.Error, customException.Source, customException.ToString(), 0, errorNumber);
                // The id returned by EventLog.Write is kept on the exception; when nothing is
                // logged, EventId stays 0.
                int myEventID = EventLog.Write(ref entry);
                customException.EventId = myEventID;
            }
            
            return customException;
        }
        //.................................................................................
        public static JalveTixException GetException(Exception originalException, bool writeToLog = true)
        {
            //............................
            StackFrame callStack = new StackTrace().GetFrame(1);
            MethodBase callingMethod = callStack.GetMethod();
            string callingMethodFullName = callingMethod.DeclaringType.Name + "." + callingMethod.Name;
            //............................

            //............................
            //Customize Message logic
            string message = originalException.Message;
            // Defaults for anything not mapped below: the original message, Normal severity and
            // error number 0.
            JalveTixException.ExceptionSeverity severity = JalveTixException.ExceptionSeverity.Normal;
            int errorNumber = 0;

            if (originalException is SqlException)
            {
                //Get error number 
                //Convert error number 
                //Select correct Message
                //Check if sqlexception is really caused by raiserror

                SqlException ex = (SqlException)originalException;
                // SQL Server uses number 50000 for errors raised by RAISERROR with message text;
                // any other SQL error keeps the defaults.
                if (((SqlException)originalException).Number == 50000)
                {
                    int userErrorNumber = 50000;

                    // Needs at least one character before the first colon; e.g. "2627: duplicate"
                    // gives the prefix "2627", while a message with no colon leaves errorNumber at
                    // 0.
                    if (ex.Message.IndexOf(":") > 0)
                    {
                        string rawErrorNumber = ex.Message.Substring(0, ex.Message.IndexOf(":"));

                        // A prefix that Util.IsNumeric rejects leaves the number at 50000; a
                        // decimal prefix is rounded, e.g. "547.2" becomes 547.
                        if (Util.IsNumeric(rawErrorNumber))
                            userErrorNumber = (int)Math.Round(Convert.ToDecimal(rawErrorNumber));
                        
                        // Numbers not listed keep the raw SQL message and Normal severity but
                        // still become the returned ErrorNumber, e.g. 6004.
                        switch (userErrorNumber)
                        {
                            //Duplicated Key
                            case 2601:
                            // Both duplicate-key numbers share the ERR_2601 text; like 547 they
                            // get Low severity and are not logged, even if the caller asked for
                            // logging.
                            case 2627:
                                message = GetMessage(2601);
                                severity = JalveTixException.ExceptionSeverity.Low;
                                writeToLog = false;
                                break;
                            //Constraints violation messages
                            case 547:
                                message = GetMessage(547);
                                severity = JalveTixException.ExceptionSeverity.Low;
                                writeToLog = false;
                                break;
                        }
                        //Define the base error number to return
                        //Ex: ERR_6004 -> 6004
                        errorNumber = userErrorNumber;
                    }
                }
            }

            // The original exception stays as InnerException, keeping its SQL details and stack
            // trace.
            JalveTixException customException = new JalveTixException(message, originalException, errorNumber);
            //............................
            customException.Source = callingMethodFullName;
            customException.Severity = severity;

            if (writeToLog)
            {
                // This entry passes 0 as its last argument where the numbered overload passes the
                // error number.
                EventLogEntry entry = new EventLogEntry(EventLogEntryType.Error, customException.Source, customException.ToString(), 0, 0);
                int myEventID = EventLog.Write(ref entry);
                customException.EventId = myEventID;
            }

            return customException;
        }
        //.................................................................................
        public static string GetMessage(int errorNumber, string[] @params = null)
        {
                string errorCode = "ERR_" + errorNumber.ToString();
            string message = JalveTix.Library.Properties.ErrorMessages.ResourceManager.GetString(errorCode);

            // ResourceManager.GetString returns null for a missing key, which marks the number as
            // undocumented.
            if (message == null)
            {
                //No documented error code found in JalveTix error resources file
                return "Undocumented Error No.: " + errorNumber.ToString();
            }
            else
            {
                //Documented error found, continue processing
            }
            //.....................
            // It's assumed in the documentation that @% that substitute the parms values for a make sebse sequence\order number 
            if (@params != null)
            {
                // Placeholders are 1-based: item one replaces every %1, item two every %2; e.g.
                // "Field %1 exceeds %2" with {"Age","120"} gives "Field Age exceeds 120".
                // Placeholders with no matching item stay as written.
                byte paramPosition = 1;
                foreach (string item in @params)
                {
                    message = message.Replace("%" + paramPosition.ToString(), item);
                    paramPosition += 1;
                }
            }
            //.....................

            return message;
        }
        //.................................................................................
    }
}
