/*
 * Holds the fixed description of the Bing image-search source, and CallSetting opens its settings
 * dialog modally and returns the dialog's result to the caller.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Obremex.Download.Album.Searcher
{
    public class BingSearchTemplate : Template
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BingSearchTemplate()
        {
            Name = "bing";
            Number = "30";
            // BingSearchSite puts this Domain in front of every search URL it builds.
            Domain = "http://cn.bing.com";
            Remark = "图库";
            UserInputText = "请输入关键词(多个关键词以空格区分,例如:\"野心.om 港姐 双马尾\"";
            SettingShowName = "必应搜索";
            HelpUrl = "https://www.helpcenter.example/HelpCenter/GalleryDown/bing.html";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DialogResult CallSetting()
        {
            BingSearchSettingForm bingSearchSettingForm = new BingSearchSettingForm();
            return bingSearchSettingForm.ShowDialog();
        }
    }
}
