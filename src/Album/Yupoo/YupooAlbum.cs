/*
 * Builds a Yupoo album from an album URL by scraping its listing pages. createAlbum first reads
 * the album's JSON for a description, then derives a page count from the preview album's photo
 * count, fetches each page with a configured delay, and turns every image block carrying all three
 * image attributes into a photo. The download_url_source setting decides whether each photo's URL
 * comes from a per-image JSON request or from the block itself. The GatherManager EnableRun flag
 * is checked between pages and between images so a stop request ends the scrape early.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;
namespace Obremex.Download.Album.Yupoo
{
    using Obremex.Download.Gather;
    using Obremex.CommonLib.IO;
    using Obremex.CommonLib.App;
    using Obremex.CommonLib.Net;
    using Obremex.CommonLib.Util;
	/// <summary>
	/// 又拍网专辑
	/// </summary>
	public class YupooAlbum:Album
	{
        /// <summary>
        /// Reads the number just before 个图片 in the title-count span; returns 0 when that text is
        /// missing or does not parse.
        /// </summary>
        private static int getPhotoCount(string content)
        {
            string text = "[^<]*(?<=<span class=\"title-count\">)([0-9]*)(?=个图片</span>)";
            Match match = Regex.Match(content, text, RegexOptions.Singleline);
            if (!match.Success)
            {
                return 0;
            }
            string text2 = "[0-9]*";
            Match match2 = Regex.Match(match.Value, text2, RegexOptions.Singleline);
            if (!match2.Success)
            {
                return 0;
            }
            int num = 0;
            int.TryParse(match2.Value, out num);
            return num;
        }
		/// <summary>
		/// 新建专辑
		/// </summary>
		public static Album createAlbum(YupooSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
		{
            string description = "";
            string json = url + "/json";
            string stringData = site.webRequest.getStringData(json, site.cc);
            // When the JSON request returns nothing, the preview album's description is left
            // untouched.
            if (!string.IsNullOrEmpty(stringData))
            {
                string pattern = "(?<=\"description\":\")[^\"]*";
                description = RegexHelper.MatchOnce(stringData, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                description = HtmlHelper.removeHtmlCode(description);
                description = StringHelper.removeControlChar(description);
                previewAlbum.Description = description;
            }

            int photosCountPerPage = 42;
            // Pages assume 42 photos each, plus one: 84 photos gives 3 pages, and 0 photos still
            // gives 1.
            int num = previewAlbum.PhotoCount / photosCountPerPage + 1;
            Album album = new YupooAlbum();
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);
            // num2 numbers photos across all pages from 1 and advances only when a photo is added.
            int num2 = 1;
            for (int i = 1; i <= num; i++)
            {
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                string text = string.Format("{0}?&tab=instagram&page={1}", url, i);
                string content = WebRequestHelper.getStringDataFromUrl(text, "", site.cc, true);
                string value = Global.config.getValue("http_sleep");
                if (string.IsNullOrEmpty(value))
                {
                    value = "0.5"; // 默认采集间隔（秒)
                }
                // The delay runs after every page fetch; 0.5 seconds gives 500 ms, and a
                // non-numeric setting makes double.Parse throw.
                Thread.Sleep((int)(1000 * double.Parse(value)));
                // A page carrying error code 521 is logged with its URL and skipped.
                if (content.Contains("error code: 521"))
                {
                    Log.OutputInfo(content + " error:" + text);
                    continue;
                }
                // A page without this block is skipped.
                string text2 = "(?<=<div[^<]*class=\"showindex__children\">)(.*).(?=<div[^<]*>[^<]*</div>[^<]*</div>[^<]*<div[^<]*>)";
                Match match = Regex.Match(content, text2, RegexOptions.Singleline);
                if (!match.Success)
                {
                    continue;
                }
                // A page without this album__main section is skipped as well.
                string text3 = "(?<=<div[^<]*class=\"album__main\" data-id=\"[^\"]*\">)(.*?).(?=<div[^<]*class=\"showimg__container\">)";
                Match match2 = Regex.Match(content, text3, RegexOptions.Singleline);
                if (!match2.Success)
                {
                    continue;
                }
                string text4 = "(?<=<div[^<]*class=\"image__main)(.*?)(?=</div>[^<]*<div[^<]*class=\"image__detail-box\">)";
                // Image blocks are matched across the whole page content, not only inside the two
                // sections checked above.
                Match match3 = Regex.Match(content, text4, RegexOptions.Singleline);
                while (match3.Success)
                {
                    if (!GatherManager.Instance.EnableRun)
                    {
                        // This break leaves only the image loop; the page loop then checks the
                        // flag again and stops.
                        break;
                    }
                    string value2 = match3.Value;
                    match3 = match3.NextMatch();
                    // data-src serves as referer and detail base, data-origin-src is passed to
                    // createPhoto, and data-progressive is the direct image path.
                    string text5 = "(?<=data-src=\")([^\"]*)";
                    Match match4 = Regex.Match(value2, text5, RegexOptions.Singleline);
                    string text6 = "(?<=data-origin-src=\")([^\"]*)";
                    Match match5 = Regex.Match(value2, text6, RegexOptions.Singleline);
                    string text7 = "(?<=data-progressive=\")([^\"]*)";
                    Match match6 = Regex.Match(value2, text7, RegexOptions.Singleline);
                    string pattern = "(?<=<h2 class=\"image__name\">)([^<]*)";
                    string text8 = RegexHelper.MatchOnce(value2, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string pattern2 = "(?<=<div[^<]*class=\"image__likes span3\"[^<]*>)([^<]*)";
                    // The date stays null when the likes div text is empty or not a parsable date.
                    DateTime? obj = null;
                    string input = RegexHelper.MatchOnce(value2, pattern2, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(input))
                    {
                        DateTime result = DateTime.Now;
                        if (DateTime.TryParse(input.Trim(), out result))
                        {
                            obj = result;
                        }
                    }
                    string text9 = "";
                    // A block missing any of the three attributes produces no photo.
                    if (match6.Success && match4.Success && match5.Success)
                    {
                        // The album name is shortened to 20 characters for the progress message.
                        string text10 = StringHelper.cutString(album.Name, 20, withThreeDot: true);
                        string value3 = Global.config.getValue("download_url_source");
                        // In detail mode each image costs an extra JSON request and a second
                        // delay.
                        if (value3 == "detail")
                        {
                            string text11 = string.Format("album captured from yumpo: {0}/({1}/{2}/{3}/{4})", albumIndex, album.Parent.SelectedAlbums.Count, text10, num2, previewAlbum.PhotoCount);
                            album.Parent.LastMessage = text11;
                            string text12 = string.Format("{0}/json", match4.Value);
                            string stringDataFromUrl = WebRequestHelper.getStringDataFromUrl(text12, "", album.Parent.cc, true);
                            // The URL is taken from the text after "o":"// in the detail JSON; if
                            // nothing matches, the photo is skipped.
                            string pattern3 = "(?<=\"o\":\"//[^\"]*)(.(?!picasso.photo-top-left.raw.png))*[^\"]*";
                            Match match7 = Regex.Match(stringDataFromUrl, pattern3, RegexOptions.Singleline);
                            Thread.Sleep((int)(1000 * double.Parse(value)));
                            if (match7.Success)
                            {
                                text9 = match7.Value;
                            }
                        }
                        else
                        {
                            // Both remaining branches do the same thing: prefix the
                            // protocol-relative data-progressive path with https:.
                            if (value3 == "download")
                            {
                                album.Parent.LastMessage = $"album captured from yumpo: {albumIndex}/({album.Parent.SelectedAlbums.Count}/{text10}/{num2}/{previewAlbum.PhotoCount})";
                                text9 = string.Format("https:{0}", match6.Value);
                            }
                            else
                            {
                                album.Parent.LastMessage = $"album captured from yumpo: {albumIndex}/({album.Parent.SelectedAlbums.Count}/{text10}/{num2}/{previewAlbum.PhotoCount})";
                                text9 = string.Format("https:{0}", match6.Value);
                            }
                        }
                        // An empty URL skips the photo without advancing num2.
                        if (!string.IsNullOrEmpty(text9))
                        {
                            string refererUrl = match4.Value;
                            album.AddPhoto(Photo.createPhoto(album, refererUrl, num2, text9, match5.Value, "", text9, obj, text8));
                            num2++;
                        }
                    }
                }
            }
			return album;
		}
	}
}
