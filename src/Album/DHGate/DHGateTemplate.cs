/*
 * Sets up the fixed template values for the site and opens the site's settings dialog modally when
 * asked.
 */
using System.Windows.Forms;

namespace Obremex.Download.Album.DHGate
{
    /// <summary>
    /// 敦煌模板
    /// </summary>
    public class DHGateTemplate
        : Template
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DHGateTemplate()
            : base()
        {
            //init
            Name = "敦煌模板";
            Number = "5";
            Domain = "*.dhgate.com";
            Remark = "敦煌最新模板支持！";
            HelpUrl = "http://www.zendatia.com/tz-dhgate-picdownload-new.html";
        }

        /// <summary>
        /// 调用设置对话框
        /// </summary>
        public override DialogResult CallSetting()
        {
            // The dialog blocks the caller until it closes, and its result is returned unchanged.
            DHGateSettingForm frm = new DHGateSettingForm();
            return frm.ShowDialog();
        }

    }//end class
}//end file
