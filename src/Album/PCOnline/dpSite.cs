/*
 * Adapts a merchant album page to the Site workflow. Init accepts URLs containing /data?albumId=
 * followed by digits. QueryAlbums fills PreviewAlbums through QueryAlbumsBySilent, lets the user
 * pick entries, and turns each pick into an album with dpAlbum.createAlbum. Login and AuthAlbum
 * show a web login dialog, adopt its cookie container, and set a Cookie header and Referer on the
 * shared piwr request object, so later fetches here and in dpAlbum carry that session.
 * QueryAlbumsBySilent stores the owner's user_id in Attributes; UserId reads it back, and
 * AuthAlbum builds its URL from it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Obremex.CommonLib.Net;
using Obremex.CommonLib.IO;

namespace Obremex.Download.Album.PCOnline
{
    public class dpSite : Site
    {
        /// <summary>
        /// Shared by album listing here and photo scraping in dpAlbum; Login and AuthAlbum rewrite
        /// its headers and proxy setting.
        /// </summary>
        public PIWebRequest piwr;
        public String cookie_string;

        public dpSite()
            : base()
        {
            piwr = new PIWebRequest();
            cookie_string = "";
            CurrentTemplate = new dpTemplate();
        }

        //用戶名标示
        public string UserId
        {
            get
            {
                // Empty until QueryAlbumsBySilent finds the name input in the profile block.
                return GetAttributeStringValue("user_id");
            }
        }

        /// <summary>
        /// 初始化, 检测DP商家用户相册, 如album_id参数
        /// </summary>
        /// <param name="url">url, http://merchant.example/data?albumId=27131118 </param>
        /// <returns></returns>
        public override bool Init(String url)
        {
            // The pattern is not anchored, so any URL containing it, such as one ending in
            // /data?albumId=27131118, is accepted; Attributes are cleared only on a match.
            Match m = Regex.Match(url, "/data\\?albumId=[0-9]+");
            bool success = false;
            if (m.Success)
            {
                this.Attributes.Clear();
                success = true;
            }
            return success;
        }

        public override bool Login(String loginUrl = "")
        {
            // Expects a loginUrl entry in Attributes.
            WebLoginForm wlf = new WebLoginForm(this.Attributes["loginUrl"].ToString());
            wlf.LoginSuccessFlag = this.CurrentTemplate.LoginSuccessFlag;
            wlf.cookie_domains.Add("http://www.diandian.com");
            // Only an OK result counts as success; the dialog's cookies replace cc and are also
            // sent manually as a header, with the proxy enabled.
            if (wlf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.cc = wlf.cc;
                this.cookie_string = this.getCookieString("http://www.diandian.com");
                this.piwr.IsUserProxy = true;
                this.piwr.IsManualPostCookie = true;
                this.piwr.IsAllowAutoRedirect = true;
                this.piwr.SetHeaderValue("Cookie", this.cookie_string);
                this.piwr.SetHeaderValue("Referer", "http://www.diandian.com");
                return true;
            }
            return false;
        }

        public override List<string> getStartURL(String args)
        {
            List<String> list = new List<String>();
            // The argument itself becomes the only start URL.
            list.Add(args);
            return list;
        }

        /// <summary>
        /// 查询商家相册列表
        /// </summary>
        /// <returns></returns>
        public override bool QueryAlbums()
        {

            // With no start URLs nothing is queried and no dialog appears.
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            AlbumSelectForm albumSelect = new AlbumSelectForm(this);
            // PreviewAlbums is filled before the selection dialog is shown.
            this.QueryAlbumsBySilent();
            this.LastMessage = "开始用户选择相册";
            // 非静默抓取, 用户选择相册
            if (albumSelect.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                // Cancelling returns false without creating any album.
                return false;
            }
            this.LastMessage = "用户选择相册完成";
            // Numbers selected albums from 1 in selection order for createAlbum's progress
            // messages.
            int preAlbumCount = 1;
            foreach (PreviewAlbum p in this.SelectedAlbums)
            {
                Album album = dpAlbum.createAlbum(this, p, "", preAlbumCount++);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }
            return true;
        }

        public override void QueryAlbumsBySilent()
        {
            // Cleared first so a repeated query does not duplicate entries.
            this.PreviewAlbums.Clear();
            // 这里只返回商家用户相应的摄影作品集
            String url_photo = this.StartUrls[0];
            String content_photo = this.piwr.getStringData(url_photo, null, Encoding.GetEncoding(TemplateConfig.getPageEncoding()));
            Match userInfoMatch = Regex.Match(content_photo, "<!--个人信息-->[.\\r\\n\\w\\W]+?<!-- 主要数据 -->", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // Without the profile block the query stops with PreviewAlbums empty and no user id
            // recorded.
            if (!userInfoMatch.Success) return;
            // 在个人资料区域取出user_id
            Match userIdMatch = Regex.Match(userInfoMatch.Value, "<input [^>]+?id=\"name\"[^>]*?value=\"([^\"]*)\"[^>]*?>");
            if (userIdMatch.Success)
            {
                this.SetAttributeStringValue("user_id", userIdMatch.Groups[1].Value);
            }
            // 获取用户名称
            if (string.IsNullOrEmpty(this.UserId)) return;
            Match uNickNameMatch = Regex.Match(userInfoMatch.Value, "<div class=\"baseinfo_Nickname\">([\\w\\.\\r\\n\\t\u4e00-\u9fa5/]+)<span class=\"userid\">ID:(.+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // The site name is the fixed prefix plus the nickname, or plus UserId when no nickname
            // is found.
            this.Name = "galdemex-" + (uNickNameMatch.Success ? uNickNameMatch.Groups[1].Value.Trim() : this.UserId);
            // 用户相册列表第1页
            this.getAlbums(content_photo);
            // 相册总数
            Match albumTotalMatch = Regex.Match(content_photo, "(?<=<input type=\"hidden\" id=\"sectotal\" )value=\"([^\"]*)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!albumTotalMatch.Success)
            {
                return;
            }
            String Sectotal = albumTotalMatch.Groups[1].Value;
            if (string.IsNullOrEmpty(Sectotal)) return;
            // The hidden total is parsed as an integer; a non-numeric value makes int.Parse throw.
            // With 40 albums and 16 per page, totalPage is 40/16+1 = 3, so pages 2 and 3 are
            // fetched after the first page parsed above.
            int totalSec = int.Parse(Sectotal);
            int recordPerPage = 16;
            int totalPage = totalSec / recordPerPage + 1;
            for (int i = 2; i <= totalPage; i++)
            {
                // Later pages come from a dispatcher URL keyed by the user id, page number and
                // page size.
                String url_photo_page = String.Format("http://merchant.example/dispatcher.aspx?action=checkalbum&albumclassid=0&ownercreateby={0}&pagenum={1}&pagesize={2}", this.UserId, i, recordPerPage.ToString());
                String content_photo_page = this.piwr.getStringData(url_photo_page, null, Encoding.GetEncoding(TemplateConfig.getPageEncoding()));
                this.getAlbums(content_photo_page);
            }
        }

        /// <summary>
        /// 提取摄影作品集
        /// </summary>
        /// <param name="content"></param>
        private void getAlbums(String content)
        {
            // Empty content adds nothing.
            if (string.IsNullOrEmpty(content)) return;

            // Each match is a wrapper div holding one album box; lazy quantifiers keep
            // neighbouring boxes apart.
            Match albumMatchs = Regex.Match(content, "<div>[.\\r\\n\\w\\W]+?<div class=\"yongyou_dpsalbum_box yongyou_dpsalbum_border\">[.\\r\\n\\w\\W]+?</div>[.\\r\\n\\w\\W]+?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            while (albumMatchs.Success)
            {
                String album_content = albumMatchs.Value;
                albumMatchs = albumMatchs.NextMatch();
                if (string.IsNullOrEmpty(album_content)) continue;
                // 摄影作品集名称
                Match albumNameMatch = Regex.Match(album_content, "(?<=<div class=\"yongyou_dpsalbum_title\">)[.\\r\\n\\w\\W]+?(?=</div>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String album_name = albumNameMatch.Success ? albumNameMatch.Value : "";

                // id
                Match idMatch = Regex.Match(album_content, "(?<=<div class=\"yongyou_dpsalbum_title\" id=\"sys_yongyou_dpsalbum_title_)[0-9]+?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String id = idMatch.Success ? idMatch.Value : "";
                // Entries without a numeric id are skipped and do not consume an Index.
                if (string.IsNullOrEmpty(id)) continue;

                // 预览图小图
                Match prevImgMatch = Regex.Match(album_content, "(?<=<img src=\")(...),[0-9]+,[0-9]+,(?=[0-9]+\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String mid_img = prevImgMatch.Success ? prevImgMatch.Value : "";

                PreviewAlbum album = new PreviewAlbum();
                album.Name = album_name;
                album.Id = id;
                // Index continues across pages, starting at 1 on the first page.
                album.Index = this.PreviewAlbums.Count + 1;
                album.ClassName = "";
                album.Url = string.Format("http://merchant.example/data?albumId={0}", id);
                album.PreviewUrl = mid_img;
                album.PhotoCount = -1;
                album.HasRight = true;
                album.AuthMode = Gather.AuthMode.Public;
                // Called before the entry is added to PreviewAlbums.
                album.GenerateLocalAlbumFolderPhotoCount(this, true);
                this.PreviewAlbums.Add(album);
            }
        }

        /// <summary>
        /// Same session setup as Login, but the login URL is built from UserId, so
        /// QueryAlbumsBySilent must already have stored it; here the proxy is turned off and msg is
        /// always returned empty.
        /// </summary>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out String msg)
        {
            String url = String.Format("http://merchant.example/dispatcher.aspx?action=check&u={0}", this.UserId);
            WebLoginForm wlf = new WebLoginForm(url);
            wlf.LoginSuccessFlag = this.CurrentTemplate.LoginSuccessFlag;
            // The image host's cookies are collected as well, because the photos are served from
            // that domain.
            wlf.cookie_domains.Add("http://imgshop.pcauto.com.cn");//图片需要添加域名
            msg = "";
            if (wlf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.cc = wlf.cc;
                this.cookie_string = this.getCookieString("http://www.diandian.com");
                this.piwr.IsUserProxy = false;
                this.piwr.IsManualPostCookie = true;
                this.piwr.IsAllowAutoRedirect = true;
                this.piwr.SetHeaderValue("Cookie", this.cookie_string);
                this.piwr.SetHeaderValue("Referer", "http://www.diandian.com");
                return true;
            }
            return false;
        }
    }
}
