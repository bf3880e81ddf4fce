/*
 * Supplies the template metadata for collecting from topit.me: display name, number, domain, input
 * prompt, help link, and multi-task mode switched on.
 */
namespace Obremex.Download.Album.Others
{
	/// <summary>
	/// 壁纸下载网模板
	/// </summary>
	public class TopitTemplate : Template 
	{
		public TopitTemplate()
		{
            Name = "壁纸下载网";
			Number = "Other-001";
			Domain = "topit.me";
			Remark = "【壁纸下载网 http://topit.me】采集";
			UserInputText = "搜索URL\n(注意：多个URL以空格隔开)";
            UserInputTip = "TOPIT.ME网页中的URL。";
			HelpUrl = "http://service.example/help/others/topit.htm";
			EnabelMultiTask = true;
		}
	}
}
