/*
 * Describes the store album template: the constructor fills the display name, number, domain,
 * input label, tip, button, help link and settings label and turns on multi-task use, while
 * CallSetting opens the settings dialog modally.
 */
using System.Web;
using Obremex.Download.Gather;
using Obremex.Download.Album;
using System.Windows.Forms;
using Obremex.CommonLib.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Obremex.Download.Album.Taobao
{
    /// <summary>
    /// 淘宝相册
    /// </summary>
    public class TaobaoTemplate : Template
    {
        public TaobaoTemplate()
        {
            Name = "galdemex/TL/galdemex";
            Number = "19101";
            Domain = "taobao.example/timeline_good_shop.htm?user_id=";
            Remark = "";
            UserInputText = "指定店铺ID";
            UserInputTip = "如上面所示的user_id的值，123456789和123456789";
            ButtonShowName = "galdemex(实验中)";
            HelpUrl = "http://viphelp.example/?article_id=12";
            SettingShowName = "采集宝贝详情数据";

            EnabelMultiTask = true;
        }

        /// <summary>
        /// Returns the dialog's result so the caller can tell confirmation from cancel.
        /// </summary>
        public override DialogResult CallSetting()
        {
            TaobaoSettingForm form = new TaobaoSettingForm();
            return form.ShowDialog();
        }
    }
}
