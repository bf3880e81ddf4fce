using Obremex.Download.Gather;

namespace Obremex.Download.Album.Sina
{
    public class WeiboTemplate : Template
    {
        /// <summary>
        /// Holds only fixed descriptive values. Nothing here is read from input.
        /// </summary>
        public WeiboTemplate()
            : base()
        {
            //模板名称
            Name = "新浪微博相册";
            //模板编码
            Number = "ZH0003";
            //模板所属Domain
            Domain = "photo.weibo.com";
            //模板备注
            Remark = "下载新浪微博相册中的图片";
            //用户输入文本（WeiboSite.Init 接受的两种地址）
            UserInputText = "新浪微博相册地址:";
            UserInputTip = "例1：http://photo.weibo.com/albums/get_all?uid=用户ID\r\n例2：http://photo.weibo.com/用户ID/albums/detail?album_id=相册ID";
            HelpUrl = "";
        }
    }
}
