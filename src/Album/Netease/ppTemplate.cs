/*
 * Template for collecting albums from one site, holding a fixed name, template number "3", domain,
 * remark and input prompt strings, all set in the constructor.
 */
using Obremex.CommonLib.Net;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.Util;
using System.Runtime.CompilerServices;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.Netease
{
    public class ppTemplate : Template
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ppTemplate()
        {
            Name = "晨光作品采集";
            Number = "3";
            Domain = "www.portfolio-site.example";
            Remark = "此模板仅适用于http://www.portfolio-site.example/的相册采集,示例地址http://www.portfolio-site.example/album";
            UserInputText = "请输入相册地址:";
            UserInputTip = "(地址示例:http://www.portfolio-site.example/album)";
        }
    }
}
