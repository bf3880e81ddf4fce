// Part of the maker's support library, rebuilt from its callers in src/.
using System.Text;
using System.Text.RegularExpressions;

namespace Obremex.CommonLib.Util
{
    /// <summary>
    /// String shortcuts.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// The first maxLength characters of s, followed by "..." when it was cut and withThreeDot
        /// is true; "" for null.
        /// </summary>
        public static string cutString(string s, int maxLength, bool withThreeDot)
        {
            if (s == null)
            {
                return "";
            }
            if (maxLength < 0)
            {
                maxLength = 0;
            }
            if (s.Length <= maxLength)
            {
                return s;
            }
            return s.Substring(0, maxLength) + (withThreeDot ? "..." : "");
        }

        /// <summary>
        /// Text between the first startMarker and the next endMarker, markers left out. An empty
        /// startMarker means from the beginning, an empty endMarker to the end. A marker that
        /// starts with '^' or ends with '$' is a regular expression anchoring the block at the
        /// beginning or end of the text, and its match stays in the result (so "^\{" and "\}$"
        /// give the whole JSON object). null when a marker is not found.
        /// </summary>
        public static string getBlockContent(string text, string startMarker, string endMarker = "")
        {
            if (text == null)
            {
                return null;
            }
            int start = 0;
            if (!string.IsNullOrEmpty(startMarker))
            {
                if (IsAnchored(startMarker))
                {
                    Match match = Regex.Match(text, startMarker, RegexOptions.Singleline);
                    if (!match.Success)
                    {
                        return null;
                    }
                    start = match.Index;
                }
                else
                {
                    int found = text.IndexOf(startMarker);
                    if (found < 0)
                    {
                        return null;
                    }
                    start = found + startMarker.Length;
                }
            }
            int end = text.Length;
            if (!string.IsNullOrEmpty(endMarker))
            {
                if (IsAnchored(endMarker))
                {
                    Match match = new Regex(endMarker, RegexOptions.Singleline | RegexOptions.RightToLeft).Match(text);
                    if (!match.Success || match.Index + match.Length < start)
                    {
                        return null;
                    }
                    end = match.Index + match.Length;
                }
                else
                {
                    int found = text.IndexOf(endMarker, start);
                    if (found < 0)
                    {
                        return null;
                    }
                    end = found;
                }
            }
            return text.Substring(start, end - start);
        }

        /// <summary>
        /// s without control characters (\r, \n, \t and the like); "" for null.
        /// </summary>
        public static string removeControlChar(string s)
        {
            if (s == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (!char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static bool IsAnchored(string marker)
        {
            return marker.StartsWith("^") || marker.EndsWith("$");
        }
    }
}
