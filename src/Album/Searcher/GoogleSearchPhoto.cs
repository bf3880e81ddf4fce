/*
 * Scrapes one search result page for image links and adds each usable one to the album as a photo,
 * updating the site's progress message as it goes. Each result block yields a thumbnail src, kept
 * as the referer, and the imgurl value, kept as the download URL.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
namespace Obremex.Download.Album.Searcher
{
	/// <summary>
	/// Google搜索图片
	/// </summary>
	public class GoogleSearchPhoto : Photo
	{ 
        public static void createPhotos(Album album, string url, int albumIndex, int startIndex, int maxPhotoCount)
		{
            string stringData = album.Parent.webRequest.getStringData(url, null, Encoding.GetEncoding("utf-8"));
			// An empty or failed response is logged by URL and the page adds no photos.
			if (string.IsNullOrEmpty(stringData))
			{
				Log.OutputInfo(url);
				return;
			}
            int num = 1;
            string pattern = "<img[^>]*>.?<a[^>]*>.?<span";
            Match match = Regex.Match(stringData, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			while (match.Success)
			{
				string value = match.Value;
				// The next match is taken before the current one is processed, so every path
				// through the loop advances.
				match = match.NextMatch();
                string pattern2 = "(?<=src=\")(.?(?!/\">))*[^\"]*";
                Match match2 = Regex.Match(value, pattern2);
				string refererUrl = match2.Success ? match2.Value : "";
                string pattern3 = "(?<=href=\"/imgres\\?imgurl\\=).*?(?=&(imgrefurl|amp;imgrefurl)|\")";
                Match match3 = Regex.Match(value, pattern3);
				string text = match3.Success ? match3.Value : "";
                // Results without an imgurl value, or pointing at .gif or .pdf files, are skipped
                // and do not advance num.
                if (!string.IsNullOrEmpty(text) && !text.EndsWith(".gif"))
				{
                    if (!text.EndsWith(".pdf"))
					{
						album.Parent.LastMessage = string.Format
                        ("google搜索专辑：{0}/({1}/{2}/{3}/{4})",
                        new object[]
						{
							albumIndex,
							album.Parent.AlbumCount,
							album.Name,
							startIndex + num,
							maxPhotoCount
						});
                        // Photos from this page are stored as BingSearchPhoto instances.
                        BingSearchPhoto bingSearchPhoto = new BingSearchPhoto();
                        string text2 = Obremex.CommonLib.IO.Path.getExtName(text);
                        if (text2.Contains(".") && !text2.EndsWith("."))
						{
                            text2 = ".jpg";
						}
						// With startIndex 100, the first accepted photo gets number and id 102.
						int num2 = startIndex + num + 1;
                        string text3 = num2.ToString();
                        bingSearchPhoto.setPhotoInfo(album, text3, num2, text, refererUrl, text2, "", null, "");
						album.AddPhoto(bingSearchPhoto);
						num++;
					}
				}
			}
		}
	}
}
