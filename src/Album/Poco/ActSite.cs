/*
 * Resolves a Poco activity album number from user input, lists the activity's album pages and
 * turns the ones the user picks into download albums. Init stores UserId in the attributes, and
 * getStartURL derives the start address, site name and main page from it. QueryAlbums fills
 * PreviewAlbums through QueryAlbumsBySilent, shows the selection dialog, then hands each selected
 * preview to ActAlbum.createAlbum. The listing follows next-page links recursively and accumulates
 * into PreviewAlbums, which only QueryAlbumsBySilent clears.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Obremex.Download.Gather;
using Obremex.CommonLib.Util;
using Newtonsoft.Json.Linq;

namespace Obremex.Download.Album.Poco
{
    public class ActSite : Site
    {
        public ActSite()
            : base()
        {
            CurrentTemplate = new ActTemplate();
            // The same domain ActAlbum reads cookies for when building its request header.
            this.CookieDomains.Add("act.poco.cn");  //活动主页域名
        }
        /// <summary>
        /// Empty string until Init stores a value; every request URL in this class embeds it.
        /// </summary>
        public string UserId
        {
            get
            {
                if (Attributes.Contains("UserId"))
                {
                    return Attributes["UserId"].ToString();
                }
                else { return ""; }
            }
        }
        public override bool Init(string args)
        {
            this.Attributes.Clear();
            if (Regex.Match(args, @"^([\d]+)$").Success)
            {
                SetAttributeStringValue("UserId", args);
                return true;
            }
            if (args.StartsWith("http://"))
            {
                string userId = RegexHelper.MatchOnce(args, @"act/ActDetailAlbums.aspx\?album_uid=([\d]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(userId))
                {
                    SetAttributeStringValue("UserId", userId);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Login is never attempted; this site always reports false.
        /// </summary>
        public override bool Login(string loginUrl = "")
        {
            return false;
        }
        public override List<string> getStartURL(string args)
        {
            List<string> list = new List<string>();
            string url = string.Format("http://act.poco.cn/act/ActDetailAlbums.aspx?album_uid={0}", UserId);
            list.Add(url);
            // The main page uses the plus.poco.cn host while the start URL uses act.poco.cn; the
            // site name becomes the template name, an underscore and UserId.
            this.MainPageUrl = string.Format("http://plus.poco.cn/act/ActDetailAlbums.aspx?album_uid={0}", this.UserId);
            Name = CurrentTemplate.Name + "_" + UserId.ToString();

            return list;
        }
        /// <summary>
        /// Returns false without start URLs or when the dialog is cancelled.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (this.StartUrls.Count == 0) { return false; }
            AlbumSelectForm frm = new AlbumSelectForm(this);
            // Runs before ShowDialog, so PreviewAlbums is already filled when the dialog opens.
            QueryAlbumsBySilent();
            LastMessage = "正在获取已查询专辑";
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }
            LastMessage = "开始生成任务";
            int albumIndex = 1;
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                // Post-increment passes 1 to the first album, 2 to the next, and so on.
                Album album = ActAlbum.createAlbum(this, previewAlbum, "", albumIndex++);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }
            return true;
        }
        public override void QueryAlbumsBySilent()
        {
            this.PreviewAlbums.Clear();
            getAlbums(1);
        }
        /// <summary>
        /// Parses one listing page, then recurses for the next while the page contains the
        /// next-page text, so each page adds one call frame. Index continues from the current
        /// count, so numbering runs on across pages.
        /// </summary>
        private void getAlbums(int page_index)
        {
            string url = string.Format("http://act.poco.cn/act/ActDetailAlbumsAjax.aspx?album_uid={0}&page_index={1}", this.UserId, page_index);

            this.webRequest.Refer = url;
            string html = this.webRequest.getStringData(url, this.cc, CurrentTemplate.CharSet, 2);

            if (string.IsNullOrEmpty(html))
            {
                return;
            }
            // Primary layout: list items with class class_li, optionally class_li_current; an item
            // is skipped unless its link has a class_id and a jpg src and the li has inner
            // content.
            MatchCollection items = RegexHelper.Match(html, @"<li class=""class_li( class_li_current)?"">(.*?)</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match mh in items)
            {
                string item = mh.Value;
                if (string.IsNullOrEmpty(item)) { continue; }
                string href = RegexHelper.MatchOnce(item, "<a (.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(href)) { continue; }
                Match m1 = Regex.Match(href, @"class_id=([\d]+)");
                if (!m1.Success) { continue; }
                Match m2 = Regex.Match(item, @"<li [\w\W]+?>([\w\W]+)</li>");
                if (!m2.Success) { continue; }
                Match m3 = Regex.Match(href, @"src=""([\w\W]+?jpg)""");
                if (!m3.Success) { continue; }
                string class_id = m1.Groups[1].Value;
                // The name is the li's whole inner content with HTML removed, not just the link
                // text.
                string class_name = HtmlHelper.removeHtmlCode(m2.Groups[1].Value);
                string cover= m3.Groups[1].Value;

                PreviewAlbum previewAlbum = new PreviewAlbum();
                previewAlbum.Name = class_name;
                previewAlbum.Id = class_id.ToString();
                previewAlbum.Index = this.PreviewAlbums.Count + 1;
                previewAlbum.ClassName = "Obremex.Download.Album.Poco.ActAlbum";
                previewAlbum.Url = "";
                previewAlbum.PreviewUrl = cover;
                // No photo count is read from the listing, so -1 is stored and
                // GenerateLocalAlbumFolderPhotoCount is called before the preview is added.
                previewAlbum.PhotoCount = -1;
                previewAlbum.HasRight = true;
                previewAlbum.AuthMode = AuthMode.Public;
                previewAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);
                this.PreviewAlbums.Add(previewAlbum);
            }
            // The fallback layout is tried only when the primary pattern matched no li at all; if
            // items matched but were all skipped, it is not used.
            if (items.Count == 0)
            {
                items = RegexHelper.Match(html, @"<li [\W\w]+?""class_id""[\W\w]+?>[\W\w]+?</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                foreach (Match mh in items)
                {
                    string item = mh.Value;

                    if (string.IsNullOrEmpty(item)) { continue; }
                    string class_id = RegexHelper.MatchOnce(item, "class_id=(\\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(class_id)) { continue; }
                    string href = RegexHelper.MatchOnce(item, "<a href[\\W\\w]+?</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(href)) { continue; }
                    // Here the name is the text between the link's first > and the first closing
                    // tag after it, and no cover is read.
                    string class_name = RegexHelper.MatchOnce(href, ">(([\\S\\s])+?)</[a-zA-Z]+?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    PreviewAlbum previewAlbum = new PreviewAlbum();
                    previewAlbum.Name = class_name;
                    previewAlbum.Id = class_id.ToString();
                    previewAlbum.Index = this.PreviewAlbums.Count + 1;
                    previewAlbum.ClassName = "Obremex.Download.Album.Poco.ActAlbum";
                    previewAlbum.Url = "";
                    previewAlbum.PreviewUrl = "";
                    previewAlbum.PhotoCount = -1;
                    previewAlbum.HasRight = true;
                    previewAlbum.AuthMode = AuthMode.Public;
                    previewAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);
                    this.PreviewAlbums.Add(previewAlbum);
                }
            }
            if (html.Contains("下一页"))
            {
                getAlbums(page_index + 1);
            }
        }
        /// <summary>
        /// Ignores the album and returns the result of OpenMainPage, which also supplies msg.
        /// </summary>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            msg = "";
            return OpenMainPage(out msg);
        }
    }
}
