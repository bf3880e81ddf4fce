// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Text;
using System.Windows.Forms;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Application log: appends lines to Log/LogFile_yyyyMMdd.log beside the exe. Thread-safe and
    /// never throws.
    /// </summary>
    public static class Log
    {
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Appends an information line.
        /// </summary>
        public static void OutputInfo(string message)
        {
            Write("INFO", message);
        }

        /// <summary>
        /// Appends an error line.
        /// </summary>
        public static void OutputError(string message)
        {
            Write("ERROR", message);
        }

        /// <summary>
        /// Appends an exception with its stack trace.
        /// </summary>
        public static void OutputException(Exception e)
        {
            Write("EXCEPTION", e == null ? "" : e.ToString());
        }

        private static void Write(string level, string text)
        {
            try
            {
                lock (syncRoot)
                {
                    DateTime now = DateTime.Now;
                    string folder = System.IO.Path.Combine(Application.StartupPath, "Log");
                    System.IO.Directory.CreateDirectory(folder);
                    string file = System.IO.Path.Combine(folder, "LogFile_" + now.ToString("yyyyMMdd") + ".log");
                    string line = now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + text + Environment.NewLine;
                    System.IO.File.AppendAllText(file, line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
