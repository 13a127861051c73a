// The stand-in's answers to the library's own mail calls: the queue of mails to send (Status 0 to
// send, 1 sent, 2 failed), their attachments, MIME types, images and the e-mail white list.
using System;
using System.Collections.Generic;
using System.Linq;
using JalveTix.Library.Class;
using JalveTix.Library.Result;

namespace JalveTixServer
{
    public static partial class Program
    {
        private static readonly Dictionary<int, VALREVEX_EmailWhiteList> WhiteList = new Dictionary<int, VALREVEX_EmailWhiteList>();

        /// <summary>
        /// Adds a mail to send to the customer's e-mail address.
        /// </summary>
        private static MailMessageNotification Queue(int processId, Customer customer, string subject, string body)
        {
            if (!(customer.EMail ?? "").Contains("@"))
            {
                throw new Fail("The customer " + customer.Id + " has no e-mail address.");
            }
            MailMessageNotification mail = new MailMessageNotification { Id = NextId++, Name = subject, ProcessId = processId, To = customer.EMail, Subject = subject, Body = body, StatusDescription = "To send" };
            S.Mails.Add(mail);
            return mail;
        }

        private static MailMessageNotification MailOf(int id)
        {
            return Known(S.Mails.FirstOrDefault(m => m.Id == id), "mail", id);
        }

