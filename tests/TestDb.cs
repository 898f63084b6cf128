/*
 * Each test object gets a new temporary SQLite file built from the DBProc/PosDb.sql schema beside
 * the test assembly. Helpers add the gateway interface row, count rows, call PosProc.General as
 * the host does, and run raw SQL. Test classes inherit it, and xUnit constructs a test class once
 * per test, so every test sees a fresh database.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using CommonService.PubData;
using CommonService.Utils.Db;
using ValdeLor.InnerData;
using ValdeLor.Proc;
using Xunit;

// DbHelper's connection string is shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdeLor.Tests
{
    /// <summary>
    /// A temporary SQLite database made from the shipped schema, and the host's call.
    /// </summary>
    public class TestDb
    {
        public TestDb()
        {
            // A GUID file name keeps each test's database apart, and SQLite creates the file on
            // first open.
            DbHelper.ConnectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            // The whole schema script runs as one command, and the empty object binds no
            // parameters.
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DBProc", "PosDb.sql")), new { });
        }

        public static void AddInterface(string url, string secret, string till, string store)
        {
            // ID 1 is the row that requests name with interfaceId "1". VAL3 'T001' is the value
            // tests read back to tell which row was found.
            Execute("insert into POS_INTERFACE (ID,NAME,APPSECRET,URL,VAL1,VAL2,VAL3,VAL4,FDBH) values (1,'gateway',:secret,:url,:till,'M001','T001','1',:store)",
                new { secret, url, till, store });
        }

        public static long Count(string sql)
        {
            // Microsoft.Data.Sqlite returns integer columns as long, so the count(*) value unboxes
            // with this cast.
            return (long)DbHelper.SelectAll(sql, new { }).Rows[0][0];
        }

        public static MsgInfo General(object request, out R_Innner_Resp resp)
        {
            object resObj;
            MsgInfo msgInfo;
            // JObject.FromObject gives the JSON object shape that Program gets from
            // JsonConvert.DeserializeObject. The bool result is dropped, and callers judge success
            // by a null MsgInfo.
            PosProc.General(JObject.FromObject(request), out resObj, out msgInfo);
            resp = (R_Innner_Resp)resObj;
            return msgInfo;
        }

        public static void Execute(string sql, object values)
        {
            // DbHelper.Execute is internal, so tests open the connection and bind parameters here
            // themselves.
            using (SqliteConnection conn = new SqliteConnection(DbHelper.ConnectionString))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                foreach (var property in values.GetType().GetProperties())
                {
                    cmd.Parameters.AddWithValue(":" + property.Name, property.GetValue(values));
                }
                cmd.ExecuteNonQuery();
            }
        }
    }
}
