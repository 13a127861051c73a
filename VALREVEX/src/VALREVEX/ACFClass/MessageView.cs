/*
 * Builds user-facing status messages either from an explicit type and text or from a
 * JalveTixException, whose severity and event id carry over into the view.
 */
using System;
using JalveTix.Library.Class;


namespace VALREVEX.ACFClass
{
    /// <summary>
    /// A status message for the user, with its display type and an optional event id taken from an
    /// JalveTixException.
    /// </summary>
    public class MessageView
    {
        public string Message { get; set; }

        public MessageView.Types Type { get; set; }

        public Int32 EventId { get; set; }

        /// <summary>
        /// EventId is not set here and keeps its default of 0.
        /// </summary>
        public MessageView(MessageView.Types type, string message)
        {
            this.Message = message;
            this.Type = type;
        }
        /// <summary>
        /// Information severity becomes Warning and any other severity becomes Error; a null
        /// exception gives an empty Error message with EventId 0.
        /// </summary>
        public MessageView(JalveTixException ex)
        {
            if (ex != null)
            {
                if (ex.Severity == JalveTixException.ExceptionSeverity.Information)
                {
                    this.Message = ex.Message;
                    this.Type = MessageView.Types.Warning;
                    this.EventId = ex.EventId;
                }
                else
                {
                    this.Message = ex.Message;
                    this.Type = MessageView.Types.Error;
                    this.EventId = ex.EventId;
                }
            }
            else
            {
                this.Message = string.Empty;
                this.Type = MessageView.Types.Error;
                this.EventId = 0;
            }
        }

        /// <summary>
        /// Copies the message and event id and sets Error whatever the exception's severity; null
        /// gives the same empty result as the constructor above.
        /// </summary>
        public MessageView(JalveTixException ex, MessageView.Types type)
        {
            if (ex != null)
            {
                this.Message = ex.Message;
                this.Type = MessageView.Types.Error;
                this.EventId = ex.EventId;
            }
            else
            {
                this.Message = string.Empty;
                this.Type = MessageView.Types.Error;
                this.EventId = 0;
            }
        }

        /// <summary>
        /// Values start at 1, so an unset Types value (0) matches none of them.
        /// </summary>
        public enum Types
        {
            Success = 1,
            Warning = 2,
            Error = 3,
            Info = 4
        }
    }

}
