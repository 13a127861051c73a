/*
 * Announcement and on-call message settings shared by services, built on OT_ObjectPayment so each
 * service also carries a cost. No constructor is declared, so every string starts null, every flag
 * false, ScriptId at 0 and both queue-number limits null.
 */
using System;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class ServiceBase : OT_ObjectPayment
    {
        #region Enums

        public enum OnCallAgainMessagesTypes : byte
        {
            SameAsOnCall = 0,
            DifferentMessage,
            /// <summary>
            /// Inherit jumps to 9, so values 2–8 have no name; DifferentMessage is 1 by implicit
            /// numbering.
            /// </summary>
            Inherit = 9
        }
        #endregion

        #region Propriedades
       
        public string AnnouncementCategory { get; set; }
        public string AnnouncementLanguageCode { get; set; }
        public string AnnouncementReadOutStyle { get; set; }
        public string OnCallAgainAudioMessage { get; set; }
        public string OnCallAgainLEDLocationMessage { get; set; }
        public string OnCallAgainLEDMessage { get; set; }
        public string OnCallAgainPCMessage { get; set; }
        public string OnCallAudioMessage { get; set; }
        public string OnCallLEDLocationMessage { get; set; }
        public string OnCallLEDMessage { get; set; }
        public string OnCallPCMessage { get; set; }
        public string ServicePrefix { get; set; }
        public bool OnCallAgainSendAudioMessage { get; set; }
        public bool OnCallAgainSendLEDMessage { get; set; }
        public bool OnCallAgainSendPCMessage { get; set; }
        public bool OnCallSendAudioMessage { get; set; }
        public bool OnCallSendLEDMessage { get; set; }
        public bool OnCallSendPCMessage { get; set; }
        public OnCallAgainMessagesTypes OnCallAgainMessageType { get; set; }
        public int ScriptId { get; set; }

        /// <summary>
        /// Nullable: both limits start as null, which is distinct from 0.
        /// </summary>
        public int? MaxQueueNumber { get; set; }
        public int? MinQueueNumber { get; set; }
     


        #endregion

    }
}
