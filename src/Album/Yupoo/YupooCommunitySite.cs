/*
 * Drives gathering from the photo host for one start address. Init classifies the address as a
 * single album or a category and stores that mode in Attributes, and Login obtains a cookie
 * container from a browser login dialog. QueryAlbums then uses the mode to fill SelectedAlbums and
 * builds an Album for each entry. Category listings are scraped page by page into PreviewAlbums,
 * from which the user picks albums in a selection form. The cookie container cc set by Login is
 * passed to most page requests.
 */
using Obremex.CommonLib;
using Obremex.CommonLib.Net;
using Obremex.Download.Album;
using Obremex.Download.Gather;
using Obremex.Download.Album.Yupoo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Obremex.CommonLib.App;
using System.Net.Sockets;
using System.Windows.Forms;
using Obremex.CommonLib.Helper;
using System.Threading;

namespace Obremex.Download.Album.Yupoo
{
    /// <summary>
    /// 又拍社区用户
    /// 相册采集配置:
    /// 1:单个相册地址
    /// 2:分类
    /// </summary>
    public class YupooCommunitySite : Site {
        public YupooCommunitySite()
		{
            CurrentTemplate = new YupooCommunityTemplate();
            IsNeedLogin = true;
        }

        public override bool Init(string url)
        {
            // For https addresses, Domain is overwritten with the scheme and becomes the literal
            // prefix of the patterns below; otherwise the template's own Domain is used.
            if (url.StartsWith("https://")) {
                CurrentTemplate.Domain = "https://";
            }
            // Only hosts under yupoo.com are accepted. The matched scheme and host, less the
            // characters a folder name cannot hold, become part of the site name.
            Match m = Regex.Match(url, @"^(http|https)://.+?\.yupoo\.com");
            if (!m.Success) {
                return false;
            }
            Name = "又拍社区-" + CheckName(m.Value);
            // The patterns are not anchored. Any address containing the prefix, a host ending in
            // yupoo.com, and /albums/ followed by digits and a question mark, with uid= and digits
            // somewhere after it, counts as a single album.
            string matchUrl1 = CurrentTemplate.Domain + @".+?yupoo\.com/albums/\d+\?.*?uid=\d+.*?";
            if (Regex.Match(url, matchUrl1).Success) {
                Attributes.Add("采集模式", "单相册采集模式");
                return true;
            }
            string matchUrl2 = CurrentTemplate.Domain + @".+?yupoo\.com/albums/\d+\?.*?uid=\d+";
            if (Regex.Match(url, matchUrl2).Success) {
                Attributes.Add("采集模式", "单相册采集模式");
                return true;
            }

            // An address with /albums/categories/ followed by digits selects category mode.
            string matchUrl4 = CurrentTemplate.Domain + @".+?yupoo\.com/albums/categories/\d+";
            if (Regex.Match(url, matchUrl4).Success) {
                Attributes.Add("采集模式", "单分类采集模式");
                return true;
            }
            // Any other path on the host is rejected, even though Name has already been set above.
            return false;
        }

