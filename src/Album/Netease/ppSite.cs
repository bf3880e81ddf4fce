/*
 * Connects the album downloader to one photo site. Init accepts a matching profile URL.
 * getStartURL reads that profile page to set UserId and Name, then returns the album-list URL.
 * QueryAlbumsBySilent scrapes that list into PreviewAlbums, and QueryAlbums shows a selection
 * dialog and turns each chosen preview into an album through ppAlbum.createAlbum. Login and
 * AuthAlbum open a browser login form and copy its cookies into cc and into piwr's Cookie header,
 * so later fetches carry the session. UserId lives in Attributes, so getStartURL must run before
 * any list or album URL is built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Netease
{
    public class ppSite : Site
    {
        /// <summary>
        /// Shared request helper for every page fetch; Login and AuthAlbum change its flags and
        /// headers in place, so their settings apply to all later requests.
        /// </summary>
        public PIWebRequest piwr;

        /// <summary>
        /// Cookie header text for the site's domain; empty until a login succeeds and replaced on
        /// each successful login.
        /// </summary>
        public string cookie_string;
        public ppSite()
            : base()
        {
            piwr = new PIWebRequest();
            cookie_string = "";
            // The template supplies the LoginSuccessFlag that both login dialogs are given.
            CurrentTemplate = new ppTemplate();
        }
        /// <summary>
        /// 当前网站多用户模式，获取相应的用户Id方便下一步的组合
        /// </summary>
        public string UserId { get { return GetAttributeStringValue("UserId"); } }

        public override bool Init(string url)
        {
            //匹配传入的URL，匹配成功则重置Attributes
            var match = Regex.Match(url, @"http://you\.ps\.netease\.com/(#[a-zA-Z0-9]*/)?([0-9]+)");
            var result = false;
            if (match.Success)
            {
                Attributes.Clear();
                result = true;
            }
            return result;
        }
        /// <summary>
        /// On OK the form's cookie container replaces cc, and the same cookies are also sent by
        /// hand as a Cookie header; proxy use is switched on here.
        /// </summary>
        public override bool Login(string loginUrl = "")
        {
            // The dialog is built from the value stored under the User attribute.
            WebLoginForm loginForm = new WebLoginForm(Attributes["User"].ToString());
            loginForm.LoginSuccessFlag = CurrentTemplate.LoginSuccessFlag;
            loginForm.cookie_domains.Add("you.ps.netease.com");
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                cc = loginForm.cc;
                cookie_string = getCookieString("you.ps.netease.com");
                piwr.IsUserProxy = true;
                piwr.IsManualPostCookie = true;
                piwr.IsAllowAutoRedirect = true;
                piwr.SetHeaderValue("Cookie", cookie_string);
                piwr.SetHeaderValue("Accept-Encoding", "gzip, deflate");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Besides returning the list URL, this sets UserId and Name as side effects.
        /// </summary>
        public override List<string> getStartURL(string args)
        {
            //本方法不仅仅根据URL返回内容，对于一个相册多用户也有效的网站，必须从URL中提取需要的参数，修改Name属性以备用户确认保存时使用
            //采集初始化，即指定初始下载的采集拷贝网页
            var resultList = new List<string>();
            // The profile page is fetched with null in place of the cookie container, so this step
            // does not depend on an earlier login.
            var str = piwr.getStringData(args, null, System.Text.Encoding.GetEncoding("utf-8"));
            // For example, GS_encruid="ab12" gives the user id ab12.
            var match = Regex.Match(str, @"(?<=GS_encruid="")[a-zA-Z0-9]*");
            // If the marker is absent, UserId is not set here and keeps whatever Attributes hold.
            if(match.Success){
                SetAttributeStringValue("UserId", match.Value);
            }
            var match_name = Regex.Match(str, @"(?<=GS_netease_no = "")\S*(?="";)");
            // The quoted number names the site; without it, UserId does.
            Name = "cobub" + (match_name.Success ? match_name.Value : UserId);
            // Asks the list service for entries from start=0 to end=1000 in one request.
            var url = string.Format("https://you.ps.netease.com/sapi.do/getPhotoAlbum?end=1000&_windvane=1.0.7.1&start=0", UserId);
            resultList.Add(url);

            return resultList;
        }
        public override bool QueryAlbums()
        {
            // StartUrls must already be filled, normally from getStartURL; with none, no dialog is
            // shown and false is returned.
            if (StartUrls.Count == 0) return false;
            var albumSelectForm = new AlbumSelectForm(this);
            // The preview list is filled before ShowDialog so the selection form can present it;
            // SelectedAlbums is read only after the dialog closes.
            QueryAlbumsBySilent();
            LastMessage = "等待选择相册...";
            if (albumSelectForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return false;
            LastMessage = "生成相册开始采集任务...";
            // i is each album's 1-based position among the selected albums and is used for
            // progress text in createAlbum; it advances even when an album comes back null.
            var i = 1;
            foreach (var previewAlbum in SelectedAlbums)
            {
                var album = ppAlbum.createAlbum(this, previewAlbum, "", i++);
                if (album != null)
                    Albums.Add(album);
            }
            return true;
        }
        public override void QueryAlbumsBySilent()
        {
            //扩展使用方式，从完全匹配的拷贝代码页面中接收采集方案，分析实际的拷贝地址及采集地址
            //并添加到待选地址列表PreviewAlbums中
            PreviewAlbums.Clear();
            // Only the first start URL is read; any others are ignored.
            var start_url = StartUrls[0];
            var str = piwr.getStringData(start_url, cc, System.Text.Encoding.GetEncoding("utf-8"));
            // An empty response leaves PreviewAlbums empty, since it was cleared just before.
            if (string.IsNullOrEmpty(str)) return;

            // Everything from the list container to the end of the page is kept. Each <dl> block
            // inside it is taken as one album entry.
            var resultString = RegexHelper.MatchOnce(str, @"<div\sclass=""list\slist-fix"">[\w\W]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var collection = RegexHelper.Match(resultString, @"<dl>[\w\W]*?</dl>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match match in collection)
            {
                var strItem = match.Value;
                var albumName = RegexHelper.MatchOnce(strItem, @"(?<=<h3[^>]*>)[^>\<]*(?:(?!<)(?!br))(?=</h3>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // The id sits between &quot; entities in the markup; entries without an id are
                // skipped entirely.
                var albumId = RegexHelper.MatchOnce(strItem, @"(?<=albumId=&quot;)\d*(?=&quot;)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(albumId))
                {
                    var countStr = RegexHelper.MatchOnce(strItem, @"(?<=<span>)\d+(?=</span>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // When the entry has no <span>digits</span> count, 1000 is used as the photo
                    // count.
                    var photoCountStr = string.IsNullOrEmpty(countStr) ? "1000" : countStr;
                    var previewUrl = RegexHelper.MatchOnce(strItem, @"(?<=src=\{"")[^""]*(?=\"")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!photoCountStr.Contains("总计"))
                    {
                        var item = new PreviewAlbum();
                        item.Name = albumName;
                        item.Id = albumId;
                        // Index is 1-based and counts only albums actually added, so skipped
                        // entries leave no gaps.
                        item.Index = PreviewAlbums.Count + 1;
                        item.ClassName = "";
                        item.Url = string.Format("http://you.ps.netease.com/#{0}/{1}",UserId, albumId); ;
                        item.PreviewUrl = previewUrl;
                        // countStr holds only digits or the 1000 default, so parsing fails only
                        // when the count is too large for an int.
                        item.PhotoCount = int.Parse(photoCountStr);
                        item.HasRight = true;
                        item.AuthMode = AuthMode.Public;
                        item.GenerateLocalAlbumFolderPhotoCount(this, true);
                        PreviewAlbums.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// 旧版 2014.0714 暂时保存
        /// </summary>
        public void QueryAlbumsBySilentOld()
        {
            //扩展使用方式，从完全匹配的拷贝代码页面中接收采集方案，分析实际的拷贝地址及采集地址
            //并添加到待选地址列表PreviewAlbums中
            PreviewAlbums.Clear();
            var start_url = StartUrls[0];
            var str = piwr.getStringData(start_url, cc, System.Text.Encoding.GetEncoding("utf-8"));
            if (string.IsNullOrEmpty(str)) return;

            // Each <ul class="clearfix"> block is one category. The whole h2 element, tags
            // included, becomes its class name, or 默认分类 when there is no heading.
            var regex_UL = new Regex(@"<ul\sclass=""clearfix"">[\w\W]*?</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var match_UL = regex_UL.Match(str);
            while (match_UL.Success)
            {
                var strSub = match_UL.Value;
                match_UL = match_UL.NextMatch();

                if (string.IsNullOrEmpty(strSub)) continue;

                var regex_class_name = new Regex(@"<h2\sclass=""main-catalog"">[\w\W]*?</h2>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var match_class_name = regex_class_name.Match(strSub);
                var class_name = match_class_name.Success ? match_class_name.Value : "默认分类";

                var regex_item = new Regex(@"<li>[\w\W]*?</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var match_item = regex_item.Match(strSub);
                while (match_item.Success)
                {
                    var strItem = match_item.Value;
                    match_item = match_item.NextMatch();

                    var regexName = new Regex(@"(?<=<div\sclass=""name"">\s*<p>)[^>\<]*((?!<)(?!br))(?=</p>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    var matchName = regexName.Match(strItem);
                    var albumName = matchName.Success ? matchName.Value : "";

                    // The id is the text after showWebalbumDetail('/ and stops at the first letter
                    // or closing parenthesis.
                    var regexId = new Regex(@"(?<=showWebalbumDetail\('/)[^)a-zA-Z]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    var matchId = regexId.Match(strItem);
                    var albumId = matchId.Success ? matchId.Value : "";

                    if (!string.IsNullOrEmpty(albumId))
                    {
                        // Because the search runs right to left, the last matching count in the
                        // item is taken. That text is any run without tag characters, so it need
                        // not be numeric.
                        var sCount = RegexHelper.MatchOnce(strItem, @"(?<=<div class=""pic-wrapper"">[\w\W]*?<strong><span>)[^>\<]+((?!<)(?!br))(?=</span></strong>)", RegexOptions.RightToLeft | RegexOptions.Singleline);
                        var photoCountStr = string.IsNullOrEmpty(sCount) ? "1000" : sCount;

                        var regexPreviewUrl = new Regex(@"(?<=<span\sclass=""pic"">\s*<img\ssrc="")[^""]*(https?://[^""]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        var matchPreviewUrl = regexPreviewUrl.Match(strItem);
                        var previewUrl = matchPreviewUrl.Success ? matchPreviewUrl.Value : "";

                        // Counts containing 总计 are skipped. Any other non-numeric count makes the
                        // int.Parse below throw.
                        if (!photoCountStr.Contains("总计"))
                        {
                            var item = new PreviewAlbum();
                            item.Name = albumName;
                            item.Id = albumId;
                            item.Index = PreviewAlbums.Count + 1;
                            item.ClassName = class_name;
                            item.Url = string.Format("http://you.ps.netease.com/#{0}/{1}",UserId, item.Id); ;
                            item.PreviewUrl = previewUrl;
                            item.PhotoCount = int.Parse(photoCountStr);
                            item.HasRight = true;
                            item.AuthMode = AuthMode.Public;
                            item.GenerateLocalAlbumFolderPhotoCount(this, true);
                            PreviewAlbums.Add(item);
                        }
                    }
                }
            }
        }

        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            // The login page is the user's own album page, so UserId must already be set.
            var loginUrl = string.Format("http://you.ps.netease.com/#{0}/", UserId);
            var loginForm = new WebLoginForm(loginUrl);
            loginForm.LoginSuccessFlag = CurrentTemplate.LoginSuccessFlag;
            loginForm.cookie_domains.Add("you.ps.netease.com");

            // msg is always left empty; the returned bool alone reports the outcome.
            msg = "";
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                cc = loginForm.cc;
                cookie_string = getCookieString("you.ps.netease.com");
                // Unlike Login, this login turns proxy use off for later requests.
                piwr.IsUserProxy = false;
                piwr.IsManualPostCookie = true;
                piwr.IsAllowAutoRedirect = true;
                piwr.SetHeaderValue("Cookie", cookie_string);
                piwr.SetHeaderValue("Accept-Encoding", "gzip, deflate");
                return true;
            }
            return false;
        }
    }
}
