namespace Obremex.Download.Album.Netease
{
    /// <summary>
    /// 站点属性键
    /// </summary>
    public static class AttributeKeys
    {
        /// <summary>
        /// 网易（Lofter）相关
        /// </summary>
        public static class Http
        {
            /// <summary>
            /// Lofter 博客名（xxx.lofter.com 中的 xxx）
            /// </summary>
            public const string NEHTTP_ID = "NEHTTP_ID";
        }
    }
}
