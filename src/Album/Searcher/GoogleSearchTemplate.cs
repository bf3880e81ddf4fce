/*
 * Describes the Google keyword search template and opens its settings dialog when asked.
 */
using System.Windows.Forms;
namespace Obremex.Download.Album.Searcher
{
	/// <summary>
	/// Google搜索模板
	/// </summary>
	public class GoogleSearchTemplate : Template
	{
		public GoogleSearchTemplate()
		{
            Name = "google搜索";
			Number = "Searcher-001";
			Domain = "google.cn";
			Remark = "Google搜索任意MINE图片。";
			UserInputText = "搜索词";
			SettingShowName = "\nGoogle搜索设定";
			HelpUrl = "http://service.example/help/others/googlesearch.htm";
		}
		/// <summary>
		/// Shows GoogleSearchSettingForm modally and returns its dialog result.
		/// </summary>
		public override DialogResult CallSetting()
		{
            GoogleSearchSettingForm form = new GoogleSearchSettingForm();
            return form.ShowDialog();
		}
	}
}
