using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// A mail waiting to be sent, or already sent, for a process.
    /// </summary>
    [Serializable]
    public class MailMessageNotification : ObjectBase
    {
        public int ProcessId { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
    }

    /// <summary>
    /// A file attached to a mail.
    /// </summary>
    [Serializable]
    public class MailAttachment : ObjectBase
    {
        public int MailMessageNotificationId { get; set; }
        public string FileName { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// A file attached to a mail for a while only.
    /// </summary>
    [Serializable]
    public class MailTemporalAttachment : MailAttachment
    {
        public DateTime ExpirationDate { get; set; }
    }

    /// <summary>
    /// The MIME type of a file extension.
    /// </summary>
    [Serializable]
    public class MimeType : ObjectBase
    {
        public string FileExtension { get; set; }
        public string ContentType { get; set; }
    }
}
