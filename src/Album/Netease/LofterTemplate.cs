namespace Obremex.Download.Album.Netease
{
    /// <summary>
    /// Lofter 博客模板：下载一个 Lofter 博客各篇文章中的图片，由 LofterSite 使用
    /// </summary>
    public class LofterTemplate : Template
    {
        /// <summary>
        /// 构造
        /// </summary>
        public LofterTemplate()
            : base()
        {
            Name = "Lofter博客图片";
            Number = "Lofter";
            Domain = "lofter.com";
            Remark = "下载Lofter博客中的图片，私有博客需要登录后采集";
            UserInputText = "Lofter博客地址：";
            UserInputTip = "例：http://用户名.lofter.com";
            ButtonShowName = "开始下载";
            // 暂无帮助页，留空时主界面不显示帮助链接
            HelpUrl = "";
            // LofterSite 以此编码读取博客首页与文章页
            CharSet = "utf-8";
            // 登录窗口允许不登录直接确定（见 LofterSite.Login 的提示），
            // 因此不设自动判定登录成功的页面文字，由用户点确定结束登录
            LoginSuccessFlag = "";
            // 读取每篇文章前的停顿（毫秒），LofterAlbum.DetachPhotos 使用
            DetachSleep = 1000;
        }
    }
}
