/*
 * Manages broker firms and their contacts: registration, contact lookups, password changes, and a
 * device log of the app tokens each contact uses. Every method sends SQL straight to DBHelper with
 * positional parameters. Registration runs three statements in one command and relies on
 * LAST_INSERT_ID to carry the new firm id into the contact insert, then the new contact id into
 * the final select.
 */
using System;
using System.Data;
using System.Linq;
using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using IxneNia.Model.Enums;

namespace IxneNia.Controller.Empanel
{
    public class EmpanelmentController
    {
        /// <summary>
        /// Shared by all instances and locked in GenerateRandomString, because one System.Random
        /// must not be used from several threads at once.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Registers the broker firm and its contact, who logs in with the contact's email and password.
        /// </summary>
        public mCommonOutput InsertEmpanelment(mEmpanelment e)
        {
            // The first LAST_INSERT_ID() returns the new tblEmpanelment key, which becomes the
            // contact's EmplID. After the contact insert it returns the new EmplContID for the
            // SELECT. The statements must therefore stay in this order and in one command, since
            // the value is kept per connection.
            DataSet ds = DBHelper.GetDataSet(@"INSERT INTO tblEmpanelment (EmpanelmentName, Pan_No, RegAddress, RegCity, RegState, RegCountry, RegZipCode,
                    CommAddress, CommCity, CommState, CommCountry, CommZipPostal) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11);
                INSERT INTO tblEmpanelmentContact (EmplID, Name, Email, Mobile, Password) VALUES (LAST_INSERT_ID(), @p12, @p13, @p14, @p15);
                SELECT EmplID, EmplContID FROM tblEmpanelmentContact WHERE EmplContID = LAST_INSERT_ID();",
                e.EmpanelmentName, e.Pan_No, e.RegAddress, e.RegCity, e.RegState, e.RegCountry, e.RegZipCode,
                e.CommAddress, e.CommCity, e.CommState, e.CommCountry, e.CommZipPostal, e.Name, e.Email, e.Mobile, e.Password);
            mCommonOutput op = new mCommonOutput();
            op.status = Status.Success.ToString();
            op.statusCode = Convert.ToInt32(Status.Success);
            op.msg = "Empanelment saved successfully";
            // Only the SELECT yields a result set, so Tables[0] holds the new EmplID and
            // EmplContID. A database error throws before this point, so no failure status is built
            // here.
            op.data = ds.Tables[0];
            return op;
        }

        public mEmpanelmentContact GetEmpanelmentContactDetails(string emplContID)
        {
            DataSet ds = DBHelper.GetDataSet(@"SELECT c.EmplContID, c.EmplID AS EmpanelmentID, c.Name, c.Email, c.Mobile, c.Password, e.Pan_No
                FROM tblEmpanelmentContact c JOIN tblEmpanelment e ON e.EmplID = c.EmplID WHERE c.EmplContID = @p0", emplContID);
            // The alias EmpanelmentID is the name ToObject matches against a property. An unknown
            // contact gives null.
            return Common.ToObject<mEmpanelmentContact>(ds.Tables[0]).FirstOrDefault();
        }

        public DataSet GetEmpanelmentContactDetailsByEmail(string email)
        {
            return DBHelper.GetDataSet("SELECT EmplContID, EmplID, Name, Email FROM tblEmpanelmentContact WHERE Email = @p0", email);
        }

        public DataSet GetAllApproved()
        {
            return DBHelper.GetDataSet("SELECT c.EmplContID FROM tblEmpanelmentContact c JOIN tblEmpanelment e ON e.EmplID = c.EmplID WHERE e.IsApproved = 'Y'");
        }

        public void UpdatePassword(string emplContID, string password)
        {
            DBHelper.GetDataSet("UPDATE tblEmpanelmentContact SET Password = @p1 WHERE EmplContID = @p0", emplContID, password);
        }

        public string GenerateRandomString(int length)
        {
            // The alphabet of 56 characters leaves out I, O, l, o, 0 and 1. A length of 0 gives an
            // empty string.
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            lock (random)
                return new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
        }

        /// <summary>
        /// Updates the device log with that token, or inserts one; answers its EmplContDeviceLogID.
        /// </summary>
        public DataSet InsertUpdateEmplContDeviceLog(mEmplContDeviceLog d)
        {
            // The UPDATE moves an existing token to this contact and reactivates it. The INSERT
            // adds a row only when no row has the token yet, which keeps one row per token. The
            // last SELECT returns that row's id in either case.
            return DBHelper.GetDataSet(@"UPDATE tblEmplContDeviceLog SET EmplContID = @p0, MobilePlatform = @p2, IsActive = 'Y', LastAccessed = NOW() WHERE DeviceToken = @p1;
                INSERT INTO tblEmplContDeviceLog (EmplContID, DeviceToken, MobilePlatform, LastAccessed)
                SELECT @p0, @p1, @p2, NOW() FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM tblEmplContDeviceLog WHERE DeviceToken = @p1);
                SELECT EmplContDeviceLogID FROM tblEmplContDeviceLog WHERE DeviceToken = @p1;", d.EmplContID, d.DeviceToken, d.MobilePlatform);
        }

        public void UpdateLastAccessed(mEmplContDeviceLog d)
        {
            DBHelper.GetDataSet("UPDATE tblEmplContDeviceLog SET LastAccessed = NOW() WHERE DeviceToken = @p0", d.DeviceToken);
        }

        public void SetActiveNo(mEmplContDeviceLog d)
        {
            // Marks the token's row inactive. InsertUpdateEmplContDeviceLog sets it back to 'Y'
            // when the token is registered again.
            DBHelper.GetDataSet("UPDATE tblEmplContDeviceLog SET IsActive = 'N' WHERE DeviceToken = @p0", d.DeviceToken);
        }

        public void EmplLogout(mEmplLogout l)
        {
            // Records each logout as a new row. The device log rows are not changed here.
            DBHelper.GetDataSet("INSERT INTO tblEmplLogout (EmplContID, DeviceToken) VALUES (@p0, @p1)", l.EmplContID, l.DeviceToken);
        }
    }
}
