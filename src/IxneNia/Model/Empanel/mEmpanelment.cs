/*
 * Defines string-only data holders for an empanelled party, its contacts, their device
 * registrations, logouts and an OTP pin. The types share the key name EmplContID, which a contact,
 * a device log entry and a logout request all carry.
 */
namespace IxneNia.Model.Empanel
{
    public class mEmpanelment
    {
        public string EmplID { get; set; }
        public string EmplContID { get; set; }
        public string EmpanelmentName { get; set; }
        public string Pan_No { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Registered address fields; the Comm* set below holds a second address, and its postal
        /// field is named CommZipPostal rather than ZipCode.
        /// </summary>
        public string RegAddress { get; set; }
        public string RegCity { get; set; }
        public string RegState { get; set; }
        public string RegCountry { get; set; }
        public string RegZipCode { get; set; }
        public string CommAddress { get; set; }
        public string CommCity { get; set; }
        public string CommState { get; set; }
        public string CommCountry { get; set; }
        public string CommZipPostal { get; set; }
    }

    public class mEmpanelmentContact
    {
        public string EmplContID { get; set; }
        /// <summary>
        /// Carries its parent's id under a different name than EmplID on the parent type.
        /// </summary>
        public string EmpanelmentID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string password { get; set; }
        public string Pan_No { get; set; }
    }

    public class mEmplContDeviceLog
    {
        public string EmplContDeviceLogID { get; set; }
        public string EmplContID { get; set; }
        /// <summary>
        /// A device log row links one token and platform to an EmplContID; a logout names the same
        /// pair.
        /// </summary>
        public string DeviceToken { get; set; }
        public string MobilePlatform { get; set; }
    }

    public class mEmplLogout
    {
        public string EmplContID { get; set; }
        public string DeviceToken { get; set; }
    }

    public class mOTP
    {
        public string pin { get; set; }
    }
}
