using System;
using System.Configuration;
using System.Linq;
using System.Net;
using IxneNia.CommonUtility;
using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// One-time pins: stored in tblOTP for a contact and a mobile number, valid for 10 minutes, sent by SMS.
    /// </summary>
    public class OTPController
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// The newest still valid OTP that was sent to the contact's own mobile.
        /// </summary>
        public mOTP ExistingOtp(string emplContID)
        {
            return Common.ToObject<mOTP>(DBHelper.GetDataSet(@"SELECT o.Pin FROM tblOTP o JOIN tblEmpanelmentContact c ON c.EmplContID = o.EmplContID AND c.Mobile = o.Mobile
                WHERE o.EmplContID = @p0 AND o.ValidTill > NOW() ORDER BY o.OTPID DESC LIMIT 1", emplContID).Tables[0]).FirstOrDefault();
        }

        public bool verifyOTP(string emplContID, string otp)
        {
            mEmpanelmentContact contact = new EmpanelmentController().GetEmpanelmentContactDetails(emplContID);
            return contact != null && IsValidOTP(emplContID, contact.Mobile, otp);
        }

        public int SendOTP(mEmpanelmentContact contact, string templateID)
        {
            int pin = NewOTP(contact.EmplContID, contact.Mobile);
            SendSMS(contact.Mobile, "Your OTP for Caldebex Partner Connect is " + pin + ". It is valid for 10 minutes.", templateID);
            return pin;
        }

        public void SendEmail(string pin, mEmpanelmentContact contact)
        {
            EmailService email = new EmailService();
            email.properties.AddToEmail(contact.Email, contact.Name);
            email.properties.MailSubject = "OTP for Caldebex Partner Connect";
            email.properties.MailBody = "<div>Dear " + contact.Name + ",</div><div>Your OTP is " + pin + ". It is valid for 10 minutes.</div>";
            email.SendMail();
        }

        /// <summary>
        /// Stores a new 6-digit pin for the contact and mobile number.
        /// </summary>
        public static int NewOTP(string emplContID, string mobile)
        {
            int pin;
            lock (random) pin = random.Next(100000, 1000000);
            DBHelper.GetDataSet("INSERT INTO tblOTP (EmplContID, Mobile, Pin, ValidTill) VALUES (@p0, @p1, @p2, NOW() + INTERVAL 10 MINUTE)", emplContID, mobile, pin.ToString());
            return pin;
        }

        /// <summary>
        /// Whether pin is a still valid OTP of the contact for that mobile number.
        /// </summary>
        public static bool IsValidOTP(string emplContID, string mobile, string pin)
        {
            return DBHelper.GetDataSet("SELECT OTPID FROM tblOTP WHERE EmplContID = @p0 AND Mobile = @p1 AND Pin = @p2 AND ValidTill > NOW()",
                emplContID, mobile, pin).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// Sends a text through the SMS gateway of the SMSURL setting.
        /// </summary>
        public static void SendSMS(string mobile, string text, string templateID = null)
        {
            using (WebClient client = new WebClient())
                client.DownloadString(ConfigurationManager.AppSettings["SMSURL"] + "?to=" + Uri.EscapeDataString(mobile) + "&text=" + Uri.EscapeDataString(text)
                    + (templateID == null ? "" : "&template=" + templateID));
        }
    }
}
