/*
 * Turns error numbers or caught exceptions into JalveTixException objects and sets Source to
 * "Type.Method" of the caller. When asked, it records the exception through EEventLog.Write and
 * stores the returned Id as EventId. Messages for numbers come from ERR_<number> resource strings
 * with %1, %2 and further numbered placeholders. SQL errors numbered 50000 whose text starts with
 * a numeric prefix before ":" take that prefix as their error number. Duplicate-key and constraint
 * numbers get a fixed message, low severity and no logging.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Properties;
using JalveTix.Library.Result;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using System.Web;
using EventLogEntryType = JalveTix.Library.Class.EventLogEntryType;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Builds JalveTixException instances from error numbers or caught exceptions and can record
    /// them through EEventLog.
    /// </summary>
    public class EExceptionManager
    {
        /// <summary>
        /// Builds the exception from an error number. Logging is off by default here, and severity
        /// defaults to Low.
        /// </summary>
        public static JalveTixException EGetException(string MainURL, int errorNumber, bool writeToLog = false, string[] @params = null, JalveTixException.ExceptionSeverity severity = JalveTixException.ExceptionSeverity.Low)
        {
            string fullMethodName = string.Empty;
            string errorMessageTag = string.Empty;

            StackTrace st = new StackTrace();
            StackFrame sf = new StackFrame();
            string methodName = string.Empty;
            JalveTixException cmException = new JalveTixException(string.Empty);
            ResultObjectBase responseBase = new ResultObjectBase();
            try
            {
                errorMessageTag = "ERR_" + Convert.ToString(errorNumber);
                // Frame 0 is this method and frame 1 is its caller. For example, a call from
                // EFoo.Bar sets Source to "EFoo.Bar", so this must be called directly by the
                // method to be blamed.
                System.Reflection.MethodBase mb = st.GetFrame(1).GetMethod();
                methodName = mb.DeclaringType.Name + "." + mb.Name;
                cmException = new JalveTixException(EGetMessage(errorNumber, @params), errorNumber);
                cmException.Source = methodName;
                cmException.Severity = severity;
                if (writeToLog)
                {
                    // The entry is written with type Error whatever the severity argument is. The
                    // full ToString of the exception becomes the description.
                    responseBase = EEventLog.Write(MainURL, EventLogEntryType.Error, cmException.Source, cmException.ToString(), 0, errorNumber);
                    cmException.EventId = responseBase.Id;
                }
            }
            catch (JalveTixException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return cmException;
        }

        /// <summary>
        /// Wraps a caught exception. Logging is on by default, and severity starts at Normal with
        /// error number 0 unless the SQL branch changes them.
        /// </summary>
        public static JalveTixException EGetException(string MainURL, Exception originalException, bool writeToLog = true)
        {
            StackTrace st = new StackTrace();
            StackFrame sf = new StackFrame();
            string methodName = string.Empty;
            String possibleMessage = String.Empty;
            JalveTixException.ExceptionSeverity severity = JalveTixException.ExceptionSeverity.Normal;
            int errorNumber = 0;
            JalveTixException cmException = new JalveTixException(string.Empty);
            ResultObjectBase responseBase = new ResultObjectBase();
            try
            {
                System.Reflection.MethodBase mb = st.GetFrame(1).GetMethod();
                methodName = mb.DeclaringType.Name + "." + mb.Name;

                possibleMessage = originalException.Message;
                if (originalException is SqlException)
                {
                    SqlException sqlEx = (SqlException)originalException;
                    // SQL Server uses 50000 for errors raised with a message text. The real error
                    // number can then only be read from the message itself.
                    if (sqlEx.Number == 50000)
                    {
                        Int32 foundNumber = 50000;
                        // The colon must have at least one character before it. For "2627:
                        // duplicate" the prefix is "2627". A non-numeric prefix leaves foundNumber
                        // at 50000, which then becomes the error number.
                        if (sqlEx.Message.IndexOf(":") > 0)
                        {
                            String found = sqlEx.Message.Substring(0, sqlEx.Message.IndexOf(":"));
                            // The prefix is converted as a decimal and rounded. For example,
                            // "547.0" yields 547.
                            if (Util.IsNumeric(found)) foundNumber = (Int32)(Math.Round(Convert.ToDecimal(found)));
                            switch (foundNumber)
                            {
                                // SQL Server reports duplicate-key violations as 2601 or 2627, and
                                // both share the 2601 message. They are treated as expected user
                                // errors, so logging is switched off.
                                case 2601:
                                case 2627:
                                    possibleMessage = ExceptionManager.GetMessage(2601, null);
                                    severity = JalveTixException.ExceptionSeverity.Low;
                                    writeToLog = false;
                                    break;
                                // 547 is SQL Server's constraint-conflict number. It gets the same
                                // low-severity, unlogged treatment.
                                case 547:
                                    possibleMessage = ExceptionManager.GetMessage(547, null);
                                    severity = JalveTixException.ExceptionSeverity.Low;
                                    writeToLog = false;
                                    break;
                            }
                            errorNumber = foundNumber;
                        }
                    }
                }
                // The original exception is kept as the inner exception, so its details survive
                // under the new message.
                cmException = new JalveTixException(possibleMessage, originalException, errorNumber);
                cmException.Source = methodName;
                cmException.Severity = severity;
                if (writeToLog)
                {
                    responseBase = EEventLog.Write(MainURL, EventLogEntryType.Error, cmException.Source, cmException.ToString(), 0,errorNumber);
                    cmException.EventId = responseBase.Id;
                }
            }
            catch (JalveTixException)
            {
                // The result of this nested call is discarded. The method then returns cmException
                // as it stood when the failure occurred.
                EGetException(MainURL, (Exception)cmException, false);
            }
            catch (Exception)
            {
                EGetException(MainURL, (Exception)cmException, false);
            }
            return cmException;
        }

        /// <summary>
        /// Looks up ERR_&lt;number&gt; and fills placeholders in order. For example, text "Missing
        /// %1" with params {"date"} yields "Missing date". A number with no resource entry returns
        /// "Undocumented Error No.: &lt;number&gt;", and null params leave the text unchanged.
        /// </summary>
        public static string EGetMessage(int errorNumber, string[] @params = null)
        {
            string errorMessageTag = "ERR_" + errorNumber.ToString();
            string errorMessage = ErrorMessages.ResourceManager.GetString(errorMessageTag);
            if (errorMessage == null)
            {
                return "Undocumented Error No.: " + errorNumber.ToString();
            }
            if (@params != null)
            {
                byte i = 1;
                int num = 0;
                while (num < @params.Length)
                {
                    string x = @params[num];
                    errorMessage = errorMessage.Replace("%" + i.ToString(), x);
                    i = (byte)(i + 1);
                    num++;
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Error numbers raised by name; each is the number of its ERR_ message.
        /// </summary>
        public enum ExceptionCode
        {
            AppointmentRequired = 100005
        }
    }
}