        public override bool Login(string loginUrl = "")
        {
            // The dialog opens the login page and collects cookies for the host's domain. On OK
            // its cookie container replaces cc; any other result leaves cc unchanged and returns
            // false.
            WebLoginForm loginForm = new WebLoginForm("https://yupoo.com/login");
            loginForm.cookie_domains.Add("yupoo.com");
            if (loginForm.ShowDialog() == DialogResult.OK) {
                cc = loginForm.cc;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 相册采集配置的url格式:
        /// 1:单个相册地址
        /// 2:分类
        /// </summary>
        public override bool QueryAlbums()
        {
            // Only the first start address is used.
            if (StartUrls.Count == 0) {
               return false;
            }
            string url = StartUrls[0];
            if (!Attributes.ContainsKey("采集模式")) {
                return false;
            }
            // An unrecognised mode matches no case and falls straight through to building albums
            // from whatever SelectedAlbums already holds.
            string caiJiModel = Attributes["采集模式"].ToString();
            var form = new AlbumSelectForm(this);
            switch (caiJiModel) {
                case "单相册采集模式":
                    // A single album skips the selection form: its name, photo count and id are
                    // scraped from the page and the address, and it goes straight into
                    // SelectedAlbums.
                    PreviewAlbum pa = new PreviewAlbum();
                    string htmlStr = WebRequestHelper.getStringDataFromUrl(url, "", cc);
                    // The name is up to 50 characters of the title, ending before its first slash.
                    Match nameMatch = Regex.Match(htmlStr, @"(?<=<title>).{0,50}?(?=/.+?</title>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (nameMatch.Success) {
                        pa.Name = nameMatch.Value;
                    }
                    Match photoCountMatch = Regex.Match(htmlStr, @"(?<=共計：).{0,50}?(?= P</span>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (photoCountMatch.Success) {
                        // int.Parse throws if the text between the count label and " P</span>" is
                        // not a plain number; with no match, PhotoCount is not set.
                        pa.PhotoCount = int.Parse(photoCountMatch.Value);
                    }
                    // The id is the digits between /albums/ and the query's question mark.
                    Match idMatch1 = Regex.Match(url, @"(?<=/albums/)\d+(?=\?)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (idMatch1.Success) {
                        pa.Id = idMatch1.Value;
                    }

                    pa.Url = url;
                    SelectedAlbums.Add(pa);
                    break;
                case "单分类采集模式":
                    // Only the first category page is listed here; cancelling the selection form
                    // ends the query with false.
                    PreviewAlbums.AddRange(www_query4CategoryPage(url));
                    LastMessage = "请选择要采集的相册";
                    if (form.ShowDialog() == DialogResult.Cancel) {
                        return false;
                    }
                    break;
                case "整站采集模式":
                    // This case also reads every further listing page before showing the form.
                    www_queryPreview4Category(url);
                    LastMessage = "请选择要采集的相册";
                    if (form.ShowDialog() == DialogResult.Cancel) {
                        return false;
                    }
                    break;
            }
            LastMessage = "开始查询相册";

            // albumIndex is 1-based and feeds the progress message in createAlbum.
            int albumIndex = 1;
            foreach (PreviewAlbum album in SelectedAlbums) {
                if (!GatherManager.Instance.EnableRun) {
                    break;
                }
                // While paused, the loop polls once a second; its break only leaves this wait
                // loop.
                while (GatherManager.Instance.IsPause) {
                    LastMessage = "正在进行相册的采集的规划\r\n";
                    if (!GatherManager.Instance.EnableRun) {
                        break;
                    }
                    Thread.Sleep(1000);
                }
                Album alb = YupooCommunityAlbum.createAlbum(this, album, album.Url, albumIndex++);
                if (alb != null) {
                    Albums.Add(alb);
                }
            }
            // True is returned even if the run was stopped part way.
            return true;
        }

        /// <summary>
        /// The first page is fetched without the cookie container to read the page total, then
        /// fetched again through www_query4CategoryPage for its albums.
        /// </summary>
        private void www_queryPreview4Category(string url) {
            string html = WebRequestHelper.getStringDataFromUrl(url, "");
            PreviewAlbums.AddRange(www_query4CategoryPage(url));

            // The page total sits between 共<em> and </em>; if it is missing or not a number, only
            // the first page is listed.
            string regexStr2 = @"(?<=共<em>).+?(?=</em>)";
            Match match = Regex.Match(html, regexStr2, RegexOptions.Singleline);
            if (!match.Success) {
                return;
            }

            int pageMax = 0;
            int.TryParse(match.Value, out pageMax);
            // Pages 2 and up are addressed as url/page/N, so a total of 3 adds url/page/2 and
            // url/page/3.
            for (int i = 2; i <= pageMax; i++) {
                string htmlLink = string.Format("{0}/page/{1}", url, i);
                PreviewAlbums.AddRange(www_query4CategoryPage(htmlLink));
            }
        }

        private List<PreviewAlbum> www_query4CategoryPage(string url) {
            List<PreviewAlbum> previewAlbums = new List<PreviewAlbum>();
            string html = WebRequestHelper.getStringDataFromUrl(url, "",cc);

            // Each album cell runs from a cell div to the next clear div.
            string regexStr = @"(?<=<div class=""cell"">).+?(?=<div class=""clear"">)";
            for (Match match = Regex.Match(html, regexStr, RegexOptions.Singleline); match.Success; match = match.NextMatch()) {
                string goodValue = match.Value;
                PreviewAlbum item = new PreviewAlbum();
                string regexStr2 = @"(?<=<div class=""showalbumheader__gallerytitle"").*(?=</div>)";
                Match match2 = Regex.Match(goodValue, regexStr2, RegexOptions.Singleline);
                // Without the gallery title block the cell is still added, with only its photo
                // count filled in.
                if (match2.Success) {
                    string regexStr3 = @"(?<=title="").*(?=""><span)";
                    Match match3 = Regex.Match(match2.Value, regexStr3, RegexOptions.Singleline);
                    // match4 keeps everything after /albums/ up to the closing quote, including
                    // any query string, and becomes the tail of the album Url.
                    string regexStr4 = @"(?<=<a href=""/albums/)[^""]*";
                    Match match4 = Regex.Match(match2.Value, regexStr4, RegexOptions.Singleline);
                    string regexStr6 = @"(?<=src="").*(?=""></a></div>)";
                    Match match6 = Regex.Match(match2.Value, regexStr6, RegexOptions.Singleline);

                    string regexStr5 = @"(?<=albums/)\d+(?=\?)";
                    Match match5 = Regex.Match(match2.Value, regexStr5, RegexOptions.Singleline);

                    item.Name = match3.Value;
                    item.Id = match5.Value;
                    // Index continues the numbering across pages because the caller appends each
                    // page's list to PreviewAlbums only after this returns; the third album on a
                    // page listed after 20 earlier ones gets 20 + 2 + 1 = 23.
                    item.Index = PreviewAlbums.Count + previewAlbums.Count + 1;
                    // The album address is rebuilt from the listing page's scheme and host, so it
                    // stays on the same subdomain.
                    item.Url = Regex.Match(url, @"^https?://[^/]+").Value + "/albums/" + match4.Value;
                    item.ClassName = "又拍社区";
                    item.PreviewUrl = match6.Value;
                    item.AuthMode = AuthMode.Public;
                    item.HasRight = true;
                }

                // The photo count is the text after the gallery count span up to the first P; a
                // value that does not parse gives 0.
                string regexStr21 = @"(?<=<span class=""showalbumheader__gallerycount"">).+?(?=P)";
                Match match21 = Regex.Match(goodValue, regexStr21, RegexOptions.Singleline);
                if (match21.Success) {
                    int pc = 0;
                    int.TryParse(match21.Value, out pc);
                    item.PhotoCount = pc;
                }
                item.GenerateLocalAlbumFolderPhotoCount(this, true);
                previewAlbums.Add(item);
                // The progress message counts all albums listed so far, this page's included.
                LastMessage = $"添加相册：{previewAlbums.Count + PreviewAlbums.Count}个";
            }
            return previewAlbums;
        }
    }
}
