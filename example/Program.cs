// The host's part only, as the till middleware plays it: points the database at a SQLite file,
// hands a till request to PosProc.General as an object and prints the answer.
using System;
using Newtonsoft.Json;
using CommonService.PubData;
using CommonService.Utils.Db;
using ValdeLor.Proc;

namespace Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <SQLite file> <till request JSON>");
                return 2;
            }
            DbHelper.ConnectionString = "Data Source=" + args[0];

            object resObj;
            MsgInfo msgInfo;
            bool bOk = PosProc.General(JsonConvert.DeserializeObject(args[1]), out resObj, out msgInfo);
            Console.WriteLine(bOk ? JsonConvert.SerializeObject(resObj, Formatting.Indented) : msgInfo.ToString());
            return bOk ? 0 : 1;
        }
    }
}
