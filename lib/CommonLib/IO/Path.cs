// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Text;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.CommonLib.IO
{
    /// <summary>
    /// Path helpers. Paths may use '/' and '\' alike; a URL may stand for a path where noted.
    /// </summary>
    public static class Path
    {
        private static readonly char[] Separators = new char[] { '/', '\\' };
        private const string ForbiddenChars = "\\/:*?\"<>|";

        /// <summary>
        /// Folder part of a file path (before the last '/' or '\'); "" when there is none.
        /// </summary>
        public static string getFolder(this string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return "";
            }
            int pos = filePath.LastIndexOfAny(Separators);
            if (pos < 0)
            {
                return "";
            }
            return pos == 0 ? filePath.Substring(0, 1) : filePath.Substring(0, pos);
        }

        /// <summary>
        /// Creates the folder and its parents when missing; failures are logged.
        /// </summary>
        public static void createFolder(this string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            try
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            catch (Exception e)
            {
                Log.OutputException(e);
            }
        }

        /// <summary>
        /// Extension of a file path or URL, without the dot ("jpg"); "" when there is none. A URL's
        /// query and fragment are ignored.
        /// </summary>
        public static string getExtName(string pathOrUrl)
        {
            string name = LastSegment(pathOrUrl);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? "" : name.Substring(dot + 1);
        }

        /// <summary>
        /// File name of a path or URL without folder and without extension.
        /// </summary>
        public static string getFileName(string filePath)
        {
            string name = LastSegment(filePath);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>
        /// name made safe as a file or folder name: the characters \/:*?"&lt;&gt;| and control
        /// characters removed, trimmed and cut to maxLength characters.
        /// </summary>
        public static string replaceKeyword(string name, int maxLength)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                if (ForbiddenChars.IndexOf(c) < 0 && !char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            string result = sb.ToString().Trim();
            if (maxLength >= 0 && result.Length > maxLength)
            {
                result = result.Substring(0, maxLength).Trim();
            }
            return result;
        }

        /// <summary>
        /// A path starting with ':' is relative to the program folder, e.g. ":\pic" or ":/pic";
        /// other paths are returned as they are.
        /// </summary>
        public static string getPhysicalPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith(":"))
            {
                return path;
            }
            string rest = path.Substring(1).TrimStart(Separators);
            string root = Application.StartupPath.TrimEnd(Separators);
            return rest.Length == 0 ? root : root + System.IO.Path.DirectorySeparatorChar + rest;
        }

        /// <summary>
        /// Root of a path: "C:" for a drive-letter path, otherwise the root of the full path (e.g.
        /// "/"); "" when there is none.
        /// </summary>
        public static string getDriver(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                return path.Substring(0, 2);
            }
            try
            {
                return System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(path)) ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string LastSegment(string pathOrUrl)
        {
            if (string.IsNullOrEmpty(pathOrUrl))
            {
                return "";
            }
            string text = pathOrUrl;
            if (text.Contains("://"))
            {
                int cut = text.IndexOfAny(new char[] { '?', '#' });
                if (cut >= 0)
                {
                    text = text.Substring(0, cut);
                }
            }
            int pos = text.LastIndexOfAny(Separators);
            return pos < 0 ? text : text.Substring(pos + 1);
        }
    }
}
