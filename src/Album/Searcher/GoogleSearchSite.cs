/*
 * Implements the keyword search site: Init stores the per-keyword photo cap and the raw user
 * input, then QueryAlbums splits that input into keywords and builds one album per keyword. Filter
 * and safe search settings are read from config on each query and built into a search URL template
 * that GoogleSearchAlbum pages through.
 */
using System;
using System.Linq;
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
                // Returns the Keyword attribute as text, or an empty string when it is absent.
                if (Attributes.Contains("Keyword"))
                {
                    return Attributes["Keyword"].ToString();
                }
                return "";
            }
        }
		public override bool Init(string args)
		{
			bool result = base.Init(args);
			// A failed base Init stops here, before any config is read or UserArgs is set.
			if (!result)
			{
				return false;
			}
            // The count is the settings dialog's 采集数量; GoogleSearchAlbum reads it as photo_count.
            string value = Global.config.getValue("SpiderMaxPictureCount");
			if (string.IsNullOrEmpty(value))
			{
                // A missing count is defaulted to 10 and written back to config.
                // int.Parse throws on a non-numeric stored value.
                value = "10";
                Global.config.setValue("SpiderMaxPictureCount", value, true);
			}
            SetAttributeIntValue("photo_count", int.Parse(value));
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
            // Splitting on single spaces turns runs of spaces into empty items; they are counted
            // in AlbumCount but skipped below.
            string[] array = userArgs.Split(separator);
            int num = 1;
            // This is the page size passed to createAlbum, not a total cap.
            int maxPhotoCount = 100;
            AlbumCount = array.Length;
            // The filters the settings dialog stores, e.g. "isz:l" or "ic:specific,isc:red", joined
            // into tbs.
            string filters = string.Join(",", new string[] { Global.config.getValue("GoogleImageSize"), Global.config.getValue("ImageColor"),
                Global.config.getValue("ImageStyle"), Global.config.getValue("ImageFormat"), Global.config.getValue("GoogleFaceType") }.Where(f => !string.IsNullOrEmpty(f)));
            string value = Global.config.getValue("google_image_safesearch");
            // Safe search defaults to off when no setting is stored.
            if (string.IsNullOrEmpty(value))
            {
                value = "off";
            }
            foreach (string item in array)
            {
                // Clearing EnableRun stops before the next keyword; albums already built stay in
                // Albums.
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(item))
                {
                    // A blank PreviewAlbum is added for each non-empty keyword.
                    SelectedAlbums.Add(new PreviewAlbum());
                    // ijn and start stay {0} and {1} placeholders that GoogleSearchAlbum fills for
                    // each page.
                    string url = string.Format("https://www.google.com/search?tbs={0}&safe={1}&q={2}&tbm=isch&ijn={{0}}&start={{1}}&asearch=ichunk&async=_id:rg_s,_pms:s,_fmt:pc",
                        HttpUtility.UrlEncode(filters, Encoding.GetEncoding("utf-8")), value, HttpUtility.UrlEncode(item, Encoding.GetEncoding("utf-8")));
                    Album googleSearchAlbum = GoogleSearchAlbum.createAlbum(this, item, url, maxPhotoCount, num);
                    if (googleSearchAlbum != null)
                    {
                        Albums.Add(googleSearchAlbum);
                    }
                    // Album indexes start at 1 and advance only for non-empty keywords, so empty
                    // items leave no gaps.
                    num++;
                }
            }
            return true;
        }
	}
}
