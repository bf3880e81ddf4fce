/*
 * Builds one downloadable album from a preview entry. It fetches the product page as UTF-8 and
 * refetches through the site's own request object when the first response is a short non-empty
 * string. It picks a title by a configurable pattern, falling back to the page title, then fills
 * in the album's state and attaches photo groups chosen by settings. It returns null when the site
 * is not a JDSite or no title is found. JDSite.QueryAlbums calls it once per selected preview
 * album, and index and count feed only the progress message.
 */
using System.Text;

using System.Text.RegularExpressions;
using Obremex.Download.Gather;

using Obremex.CommonLib.App;

namespace Obremex.Download.Album.JD
{
    public class JDAlbum : Obremex.Download.Album.Album
    {
        public static Obremex.Download.Album.Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            Obremex.Download.Album.Album a = new JDAlbum();

            JDSite jdSite = site as JDSite;

            if (jdSite == null)
            {
                return null;
            }

            // The timeout argument is 20000. A null or empty result skips the retry below and goes
            // straight to title matching, where it yields no title and so a null album.
            string content = Obremex.CommonLib.Net.WebRequestHelper.getStringDataFromUrl(previewAlbum.Url, "", site.cc, System.Text.Encoding.GetEncoding("utf-8"), 20000, true);

            // Only a non-empty response under ten characters triggers the second fetch; an empty
            // response is not retried.
            if (!string.IsNullOrEmpty(content) && content.Length < 10)
            {
                content = site.webRequest.getStringData(previewAlbum.Url, site.cc, System.Text.Encoding.GetEncoding("utf-8"));
            }

            // Name mode "1", which is also the default when the setting is unset, reads the list
            // item with class "name". Any other value reads the text inside the "mt" div up to the
            // closing h3.
            string value = Obremex.CommonLib.App.Global.config.getValue("Available_Site_JD_A_NameMode");

            if (string.IsNullOrEmpty(value))
            {
                value = "1";
            }

            string itemTitleValue = "";

            if (value == "1")
            {
                itemTitleValue = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content, "(?<=<li class=\"name\">)" + @"[^0-](.*?)(?=</li>)");
            }
            else
            {
                itemTitleValue = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content, "(?<=<div class=\"mt\">)" + @"[\s\S]*[^</h3>](?=</h3>)");
            }

            // The page title is the fallback when the chosen pattern finds nothing. If that also
            // fails, the method returns null before any album state is set.
            if (string.IsNullOrEmpty(itemTitleValue))
            {
                string itemTitlePatten = "(?<=<title>).*?(?=</title>)";
                Match itemTitleMatch = Regex.Match(content, itemTitlePatten);
                if (itemTitleMatch.Success)
                {
                    itemTitleValue = itemTitleMatch.Value;
                }
               
            }
            if (string.IsNullOrEmpty(itemTitleValue))
            {
                return null;
            }

            // These assignments come before GenerateName and the photo calls, which all receive
            // the partly built album.
            a.AuthMode = AuthMode.Public;
            a.Parent = site;
            a.Plan = Obremex.Download.Gather.DownloadPlan.Plan;
            a.Status = DownloadStatus.Plan;
            a.CopyFromPreviewAlbum(previewAlbum);
            a.GenerateName(itemTitleValue);

            //如果相册类型为关注产品，则抓取主页上的图片
            if (previewAlbum.Id == "maindata")
            {
                a.AddPhotos(JDPhoto.createMainPagePhoto(a, content));
            }

            //主图片(无水印)
            string strLargePicWantExist = Global.config.getValue("JD_A_AlbumPictureLargerPictures");
            string strSmallPicWantExist = Global.config.getValue("JD_A_AlbumPictureSmallPictures");
            string strMainPicWantExist = Global.config.getValue("JD_A_AlbumPictureMainPictures");
            string strSKUDescriptionPictureWantExist = Global.config.getValue("JD_A_AlbumPictureSKUDescriptionPictures");
            string strJDDescriptionPictureWantExist = Global.config.getValue("JD_A_AlbumPicturePromotionPictures");
            // Each group is added when either of its two settings is not "1". For example, Large
            // "1" with Small "0" still adds the main photos; only both set to "1" skips the group.
            if (strLargePicWantExist != "1" || strSmallPicWantExist != "1")
            {
                a.AddPhotos(JDPhoto.createMainPhoto(a, content));
            }
            //小图(带水印，右键")
            if (strMainPicWantExist != "1" || strSKUDescriptionPictureWantExist != "1")
            {
                a.AddPhotos(JDPhoto.createSkuPhoto(a, content));
            }
            //京东款详情图片
            if (strJDDescriptionPictureWantExist != "1")
            {
                a.AddPhotos(JDPhoto.createDescriptionPhoto4JD(a, content));
            }

            //经验值文件读取说明
            string expRet = Obremex.CommonLib.Util.RegexHelper.MatchOnce(content, "(?<=allData = \\{).+(?=\\})", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // The lookup service's host comes from the setting "JDFetchDcHost", 203.0.113.10 when
            // unset.
            string dcHost = Global.config.getValue("JDFetchDcHost");
            if (string.IsNullOrEmpty(dcHost))
            {
                dcHost = "203.0.113.10";
            }

            // BrandCode is fixed, and only the host and SpuNo vary between albums.
            string exp = string.Format("http://{0}/jd.info/Handlers/JDInfo.ashx?Method=GetSpuInfo&BrandCode=999999&SpuNo={1}", dcHost, expRet);

            //加上经验文件
            a.AddPhotos(JDPhoto.createFetchDcPhoto(a,exp));

            // The name is cut to 20 characters; the index and count show as, for example, "(2/5)".
            site.LastMessage = string.Format("正在创建{0}({1}/{2})……", Obremex.CommonLib.Util.StringHelper.cutString(a.Name, 20, true), albumIndex, albumCount);

            return a;
        }
    }
}
