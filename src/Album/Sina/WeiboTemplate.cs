/*
 * Sets the fixed name, number, domain, remark, input prompt and help link that describe this
 * download template; the constructor only assigns values held by the base Template.
 */
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Sina
{
    public class WeiboTemplate : Template
    {
        public WeiboTemplate()
            : base()
        {
            //模板名称
            Name = "论坛下载模板";
            //模板编码
            Number = "ZH0003";
            //模板所属Domain
            Domain = "baidu.postbar";
            //模板备注
            Remark = "下载论坛帖子相关";
            //用户输入文本
            UserInputText = "请输入BaiduPost-[用户名]";
            HelpUrl = "http://www.vendor.example/index.php/2012/09/04/gather-baidu/";
        }
    }
}
