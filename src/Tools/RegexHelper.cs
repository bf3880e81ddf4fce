/*
 * Runs Regex matches through one shared instance with fixed options: case-insensitive, and "."
 * also matches line breaks. MatchOnce gives the text of the first match or an empty string. Match
 * gives every match.
 */
using System.Text.RegularExpressions;

namespace Obremex.Download.Tools
{
    /// <summary>
    /// 正则匹配帮助类（单例），匹配时忽略大小写，且“.”可匹配换行
    /// </summary>
    public class RegexHelper
    {
        private static readonly RegexHelper _instance = new RegexHelper();

        /// <summary>
        /// Singleline lets lazy patterns such as &lt;li ...&gt;.*?&lt;/li&gt; span line breaks in
        /// the HTML; the lazy quantifier stops each match at the first closing tag.
        /// </summary>
        private const RegexOptions cst_Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private RegexHelper()
        {
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static RegexHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 返回第一个匹配的完整内容（不取分组，调用方用零宽断言限定范围），没有匹配时返回空字符串
        /// </summary>
        /// <param name="input">被匹配的文本</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns></returns>
        public string MatchOnce(string input, string pattern)
        {
            // Null or empty input returns "" before the pattern is used.
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }
            Match match = Regex.Match(input, pattern, cst_Options);
            if (!match.Success)
            {
                return "";
            }
            return match.Value;
        }

        /// <summary>
        /// 返回全部匹配
        /// </summary>
        /// <param name="input">被匹配的文本</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns></returns>
        public MatchCollection Match(string input, string pattern)
        {
            // Null input is replaced by "", so the caller gets an empty collection instead of an
            // exception.
            return Regex.Matches(input ?? "", pattern, cst_Options);
        }
    }
}
