namespace Obremex.Download.Album.Netease
{
    /// <summary>
    /// 模板配置：按名称取正则
    /// </summary>
    public static class TemplateConfigManager
    {
        /// <summary>
        /// 取名称对应的正则，未定义的名称返回 null
        /// </summary>
        /// <param name="name">NEHTTPRegex：从 Lofter 博客地址取博客名（整个匹配就是 xxx.lofter.com 中的 xxx）</param>
        /// <returns></returns>
        public static string getRegex(string name)
        {
            switch (name)
            {
                case "NEHTTPRegex":
                    return @"(?<=^|//)(?!www\.)[0-9A-Za-z\-]+(?=\.lofter\.com)";
                default:
                    return null;
            }
        }
    }
}
