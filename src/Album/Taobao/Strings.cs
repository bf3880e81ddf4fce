namespace Obremex.Download.Album.Taobao
{
    /// <summary>
    /// 淘宝图片名称与提示文字
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// 页面普通图片的名称
        /// </summary>
        public const string kPlainName = "图片";

        /// <summary>
        /// 主图的名称
        /// </summary>
        public const string kMainPhotoName = "主图";

        /// <summary>
        /// 描述图的名称（调用方可在后面加序号）
        /// </summary>
        public const string kDescriptionName = "描述图";

        /// <summary>
        /// 描述图解析进度，{0}=已解析的描述图，{1}=图片总数
        /// </summary>
        public const string kLoadedParseDescriptionCount = "已解析描述图 {0}/{1}";
    }
}
