/*
 * Describes the JD album source to the downloader by filling its template metadata from string
 * resources, and opens that source's settings form modally when asked.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.JD
{
    public class JDTemplate : Template
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JDTemplate()
        {
            // Every value comes from StringRes, so names, domain, help address and charset are
            // changed there, not here.
            Name = StringRes.模版名称_京东相册;
            Number = StringRes.模版代号_京东相册;
            Domain = StringRes.域名_jd_com;
            Remark = StringRes.模版备注_京东相册;

            UserInputText = StringRes.模版输入_京东相册;

            ButtonShowName = StringRes.按钮_展示名称_京东相册;
            HelpUrl = StringRes.地址_帮助_京东相册;
            SettingShowName = StringRes.按钮_设置_京东相册;
            EnabelMultiTask = true;

            CharSet = StringRes.字符集;
        }

        #region 成员方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DialogResult CallSetting()
        {
            SettingForm frmSetting = new SettingForm();
            // The dialog result is passed straight back, so the caller sees whether the user
            // confirmed or cancelled.
            return frmSetting.ShowDialog();
        }

        #endregion
    }
}
