/*
 * Defines the QQ Weibo album download template: the constructor fills its display and identifying
 * fields, and CallSetting opens the settings form.
 */
using System.Web;
using Obremex.CommonLib;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.Net;
using Obremex.Download.Gather;
using Obremex.Download.Tools;

namespace Obremex.Download.Album.QQ
{
    public class QQWeiboTemplate : Template
    {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public QQWeiboTemplate()
        {
            Name = "QQ微博相册";
            // Number and Remark carry the same identifier string.
            Number = "QQWEIBO_DOWNLOAD";
            Domain = "t.qq.com";
            Remark = "QQWEIBO_DOWNLOAD";
            UserInputText = "QQ微博地址:";
            UserInputTip = "QQ微博个人主页地址";
            SettingShowName = "QQ微博相册下载";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override System.Windows.Forms.DialogResult CallSetting()
        {
            WeiboSettingForm form = new WeiboSettingForm();
            // ShowDialog blocks until the form closes, and its DialogResult is returned to the
            // caller unchanged.
            return form.ShowDialog();
        }
    }
}
