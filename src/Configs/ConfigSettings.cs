namespace Obremex.Download.Configs
{
    /// <summary>
    /// 配置项
    /// </summary>
    public static class ConfigSettings
    {
        /// <summary>
        /// 配置键名。EBay 的键与 Album/EBay/SettingForm 写入的键名一致，站点读到的就是设置窗口保存的值
        /// </summary>
        public static class Configs
        {
            /// <summary>
            /// EBay：主图（放大图）——设置窗口“下载主图”
            /// </summary>
            public const string EBayMainPictureFromZoomer = "EBayMainPhoto";

            /// <summary>
            /// EBay：主图（主图文件）——设置窗口“下载主图”
            /// </summary>
            public const string EBayMainPictureFromMainFile = "EBayMainPhoto";

            /// <summary>
            /// EBay：SKU图——设置窗口“下载SKU图”
            /// </summary>
            public const string EBayPicturesFromSkuPictures = "EBaySKU";

            /// <summary>
            /// EBay：SKU图文件——设置窗口“下载SKU图”
            /// </summary>
            public const string EBayPicturesFromSkuPicturesFile = "EBaySKU";

            /// <summary>
            /// EBay：描述图——设置窗口“下载描述图”
            /// </summary>
            public const string EBayPictureFromDescription = "EBayDescription";
        }
    }
}
