/*
 * Lists a user's albums for a site that needs a login and turns the user's selections into Album
 * objects. Init either stores a non-matching argument as attribute R or accepts a share link;
 * getStartURL may then fetch that link to pull out the id. QueryAlbums fills PreviewAlbums
 * silently, shows a selection form and builds albums from SelectedAlbums. Attribute R, read
 * through UserId, is the state these steps share, and the paged list API is walked by recursive
 * getAlbums calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Obremex.Download.Gather;
using Newtonsoft.Json;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;


namespace Obremex.Download.Album.RenRen
{
    /// <summary>
    /// Holds the constant settings that SpaceAlbumSite installs as its CurrentTemplate.
    /// </summary>
    public class SpaceAlbumTemplate : Template
    {
        public SpaceAlbumTemplate()
        {
            this.Name = "change.com";
            this.Number = "3065";
            this.Domain = "id.change.com";
            this.Remark = "该模板支持的空间地址格式为：http://id.change.com/7681/myqicb#vcf_001";
            this.UserInputTip = @"LOGIN_CHANGE_TIP";
            this.UserInputText = @"LOGIN_CHANGE_TEXT";
            this.HelpUrl =
                "http://www.helpsite.example/view.php?id=206";
        }
    }

    public class SpaceAlbumSite : Site
    {
        /// <summary>
        /// Registers the cookie domains this site reads and marks it as needing a login.
        /// </summary>
        public SpaceAlbumSite()
        {
            this.CurrentTemplate = new SpaceAlbumTemplate();
            CookieDomains.Add("18255.com");
            CookieDomains.Add("id.change.com");
            CookieDomains.Add("290c.com");
            IsNeedLogin = true;
            LoginTip = "登录你的天喜账号免费采集该网站图片。";
        }

        /// <summary>
        /// Returns an empty string until Init or getStartURL has stored the R attribute, so URLs
        /// built before that carry no id.
        /// </summary>
        public string UserId
        {
            get
            {
                if (this.Attributes.Contains("R"))
                {
                    return this.Attributes["R"].ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Clears earlier attributes. An argument that doesn't match the profile URL pattern is
        /// taken whole as the user id: input 7681 gives a main page URL with 7681 and the name
        /// template name plus -7681. A matching URL is accepted only with #vcf_001 present; it then
        /// gets a fixed sharing page and leaves R for getStartURL. Any other matching URL returns
        /// false.
        /// </summary>
        public override bool Init(string args)
        {
            this.Attributes.Clear();
            if (!Regex.Match(args, @"http://id\.change\.com/(\d+)/(\w+)").Success)
            {
                this.Attributes.Add("R", args);
                this.MainPageUrl = string.Format("http://id.change.com/{0}/", this.UserId);
                this.Name = this.CurrentTemplate.Name + "-" + this.UserId.ToString();
                return true;
            }
            if (args.StartsWith("http://id.change.com") && args.Contains("#vcf_001"))
            {
                this.MainPageUrl = "http://www.change.com/sharing/go.txt";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Login and AuthAlbum only open the main page and report its result; msg is discarded.
        /// </summary>
        public override bool Login(string loginUrl = "")
        {
            string msg = "";
            return this.OpenMainPage(out msg);
        }

        public override List<string> getStartURL(string args)
        {
            List<string> list = new List<string>();
            // Only a share link is fetched here, with redirects on and the cookie header for that
            // domain set by hand. Any other input uses the R value Init stored.
            if (args.StartsWith("http://id.change.com") && args.Contains("#vcf_001"))
            {
                this.webRequest.IsAllowAutoRedirect = true;
                this.webRequest.IsManualPostCookie = true;
                this.webRequest.SetHeaderValue("Cookie", this.getCookieString("id.change.com"));
                string result = this.webRequest.getStringData(args, this.cc, "utf-8", 2);
                if (!string.IsNullOrEmpty(result))
                {
                    // The id comes first from a curl(...) argument and otherwise from the digits
                    // after ups_siteMemberId. When neither matches, R, MainPageUrl and Name stay
                    // unchanged.
                    string id = RegexHelper.MatchOnce(result, "(?<=curl\\(\")\\d+(?=\",)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(id))
                    {
                        id = RegexHelper.MatchOnce(result, "(?<=ups_siteMemberId[^\\d]+)\\d+(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    if (!string.IsNullOrEmpty(id))
                    {
                        this.SetAttributeStringValue("R", id);
                        this.MainPageUrl = string.Format("http://id.change.com/{0}/", this.UserId);
                        this.Name = this.CurrentTemplate.Name + "-" + this.UserId.ToString();
                    }
                }
            }
            // The start URL always uses the current UserId, so it has an empty id when the share
            // page gave none.
            string url = string.Format("http://id.change.com/{0}/album/", this.UserId);
            list.Add(url);
            return list;
        }

        /// <summary>
        /// Returns false without a start URL or when the dialog is cancelled. The silent query
        /// fills PreviewAlbums before the form is shown. Selected albums get indexes 1, 2, 3 in
        /// selection order, and a null album is skipped but still consumes its index.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            AlbumSelectForm frm = new AlbumSelectForm(this);
            this.QueryAlbumsBySilent();
            LastMessage = @"LOGIN_RETLIST_TIP";
            if (frm.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            LastMessage = @"LOGIN_RETLIST_OK1";
            int index = 1;
            foreach (PreviewAlbum pre in this.SelectedAlbums)
            {
                Album spaceAlbum = SpaceAlbumAlbum.createAlbum(this, pre, "", index++);
                if (spaceAlbum != null)
                {
                    this.Albums.Add(spaceAlbum);
                }
            }
            return true;
        }

        public override void QueryAlbumsBySilent()
        {
            // PreviewAlbums is cleared first because getAlbums appends and numbers entries from
            // the current count; paging starts at 0 with 100 per request.
            this.PreviewAlbums.Clear();
            string sitenUrl = this.StartUrls[0];
            this.getAlbums(0, 100);
        }

        /// <summary>
        /// When the SID cookie equals UserId, the owner URL asks for up to 1000 albums from 0, and
        /// start and count are ignored.
        /// </summary>
        private void getAlbums(int start, int count)
        {
            string listUrlFormat = "http://app.change.com/api/photo/list/?site_member_id={0}&start={1}&num={2}";
            bool isOwner = false;
            string sid = this.getCookieValue("id.change.com", "SID");
            if (sid == this.UserId)
            {
                isOwner = true;
            }
            if (isOwner)
            {
                listUrlFormat = "http://app.change.com/api/photo/list/?site_member_id={0}&start=0&num=1000";
            }
            string url = string.Format(listUrlFormat, this.UserId, start, count);
            string result = this.webRequest.getStringData(url, this.cc, System.Text.Encoding.GetEncoding("UTF-8"));
            // When the paged API returns nothing for the first page, the unpaged page is fetched
            // instead and the homeAlbumList data embedded in it is parsed. This branch never
            // recurses.
            if (string.IsNullOrEmpty(result))
            {
                // An empty response on a later page simply ends the paging.
                if (start > 0)
                {
                    return;
                }
                url = string.Format("http://app.change.com/api/photo/list/?site_member_id={0}", this.UserId);
                result = this.webRequest.getStringData(url, this.cc, Encoding.GetEncoding("UTF-8"));
                if (string.IsNullOrEmpty(result))
                {
                    Log.OutputInfo("相册列表访问失败,URL=" + url);
                    return;
                }
                string json = RegexHelper.MatchOnce(result, "(?<=homeAlbumList=).+?(?=;album.home.UI;)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // The lookarounds depend on the key order id, photoCount, title, createTime. A
                // missing id or title yields an empty string, and a missing count yields 0.
                MatchCollection ms = RegexHelper.Match(json, @"\{"".+?\}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                foreach (Match m in ms)
                {
                    string title = RegexHelper.MatchOnce(m.Value, @"(?<=title"":"").+?(?="",""createTime)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string photoCount = RegexHelper.MatchOnce(m.Value, @"(?<=""photoCount"":)\d+(?=,""title"")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string id = RegexHelper.MatchOnce(m.Value, @"(?<=""id"":)\d+(?=,""photoCount"")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    string cover = RegexHelper.MatchOnce(m.Value, @"(?<=""cover"":"").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    PreviewAlbum pre = new PreviewAlbum();
                    title = System.Text.RegularExpressions.Regex.Unescape(title);
                    pre.Name = title.Trim();
                    pre.Id = id.ToString();
                    pre.Index = this.PreviewAlbums.Count + 1;
                    pre.ClassName = "个人相册";
                    pre.Url = "";
                    pre.PreviewUrl = cover;
                    pre.PhotoCount = string.IsNullOrEmpty(photoCount) ? 0 : int.Parse(photoCount);
                    pre.HasRight = true;
                    pre.GenerateLocalAlbumFolderPhotoCount(this, true);
                    this.PreviewAlbums.Add(pre);
                }
                return;
            }
            else
            {
                bool isLoadMore = false;
                // Each match runs from after a { to the next }. Only spans with a numeric id, a
                // numeric photoCount and a title become albums.
                Match m2 = Regex.Match(result, "(?<=\\{)+?.+?(?=})", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                while (m2.Success)
                {
                    // isLoadMore becomes true only when this page yielded at least one album and the
                    // viewer is not the owner. The first page without an album ends the recursion,
                    // and each further page adds one call level.
                    string m8 = m2.Value;
                    m2 = m2.NextMatch();
                    Match m6 = Regex.Match(m8, "(?<=\"id\":)\\d+");
                    if (m6.Success)
                    {
                        Match m7 = Regex.Match(m8, "(?<=\"photoCount\":)\\d+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (m7.Success)
                        {
                            Match m5 = Regex.Match(m8, "(?<=\"title\":\").+?(?=\",)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (m5.Success)
                            {
                                isLoadMore = !isOwner;
                                Match m9 = Regex.Match(m8, "(?<=\"cover\":\").+?jpg(?=\",)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                string id = m6.Value;
                                string picNum = m7.Value;
                                string title = m5.Value;
                                title = HtmlHelper.removeHtmlCode(title);
                                string cover = m9.Value;
                                Obremex.Download.Gather.AuthMode _Auth = AuthMode.Public;
                                bool hasRight = true;
                                // A konwLevel title triggers a request for that album's photo
                                // list, and an empty reply or one with the private marker sets
                                // HasRight false. A title with either marker switches AuthMode to
                                // QA.
                                if (title.Contains("konwLevel"))
                                {
                                    string albumInfoUrlFormat = "http://api.change.com/photo/list/?site_member_id={0}&photo_album_id={1}";
                                    string albumInfoUrl = string.Format(albumInfoUrlFormat, this.UserId, id, 1);
                                    this.webRequest.IsAllowAutoRedirect = true;
                                    string otherInfoResult = this.webRequest.getStringData(albumInfoUrl, this.cc, Encoding.GetEncoding("UTF-8"));
                                    if (string.IsNullOrEmpty(otherInfoResult))
                                    {
                                        hasRight = false;
                                    }
                                    else if (!string.IsNullOrEmpty(otherInfoResult) && otherInfoResult.Contains("私密相册"))
                                    {
                                        hasRight = false;
                                    }
                                    title = HtmlHelper.removeHtmlCode(title);
                                    _Auth = AuthMode.QA;
                                }
                                else if (title.Contains("私密相册"))
                                {
                                    title = HtmlHelper.removeHtmlCode(title);
                                    _Auth = AuthMode.QA;
                                }
                                PreviewAlbum pre = new PreviewAlbum();
                                pre.AuthMode = _Auth;
                                pre.Name = title.Trim();
                                pre.Id = id.ToString();
                                pre.Index = this.PreviewAlbums.Count + 1;
                                pre.ClassName = "个人相册";
                                pre.Url = "";
                                pre.PreviewUrl = cover;
                                // picNum matched \d+, so it is a digit string.
                                pre.PhotoCount = int.Parse(picNum);
                                pre.HasRight = hasRight;
                                pre.GenerateLocalAlbumFolderPhotoCount(this, true);
                                this.PreviewAlbums.Add(pre);
                            }
                        }
                    }
                }
                if (isLoadMore)
                {
                    // The next page starts at start + count: 0, then 100, then 200 with the
                    // default count.
                    getAlbums(start + count, count);
                }
            }
        }

        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            msg = "";
            return this.OpenMainPage(out msg);
        }
    }
}
