/*
 * Resolves user input into one downloadable merchant album and turns it into download tasks. Init
 * reduces the input to an album id kept in Attributes. getStartURL builds the slide page address
 * from that id, so Init must succeed first or the id is empty. QueryAlbums reads the first start
 * URL and builds a single preview album from that page's merchant name, item count and title. It
 * then selects every preview without asking and creates one album per preview until the gather
 * manager stops running.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obremex.Download.Gather;
using Obremex.Framework;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using System.Text.RegularExpressions;
using System.Collections;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.Others
{
    public class DuiTangSite : Site
    {
        private Hashtable htPreviewAlbums;

        public DuiTangSite() {
            htPreviewAlbums = new Hashtable();
            this.CurrentTemplate = new DuiTangTemplate();
        }
        public string AlbumId {
            get {
                if (Attributes.Contains("AlbumId"))  {
                    return Attributes["AlbumId"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Attributes are cleared first, so input that fails both checks leaves no earlier AlbumId
        /// behind. For example, "12345" is taken as is, while " 12345" or "12a" fails the
        /// digits-only test and, not being a site URL, returns false.
        /// </summary>
        public override bool Init(string args) {
            if (string.IsNullOrEmpty(args)) {
                return false;
            }
            Attributes.Clear();
            //输入的是相册id
            Regex re = new Regex("^\\d+$");
            if (re.Match(args).Success) {
                SetAttributeStringValue("AlbumId", args);
                return true;
            }

            //输入的是URL
            if (args.StartsWith("http://shop.merchant-photos.example")) {
                // The tid= value in the URL becomes the album id; a site URL without it falls
                // through to false.
                string albumId = RegexHelper.MatchOnce(args, "tid=(\\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(albumId)) {
                    SetAttributeStringValue("AlbumId", albumId);
                    return true;
                }
            }
            return false;
        }

        public override List<string> getStartURL(string args) {
            List<string> lst = new List<string>();
            string url = string.Format("http://shop.merchant-photos.example/index.php/default/reader/slideAll/tid/{0}", AlbumId);
            lst.Add(url);
            return lst;
        }

        public override bool QueryAlbums() {
            if (StartUrls.Count == 0) {
                return false;
            }
            string url = StartUrls[0];
            
            
            AlbumSelectForm form = new AlbumSelectForm(this);

            LastMessage = "正在解析...";
            this.createPreviewAlbums();
            // All previews are selected at once, with no choice by the user.
            SelectedAlbums.AddRange(PreviewAlbums);

            LastMessage = "解析完成。";

            LastMessage = "正在创建图集任务...";
            // The index advances even when createAlbum returns null, so each album keeps the
            // position of its preview. EnableRun is checked before each album, and stopping keeps
            // the albums already created.
            int albumIndex = 1;
            foreach (PreviewAlbum art in SelectedAlbums) {
                if (!GatherManager.Instance.EnableRun) {
                    break;
                }
                
                Album album = DuiTangAlbum.createAlbum(this, art, albumIndex);
                if (album != null) {
                    Albums.Add(album);
                }
                albumIndex++;
            }
            return true;
        }

        private void createPreviewAlbums() {
            
            // Empty content returns before any preview is added, so QueryAlbums then creates no
            // albums yet still returns true.
            string content = WebRequestHelper.getStringDataFromUrl(this.StartUrls[0], "", this.cc, Encoding.GetEncoding("gb2312"), 20000, true);
            if (string.IsNullOrEmpty(content)) {
                return;
            }

            string userName = RegexHelper.MatchOnce(content, "<div class=\"focus-nav-txt-tle\">(.*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // A missing or unreadable count is taken as 0.
            string photoCount = RegexHelper.MatchOnce(content, "共计有<strong class=\"red\">(.*?)</strong>款", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string albumTitle = RegexHelper.MatchOnce(content, "<div class=\"focus-nav-txt-con\">(.*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            PreviewAlbum art = new PreviewAlbum();
            art.Name = "商家:" + userName;
            art.Id = this.AlbumId;
            // Index is one past the previews already present, so the first preview gets 1.
            art.Index = PreviewAlbums.Count + 1;
            art.Url = "";
            art.ClassName = "";
            art.PreviewUrl = "";
            art.AuthMode = AuthMode.Public;
            art.HasRight = true;
            int count;
            // Thousands separators are accepted under the invariant culture, so "1,234" gives
            // 1234. The result sets how many list pages createPhotos requests.
            int.TryParse(photoCount, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out count);
            art.PhotoCount = count;
            art.Description = albumTitle;
            PreviewAlbums.Add(art);
        }

    }
}
