/*
 * Describes a template for collecting QQ space albums. The constructor fills the base Template's
 * display name, version label, address patterns, remark, input hint, help link and settings
 * caption. CallSetting opens a modal SettingForm and hands its dialog result back to the caller.
 */
using Obremex.Download.Gather;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.QQ
{
    public class QQSpaceExTemplate:Template
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QQSpaceExTemplate()
            : base()
        {
            this.Name = "QQ空间相册采集-多线程-v1版";
            this.Number = "v1.0.7";
            this.Domain = "(/http\\:\\/\\/[^/]*\\.qzone\\.qq\\.com/i,/󰀜tp:\\/\\/imgcache\\.qq\\.com\\/qzone_v5\\/client\\/albApp.swf/i,/http:\\/\\/[^\\.]*\\.photo\\.store\\.qq\\.com/i)";//域名和文件(支持通配符)
            this.Remark = "支持QQ主页方式的采集，包括相册，好友相册访问授权";

            this.UserInputText = "QQ主页网址，QQ号码(需要公开)";
            this.HelpUrl = "http://help.example/QQSpaceEx_help.htm";

            this.SettingShowName = "QQ空间相册采集设置";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.Windows.Forms.DialogResult  CallSetting()
        {                        
            SettingForm dlg = new SettingForm();
            // The dialog result is returned as it is, and nothing entered in the form is read
            // here.
            return dlg.ShowDialog();
        }
    }
}
