// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Text;
using Obremex.CommonLib.App;

namespace Obremex.CommonLib.IO
{
    /// <summary>
    /// Text-file helpers; failures are logged, not thrown.
    /// </summary>
    public static class File
    {
        private static readonly object writeLock = new object();

        /// <summary>
        /// Whole content of a text file (UTF-8 unless it has another byte-order mark); "" on
        /// failure.
        /// </summary>
        public static string readEntireFileContent(string path)
        {
            try
            {
                return System.IO.File.ReadAllText(path);
            }
            catch (Exception e)
            {
                Log.OutputException(e);
                return "";
            }
        }

        /// <summary>
        /// Appends one line to a text file in the named encoding (UTF-8 when unknown), creating the
        /// file when missing.
        /// </summary>
        public static void WriteLine(string path, string line, string encodingName)
        {
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding(encodingName);
            }
            catch (Exception)
            {
                encoding = Encoding.UTF8;
            }
            try
            {
                lock (writeLock)
                {
                    System.IO.File.AppendAllText(path, line + Environment.NewLine, encoding);
                }
            }
            catch (Exception e)
            {
                Log.OutputException(e);
            }
        }

        /// <summary>
        /// Size of a file in bytes; 0 when it cannot be read.
        /// </summary>
        public static long GetFileSize(string path)
        {
            try
            {
                return new System.IO.FileInfo(path).Length;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
