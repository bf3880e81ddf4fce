// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Charset names used by the templates.
    /// </summary>
    public static class Encode
    {
        /// <summary>
        /// Simplified Chinese GB2312.
        /// </summary>
        public const string GB2312 = "gb2312";
    }
}
