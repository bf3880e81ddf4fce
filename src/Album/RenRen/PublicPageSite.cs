/*
 * Lets the user collect the albums of one renren user: the input becomes a user id, album previews
 * are scraped from the album-list handler, and the chosen previews are built into albums. Init
 * stores the id in Attributes, UserId reads it back, and request URLs are built from it.
 * getStartURL may replace the id with the owner id read from an album-list page, and it returns
 * the single start URL. QueryAlbums needs that start URL; it fills PreviewAlbums through
 * QueryAlbumsBySilent and the paging getAlbums, shows the selection form, then builds one
 * PublicPageAlbum per selected preview. All requests share the site's webRequest and cookie
 * container.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Text;

using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.RenRen
{
    public class PublicPageSite : Site
    {
        /// <summary>
        /// Registers the template and the cookie domains whose cookies the site works with, and
        /// marks the site as needing login, together with the tip shown for it.
        /// </summary>
        public PublicPageSite()
        {
            CurrentTemplate = new PublicPageTemplate();
            CookieDomains.Add("renren.com");
            CookieDomains.Add("xiaonei.com");
            CookieDomains.Add("61.com");

            IsNeedLogin = true;
            LoginTip = "无需登录，直接采集用户相册。";
        }

        /// <summary>
        /// 人人帐户ID
        /// </summary>
        public string UserId
        {
            // Returns an empty string when neither Init nor getStartURL has stored an id; the
            // handler URLs then carry an empty owner parameter.
            get
            {
                if (Attributes.Contains("UserId"))
                {
                    return Attributes["UserId"].ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="args">人人帐户ID，或人人相册入口页面，例如 http://photo.renren.com/photo/{用户ID}/albumlist/v7#albums?sortby=1 </param>
        /// <returns>是否成功初始化</returns>
        public override bool Init(string args)
        {
            // Clearing first drops any user id from an earlier call, so an album-list input or a
            // rejected input leaves UserId empty.
            Attributes.Clear();

            string pattern = @"^(https?\://)?(photo.renren.com)/";
            Match m = Regex.Match(args, pattern);
            // Any input not starting with the photo host is taken as a user id: the gid of a
            // public-page address such as the template's sample, else the input as it stands, e.g.
            // "12345" gives .../photo/12345/albumlist/v7#albums?sortby=1.
            if (!m.Success)
            {
                Match gid = Regex.Match(args, @"[?&]gid=(\d+)");
                Attributes.Add("UserId", gid.Success ? gid.Groups[1].Value : args);
                MainPageUrl = string.Format("http://photo.renren.com/photo/{0}/albumlist/v7#albums?sortby=1", this.UserId);
                this.Name = this.CurrentTemplate.Name + " " + this.UserId.ToString(); //默认会被地址入口页面的title替换
                return true;
            }

            // An album-list address on the photo host leaves UserId unset and points MainPageUrl
            // at the home page; getStartURL later reads the owner id from that album-list page.
            // Any other address on the photo host returns false.
            if (args.StartsWith(@"http://photo.renren.com") && args.Contains(@"albumlist/"))
            {//主页
                MainPageUrl = @"http://xiaonei.com";//人人主页网址
                return true;
            }

            return false;
        }

        /// <summary>
        /// 更新登录状态的方法
        /// </summary>
        /// <returns>true：已登录; false：未登录;</returns> 
        public override bool Login(string loginUrl = "")
        {
            // Login state is whatever opening the main page reports; loginUrl and the returned
            // message are not used.
            string msg = "";
            return OpenMainPage(out msg);
        }

        /// <summary>
        /// 将采集的Url格式化为List<string>
        /// </summary>
        /// <param name="args">Url</param>
        /// <returns>List<string></returns>
        public override List<string> getStartURL(string args)
        {
            // Only an album-list address triggers the fetch below; for any other args, UserId
            // stays as Init set it and the start URL is built from that value.
            List<string> urls = new List<string>();
            //更新用户ID
            if (args.StartsWith(@"http://photo.renren.com") && args.Contains(@"albumlist/"))
            {
                // Redirects are followed and the renren.com cookies are sent as an explicit Cookie
                // header before the page is fetched; these settings stay on the shared webRequest
                // for later requests.
                webRequest.IsAllowAutoRedirect = true;
                webRequest.IsManualPostCookie=true;
                webRequest.SetHeaderValue("Cookie", getCookieString("renren.com"));

                string data = webRequest.getStringData(args, cc, "UTF-8", 2);
                if (!string.IsNullOrEmpty(data))
                {
                    // The owner id is read from the ownerId script assignment on the page; if it
                    // is not found, UserId, MainPageUrl and Name keep their earlier values.
                    string userId = Obremex.CommonLib.Util.RegexHelper.MatchOnce(data, @"albumQueryApp.ownerId=""(?<value>.+?)"";", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(userId))
                    {
                        SetAttributeStringValue("UserId", userId);
                        MainPageUrl = string.Format(@"http://photo.renren.com/photo/{0}/albumlist/v7#albums?sortby=1", this.UserId);
                        this.Name = this.CurrentTemplate.Name + " " + this.UserId.ToString(); //默认会被地址入口页面的title替换
                    }
                }
            }
            // Exactly one start URL is returned: the album-list handler at offset 1 with 18 albums
            // per request for the current user id.
            string url = string.Format(@"http://photo.renren.com/GetAlbumListHandler.do?offset=1&count=18&owner={0}", this.UserId);
            urls.Add(url);
            return urls;

        }

        /// <summary>
        /// 相册预览方法
        /// </summary>
        /// <returns>是否成功获取相册列表</returns>
        public override bool QueryAlbums()
        {
            // With no start URL there is nothing to query, and QueryAlbumsBySilent would throw
            // when it reads StartUrls[0].
            if (StartUrls.Count == 0)
            {
                return false;
            }

            // The preview list is filled by the blocking QueryAlbumsBySilent call before
            // ShowDialog runs.
            AlbumSelectForm form = new AlbumSelectForm(this);

            //查询相册的临时消息
            QueryAlbumsBySilent(); //静默查询相册
            this.LastMessage = "正在查询相册，请稍后 ...";

            // Cancelling returns false and adds nothing to Albums.
            if (form.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            this.LastMessage = "相册查询完毕。";

            int index = 1;
            string url = "";
            // Each selected preview becomes a full album, in order; index starts at 1 and is
            // passed for the progress message, and url is passed empty. Building each album
            // performs all of its photo-list and photo-page requests.
            foreach (PreviewAlbum pa in this.SelectedAlbums)
            {
                Album album = PublicPageAlbum.createAlbum(this, pa, url, index++);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }
            return true;
        }


        /// <summary>
        /// 静默查询相册列表的方法
        /// </summary>
        public override void QueryAlbumsBySilent()
        {
            // Reading StartUrls[0] throws on an empty list, so a start URL must exist; the request
            // itself is rebuilt from UserId with profilealbum set to 0.
            this.PreviewAlbums.Clear();
            string url = this.StartUrls[0];

            url = string.Format(@"http://photo.renren.com/GetAlbumListHandler.do?offset=1&count=18&owner={0}&profilealbum={1}", this.UserId, 0);
            getAlbums(url);
        }

        /// <summary>
        /// Parses one page of album-list HTML into PreviewAlbums, then recurses into the next page,
        /// so pages are read in order until no next-page link is found. An empty response ends the
        /// walk at that page and keeps the albums already added.
        /// </summary>
        private void getAlbums(string url)
        {
            string html = webRequest.getStringData(url, cc, Encoding.GetEncoding("UTF-8"));

            if (string.IsNullOrEmpty(html))
            {
                return;
            }

            MatchCollection ms = Obremex.CommonLib.Util.RegexHelper.Match(html, @"<li class=""album.*?</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match m in ms)
            {
                string line = m.Value;

                // An album block is kept only when its id, photo count and name are all found; a
                // block missing any of them is skipped without notice.
                string id = Obremex.CommonLib.Util.RegexHelper.MatchOnce(line, @"albumid:""(?<value>.+?)"",", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (!string.IsNullOrEmpty(id))
                {
                    string count = Obremex.CommonLib.Util.RegexHelper.MatchOnce(line, @"class=""cover-num"".*?>(?<value>.*?)</b>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(count))
                    {
                        string name = Obremex.CommonLib.Util.RegexHelper.MatchOnce(line, @"class=""album-name"">.+?<a.+?>(?<value>[\s\S]+?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (!string.IsNullOrEmpty(name))
                        {
                            string previewUrl = Obremex.CommonLib.Util.RegexHelper.MatchOnce(line, @"background\:url\((?<url>.+?)\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                            PreviewAlbum pa = new PreviewAlbum();
                            bool hasRight = true;
                            // A name with the locked icon triggers a probe of the album's first
                            // page: an empty reply, or one that loads the visitright script, marks
                            // the album as not viewable. Locked albums and albums with the
                            // passphrase title both get QA mode and have the HTML stripped from
                            // their names; all other albums are public and keep their names as
                            // matched.
                            if (name.Contains("<span class=\"icon-locked\""))
                            {
                                string pic_url = string.Format("http://photo.renren.com/GetAlbumHandler.do?owner={0}&albumid={1}&page={2}", this.UserId, id, 1);
                                webRequest.IsAllowAutoRedirect = true;
                                string picLine = webRequest.getStringData(pic_url, cc, Encoding.GetEncoding("UTF-8"));
                                if (string.IsNullOrEmpty(picLine))
                                {
                                    hasRight = false;
                                }
                                else if (!string.IsNullOrEmpty(picLine) && picLine.Contains("visitright_gb2312.js"))
                                {
                                    hasRight = false;
                                }

                                name = HtmlHelper.removeHtmlCode(name);
                                pa.AuthMode = AuthMode.QA;
                            }
                            else if (name.Contains("title=\"需要回答口令才能查看\""))
                            {
                                name = HtmlHelper.removeHtmlCode(name);
                                pa.AuthMode = AuthMode.QA;
                            }
                            else
                            {
                                pa.AuthMode = AuthMode.Public;
                            }

                            pa.Name = name.Trim();
                            pa.Id = id.ToString();
                            // Index is the list length plus one, so albums are numbered from 1 in
                            // the order found across all pages.
                            pa.Index = this.PreviewAlbums.Count + 1;
                            pa.ClassName = "";
                            pa.Url = "";
                            pa.PreviewUrl = previewUrl;
                            // int.Parse throws if the cover count text is not a plain integer.
                            pa.PhotoCount = int.Parse(count);
                            pa.HasRight = hasRight;
                            pa.GenerateLocalAlbumFolderPhotoCount(this, true);
                            this.PreviewAlbums.Add(pa);

                        }
                    }

                }

            }

            // The next page comes from the href of the next-page link inside the page bar,
            // appended to the handler path; a missing page bar or href stops the recursion.
            string nextPage = Obremex.CommonLib.Util.RegexHelper.MatchOnce(html, @"<p class=""page-bar"">(?<page>[\s\S]+?)</p>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!string.IsNullOrEmpty(nextPage))
            {
                string link = Obremex.CommonLib.Util.RegexHelper.MatchOnce(nextPage, @"<a class=""next-page"".+?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string href = Obremex.CommonLib.Util.RegexHelper.MatchOnce(link, @"href=""(?<href>.+?)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(href))
                {
                    string u = @"http://photo.renren.com/GetAlbumListHandler.do" + href;
                    getAlbums(u);
                }
            }
        }

        /// <summary>
        /// Walks the album list by offset rather than by link. Each response is scanned with a
        /// pattern that matches either an album item or a count block, and any match at all counts
        /// as a page with content. The walk then requests start plus count, for example 1, 19, 37
        /// when count is 18, until a response is empty or has no match.
        /// </summary>
        private void getAlbums(int start, int count)
        {
            string url = string.Format(@"http://photo.renren.com/GetAlbumListHandler.do?offset={1}&count={2}&owner={0}", this.UserId, start, count);
            string data = webRequest.getStringData(url, cc, Encoding.GetEncoding("UTF-8"));
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            bool hasNext = false;

            string pattern=@"<div class=""a-wrap""(\s*?|.*?)<li class=""album\slist-item js-album.*?<p class=""smalltitle"">\d*?张</p>(\s*?|.*?)</li>|<a href=.*?<span>共(?<count>.+?)张</span>.*?</p>";
            Match match = Regex.Match(data, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline );

            while (match.Success)
            {
                hasNext = true;
                string line = match.Value;

                // The match is advanced before the checks below, so a block that fails them still
                // moves the loop on to the next match.
                match = match.NextMatch();

                Match m1 = Regex.Match(line, @"albumid:""(?<id>.+?)"",");
                if (m1.Success)
                {
                    Match m2 = Regex.Match(line, @"<span>共(?<count>.+?)张</span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (m2.Success)
                    {
                        Match m3 = Regex.Match(line, @"class=""album-name"">.+?<a.+?>(?<name>[\s\S]+?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (m3.Success)
                        {
                            Match m4 = Regex.Match(line, @"background\:url\((?<url>.+?)\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            string id = m1.Value;
                            string countText = m2.Value;
                            string name = m3.Value;
                            string previewUrl = m4.Value;



                            PreviewAlbum pa = new PreviewAlbum();

                            bool hasRight = true;
                            if (name.Contains("<span class=\"icon-locked\""))
                            {
                                string pic_url = string.Format("http://photo.renren.com/GetAlbumHandler.do?owner={0}&albumid={1}&page={2}", this.UserId, id, 1);
                                webRequest.IsAllowAutoRedirect = true;
                                string picLine = webRequest.getStringData(pic_url, cc, Encoding.GetEncoding("UTF-8"));
                                if (string.IsNullOrEmpty(picLine))
                                {
                                    hasRight = false;
                                }
                                else if (!string.IsNullOrEmpty(picLine) && picLine.Contains("visitright_gb2312.js"))
                                {
                                    hasRight = false;
                                }

                                name = HtmlHelper.removeHtmlCode(name);
                                pa.AuthMode = AuthMode.QA;
                            }
                            else if (name.Contains("title=\"需要回答口令才能查看\""))
                            {
                                name = HtmlHelper.removeHtmlCode(name);
                                pa.AuthMode = AuthMode.QA;
                            }
                            else
                            {
                                pa.AuthMode = AuthMode.Public;
                            }

                            pa.Name = name.Trim();
                            pa.Id = id.ToString();
                            pa.Index = this.PreviewAlbums.Count + 1;
                            pa.ClassName = "";
                            pa.Url = "";
                            pa.PreviewUrl = previewUrl;
                            pa.PhotoCount = int.Parse(countText);
                            pa.HasRight = hasRight;
                            pa.GenerateLocalAlbumFolderPhotoCount(this, true);
                            this.PreviewAlbums.Add(pa);
                        }
                    }
                }
            }

            if (hasNext)
            {
                getAlbums(start+ count, count);
            }

        }


        /// <summary>
        /// 认证相册方法
        /// </summary>
        /// <returns>是否成功认证相册</returns>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            // Authorizing any album only opens the main page; the preview album is not used, and
            // the message comes from OpenMainPage.
            msg = "";
            return OpenMainPage(out msg);
        }
    }
}
