using System;
using System.Text;
using System.Web;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;
namespace Obremex.Download.Album.Searcher
{
	/// <summary>
	/// Google搜索网站
	/// </summary>
	public class GoogleSearchSite : Site
	{
		public GoogleSearchSite()
		{
            CurrentTemplate = new GoogleSearchTemplate();
		}
        /// <summary>
        /// 搜索词
        /// </summary>
        public string Keyword
        {
            get
            {
                // Returns "" when no Keyword attribute has been set.
                if (Attributes.Contains("Keyword"))
                {
                    return Attributes["Keyword"].ToString();
                }
                return "";
            }
        }
		public override bool Init(string args)
		{
			// When the base initialisation fails, the method returns before touching settings or
			// UserArgs.
			bool result = base.Init(args);
			if (!result)
			{
				return false;
			}
            string value = Global.config.getValue("searcher_google_perpage_count");
			if (string.IsNullOrEmpty(value))
			{
                // A missing per-page count is defaulted to 10 and written back to config.
                // int.Parse throws on a non-numeric stored value.
                value = "10";
                Global.config.setValue("searcher_google_perpage_count", value, true);
			}
            SetAttributeIntValue("google_perpage_count", int.Parse(value));
			UserArgs = args;
			return result;
		}
        public override bool QueryAlbums()
        {
            string userArgs = UserArgs;
            char[] separator = new char[]
			{
				' '
			};
            // Keywords are split on single spaces. Repeated spaces produce empty items, which are
            // counted in AlbumCount but skipped below.
            string[] array = userArgs.Split(separator);
            // This is the 1-based index of non-empty keywords only, used as the album Id and
            // Index.
            int num = 1;
            int maxPhotoCount = 100;
            AlbumCount = array.Length;
            int imageType = 0;
            int minWidth = 0;
            int minHeight = 0;
            int? settingIntValue = GetSettingIntValue("google_image_type");
            if (settingIntValue.HasValue)
            {
                imageType = settingIntValue.Value;
                // Minimum width and height are only read when the image type is -1; otherwise both
                // stay 0.
                if (imageType == -1)
                {
                    int? settingIntValue2 = GetSettingIntValue("google_image_width");
                    if (settingIntValue2.HasValue)
                    {
                        minWidth = settingIntValue2.Value;
                    }
                    int? settingIntValue3 = GetSettingIntValue("google_image_height");
                    if (settingIntValue3.HasValue)
                    {
                        minHeight = settingIntValue3.Value;
                    }
                }
            }
            int preferred = 0;
            int? settingIntValue4 = GetSettingIntValue("google_image_prefered");
            if (settingIntValue4.HasValue)
            {
                preferred = settingIntValue4.Value;
            }
            string value = Global.config.getValue("google_image_safesearch");
            if (string.IsNullOrEmpty(value))
            {
                // Safe search defaults to "off" when it is not configured.
                value = "off";
            }
            int suggestDetail = 0;
            int? settingIntValue5 = GetSettingIntValue("google_suggest_detail");
            if (settingIntValue5.HasValue)
            {
                suggestDetail = settingIntValue5.Value;
            }
            foreach (string item in array)
            {
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(item))
                {
                    SelectedAlbums.Add(new PreviewAlbum());
                    string url = string.Format("https://www.google.com/search?tbs=isz:lt,islt:{0}mp,iar:{7},ift:{3},sur:{4},imagesize:{5}x{6},sur:{4},safe:{8}&q={2}&tbm=isch&ijn={1}&start={3}&asearch=ichunk&async=_id:rg_s,_pms:s,_fmt:pc",
                        new object[] { HttpUtility.UrlEncode(item, Encoding.GetEncoding("utf-8")), maxPhotoCount, imageType, minWidth,
                        minHeight, preferred, value, suggestDetail });
                    Album googleSearchAlbum = GoogleSearchAlbum.createAlbum(this, item, url, maxPhotoCount, num);
                    // A null album is not added, but its keyword still consumes an index.
                    if (googleSearchAlbum != null)
                    {
                        Albums.Add(googleSearchAlbum);
                    }
                    num++;
                }
            }
            // Returns true even when gathering was stopped part way.
            return true;
        }
	}
}
