// Part of the maker's support library, rebuilt from its callers in src/.
using System.Net;
using System.Text.RegularExpressions;

namespace Obremex.CommonLib.Util
{
    /// <summary>
    /// HTML to plain text.
    /// </summary>
    public static class HtmlHelper
    {
        /// <summary>
        /// Drops comments, script and style blocks and all tags, decodes entities and trims;
        /// "" for null.
        /// </summary>
        public static string removeHtmlCode(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            string text = Regex.Replace(html, "<!--.*?-->", "", RegexOptions.Singleline);
            text = Regex.Replace(text, @"<(script|style)\b[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, "<[^>]*>", "");
            return WebUtility.HtmlDecode(text).Trim();
        }
    }
}