        private static void AddLibraryMailRoutes()
        {
            On<ObjectMailMessageNotification>("MailMessageNotification/GetMailsToSent", (q, r) => r.NotificaitonList = S.Mails.Where(m => m.Status != 1).ToList());
            Action<ObjectMailMessageNotification, int, int, string> mark = (r, id, status, description) =>
            {
                MailMessageNotification mail = MailOf(id);
                if (status < 0 || status > 2)
                {
                    throw new Fail("There is no mail status " + status + ".");
                }
                mail.Status = status;
                mail.StatusDescription = description;
                r.NotificaitonList = new List<MailMessageNotification> { mail };
                r.UpdateMailMessageNotificationResult = true;
            };
            On<ObjectMailMessageNotification>("MailMessageNotification/UpdateMailMessageNotificationId", (q, r) => mark(r, q.I("MailMessageNotificationId"), q.I("status"), q.S("statusdescription")));
            On<ObjectMailMessageNotification>("MailMessageNotification/UpdateMailMessageNotificationIdAuto", (q, r) =>
                mark(r, q.I("aMailMessageNotificationId"), q.B("SendSucessfully") ? 1 : 2, q.S("statusdescription")));
            On<ObjectMailMessageNotification>("MailMessageNotification/ReCreateMailMessage", (q, r) =>
            {
                // Builds the process's mail again from its current state: an unsent one with the same
                // subject is rebuilt in place unless ForceConfirmation asks for a new one. The template's
                // {Customer}, {What}, {Service}, {Unit} and {Status} may be replaced by the caller's
                // "key|value-*key|value" pairs.
                Process process = ProcessOf(q.I("ProcessId"));
                Customer customer = CustomerOf(process.CustomerId);
                Service service = ServiceOf(process.CurrentServiceId);
                AppointmentGetResults appointment = Appointments.FirstOrDefault(a => a.ProcessId == process.Id);
                string subject = (q.S("ActionType") == "1" ? "Your appointment" : q.S("ActionType") == "5" ? "Your e-ticket" : "Your visit") + (q.S("ConfirmationId") != "" ? " (confirmation " + q.S("ConfirmationId") + ")" : "");
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    { "{Customer}", customer.Name }, { "{Service}", service.Name }, { "{Unit}", service.UnitName }, { "{Status}", process.CurrentEntityStatus.ToString() },
                    { "{What}", appointment != null ? "appointment " + appointment.QCode + " on " + appointment.AppointmentDate.ToString("yyyy-MM-dd HH:mm") : "e-ticket " + process.EntityId }
                };
                foreach (KeyValuePair<string, string> pair in Util.StringStringToDictionary(q.S("AddTemplateResplacementDictionary")))
                {
                    values[pair.Key] = pair.Value;
                }
                string body = values.Aggregate("Dear {Customer}, this is about your {What} for {Service} at {Unit}. Status: {Status}.", (text, pair) => text.Replace(pair.Key, pair.Value));
                MailMessageNotification mail = q.B("ForceConfirmation") ? null : S.Mails.FirstOrDefault(m => m.ProcessId == process.Id && m.Status != 1 && m.Subject == subject);
                if (mail == null)
                {
                    mail = Queue(process.Id, customer, subject, body);
                }
                mail.Body = body;
                r.NotificaitonList = new List<MailMessageNotification> { mail };
                r.Id = mail.Id;
            });
            On<ObjectMailAttachment>("MailAttachment/GetMailMessageNotificationIdAttachemnts", (q, r) =>
                r.AttachmentsList = S.MailAttachments.Where(a => a.MailMessageNotificationId == MailOf(q.I("aMailMessageNotificationId")).Id).ToList());
            On<ObjectMailTemporalAttachment>("MailTemporalAttachment/GetMailTemporalAttachment", (q, r) =>
                r.TemporalAttachmentsList = S.MailTemporalAttachments.Where(a => a.MailMessageNotificationId == MailOf(q.I("aMessageId")).Id && a.ExpirationDate > DateTime.Now).ToList());
            On<ObjectMimeTypes>("MimeTypes/Get", (q, r) =>
            {
                // No extension lists them all.
                string extension = q.S("aFileExtension").TrimStart('.');
                r.MimeTypesList = extension == "" ? S.MimeTypes
                    : new List<MimeType> { Known(S.MimeTypes.FirstOrDefault(m => Same(m.FileExtension, extension)), "MIME type for the extension", extension) };
                r.MimeTypeExtension = extension == "" ? "" : r.MimeTypesList[0].ContentType;
            });
            On<ObjectImage>("OT_ImageResource/GetImages", (q, r) =>
            {
                // ImageId 0 lists them all.
                r.ImageResult = q.I("ImageId") == 0 ? null : Known(S.Images.FirstOrDefault(x => x.Id == q.I("ImageId")), "image", q.I("ImageId"));
                r.ImagesList = r.ImageResult == null ? S.Images : new List<OT_ImageResource> { r.ImageResult };
            });
            On<ObjectOT_MailMessage>("OT_MailMessage/MailMessageGetByNotificationMessageId", (q, r) => r.MainMessageResponse = MailOf(q.I("NotificationMessageId")).Status);
            On<ObjectOT_MailMessage>("OT_MailMessage/MailMessageActivateNotifications", (q, r) =>
            {
                // Mails the customer a validation code (also in the mail's ExtRef) for ChangeEmailStatus.
                Customer customer = CustomerOf(q.I("customerId"));
                string code = new Random().Next(100000, 1000000).ToString();
                MailMessageNotification mail = Queue(0, customer, "Confirm your e-mail address", "Dear " + customer.Name + ", your validation code is " + code + ".");
                mail.ExtRef = code;
                WhiteList[customer.Id] = new VALREVEX_EmailWhiteList
                {
                    Id = customer.Id, CustomerId = customer.Id, ValidationCode = code, ExpirationDate = DateTime.Now.AddDays(1), Status = VALREVEX_EmailWhiteList.EmailStatus.Invalid, LastEmailValidated = customer.EMail
                };
                r.MainMessageResponse = mail.Id;
            });
            On<ObjectVALREVEX_EmailWhiteList>("VALREVEX_EmailWhiteList/ChangeEmailStatus", (q, r) =>
            {
                VALREVEX_EmailWhiteList entry = Known(WhiteList.ContainsKey(q.I("customerId")) ? WhiteList[q.I("customerId")] : null, "e-mail validation for the customer", q.I("customerId"));
                if (entry.ValidationCode != q.S("validationCode") || entry.ExpirationDate < DateTime.Now || !Enum.IsDefined(typeof(VALREVEX_EmailWhiteList.EmailStatus), q.I("status")))
                {
                    throw new Fail("The validation code is wrong or expired, or the status is unknown.");
                }
                entry.Status = (VALREVEX_EmailWhiteList.EmailStatus)q.I("status");
                r.EmailWhiteList = entry;
                r.IsEmailValid = entry.Status == VALREVEX_EmailWhiteList.EmailStatus.Valid;
            });
        }
    }
}
