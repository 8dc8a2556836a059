using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace IxneNia.CommonUtility
{
    /// <summary>
    /// Runs SQL against the IxneNia database; the values are passed as @p0, @p1, ...
    /// Every result set of the command becomes one table of the DataSet.
    /// </summary>
    public static class DBHelper
    {
        public static DataSet GetDataSet(string sql, params object[] values)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["IxneNia"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                new MySqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }
}
