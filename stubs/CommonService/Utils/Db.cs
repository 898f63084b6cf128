// Stand-in for the maker's shared library CommonService (not to be had): database access. SQLite
// through Microsoft.Data.Sqlite stands in for the middleware's database server.
using System;
using System.Data;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace CommonService.Utils.Db
{
    public class DbHelper
    {
        /// <summary>
        /// Set by the host, for example "Data Source=pos.db".
        /// </summary>
        public static string ConnectionString { get; set; }

        /// <summary>
        /// Runs a query. Each public property of paramObject is bound as the SQL parameter :Name;
        /// a property that the SQL doesn't use is allowed.
        /// </summary>
        public static DataTable SelectAll(string sql, object paramObject)
        {
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            using (SqliteDataReader reader = Command(conn, sql, paramObject).ExecuteReader())
            {
                DataTable dt = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i), typeof(object));
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    dt.Rows.Add(values);
                }
                return dt;
            }
        }

        internal static int Execute(string sql, params object[] paramObjects)
        {
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                return Command(conn, sql, paramObjects).ExecuteNonQuery();
            }
        }

        private static SqliteCommand Command(SqliteConnection conn, string sql, params object[] paramObjects)
        {
            conn.Open();
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (object paramObject in paramObjects)
            {
                foreach (PropertyInfo property in paramObject.GetType().GetProperties())
                {
                    cmd.Parameters.AddWithValue(":" + property.Name, property.GetValue(paramObject) ?? DBNull.Value);
                }
            }
            return cmd;
        }
    }

    public class DbUtils
    {
        /// <summary>
        /// A column value as text; NULL gives "".
        /// </summary>
        public static string GetString(object value)
        {
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value);
        }
    }
}
