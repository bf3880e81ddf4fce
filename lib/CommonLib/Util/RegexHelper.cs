// Part of the maker's support library, rebuilt from its callers in src/.
using System.Text.RegularExpressions;

namespace Obremex.CommonLib.Util
{
    /// <summary>
    /// Regular-expression shortcuts used by the site parsers.
    /// </summary>
    public static class RegexHelper
    {
        /// <summary>
        /// Text of the first match: the first named group that took part in it when the pattern
        /// names groups; otherwise group 1 when the pattern has unnamed groups and group 1 took
        /// part; otherwise the whole match. "" when input is null or empty or nothing matches.
        /// </summary>
        public static string MatchOnce(string input, string pattern, RegexOptions options)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }
            Regex regex = new Regex(pattern, options);
            Match match = regex.Match(input);
            if (!match.Success)
            {
                return "";
            }
            bool hasNamedGroup = false;
            foreach (string name in regex.GetGroupNames())
            {
                int number;
                if (int.TryParse(name, out number))
                {
                    continue;
                }
                hasNamedGroup = true;
                if (match.Groups[name].Success)
                {
                    return match.Groups[name].Value;
                }
            }
            if (hasNamedGroup)
            {
                return "";
            }
            if (match.Groups.Count > 1 && match.Groups[1].Success)
            {
                return match.Groups[1].Value;
            }
            return match.Value;
        }

        /// <summary>
        /// All matches; never null (null input is matched as "").
        /// </summary>
        public static MatchCollection Match(string input, string pattern, RegexOptions options)
        {
            return Regex.Matches(input ?? "", pattern, options);
        }

        /// <summary>
        /// True when the pattern matches somewhere in input.
        /// </summary>
        public static bool HasMatch(string input, string pattern, RegexOptions options)
        {
            return Regex.IsMatch(input ?? "", pattern, options);
        }

        /// <summary>
        /// All matches, which are also cut out of input so later passes do not see them.
        /// </summary>
        public static MatchCollection Detach(ref string input, string pattern, RegexOptions options)
        {
            string text = input ?? "";
            Regex regex = new Regex(pattern, options);
            MatchCollection matches = regex.Matches(text);
            input = regex.Replace(text, "");
            return matches;
        }
    }
}
