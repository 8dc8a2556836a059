using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// OTPs for an expression of interest (EOI): sent by the broker (EmplId) to a customer's mobile.
    /// </summary>
    public class EOIController
    {
        public string SendOTP(mEOI eoi)
        {
            int pin = OTPController.NewOTP(eoi.EmplId, eoi.Mobile);
            OTPController.SendSMS(eoi.CountryCode + eoi.Mobile, "Your OTP for the EOI of " + eoi.ProjectName + " with our channel partner " + eoi.CpName + " is " + pin + ".");
            return "OTP sent successfully";
        }

        public string ValidateOTP(mEOI eoi)
        {
            return OTPController.IsValidOTP(eoi.EmplId, eoi.Mobile, eoi.OTPNo) ? "OTP verified" : "Invalid OTP";
        }
    }
}
