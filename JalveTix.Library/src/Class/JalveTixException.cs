/*
 * Application exception that adds a fixed error number, a settable severity and an event-log id to
 * the standard message, inner exception and source. Every constructor sets Severity to Normal.
 * ErrorNumber can only be set through the two constructors that take it and otherwise stays 0, and
 * EventId stays 0 until a caller assigns it.
 */
using System;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class JalveTixException : System.ApplicationException
    {
        private int _ErrorNumber;

        /// <summary>
        /// Stored as a byte; the numeric values do not rank seriousness, e.g. Information (3) is
        /// above Error (2).
        /// </summary>
        public enum ExceptionSeverity : byte
        {
            Normal = 0,
            Low = 1,
            Error = 2,
            Information = 3,
            Alert = 4,
            OutputException = 5,
            STOPERROR = 6
        }

        //ReadOnly Property only avaiable on construtors 
        public int ErrorNumber
        {
            get { return this._ErrorNumber; }
        }

        public int EventId{ get; set;}
        public ExceptionSeverity Severity { get; set; }

        public JalveTixException(string message)
            : base(message)
        {
            Severity = ExceptionSeverity.Normal;
        }

        public JalveTixException(string message, System.Exception innerException)
            : base(message, innerException)
        {
            Severity = ExceptionSeverity.Normal;
        }

        public JalveTixException(string message, System.Exception innerException, int errorNumber)
            : base(message, innerException)
        {
            Severity = ExceptionSeverity.Normal;
            this._ErrorNumber = errorNumber;
        }

        public JalveTixException(string message, string source)
            : base(message)
        {
            Severity = ExceptionSeverity.Normal;
            base.Source = source;
        }

        public JalveTixException(string message, int errorNumber)
            : base(message)
        {
            Severity = ExceptionSeverity.Normal;
            this._ErrorNumber = errorNumber;
        }
    }
}
