namespace Obremex.Download.Album.Poco
{
    /// <summary>
    /// POCO 活动相册模板：按活动相册编号列出其分类相册并下载图片，由 ActSite 使用
    /// </summary>
    public class ActTemplate : Template
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ActTemplate()
            : base()
        {
            // ActSite 以 "Name_编号" 作为站点名，也就是下载目录名，因此不含路径中不允许的字符
            Name = "POCO活动相册";
            Number = "PocoAct";
            Domain = "act.poco.cn";
            Remark = "下载POCO活动相册中各分类的图片";
            // ActSite.Init 接受纯数字编号，或带 album_uid=编号& 的活动相册地址
            UserInputText = "活动相册编号或地址：";
            UserInputTip = "例1：123456\r\n例2：http://act.poco.cn/act/ActDetailAlbums.aspx?album_uid=123456&page_index=1";
            ButtonShowName = "开始下载";
            // 暂无帮助页，留空时主界面不显示帮助链接
            HelpUrl = "";
            CharSet = "utf-8";
        }
    }
}
