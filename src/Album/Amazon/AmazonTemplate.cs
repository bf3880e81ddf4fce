/*
 * Fixes the template's identity values and the utf-8 charset that AmazonSite and AmazonAlbum use
 * to decode pages, and turns on multi-task downloading. CallSetting opens SettingForm modally and
 * passes its dialog result back to the caller.
 */
using System.Windows.Forms;

using Obremex.CommonLib.App;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Amazon
{
    /// <summary>
    /// 当前类用于描述Amazon模板的信息
    /// </summary>
    public class AmazonTemplate : Template
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AmazonTemplate()
            : base()
        {
            this.Name = "Amazon";
            this.Number = "0000A";
            this.Domain = "*.amazon.com";
            this.Remark = "只支持未加工版和加工版采集";
            this.HelpUrl = "help/amazon.htm";
            this.CharSet = "utf-8";

            this.EnabelMultiTask = true;
        }

        /// <summary>
        /// 调用参数设置界面
        /// </summary>
        public override DialogResult CallSetting()
        {
            SettingForm f = new SettingForm();
            return f.ShowDialog();
        }
    }
}
