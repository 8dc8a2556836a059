/*
 * Builds and sends one HTML mail from an EmailProperties that the caller fills first: recipients,
 * subject, body and attachment file paths. SendMail then reads the host, port and sender address
 * from app settings and sends once. Any exception, from configuration, addresses, attachment files
 * or the SMTP send, is written to WLog and reported as false instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Mail;

namespace IxneNia.CommonUtility
{
    /// <summary>
    /// Sends a mail through the SMTP server of the SMTPHost and SMTPPort settings.
    /// </summary>
    public class EmailService
    {
        public EmailProperties properties = new EmailProperties();

        public bool SendMail()
        {
            try
            {
                using (MailMessage message = new MailMessage())
                using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SMTPHost"], Convert.ToInt32(ConfigurationManager.AppSettings["SMTPPort"])))
                {
                    message.From = new MailAddress(ConfigurationManager.AppSettings["MailFrom"]);
                    // Each MailAddress in ToEmails becomes a recipient. With no recipients,
                    // SmtpClient.Send throws, and the catch below turns that into false.
                    properties.ToEmails.ForEach(message.To.Add);
                    message.Subject = properties.MailSubject;
                    message.Body = properties.MailBody;
                    message.IsBodyHtml = true;
                    // Each path is opened as a file attachment here. A missing file throws and
                    // ends in the catch, so no mail goes out.
                    properties.Attachments.ForEach(file => message.Attachments.Add(new Attachment(file)));
                    client.Send(message);
                }
                return true;
            }
            catch (Exception ex)
            {
                WLog.WriteLog("error: " + ex, "EmailService");
                return false;
            }
        }
    }

    public class EmailProperties
    {
        public List<MailAddress> ToEmails = new List<MailAddress>();
        public List<string> Attachments = new List<string>();
        public string MailSubject { get; set; }
        public string MailBody { get; set; }

        /// <summary>
        /// name may be null. The MailAddress constructor throws on a malformed address here, before
        /// any send is tried.
        /// </summary>
        public void AddToEmail(string email, string name = null)
        {
            ToEmails.Add(new MailAddress(email, name));
        }

        public void AddAttachment(string path)
        {
            Attachments.Add(path);
        }
    }
}
