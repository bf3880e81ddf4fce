namespace Obremex.Download.Album.Poco
{
    /// <summary>
    /// 版本信息
    /// </summary>
    public static class Version
    {
        /// <summary>
        /// 主版本，夹在站点名称的模板名与用户ID之间（站点名称用作文件夹名，不能含 : 等非法字符）
        /// </summary>
        public const string MAIN_VERSION = "-V2.0.3-";
    }
}
