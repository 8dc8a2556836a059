/*
 * Loads every row of tblAdmin through DBHelper and maps each one by column name onto a tblAdmin
 * object, whose five properties match the five selected columns.
 */
using System.Collections.Generic;
using System.Data;
using IxneNia.CommonUtility;

namespace CaldebexCP
{
    /// <summary>
    /// The admin accounts, read from the tblAdmin table.
    /// </summary>
    public class WellenexCPDataContext
    {
        public IEnumerable<tblAdmin> tblAdmins
        {
            // The query runs again on every read of this property, so each read returns a new list
            // with the table's current rows.
            get { return Common.ToObject<tblAdmin>(DBHelper.GetDataSet("SELECT userid, username, password, type, region FROM tblAdmin").Tables[0]); }
        }
    }

    public class tblAdmin
    {
        public int userid { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string type { get; set; }
        public string region { get; set; }
    }
}
