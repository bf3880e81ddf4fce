/*
 * Builds one download album from a product page: it fetches the page HTML, finds a title through a
 * chain of regex fallbacks, fills the album's state from the site and the preview entry, then adds
 * photo groups chosen by config switches and the site's Type. It returns null when the site is not
 * a YiHaoDianSite or no title is found. Otherwise it ends by writing a progress message to the
 * site.
 */
using System;
using System.Linq;
using System.Text;
using Obremex.Download.Gather;
using Obremex.Download.Describe;
using Obremex.CommonLib.Net;
using System.Text.RegularExpressions;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;

namespace Obremex.Download.Album.YiHaoDian
{
    public class YiHaoDianAlbum : Album
    {
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            Album album = new YiHaoDianAlbum();
            YiHaoDianSite YiHaoDianSite = site as YiHaoDianSite;
            if (YiHaoDianSite == null)
            {
                return null;
            }
            // The page is fetched with the current template's charset and a 20000 timeout; the
            // helper's other arguments are passed as shown.
            string pageSource = WebRequestHelper.getStringDataFromUrl(previewAlbum.Url, "", site.cc, Encoding.GetEncoding(site.CurrentTemplate.CharSet), 20000, true);
            // A non-empty body shorter than 10 characters, such as a 5-character reply, is fetched
            // again through the site's own webRequest. An empty or null body is not retried and
            // simply yields no title.
            if (!string.IsNullOrEmpty(pageSource) && pageSource.Length < 10)
            {
                pageSource = site.webRequest.getStringData(previewAlbum.Url, site.cc, Encoding.GetEncoding(site.CurrentTemplate.CharSet));
            }
            string albumName = "";
            string focusImageMode = Global.config.getValue("FocusImageMode");
            if (focusImageMode == "YiHaoDian")
            {
                // Under Multiline this captures one line that starts with a non-space, non-'<'
                // character and ends at a line break or the next '<'. Because '\d' is excluded
                // from the run, a title containing a digit before its end fails to match and the
                // fallbacks below run.
                albumName = RegexHelper.MatchOnce(pageSource, "ui-product-title\">\\s*?(^[ \\t]*[^\\s<][^<\\r\\d]*?(?:(?:\\r\\n|\\n|\\r)|(?=<)))", RegexOptions.Multiline);
            }
            if (string.IsNullOrEmpty(albumName))
            {
                // The "Boy" layout keeps the title in an h1 of class entry inside the deInfoTit
                // div; every other type looks for an h1 in the title_link div.
                if (YiHaoDianSite.Type == "Boy")
                {
                    string res = RegexHelper.MatchOnce(pageSource, "<div class=\"deInfoTit\">(.+?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    albumName = RegexHelper.MatchOnce(res, "<h1 class=\"entry\">(.+?)</h1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                else
                {
                    Match deInfoTitMatch = Regex.Match(pageSource, "<div class=\"go_lf title_link\">(.+?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (deInfoTitMatch.Success)
                    {
                        Match h1Match = Regex.Match(deInfoTitMatch.Value, "<h1[^>]*>(.+?)</h1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (h1Match.Success)
                        {
                            // Value is the whole match, h1 tags included; those tags are removed
                            // later by removeHtmlCode.
                            albumName = h1Match.Value.Trim();
                        }
                    }
                }
                if (string.IsNullOrEmpty(albumName))
                {
                    // The first try is case-sensitive and cannot cross line breaks. The second try
                    // ignores case and lets the title span lines.
                    string strPattern = "<title>.+?</title>";
                    Match titleMath = Regex.Match(pageSource, strPattern);
                    if (titleMath.Success)
                    {
                        albumName = titleMath.Value;
                    }
                    else
                    {
                        albumName = RegexHelper.MatchOnce(pageSource, "<title>.+?</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                }
            }
            if (string.IsNullOrEmpty(albumName))
            {
                return null;
            }
            // Tags are stripped only after every lookup, so each fallback may return raw markup.
            albumName = HtmlHelper.removeHtmlCode(albumName);
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            if (albumName.EndsWith("-亿好店"))
            {
                // A trailing "-亿好店" suffix is cut off before the name is generated.
                albumName = albumName.Substring(0, albumName.Length - "-亿好店".Length);
            }
            album.GenerateName(albumName);
            if (previewAlbum.Id == "MainPage")
            {
                // A MainPage preview renames the album with the preview's own name, replacing the
                // title-based name set just above.
                album.GenerateName(previewAlbum.Name);
                album.AddPhotos(YiHaoDianPhoto.createMainPagePhoto(album, pageSource));
            }
            string needFocusImage = Global.config.getValue("DownMainPhoto");
            string needSkuImage = Global.config.getValue("DownSKU");
            string needDescribePhoto = Global.config.getValue("DownDescription");
            // A setting of the settings dialog turns its photos off only when it is exactly "0"; a
            // missing or other value leaves them on.
            if (needFocusImage != "0")
            {
                album.AddPhotos(YiHaoDianPhoto.createMainPhoto(album, pageSource, "mainp"));
            }
            if (needSkuImage != "0")
            {
                album.AddPhotos(YiHaoDianPhoto.createSkuPhoto(album, pageSource, ""));
            }

            //描述图片
            if (needDescribePhoto != "0")
            {
                if (YiHaoDianSite.Type == "Boy")
                {
                    string style = RegexHelper.MatchOnce(pageSource, "<style[^>]+>(.+?)</style>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string template = RegexHelper.MatchOnce(pageSource, "<div id=\"template\">(.+?)<div id=\"description\">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string description = RegexHelper.MatchOnce(pageSource, "<div id=\"description\" class=\"control-group\"><div class=\"control-label\">(.+?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string shop = RegexHelper.MatchOnce(pageSource, "<div class=\"mod-shop-info\">(.+?)<div id=\"detailDesTopContainer\">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // The "Boy" description is rebuilt as a standalone HTML document: the style
                    // block goes in head, then template and shop in body, and the description
                    // after body. Any part that is not found is formatted in as whatever MatchOnce
                    // returned.
                    string p = string.Format(@"<html>
<meta charset='utf-8'> 
<head> 
{0}
</head>
<body>
{1}
{2}
</body>
{3}
</html>", style, template, shop, description);
                    album.AddPhotos(YiHaoDianPhoto.createDescriptionPhoto4YiHaoDian(album, p, pageSource));
                }
                else if (       YiHaoDianSite.Type.Contains("Taobao")
                             || YiHaoDianSite.Type.Contains("Tmall"))
                {
                    // The lazy match runs from the description div to the first closing script tag
                    // after it.
                    string regexOfDescPhoto = "<div id=\"description\">[\\s\\S]+?</script>";
                    Match match = Regex.Match(pageSource, regexOfDescPhoto);
                    if (match.Success)
                    {
                        album.AddPhotos(YiHaoDianPhoto.createDescriptionPhoto4Tmall(album, match.Value));
                    }
                }
            }
            // The g_config script is read only for Taobao or Boy types whose Type does not contain
            // Tmall. The whole match, script tag included, is passed on, not the captured group.
            if (!YiHaoDianSite.Type.Contains("Tmall"))
            {
                if (YiHaoDianSite.Type.Contains("Taobao") || YiHaoDianSite.Type.Contains("Boy"))
                {
                    Match match = Regex.Match(pageSource, "<script type=\"text/javascript\">[\\s\\S]+?var g_config = {([\\s\\S]+?)};");
                    if (match.Success)
                    {
                        album.AddPhotos(YiHaoDianPhoto.createFetchDcPhoto(album, match.Value));
                    }
                }
            }
            // String resource 7 is filled with the album name cut to 20 characters, the album's
            // index and the total count.
            site.LastMessage = string.Format(StringManage.getValue(7), StringHelper.cutString(album.Name, 20, true), albumIndex, albumCount);
            return album;
        }

    }
}
