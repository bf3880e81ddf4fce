/*
 * Describes a template for a community image-listing mode: the constructor fills in its display
 * name, number, domain, search remark, input prompt, help address and settings name. CallSetting
 * opens the settings dialog modally and passes its result to the caller.
 */
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Windows.Forms;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Obremex.CommonLib.App;
using Obremex.CommonLib;
using Obremex.CommonLib.Net;
using Obremex.Download.Album;
using Obremex.Download.Gather;
using Obremex.Download.Tools;

namespace Obremex.Download.Album.Yupoo
{
    public class YupooCommunityTemplate : Template
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public YupooCommunityTemplate()
        {
            Name = "又拍图片_社区滚动模式";
            Number = "YUPOOALBUM";
            Domain = "https://www.yupoo.com";
            Remark = "yupoo.*享{public|individual|album}/list--SEARCH";
            UserInputText = "请输入圖片社區关键词";
            UserInputTip = "支持类型.\nhttps://individual.yupoo.com/list/名字";
            HelpUrl = "http://www.obremex.example/help/help.php?id=18";
            SettingShowName = "enterprise";
        }

        /// <summary>
        /// Each call builds a new SettingForm, so settings shown come from whatever that form loads
        /// when it opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DialogResult CallSetting()
        {
            var FormTemp = new SettingForm();
            return FormTemp.ShowDialog();
        }
    }
}
