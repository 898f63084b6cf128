// Stand-in for the maker's shared library CommonService (not to be had): the text log.
using System;
using System.IO;

namespace CommonService
{
    public class LogHelper
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// Appends a timestamped line to name.log (Info.log when name is empty) beside the program.
        /// </summary>
        public static void Info(string msg, string name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, (string.IsNullOrEmpty(name) ? "Info" : name) + ".log");
            lock (fileLock)
            {
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + msg + Environment.NewLine);
            }
        }
    }
}
