/*
 * Adds support for album pages on one site. WoYaoTemplate describes the site, and WoYaoSite
 * accepts its album URLs, logs in through a browser form and lists albums. Init stores the main
 * page and a userId taken from the URL, which later requests use. getAlbums reads the profile page
 * for a display name, then fetches one album card list, and queryAlbum4Page turns each entry into
 * a PreviewAlbum. QueryAlbums lets the user pick from those previews and builds a WoYaoAlbum for
 * each choice, while QueryAlbumsBySilent only fills the preview list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.WoYao
{
    /// <summary>
    /// Fixed metadata for the site: display name, identifier, cookie domain and the hint shown for
    /// the URL input.
    /// </summary>
    public class WoYaoTemplate : Template
    {
        public WoYaoTemplate()
            : base()
        {
            this.Name = "我要网";
            this.Number = "woyao_v1_a";
            this.Domain = ".woyao.com";
            this.Remark = "";
            this.UserInputText = "支持整个相册下载：\r\n请输入相册主页网址，如：http://suruitu.woyao.com/album/427551/card/0";
        }
    }

    public class WoYaoSite : Site
    {
        public WoYaoSite()
            : base()
        {
            this.CurrentTemplate = new WoYaoTemplate();
        }

        /// <summary>
        /// Reads the userId attribute and returns an empty string when that attribute is absent.
        /// </summary>
        public string UserId
        {
            get
            {
                if (this.Attributes.Contains("userId"))
                    return this.Attributes["userId"].ToString();
                return "";
            }
        }

        public override bool Init(string url)
        {
            if (String.IsNullOrEmpty(url))
                return false;
            if (!url.StartsWith("http://suruitu.woyao.com/album"))
                return false;
            this.MainPageUrl = url;
            this.SetAttributeStringValue("userId", RegexHelper.MatchOnce(url, @"/album/(\d+)", RegexOptions.IgnoreCase));
            return true;
        }

        public override List<String> getStartURL(string args)
        {
            List<String> startUrls = new List<string>();
            startUrls.Add(args);
            return startUrls;
        }

        /// <summary>
        /// Replaces the site's cookie container with the one the login form collected; a cancelled
        /// dialog leaves cc untouched.
        /// </summary>
        public override bool Login(string loginUrl = "")
        {
            WebLoginForm loginForm = new WebLoginForm(this.MainPageUrl);
            loginForm.cookie_domains.Add(".woyao.com");
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                this.cc = loginForm.cc;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first start URL is read. The selection form is shown only after getAlbums has
        /// filled PreviewAlbums. i counts selections from 1 and advances even when createAlbum
        /// returns null, and the loop stops early once GatherManager disables running.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (this.StartUrls.Count == 0)
                return false;
            string listPage = this.StartUrls[0];
            AlbumSelectForm form = new AlbumSelectForm(this);
            this.LastMessage = "正在获取相册信息...";
            this.getAlbums(listPage);
            this.LastMessage = "获取相册信息成功！";

            if (form.ShowDialog() == DialogResult.Cancel)
                return false;
            int i = 1;

            foreach (PreviewAlbum item in this.SelectedAlbums)
            {
                if (!GatherManager.Instance.EnableRun)
                    break;
                Album album = WoYaoAlbum.createAlbum(this, item, i);
                if (album != null)
                    Albums.Add(album);
                i++;
            }
            return true;
        }

        /// <summary>
        /// Returns 0 when the album count heading is not found.
        /// </summary>
        private int getAlbumCount(string content)
        {
            Match m = Regex.Match(content, @"<div class=""tit"">我要相册（(.*?)）</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m.Success)
                return int.Parse(m.Value);
            return 0;
        }

        /// <summary>
        /// Scans the albumList block of the card list HTML. Each li whose link points to /album/
        /// followed by digits becomes a PreviewAlbum; other entries are skipped.
        /// </summary>
        private void queryAlbum4Page(string data)
        {
            string group = RegexHelper.MatchOnce(data, @"<ul class=""albumList clearfix"">(.*?)</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            MatchCollection ms = RegexHelper.Match(group, @"<li(.*?)</li", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match m in ms)
            {
                string aHtml = RegexHelper.MatchOnce(m.Value, @"<a(.*?)</a", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!String.IsNullOrEmpty(aHtml))
                {
                    string aId = RegexHelper.MatchOnce(aHtml, @"href=""/album/(\d+)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!String.IsNullOrEmpty(aId))
                    {
                        // When no count followed by 张 is found, the name falls back to the album
                        // id and photoCount stays 0.
                        string countString = RegexHelper.MatchOnce(m.Value, @"(\d+)张", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (String.IsNullOrEmpty(countString))
                            countString = aId;
                        int photoCount = 0;
                        string countStr = RegexHelper.MatchOnce(m.Value, @"(\d+)张", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (!String.IsNullOrEmpty(countStr))
                            photoCount = int.Parse(countStr);
                        PreviewAlbum album = new PreviewAlbum();
                        album.Name = countString;
                        // Index continues from the current list size, so previews are numbered
                        // from 1 in page order.
                        album.Index = this.PreviewAlbums.Count + 1;
                        album.Id = aId;
                        album.ClassName = "WoYaoAlbum";
                        album.Url = String.Format("http://suruitu.woyao.com/album/{1}/card/0", UserId, aId);
                        album.PreviewUrl = "";
                        album.PhotoCount = photoCount;
                        album.GenerateLocalAlbumFolderPhotoCount(this, true);
                        album.HasRight = true;
                        album.AuthMode = AuthMode.Public;
                        this.PreviewAlbums.Add(album);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the album history endpoint about albumId for the current UserId, sending both rand
        /// and _ as 0. Returns true only when data.isProtect is the string 0. An empty response,
        /// missing data or a non-string value gives false, and malformed JSON makes JObject.Parse
        /// throw.
        /// </summary>
        private bool PasswordIsOK(string albumId)
        {
            string url = "http://tu.woyao.com/album/getAlbumHistoryById.jhtml?uid={0}&albumid={1}&step=0&rand={2}&_={3}";
            string newUrl = String.Format(url, this.UserId, albumId, "0", "0");
            string content = this.webRequest.getStringData(newUrl, this.cc, Encoding.GetEncoding("UTF-8"));
            if (String.IsNullOrEmpty(content))
                return false;
            // Strips a fixed JSONP callback prefix and the closing parenthesis so the rest can be
            // parsed as JSON.
            string json = content.Replace("jQuery17108557293160180472_1388046503131(", "");
            if (json.EndsWith(")"))
                json = json.Substring(0, json.Length - 1);
            JObject jo = JObject.Parse(json);
            if (jo == null)
                return false;
            JObject data = jo["data"] as JObject;
            if (data == null)
                return false;
            JValue jValue = data["isProtect"] as JValue;
            if (jValue == null)
                return false;
            string pass = jValue.Value as string;
            if (String.IsNullOrEmpty(pass))
                return false;
            return pass == "0";
        }

        /// <summary>
        /// PreviewAlbums is emptied first, so a failed fetch or a missing userinfo2 block leaves
        /// the list empty.
        /// </summary>
        private void getAlbums(string url)
        {
            this.PreviewAlbums.Clear();
            // A fixed Cookie header is set by hand on the shared webRequest, with manual cookie
            // posting and redirects enabled, before the profile page is fetched.
            string cookieString = "suruitu_log=1;path=/";
            this.webRequest.SetHeaderValue("Cookie", cookieString);
            this.webRequest.IsManualPostCookie = true;
            this.webRequest.IsAllowAutoRedirect = true;
            string content = webRequest.getStringData(url, this.cc, this.CurrentTemplate.CharSet, 2);
            if (String.IsNullOrEmpty(content))
                return;
            string divInfo = RegexHelper.MatchOnce(content, @"<div class=""userinfo2""(.*?)<div class=""operateBlock""", RegexOptions.Singleline);
            if (String.IsNullOrEmpty(divInfo))
                return;
            string strAlbumNum = RegexHelper.MatchOnce(divInfo, @"<div class=""tit"">我要相册（(\d+)）</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            //获得店铺名称
            string divShopName = RegexHelper.MatchOnce(content, @"<div class=""subFun""(.*?)<h1 class=""switch""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string shopName = RegexHelper.MatchOnce(divShopName, @"店铺：(<a href=""(.*?)"">(.*?)</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // The site name uses the shop link text when there is one; otherwise it uses the album
            // count text, for example 我要相册_12.
            string userName;
            if (!String.IsNullOrEmpty(shopName))
            {
                userName = RegexHelper.MatchOnce(shopName, @">(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                this.Name = "我要相册_" + userName;
            }
            else
            {
                this.Name = "我要相册_" + strAlbumNum;
            }
            this.SetAttributeStringValue("用户相册数", strAlbumNum);
            // Only one request is made, for page 0 with up to 100 cards sorted by release time; no
            // further pages are requested.
            string getAlbumUrl = String.Format("http://tu.woyao.com/album/toAlbumCard.jhtml?uid={0}&sortType=RELEASE_TIME&page=0&pageSize=100", UserId);
            string strGetAlbum = webRequest.getStringData(getAlbumUrl, this.cc, this.CurrentTemplate.CharSet, 2);
            queryAlbum4Page(strGetAlbum);
        }

        /// <summary>
        /// Authorizing any album is just the main page login, whichever preview album is passed.
        /// </summary>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            return this.OpenMainPage(out msg);
        }

        /// <summary>
        /// Works like Login but registers both cookie domains. msg is always empty, and the result
        /// only reports whether the dialog returned OK.
        /// </summary>
        public override bool OpenMainPage(out string msg)
        {
            WebLoginForm loginForm = new WebLoginForm(this.MainPageUrl);
            loginForm.cookie_domains.Add(".woyao.com");
            loginForm.cookie_domains.Add("tu.woyao.com");
            msg = "";
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                this.cc = loginForm.cc;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills PreviewAlbums from MainPageUrl without any dialog, unlike QueryAlbums, which reads
        /// StartUrls.
        /// </summary>
        public override void QueryAlbumsBySilent()
        {
            this.getAlbums(this.MainPageUrl);
        }
    }
}
