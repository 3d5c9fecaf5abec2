using System;
using System.IO;

namespace Intuit.SYBEVAN.DataHelper.CFScan
{
    /// <summary>
    /// Appends the program's messages, one line each, to a log file in the temp folder.
    /// </summary>
    public class Logger
    {
        private const string logFileName = "QBServerUtilityMgr.log";
        private static readonly object logLock = new object();

        public static void WriteToLog(string message)
        {
            // Serializes writes from the scanning thread and the window's thread within this
            // process.
            lock (logLock)
            {
                // Opens and closes the file on every call. Path.GetTempPath gives the current
                // user's temp folder.
                File.AppendAllText(Path.Combine(Path.GetTempPath(), logFileName),
                                   DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
