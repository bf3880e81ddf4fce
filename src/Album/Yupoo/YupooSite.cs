/*
 * Recognises album, category and owner listing URLs on one picture-hosting site, collects the
 * albums behind them and turns each selected album into a YupooAlbum. Init must run first: it
 * classifies the URL and stores a pattern name in Attributes, which QueryAlbums reads to choose
 * how to parse the start page. For category and owner pages, every listing page is parsed into
 * PreviewAlbums before a selection dialog is shown. A single album URL goes straight into
 * SelectedAlbums, with login and password prompts when the page asks for them. The cookie
 * container cc carries the login cookies, the password cookies and later page requests.
 */
using Newtonsoft.Json;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Obremex.Download.Album.Yupoo
{
   public  class YupooSite : Site
    {
        /// <summary>
        /// Each site instance gets its own template; its Domain starts as "www" and Init may
        /// replace it.
        /// </summary>
        public YupooSite() :base()
        {
            CurrentTemplate = new YupooTemplate();
    
        }

        /// <summary>
        /// v模式
        /// </summary>
        public bool isVMode
        {
            get
            {
                // Init sets Domain to "v" for id-page .html addresses.
                if (CurrentTemplate.Domain == "v")
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// www模式
        /// </summary>
        public bool isWWWMode
        {
            get
            {
                if (CurrentTemplate.Domain == "www")
                {
                    return true;
                }
                return false;
            }
        }
        public override bool Init(string url)
        {
            // Addresses under this host are matched with the dxdcloud prefix instead of the
            // template default.
            if (url.StartsWith("http://gallery.shop.example/"))
            {
                CurrentTemplate.Domain = "dxdcloud";
            }
            // The checks run in the order albums, categories, owners, so a URL with more than one
            // keyword takes the first match. The prefix is the current Domain, so with the default
            // "www" an address on another subdomain falls through to the later checks.
            string strMatch = CurrentTemplate.Domain + @".yupoo.*/albums";
            if (Regex.Match(url, strMatch).Success)
            {
                //包含关键字 albums
                this.Attributes.Add(GatherUrl.cst_PatternIndex, "albums");//自动识别匹配的地址是下载地址
                return true;
            }
            strMatch = CurrentTemplate.Domain + @".yupoo.*/categories";
            if (Regex.Match(url, strMatch).Success)
            {
                //包含关键字 categories
                this.Attributes.Add(GatherUrl.cst_PatternIndex, "categories");//自动识别匹配的地址是  淘分类 时url
                return true;
            }
            strMatch = CurrentTemplate.Domain + @".yupoo.*/owners";
            if (Regex.Match(url, strMatch).Success)
            {
                //包含关键字 owners
                this.Attributes.Add(GatherUrl.cst_PatternIndex, "owners");
                return true;
            }
            // Matches addresses of the form id-page.html with an optional query. For example,
            // .../12345-2.html?x=1 gives id 12345 and page 2. Such addresses are treated as albums
            // in v mode, and the named groups are not read here.
            Match m = Regex.Match(url, @".*\.yupoo.*/(?<id>[^\b\?\./]*?)-(?<page>[^\b\?\./]*?)\.html(\?.*)?");
            if (m.Success)
            {
                this.Attributes.Add(GatherUrl.cst_PatternIndex, "albums");
                this.CurrentTemplate.Domain = "v";
                return true;
            }
            // Any other URL returns false and adds nothing to Attributes.
            return false;
        }
        public override List<string> getStartURL(string args)
        {
            List<string> list = new List<string>();

            Match m = Regex.Match(args, @"http://.*\.yupoo.(.|\n)*?html");
            if (m.Success)
            {
                string url = string.Format("{0}?page=1", m.Value);
                list.Add(url);
                this.MainPageUrl = url;
            }
            else
            {
                args = args.Replace("/albums", "");
                args = args.Replace("/categories", "");
                args = args.Replace("/owners", "");
                this.MainPageUrl = args;
                list.Add(args);
            }
            return list;
        }
        public override bool Login(string loginUrl = "")
        {
            // Opens a browser login dialog; the template's LoginSuccessFlag tells the dialog when
            // login has succeeded, and on OK its cookies replace cc for later requests.
            WebLoginForm frm = new WebLoginForm("http://www.yupoo.com/login.php");
            frm.cookie_domains.Add("yupoo.");
            frm.LoginSuccessFlag = CurrentTemplate.LoginSuccessFlag;//设置检测成功的特征 替换
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.cc = frm.cc;
                return true;
            }
            else
            {
                return false;
            }
        }


        public override bool QueryAlbums()
        {
            // Fails when there is no start URL or when Init recorded no pattern name.
            if (this.StartUrls.Count == 0)
                return false;
            string startUrl = this.StartUrls[0];
            if (!this.Attributes.ContainsKey(GatherUrl.cst_PatternIndex))
                return false;
            string patternName =this.Attributes[GatherUrl.cst_PatternIndex].ToString();
            this.webRequest.IsAllowAutoRedirect = true;
            // The first request sends no cookies. When the page shows the no-permission notice,
            // the user is asked to log in and the page is fetched again with cc. A cancelled login
            // ends the query with false.
            string sHtmlItemlist = webRequest.getStringData(startUrl, null, Encoding.GetEncoding("utf-8"));
            if (sHtmlItemlist.Contains("应群众要求.您目前无权限访问此相册，请发短信给图册主人"))
            {
                //需要登录
                if (!Login(""))
                    return false;
                sHtmlItemlist = webRequest.getStringData(startUrl, this.cc, Encoding.GetEncoding("utf-8"));
            }
            // The selection dialog is built for every pattern but shown only for categories and
            // owners, after PreviewAlbums has been filled.
            AlbumSelectForm frm = new AlbumSelectForm(this);
            switch (patternName)
            {
                //根据正则分类处理
                case "categories":
                    {
                        // The listing title is the first h2 text after the bdselect-wrap marker;
                        // it becomes the site Name, prefixed with categories-.
                        Match match_Category = Regex.Match(sHtmlItemlist, "(?<=\"bdselect-wrap\">(.|\n)*?<h2>)[^<>]*?(?=</h2>)");
                        if (match_Category.Success)
                        {
                            this.Name = "categories-" + Site.CheckName(match_Category.Value);
                        }
                       
                        // Categories, like owners below, also walk the later pages.
                        www_queryPreview4Category(startUrl);
                        // Cancel in the selection dialog ends the query before any album is
                        // created.
                        if (frm.ShowDialog() == DialogResult.Cancel)
                            return false;
                        break;
                    }
                case "owners":
                    {
                        Match match_Category = Regex.Match(sHtmlItemlist, "(?<=\"album_title\">(.|\n)*?<h1>)[^<>]*?(?=</h1>)");
                        if (match_Category.Success)
                        {
                            this.Name = "owners-" + Site.CheckName(match_Category.Value);
                        }

                        // Owner listings take their page count from the page-last link.
                        v_queryPreview4Category(startUrl);
                        if (frm.ShowDialog() == DialogResult.Cancel)
                            return false;
                        break;
                    }
                case "albums":
                    {
                        // The uploader name is the link text after the userprofile uid link; when
                        // either match fails, Name keeps its previous value.
                        Match match_UId = Regex.Match(sHtmlItemlist, @"(?<=""userprofile/albums\?uid=)(.|\n)+?(?=\""\s+title)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (match_UId.Success)
                        {
                            Match match_UName = Regex.Match(match_UId.Value, @"(?<=\"">)(.|\n)+?(?=</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (match_UName.Success)
                            {
                                this.Name = "albums-" + Site.CheckName(match_UName.Value);
                            }
                        }
                        ////创建 预览 相册
                        PreviewAlbum gatherItem = new PreviewAlbum();

                        // The album page is fetched again, this time with cc, and fetched once
                        // more after each password attempt.
                        string sues = CommonLib.Net.WebRequestHelper.getStringDataFromUrl(startUrl, "", this.cc, true);
                        //检测密码
                        bool b = false;

                        // Any occurrence of "true" in the response counts as a password prompt.
                        // Each round shows the password dialog, using the line found after a
                        // newline and eight spaces as the album name. OK adds a cookie named
                        // Catalog-Passwd plus the code after photo/ in the start URL, holding the
                        // lower-case MD5 of the password, then fetches the page again. Cancel sets
                        // b and leaves the loop, and parsing goes on with the last response.
                        while (sues.Contains("true") && b == false)
                        {
                            
                            string s_check = RegexHelper.MatchOnce(sues, @"(?<=\n        ).+?(?=\n)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);//检测 html内容是否 true开头
                         
                            YupooPasswordForm frm2 = new YupooPasswordForm();
                            frm2.AlbumName = s_check;
                            if (frm2.ShowDialog() == DialogResult.OK)
                            {
                                string fn = RegexHelper.MatchOnce(startUrl, @"(?<=photo/)[^\.]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);//图册编写
                                string name = string.Format("Catalog-Passwd{0}", fn);//生成的名称
                                string pass = CommonLib.App.Cryptography.MD5.Encrypt(frm2.Password).ToLower();//md5算法

                                this.cc.Add(new System.Uri("http://x.yupoo.com/"), new Cookie(name, pass));
                                sues = CommonLib.Net.WebRequestHelper.getStringDataFromUrl(startUrl, "", this.cc, true);
                            }
                            else
                            {
                                b = true;
                                break;
                            }
                        }

                        
                        // Name comes from the first h1 text and Id from the digits after album/ in
                        // the start URL; each stays unset when its match fails.
                        Match match_Name = Regex.Match(sues, @"(?<=<h1>)(.|\n)+?(?=</h1>)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                        if (match_Name.Success)
                        {
                            gatherItem.Name =Site.CheckName( match_Name.Value);
                        }
                        // For example, "&nbsp;(36p)" gives 36. The capture holds only digits, so
                        // Parse can fail only on overflow.
                        Match match_PhotoCount = Regex.Match(sues, @"(?<=&nbsp;\()\d+?(?=p\))", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                        if (match_PhotoCount.Success)
                        {
                            gatherItem.PhotoCount = int.Parse( match_PhotoCount.Value);
                        }
                        Match match_fn = Regex.Match(startUrl, @"(?<=album/)\d+", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                        if (match_fn.Success)
                        {
                            gatherItem.Id = match_fn.Value;
                        }
                        gatherItem.Url = startUrl;
                        // A single album goes into SelectedAlbums without the selection dialog.
                        this.SelectedAlbums.Add(gatherItem);
                        
                        break;
                    }
            }
            // indexcount gives each created album a 1-based position, which is passed to
            // createAlbum.
            int indexcount = 1;
            foreach (PreviewAlbum galbum in this.SelectedAlbums)
            {
                // EnableRun is checked before each album, so stopping skips the remaining ones;
                // while IsPause holds, the loop sleeps one second at a time and shows a paused
                // message.
                if (!GatherManager.Instance.EnableRun) break;
                while (GatherManager.Instance.IsPause)
                {
                    this.LastMessage = "任务已经暂停";
                    if (!GatherManager.Instance.EnableRun) break;
                    System.Threading.Thread.Sleep(1000);
                }
                Album album = YupooAlbum.createAlbum(this, galbum, galbum.Url, indexcount++);
                // createAlbum may return null, and such albums are left out of Albums.
                if (album != null)
                    this.Albums.Add(album);
            }
            return true;
        }
        public override void QueryAlbumsBySilent()
        {
            // Silent querying only clears the preview list and collects nothing.
            this.PreviewAlbums.Clear();
        }


        /// <summary>
        /// The first fetch, made without cookies, is used only to read the last-page number;
        /// v_query4CategoryPage then fetches page 1 again with cc.
        /// </summary>
        private void v_queryPreview4Category(string url)
        {
            //1.获取页面数量
            string context = Obremex.CommonLib.Net.WebRequestHelper.getStringDataFromUrl(url, "", null, true);
            this.PreviewAlbums.AddRange(v_query4CategoryPage(url));
            // With a last-page link to page-5, pages 2 to 5 are requested as url?page=2 through
            // url?page=5. When there is no link, or the number fails to parse and leaves 0, only
            // page 1 is read.
            string pageinfomatch = @"(?<=<a class=""page-last"" href=""page-)([0-9]+)(?="">尾页</a>)";
            Match mPage = Regex.Match(context, pageinfomatch, RegexOptions.Singleline);
            if (!mPage.Success)
                return;
            int allPageCount = 0;
            int.TryParse(mPage.Value, out allPageCount);
            for (int i = 2; i <= allPageCount; i++)
            {

                string url_Pageindex = string.Format("{0}?page={1}", url, i);
                this.PreviewAlbums.AddRange(v_query4CategoryPage(url_Pageindex));
            }
        }
        /// <summary>
        /// Parses one listing page into preview albums without changing PreviewAlbums; callers
        /// append the returned list.
        /// </summary>
        private List<PreviewAlbum> v_query4CategoryPage(string url)
        {
            List<PreviewAlbum> list = new List<PreviewAlbum>();
            string context = Obremex.CommonLib.Net.WebRequestHelper.getStringDataFromUrl(url, "", this.cc, true);
            // The class name is the text after the current-location label in the path div, or
            // empty when it is absent, and every album on the page shares it.
            string classMatch = @"(?<=<div class=""path"">.+当前位置).*(?=</div>)";
            Match mclassName = Regex.Match(context, classMatch, RegexOptions.Singleline);
            string className = (mclassName.Success) ? mclassName.Value : "";
            // Each item runs from the itemwrapper marker to the next </li>; Singleline lets it
            // span lines.
            string ppMatch = @"(?<=§positem-itemwrapper).*?(?=</li>)";
            Match mPP = Regex.Match(context, ppMatch, RegexOptions.Singleline);
            while (mPP.Success)
            {
                string ppContext = mPP.Value;
                PreviewAlbum album = new PreviewAlbum();
                string aMatch = @"(?<=<a\sclass=""album_title"").*?(?=</a>)";
                Match m = Regex.Match(ppContext, aMatch, RegexOptions.Singleline);
                if (m.Success)
                {
                    string tempMatch = @"(?<=\"">).+";
                    Match m1 = Regex.Match(m.Value, tempMatch, RegexOptions.Singleline);
                    string urlMatch = @"(?<=href="").+?(?="")";
                    Match m2 = Regex.Match(m.Value, urlMatch, RegexOptions.Singleline);
                    // The id is the last path segment before .html, a query or the end; for
                    // example, /albums/12345?uid=1 gives 12345.
                    string idMatch = @"[^/]+?(?=\.html|\?|$)";
                    Match m5 = Regex.Match(m2.Value, idMatch, RegexOptions.Singleline);
                    string iconMatch = @"(?<=<img data-src="").+?(?="")";
                    Match m4 = Regex.Match(m.Value, iconMatch, RegexOptions.Singleline);
                    album.Name = Site.CheckName( m1.Value);
                    // Numbering continues across pages: with 20 albums already in PreviewAlbums
                    // and two already added from this page, the next one gets Index 23.
                    album.Index = (this.PreviewAlbums.Count+list.Count + 1);
                    album.Id = m5.Value;
                    // The href is taken relative to the listing page.
                    album.Url = new System.Uri(new System.Uri(url), m2.Value).AbsoluteUri;
                    album.ClassName = className;
                    album.PreviewUrl = m4.Value;
                    album.AuthMode = AuthMode.Public;
                    album.HasRight = true;
                }
                // An item without the title link is still added, with only its photo count set. A
                // count that is not a plain integer parses to 0.
                string photoCountMatch = @"(?<=<div class=""showprice"">).+(?=</div>)";
                Match m3 = Regex.Match(ppContext, photoCountMatch, RegexOptions.Singleline);
                if (m3.Success)
                {
                    int photoCount = 0;
                    int.TryParse(m3.Value, out photoCount);
                    album.PhotoCount = photoCount;
                }
                album.GenerateLocalAlbumFolderPhotoCount(this, true);
                list.Add(album);
                // The progress message shows the running total across all pages read so far.
                this.LastMessage = string.Format("备采集相册过程={0}", (list.Count + this.PreviewAlbums.Count));
                mPP = mPP.NextMatch();
            }
            return list;
        }

        private void www_queryPreview4Category(string url)
        {
            //1.获取页面数量
            string context = Obremex.CommonLib.Net.WebRequestHelper.getStringDataFromUrl(url, "", null, true);
            this.PreviewAlbums.AddRange(v_query4CategoryPage(url));
            // For example, a cls_last link to /categories/7?page=4 gives pages 2 to 4. Every page
            // is parsed with the same v_query4CategoryPage that owner listings use.
            string pageinfomatch = @"(?<=<a\s+class=""cls_last""\s+href=""/categories/[0-9]+\?page=)([0-9]+)(?="">尾页</a>)";
            Match mPage = Regex.Match(context, pageinfomatch, RegexOptions.Singleline);
            if (!mPage.Success)
                return;
            int allPageCount = 0;
            int.TryParse(mPage.Value, out allPageCount);
            for (int i = 2; i <= allPageCount; i++)
            {

                string url_Pageindex = string.Format("{0}?page={1}", url, i);
                this.PreviewAlbums.AddRange(v_query4CategoryPage(url_Pageindex));
            }
        }
        /// <summary>
        /// Parses onerow gallery blocks: Name is the link text inside h2, Id is the href with
        /// /albums/ removed, Url keeps the href as written, and the count is the number in
        /// parentheses before the photo suffix. Unlike the v parser, it sets ClassName to UnClass
        /// and assigns no Index.
        /// </summary>
        private List<PreviewAlbum> www_query4CategoryPage(string url)
        {
            List<PreviewAlbum> list = new List<PreviewAlbum>();
            //获取数据 PreviewAlbum模式
            string context = Obremex.CommonLib.Net.WebRequestHelper.getStringDataFromUrl(url, "", this.cc, true);
            string ppMatch = @"<ul\sclass=""onerow wide jgallery  "">(.|\n)*?</ul>";
            Match mPP = Regex.Match(context, ppMatch, RegexOptions.Singleline);
            while (mPP.Success)
            {
                string ppContext = mPP.Value;
                PreviewAlbum album = new PreviewAlbum();
                string aMatch = @"<h2>(.|\n)*?</h2>";
                Match m = Regex.Match(ppContext, aMatch, RegexOptions.Singleline);
                if (m.Success)
                {
                    string tempMatch = @"(?<=>).+(?=</a>)";
                    Match m1 = Regex.Match(m.Value, tempMatch, RegexOptions.Singleline);
                    string urlMatch = @"(?<=href="").+?(?="")";
                    Match m2 = Regex.Match(m.Value, urlMatch, RegexOptions.Singleline);
                    // The preview image is searched only inside the h2 block.
                    string iconMatch = @"(?<=<img src="").+?(?="")";
                    Match m4 = Regex.Match(m.Value, iconMatch, RegexOptions.Singleline);
                    album.Name = m1.Value;
                    album.Id = m2.Value.Replace("/albums/", "");
                    album.Url = m2.Value;
                    album.ClassName = "UnClass";
                    album.PreviewUrl = m4.Value;
                    album.AuthMode = AuthMode.Public;
                    album.HasRight = true;
                }
                string photoCountMatch = @"(?<=\()[0-9]+(?=张照片\))";
                Match m3 = Regex.Match(ppContext, photoCountMatch, RegexOptions.Singleline);
                if (m3.Success)
                {
                    int photoCount = 0;
                    int.TryParse(m3.Value, out photoCount);
                    album.PhotoCount = photoCount;
                }
                list.Add(album);
                this.LastMessage = string.Format("备采集相册过程={0}", (list.Count + this.PreviewAlbums.Count));
                mPP = mPP.NextMatch();
            }
            return list;
        }
    }
}
