/*
 * Registers the 1688 wholesale site as a download source by filling the inherited template
 * descriptors in the constructor, and opens its own settings dialog when the host asks for one.
 */
namespace Obremex.Download.Album.Alibaba
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class AlibabaTemplate : Template
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlibabaTemplate()
        {
            base.Name = "阿里巴巴";
            base.Number = "Alibaba";
            // A bare host: AlibabaPhoto puts "http://" in front of it.
            base.Domain = "www.1688.com";
            base.Remark = "此分支需要天喜的账号（现在也可以用其他系统账号间接登录）方可使用。";
            base.UserInputText = "产品关键字(URL)：";
            base.UserInputTip = "例1：http://www.1688.com/page/searchcollection.htm?keywords=iPhone+6+手机壳";
            base.HelpUrl = "http://help.example/Obremex/HelpView.aspx?category=help&id=201601261435236001";
            base.SettingShowName = "阿里巴巴";
            // Marks this source as allowed to run several download tasks at once.
            base.EnabelMultiTask = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DialogResult CallSetting()
        {
            // Blocks until the user closes the dialog, then passes back whatever DialogResult it
            // ended with.
            AlibabaSettingForm form = new AlibabaSettingForm();
            return form.ShowDialog();
        }
    }
}
