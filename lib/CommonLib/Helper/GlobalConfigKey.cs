// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.Helper
{
    /// <summary>
    /// Names of settings in Global.config.
    /// </summary>
    public static class GlobalConfigKey
    {
        /// <summary>
        /// Most pictures a search spider collects.
        /// </summary>
        public const string SpiderMaxPictureCount = "SpiderMaxPictureCount";

        /// <summary>
        /// Baidu image search: size choice.
        /// </summary>
        public const string BaiduSearchImageSize = "BaiduSearchImageSize";

        /// <summary>
        /// Baidu image search: custom width.
        /// </summary>
        public const string BaiduSearchImageSizeWidth = "BaiduSearchImageSizeWidth";

        /// <summary>
        /// Baidu image search: custom height.
        /// </summary>
        public const string BaiduSearchImageSizeHeight = "BaiduSearchImageSizeHeight";
    }
}
