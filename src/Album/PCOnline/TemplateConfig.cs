namespace Obremex.Download.Album.PCOnline
{
    /// <summary>
    /// 太平洋网站模板配置
    /// </summary>
    public static class TemplateConfig
    {
        /// <summary>
        /// 页面编码
        /// </summary>
        /// <returns></returns>
        public static string getPageEncoding()
        {
            return "gbk";
        }
    }
}
