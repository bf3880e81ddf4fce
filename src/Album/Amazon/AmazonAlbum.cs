/*
 * Builds an Album from one preview entry by downloading the entry's page, taking the album name
 * from breadcrumb-style HTML, and filling in the album's plan, status and access state. The regex
 * used for the name depends on the configured naming rule, with a bold-text fallback. Config
 * flags, each compared with the literal "false", decide whether a main-page cache photo and a
 * description photo are also attached. Null comes back when the site is not an AmazonSite or no
 * name can be found, and the caller drops such results.
 */
using System.Text.RegularExpressions;

using Obremex.Download.Tools;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Amazon
{
    public class AmazonAlbum : Album
    {
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount) 
        {
            AmazonAlbum album = new AmazonAlbum();

            AmazonSite amazonSite = site as AmazonSite;
            // Any other Site subclass yields null here, before the page request is made.
            if (amazonSite == null) {
                return null;
            }

            string aucontent = site.webRequest.getStringData(previewAlbum.Url, site.cc, site.CurrentTemplate.CharSet, 2);

            string strName = Obremex.CommonLib.App.Global.config.getValue("cbAlbumNameRuleAmazon");
            // An unset naming rule falls back to 三级1, so the first regex branch is the default.
            if (string.IsNullOrEmpty(strName)) {
                strName = "三级1";
            }

            string strFSU = "";
            // 三级1 takes the first link text after the "&nbsp;&gt;&nbsp;" separator; any other rule
            // takes the link that follows a closing </a> and that separator.
            if (strName == "三级1") {
                strFSU = Tools.RegexHelper.Instance.MatchOnce(aucontent, @"(?<=&nbsp;&gt;&nbsp;)(.|\n)+?(?=</a>)");
            }
            else {
                strFSU = Tools.RegexHelper.Instance.MatchOnce(aucontent, @"(?<=</a>&nbsp;&gt;&nbsp;<a [^>]+>)(.|\n)+?(?=</a>)");
            }

            // Fallback for pages without the link form: the text of the first bold element after
            // "&gt;&nbsp;" is used, so "…&gt;&nbsp;<b>Shoes</b>" gives "Shoes".
            if (string.IsNullOrEmpty(strFSU)) {
                string re = @"(?<=&gt;&nbsp;<b>)(.|\n)+?(?=</b>)";
                Match m = Regex.Match(aucontent, re);
                if (m.Success) {
                    strFSU = m.Value;
                }
            }
            if (string.IsNullOrEmpty(strFSU)) {
                // With no name at all the album is discarded rather than created unnamed.
                return null; //"找不到AlbumName"
            }

            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(strFSU);

            // Only preview entries whose Id is exactly "SearchItem" get the whole page added as a
            // photo; AmazonSite's entries carry either no Id or an "otb-" id.
            if (previewAlbum.Id == "SearchItem") {
                // 整页面做底床
                album.AddPhotos(AmazonPhoto.createMainPagePhoto(album, aucontent));
            }

            string output = Obremex.CommonLib.App.Global.config.getValue("cbOutputHtml");
            string isbnData = Obremex.CommonLib.App.Global.config.getValue("cbISBN_Amazon");
            string asinData = Obremex.CommonLib.App.Global.config.getValue("cbASIN_Amazon");
            string modelData = Obremex.CommonLib.App.Global.config.getValue("cbModel_Amazon");
            string deschart = Obremex.CommonLib.App.Global.config.getValue("cbCreateDescriptionPhoto");

            // Each flag counts as enabled unless its value is exactly "false", so a missing or
            // empty setting still creates the photo.
            if (output != "false") {
                //创建主页面缓存
                AmazonPhoto.createMainPhoto(album, aucontent);
            }

            if (deschart != "false") {
                //创建描述图
                AmazonPhoto.createDescriptionPhoto4Amazon(album, aucontent);
            }
            return album;
        }
    }
}
