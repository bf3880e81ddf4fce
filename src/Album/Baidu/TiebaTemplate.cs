namespace Obremex.Download.Album.Baidu
{
    /// <summary>
    /// 百度贴吧用户帖子模板：按贴吧用户名列出该用户发表的帖子并下载帖子图片，由 TiebaSite 使用
    /// </summary>
    public class TiebaTemplate : Template
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TiebaTemplate()
            : base()
        {
            Name = "百度贴吧用户帖子";
            // 不能用 "Tieba"（百度贴吧相册已用），也不含其他模板编号，避免授权列表按包含匹配时串号
            Number = "BaiduPost";
            Domain = "tieba.baidu.com";
            Remark = "按贴吧用户名列出其发表的帖子，选择后下载帖子中的图片";
            // TiebaSite 接受用户名，或以 http:// 开头的个人主页/相册页地址（从页面中取用户名）
            UserInputText = "贴吧用户名或主页地址：";
            UserInputTip = "例1：贴吧用户名\r\n例2：http://tieba.baidu.com/home/main?un=用户名";
            ButtonShowName = "开始下载";
            // 暂无帮助页，留空时主界面不显示帮助链接
            HelpUrl = "";
            // 贴吧页面与接口均为 utf-8
            CharSet = "utf-8";
        }
    }
}
