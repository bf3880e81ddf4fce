/*
 * Describes one download source to the host: the constructor fills inherited fields with the
 * display name, number, domain, input prompts, help link, page charset and a multi-task flag.
 */
namespace Obremex.Download.Album.YiHaoDian
{
    public class YiHaoDianTemplate:Template
    {
        public YiHaoDianTemplate()
            : base()
        {

            this.Name = "天喜采集宝商家图片助手";
            this.Number = "2020052301";

            this.Domain = "http://sell.listings-site.example/";
            this.Remark = "（支持天喜房产的宾馆/酒店/饭店/物业/写字楼/医院/学校等行业企业的出售或租赁）";
            this.UserInputText = "设置采集名称（图集名称）：";
            this.UserInputTip = "(如不填写，将以采集房源标题命名。)";

            this.ButtonShowName = "开始采集";

            this.HelpUrl = "http://www.help-site.example/help/guide.html";
            this.SettingShowName = "采集参数设置";

            this.CharSet = "utf-8";

            this.EnabelMultiTask = true;

        }

        /// <summary>
        /// Shows the settings form modally and returns its result; the form's buttons only call
        /// Close.
        /// </summary>
        public override System.Windows.Forms.DialogResult CallSetting()
        {
            YiHaoDianSettingForm setting = new YiHaoDianSettingForm();
            return setting.ShowDialog();
        }

    }
}
