/*
 * Recognises album-list URLs on one photo site, collects preview albums from its category and
 * album pages, and downloads the photos the user chooses. MokoTemplate supplies fixed site
 * metadata and the settings dialog. MokoSite.Init classifies a start URL and stores its kind under
 * the "key" attribute, and QueryAlbums reads it back through Type to choose a scan path. Scanning
 * fills PreviewAlbums, or SelectedAlbums directly, and each selected entry becomes a MokoAlbum
 * whose page is parsed into MokoPhoto items. Every page goes through the site's shared webRequest
 * and cookie container, so Init must run before QueryAlbums, and Login runs inside QueryAlbums
 * before any fetch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

using Obremex.CommonLib.IO;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Moko
{
    public class MokoTemplate : Template
    {
        public MokoTemplate()
        {           
            //初始化Name、Number、Domain、Remark、UserInputText、UserInputTip                   
            this.Name = "Moko美空网";
            this.Number = "106002001";
            this.Domain = "www.moko.cc,photo.moko.cc";
            this.Remark = "(音乐会需登录，本地域名：www.moko.cc,photo.moko.cc)";
            
            this.UserInputText = "";
            this.UserInputTip = "";
            this.ButtonShowName = "";
            this.HelpUrl = "https://gitee.com/obremex/IPApp/blob/master/%E5%9B%BE%E7%89%87%E9%87%87%E9%9B%86%E5%8A%A9%E6%89%8B.md#7-moko%E7%BE%8E%E7%A9%BA";
            // Every getStringData call below passes this CharSet, so all fetched pages are decoded
            // as GB2312.
            this.CharSet = Obremex.CommonLib.App.Encode.GB2312;
            
        }


        /// <summary>
        /// Shows the settings dialog modally and returns its result to the caller.
        /// </summary>
        public override DialogResult CallSetting()
        {
            MokoSettingForm sf = new MokoSettingForm();
            return sf.ShowDialog();
        }
    }

    public class MokoSite : Site
    {
        private Hashtable htItems;
        public MokoSite() : base()
        {
            htItems = new Hashtable();
            this.CurrentTemplate = new MokoTemplate();
        }


        /// <summary>
        /// 初始化解决在URL
        /// 
        /// http://(www|photo).moko.cc/post/[1]/list/0_album-user-[1].html
        /// 
        /// http://(www|photo).moko.cc/post/[1]/list/0_album-user-[1].html-catalogid-[2]
        /// 
        /// http://www.moko.cc/activity/supervene/list/[1].html
        /// </summary>
        public override bool Init(string url)
        {
            // Cleared first so that a key from an earlier URL cannot survive when the new URL
            // matches no pattern and false is returned.
            this.Attributes.Clear();

            //http://photo.moko.cc/user/30/list/0_moblog-user-30.html-catalogid-8 
            String pattern = @"^http://(www|photo|pic).moko.cc/user/\d+/list/0_moblog-user-\d+.html-catalogid-\d+$";
            if (Regex.Match(url, pattern).Success)
            {
                this.Attributes.Add("key", "个人-组图");
                
                return true;
            }

            //http://photo.moko.cc/post/30/list/0_album-user-30.html
            pattern = @"^http://(www|photo|pic).moko.cc/post/\d+/list/0_album-user-\d+.html$";
            // The pattern is anchored with $ right after .html, so a URL ending in -catalogid-39
            // fails here and falls through to the next pattern, which requires that suffix.
            if (Regex.Match(url, pattern).Success)
            {
                this.Attributes.Add("key", "个人-专辑");
                
                return true;
            }

            //http://photo.moko.cc/post/30/list/0_album-user-30.html-catalogid-39 
            pattern = @"^http://(www|photo|pic).moko.cc/post/\d+/list/0_album-user-\d+.html-catalogid-\d+$";
            if (Regex.Match(url, pattern).Success)
            {
                this.Attributes.Add("key", "个人-单个专辑");

                return true;
            }

            //http://www.moko.cc/activity/supervene/list/1.html
            pattern = @"^http://(www|photo|pic).moko.cc/activity/supervene/list/\d+.html$";
            if (Regex.Match(url, pattern).Success)
            {
                this.Attributes.Add("key", "音乐会");

                return true;
            }

            // No pattern matched, so Attributes stays empty and QueryAlbums will return false for
            // this URL.
            return false;
        }

        /// <summary>
        /// Returns the kind that Init stored, or an empty string when Init recorded no key.
        /// </summary>
        public string Type
        {
            get
            {
                if (this.Attributes.Contains("key"))
                {
                    return this.Attributes["key"].ToString(); 
                }

                return "";
            }
        }

        /// <summary>
        /// Opens an interactive login form on the first start URL. On OK it takes the form's
        /// cookies, turns off the proxy, sets a fixed User-Agent and sends the cookies for the
        /// registered domain as a manual Cookie header. A cancelled form leaves the request
        /// settings untouched and returns false.
        /// </summary>
        public override bool Login(String loginUrl = "")
        {
            //需要登录网站 继承之并实现Site的Login()

            String url = this.StartUrls[0];

            WebLoginForm frm = new WebLoginForm(url);
            frm.cookie_domains.Add("moko.cc");
            frm.LoginTip = "如果需要下载音乐会蛋片，请登录！";
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.cc = frm.cc;

                this.webRequest.IsUserProxy = false;
                this.webRequest.SetHeaderValue("User-Agent", Obremex.CommonLib.App.Web.UserAgent);
                this.webRequest.IsManualPostCookie = true ;
                this.webRequest.SetHeaderValue("Cookie", this.getCookieString("moko.cc"));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the album list for the first start URL: it checks that Init stored a key, logs
        /// in, scans according to the kind, lets the user choose, and then builds one album per
        /// selected preview. Returns false when there is no start URL, no key, or the selection
        /// dialog is cancelled; otherwise it returns true even if no album could be built.
        /// </summary>
        public override bool QueryAlbums()
        {
            this.htItems.Clear();
            
            if(this.StartUrls.Count==0)
            {
                return false;
            }
            String url = this.StartUrls[0];
            if (!this.Attributes.ContainsKey("key"))
            {
                return false;
            }

            String key = this.Type;
            // The login result is ignored, so a cancelled login continues the scan without session
            // cookies.
            this.Login("");

            bool success = false;

            //http://photo.moko.cc/post/30/list/0_album-user-30.html-catalogid-8 
            //http://photo.moko.cc/post/30/list/0_album-user-30.html
            switch(key)
            {
                case "音乐会":
                    this.getAllAlbums(url);
                    success = true;
                    break;
                case "个人-组图":
                    // A single category page is reported as category 1 of 1 in the progress
                    // messages.
                    this.getAlbumsByCategory(url, 1, 1);
                    success = true;
                    break;
                // A single album URL is queued straight into SelectedAlbums. success stays false,
                // so the selection dialog below is skipped, and the page is fetched only to derive
                // the site name.
                case "个人-单个专辑":
                    this.webRequest.IsAllowAutoRedirect = true;
                    String content = this.webRequest.getStringData(url, this.cc, this.CurrentTemplate.CharSet, 2);
                    
                    this.getModelName(content);
                    
                    PreviewAlbum previewAlbum = new PreviewAlbum();
                    previewAlbum.Index = 1;
                    previewAlbum.Url =url;
                    this.SelectedAlbums.Add(previewAlbum);
                    
                    break;
                case "个人-专辑":
                    String s1 = this.webRequest.getStringData(url, this.cc, this.CurrentTemplate.CharSet, 2);

                    
                    String s2 = RegexHelper.MatchOnce(s1,@"pagequery.*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // Captures the second number of the pager's n/m text, so 1/7 gives 7, and that
                    // value is then sent as pageno before scanning.
                    String s3 = RegexHelper.MatchOnce(s2,@"和 \d+/(\d+) 回到", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    String startUrl = string.Format(
                     @"{0}?pageno={1}", url, s3);
                    this.getAllAlbums(startUrl);
                    success = true;
                    break;
                default:
                    success = false;
                    break;
            }

            // Only the scanning branches show the dialog, and choosing Cancel there returns false
            // before any album is built.
            if (success)
            {
                AlbumSelectForm frm = new AlbumSelectForm(this);

                this.LastMessage = "请选择需要下载的专辑！";

                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }

            LastMessage = "正在查询扫描相册，请稍候...";

            int albumIndex = 1;
            
            foreach(PreviewAlbum previewAlbum in this.SelectedAlbums)
            {         
                // albumIndex counts 1..Count for progress text. A null result (wrong site type,
                // empty page or no title block) is skipped rather than added.
                Album album = MokoAlbum.createAlbum(this,previewAlbum,albumIndex++,this.SelectedAlbums.Count);                                               
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }

            return true;
        }
        /// <summary>
        /// Scans every category linked from the page's category box, numbering them 1..n for
        /// progress messages. Each link, cut off before its #number fragment, becomes a category
        /// list URL that getAlbumsByCategory scans. Returns quietly if the page or the box is
        /// empty.
        /// </summary>
        private void getAllAlbums(String url)
        {
            this.webRequest.IsAllowAutoRedirect = true;
            this.webRequest.IsManualPostCookie = true;
            String content = this.webRequest.getStringData(url, this.cc, this.CurrentTemplate.CharSet, 2);
            this.getModelName(content);

            if (String.IsNullOrEmpty(content))
            {
                return;
            }

            //每个分类的link列表
            String categoryBox = RegexHelper.MatchOnce(content, @"<UL class=livetag id=categoryBox(?:.|\n)+?</UL>", RegexOptions.IgnoreCase | RegexOptions.Singleline);


            if (String.IsNullOrEmpty(categoryBox))
            {
                return;
            }

            MatchCollection mc = Regex.Matches(categoryBox, @"http://([^\<|\>|\'|\""|\(|\)|\[|\]|\{|\}|\,|\;|\&|\\]+?)#\d+");

            int albumIndex = 1;
            foreach (Match m1 in mc)

            {
                
                // A fixed list-page name is appended to the captured host and path, and the
                // fragment is dropped.
                String categoryUrl = String.Format("http://{0}/list/0_album-user-30.html", m1.Groups[1].Value);
                
                this.getAlbumsByCategory(categoryUrl, albumIndex,mc.Count);               

                albumIndex++;
            }
        }

        /// <summary>
        /// Sets the site Name from the heading of the page's first tag box, cleaned by
        /// Site.CheckName and prefixed with moko_. It does nothing once Name is non-empty, so the
        /// first page fetched decides the name.
        /// </summary>
        private void getModelName(String content)
        {
            if(!String.IsNullOrEmpty(this.Name))
            {
                return;
            }

            String s1 = RegexHelper.MatchOnce(content, @"<div class=tagbox tag-boxbg2>(?:.|\n)+?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            this.Name = RegexHelper.MatchOnce(s1, @"<h1>(.+?)</h1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            this.Name = "moko_" + Site.CheckName(this.Name);
        }

        /// <summary>
        /// Fetches one category list page and appends a preview album for each title anchor found
        /// anywhere in it, or logs and returns if the page is empty. Index continues from
        /// PreviewAlbums.Count, so numbering stays unique across categories scanned one after
        /// another.
        /// </summary>
        private void getAlbumsByCategory(String url,int curIndex,int totalCount)
        {
            this.webRequest.IsAllowAutoRedirect = true;
            
            

            String content =this.webRequest.getStringData(url,this.cc,this.CurrentTemplate.CharSet,2);

            if(String.IsNullOrEmpty(content))
            {
                Obremex.CommonLib.App.Log.OutputInfo("无法获取该页面： " + url);
                return;
            }

            this.getModelName(content);
            
            var s1 = RegexHelper.MatchOnce(content, @"class=mokotag(?:.|\n)+?class=wbox clrfix", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // The first H3 inside the tag block is taken as the category name and stored as
            // ClassName on every preview from this page.
            var s2 = RegexHelper.MatchOnce(s1, @"(?is)\<H3\>(.+?)\</h3\>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            
            MatchCollection mc = RegexHelper.Match(content,@"<a class=title.+?title=.+?</a>",RegexOptions.IgnoreCase | RegexOptions.Singleline);

            foreach (Match m1 in mc)
            {

                // Takes the digits inside parentheses in the anchor, so (24) gives 24; with no
                // such digits, PhotoCount is set to -1 below.
                String photoCount = RegexHelper.MatchOnce(m1.Value, @"(?<=\()\d+(?=\))", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String s3 = RegexHelper.MatchOnce(m1.Value, @"(?is)(\d+)_album.+?\.html", RegexOptions.IgnoreCase | RegexOptions.Singleline);


                // Takes the first digit run of the album-link match, so a link like
                // 12345_album-x.html yields id 12345, which then builds the post URL.
                String aid = RegexHelper.MatchOnce(s3, @"(?is)\d+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String modelName = RegexHelper.MatchOnce(m1.Value, @"title=(.+?)\>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String link = String.Format("http://www.moko.cc/post/{0}.html", aid);
                // The first image URL in the anchor becomes the preview thumbnail.
                String pic = RegexHelper.MatchOnce(m1.Value, @"(?:https|http):(?:.+?).(?:jpg|png|gif|jpeg)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                modelName = Obremex.CommonLib.Util.HtmlHelper.removeHtmlCode(modelName);

                PreviewAlbum previewAlbum = new PreviewAlbum();
                previewAlbum.Name = modelName;
                previewAlbum.Id = aid;
                previewAlbum.Index = this.PreviewAlbums.Count + 1;
                previewAlbum.ClassName = s2;
                previewAlbum.Url = link;
                previewAlbum.PreviewUrl = pic;
                previewAlbum.PhotoCount = String.IsNullOrEmpty(photoCount) ? -1 : int.Parse(photoCount);
                previewAlbum.HasRight = true;
                previewAlbum.AuthMode = AuthMode.Public;
                previewAlbum.GenerateLocalAlbumFolderPhotoCount(this,false);
                this.PreviewAlbums.Add(previewAlbum);

                this.LastMessage = String.Format("正在扫描第{1}个分类，“{0}”分类有{2}个相册，当前已扫描 {3} 个相册...",
                    s2,curIndex,totalCount,this.PreviewAlbums.Count);                  
            }
        }
    }

    public class MokoAlbum : Album
    {
        /// <summary>
        /// Returns null when the site is not a MokoSite, the album page is empty, or the page has
        /// no title block. Otherwise the album copies the preview's data, takes its name from the
        /// title link text stripped of HTML, and gets one photo per image block on the page.
        /// </summary>
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            Album album = new MokoAlbum();

            MokoSite ps = site as MokoSite;
            if (ps == null)
            {
                return null;
            }

            String content = site.webRequest.getStringData(
                previewAlbum.Url, site.cc, site.CurrentTemplate.CharSet, 2);
            if (String.IsNullOrEmpty(content))
            {
                return null;
            }

            String s2 = RegexHelper.MatchOnce(content, @"class=title-(?:.*?)</span>(?:.*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(s2))
            {
                return null; 
            }
            String s3 = RegexHelper.MatchOnce(s2, @"(?is)<a(?:.*?)>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            s3 = HtmlHelper.removeHtmlCode(s3);

            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            // New albums start in the planned state, waiting for download.
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(s3);
            album.AddPhotos(MokoPhoto.createMainPhoto(album, content));

            site.LastMessage = String.Format("已扫描成功第 {0} / {1} 个相册，该相册需要下载{2}张照片",
                StringHelper.cutString(album.Name, 20, true),
                 albumIndex,
                 albumCount);

            return album;
        }
    }

    public class MokoPhoto : Photo
    {
        /// <summary>
        /// Turns each lazy-loaded waterfall block into a photo. The first image URL in the block's
        /// first paragraph serves as both id and URL, and the 1-based position is the name, so the
        /// third block is named 3. Returns an empty list when no block matches.
        /// </summary>
        public static List<Photo> createMainPhoto(Album album,String content)
        {
            List<Photo> photos = new List<Photo>();

            Site site = album.Parent;

            MatchCollection t1 = RegexHelper.Match(content, @"waterfall_pic lazy-loaded(.+?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            int index = 1;
            foreach (Match m in t1)
            {
                String t2 = RegexHelper.MatchOnce(m.Value, @"(?:<P>|<p>)(.+?)(</P>|</p>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String t3 = RegexHelper.MatchOnce(t2, @"(?:https|http):(?:.+?).(?:jpg|png|gif|jpeg)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
               
                photos.Add(MokoPhoto.createPhoto(
                   album, t3, index, t3,
                   index.ToString(), "", "", null, ""));           

                index++;
            }

            return photos;
        }

        /// <summary>
        /// Creates a MokoPhoto, so that its Download override is the one used, with every field set
        /// through setPhotoInfo.
        /// </summary>
        public static Photo createPhoto(Album album, String id, int index, String url, String name,
            String extName = "", String urlBak = "", DateTime? dt = null, String description = "")
        {
            Photo p = new MokoPhoto();

            p.setPhotoInfo(album, id, index, url, name, extName, urlBak, dt, description);
            
            return p;
        }

        /// <summary>
        /// Returns 2 when the file already exists (counted as success without any request), 1 after
        /// a successful download, and 0 on failure, setting Status to match in each case.
        /// </summary>
        public override int Download()
        {
            if (System.IO.File.Exists(this.Filepath))
            {
                this.Status = DownloadStatus.Success;
                return 2;
            }

            string folder = Obremex.CommonLib.IO.Path.getFolder(this.Filepath);
            Obremex.CommonLib.IO.Path.createFolder(folder);

            // The request object is reached through the album's site and shared with the site's
            // other fetches, so this redirect setting also applies to them.
            this.Parent.Parent.webRequest.IsAllowAutoRedirect = true;

            if (this.Parent.Parent.webRequest.Download2File(
                this.Url, this.Filepath,
                 2))
            {
                this.Status = DownloadStatus.Success;
                return 1;
            }

            this.Status = DownloadStatus.Failed;

            return 0;
        }
    }
}
