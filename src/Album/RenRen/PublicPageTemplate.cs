/*
 * Defines the template for a Renren public page source. It sets the display name, number key and
 * domain, a remark giving the accepted URL format with a numeric gid, and the input tip, sample
 * address and help link.
 */
using Obremex.CommonLib.Net;

namespace Obremex.Download.Album.RenRen
{
    public class PublicPageTemplate : Template
    {
        public PublicPageTemplate()
        {
            Name = "人人网公共专页";
            Number = "RenRenPage";
            Domain = "renren.com";
            Remark = "支持格式：\n"
                    + "http://gossip.renren.com/getgossiplist.do?cp=1&gid=企业专页ID\n"
                    + "说明：“企业专页ID“必须是纯数字的";
            UserInputTip = "输入下载地址";
            // The sample address follows the format given in Remark, with a numeric gid.
            UserInputText = "http://gossip.renren.com/getgossiplist.do?cp=1&gid=107045618";
            HelpUrl = "http://bbs.example/showthread.php?tid=875";
        }

    }
}
