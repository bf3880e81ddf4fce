
/*
 * Sets the fixed metadata and input defaults for this site type, which YupooSite and the host UI
 * read, and opens its settings dialog on request.
 */
namespace Obremex.Download.Album.Yupoo
{
    public class YupooTemplate : Template
    {
        public YupooTemplate()
        {
            this.Name = "优胖/超级图册";
            this.Number = "1012";
            // YupooSite.Init may replace this default with dxdcloud or v.
            this.Domain = "www";
            this. Remark= "支持v.域名的自动识别";
            
            UserInputText = "http://v.shop.example";//如果无返回，过了输入框之后返回的网址，就是第二个输入框输入的预设值
            UserInputTip = "帐号：";
            
            
            EnabelMultiTask = true;
            HelpUrl = "http://www.yupoo.com/";
            SettingShowName = "优胖用户名";
        }

        public override System.Windows.Forms.DialogResult CallSetting()
        {
            SettingForm frm = new SettingForm();
            return frm.ShowDialog();
        }

    }
}
