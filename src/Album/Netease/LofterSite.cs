/*
 * Gathers images from one user's blog: Init takes the user id from the entered address, Login or
 * AuthAlbum shows a web login form and loads its cookies into the shared request object piwr, and
 * getStartURL builds the blog's home address and names the site from the page title. QueryAlbums
 * wraps that start address as one preview album and hands it to LofterAlbum.createAlbum, whose
 * DetachPhotos walks the post list page by page, opens each post and adds a Photo per image.
 * QueryAlbumsBySilent instead scrapes the home page into PreviewAlbums, probing one group page per
 * entry to decide whether it is public. Every later call reads the id stored by Init, the cookie
 * container cc and piwr's headers, so Init must run first or UserId stays empty.
 */
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Obremex.CommonLib.IO;
using System.Runtime.InteropServices;

using Obremex.CommonLib;
using System.Net.Security;

namespace Obremex.Download.Album.Netease
{
    public class LofterSite : Site
    {
        /// <summary>
        /// Shared by the site and its albums (LofterAlbum reads site.piwr); headers set by Login or
        /// AuthAlbum stay in force for every later request.
        /// </summary>
        public PIWebRequest piwr;
        /// <summary>
        /// Cookie header text rebuilt from cc after each successful login dialog.
        /// </summary>
        public string cookie_string;

        public LofterSite()
        {
            piwr = new PIWebRequest();
            cookie_string = "";
            CurrentTemplate = new LofterTemplate();
            IsNeedLogin = true;
        }

        /// <summary>
        /// Empty until Init succeeds, so addresses built from it before then have an empty host
        /// label.
        /// </summary>
        public string UserId
        {
            get
            {
                if (Attributes.Contains(AttributeKeys.Http.NEHTTP_ID))
                {
                    return Attributes[AttributeKeys.Http.NEHTTP_ID].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 初始化站点数据
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public override bool Init(string url)
        {
            // A failed match returns false and leaves any earlier attributes, and so the old
            // UserId, untouched.
            Match m = Regex.Match(url, TemplateConfigManager.getRegex("NEHTTPRegex"));
            bool ret = false;
            if (m.Success)
            {
                Attributes.Clear();
                // The whole match is stored, not a capture group, so the regex itself must match
                // only the id text.
                Attributes.Add(AttributeKeys.Http.NEHTTP_ID, m.Value);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 登录站点
        /// </summary>
        /// <returns></returns>
        public override bool Login(string loginUrl = "")
        {
            Obremex.Download.Album.WebLoginForm loginForm = new Obremex.Download.Album.WebLoginForm("https://www.lofter.com");
            loginForm.LoginSuccessFlag = CurrentTemplate.LoginSuccessFlag;
            loginForm.LoginTip = "你可以在不登录的情况下，点击确定进行采集。如果该博客是私有的，请登录后采集。";
            loginForm.cookie_domains.Add("lofter.com");
            // Cancelling returns false and leaves cc and piwr as they were; the tip tells the user
            // that OK without logging in still allows gathering public blogs.
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                this.cc = loginForm.cc;
                cookie_string = getCookieString("lofter.com");

                // Cookies are sent as a manual header rather than through cc, so the header must
                // be refreshed whenever cc changes.
                piwr.IsUserProxy = true;
                piwr.IsManualPostCookie = true;
                piwr.IsAllowAutoRedirect = true;
                piwr.SetHeaderValue("Cookie", cookie_string);
                piwr.SetHeaderValue("Referer", "https://www.lofter.com");
                return true;
            }
            return false;
           
        }

        /// <summary>
        /// 生成起始地址（仅一个，POST数据不作为起始地址，因为很少站点采用）
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override List<string> getStartURL(string args)
        {
            List<string> urls = new List<string>();
            string url = string.Format("http://{0}.lofter.com", UserId);

            //获取相册名称
            string cont = piwr.getStringData(url, null, this.CurrentTemplate.CharSet, 2);
            // Only the first title tag counts; Singleline lets a title that spans lines still
            // match.
            string str = RegexHelper.MatchOnce(cont, "<title>(.*?)</title>", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!string.IsNullOrEmpty(str))
            {
                string str2 = HtmlHelper.removeHtmlCode(str);
                str2 = StringHelper.removeControlChar(str2);
                // A title that is empty after stripping markup and control characters falls back
                // to the user id, e.g. "lofter_abc".
                this.Name = "lofter_" + (string.IsNullOrEmpty(str2) ? UserId : str2);
                this.Name = Path.replaceKeyword(this.Name.Trim(), 80);
            }
            else
            {
                Name = "lofter_" + UserId;
            }
            urls.Add(url);
            return urls;
        }

        /// <summary>
        /// 获取专辑简要信息
        /// </summary>
        /// <returns></returns>
        public override bool QueryAlbums()
        {
            // Without a start address there is nothing to gather, so the query reports failure.
            if (StartUrls.Count == 0)
                return false;

            PreviewAlbum preview = new PreviewAlbum();
            preview.Name = "";
            preview.Url = StartUrls[0];
            // The preview is appended, so albums already in SelectedAlbums are also turned into
            // albums by the loop below.
            this.SelectedAlbums.Add(preview);

            LastMessage = "正在获取专辑下载信息...";
            int albumIndex = 1;
            foreach (PreviewAlbum pa in SelectedAlbums)
            {
                //此处不填URL
                Album album = LofterAlbum.createAlbum(this, pa, "", albumIndex++);
                if (album != null)
                    Albums.Add(album);
            }
            return true;
        }


        /// <summary>
        /// 静默模式获取相册列表
        /// </summary>
        public override void QueryAlbumsBySilent()
        {
            PreviewAlbums.Clear();
            // Requires a start address; an empty StartUrls throws ArgumentOutOfRangeException
            // here.
            string siteurl = StartUrls[0];
            //获取相册网页内容
            string cont = piwr.getStringData(siteurl, this.cc, System.Text.Encoding.GetEncoding("UTF-8"));
            if (string.IsNullOrEmpty(cont))
                return;
            // The trailing lazy .*? matches nothing, so each match's text runs from the href to
            // the closing quote of the class attribute.
            Match m = Regex.Match(cont, @" href=" + "\"" + @"/detail/(.*?)" + "\"" + @" class=" + "\"" + @"ljLK u-ljLK ljLK-hover makePagePour js-it makeItEffective js-o-effective" + "\"" + @".*?");
            int album_index = 1;
            while (m.Success)
            {
                string str = m.Value;
                m = m.NextMatch();

                if (string.IsNullOrEmpty(str))
                    continue;

                // Every field below must be found in the matched text; a missing one drops the
                // candidate without adding a preview or advancing album_index.
                Match _m_name = Regex.Match(str, @"<div class=" + "\"" + @"ljLK-title ljLK-title-console" + "\"" + @">(.*?)</div>");
                if (!_m_name.Success)
                    continue;
                Match _m_pics = Regex.Match(str, @"<span class=" + "\"" + @"itemBox-pic-count" + "\"" + @">(.*?)</span>");
                if (!_m_pics.Success)
                    continue;
                Match _m_preview_url = Regex.Match(str, @"<img" + ' ' + @"src=" + "\"" + @"(.*?)" + '\"' + @".*?");
                if (!_m_preview_url.Success)
                    continue;

                // The unescaped dot matches any character; for "/detail/abc/123.do" group 1 is
                // "abc" and group 2, the album id, is "123".
                Match _m_album_id = Regex.Match(str, @"/detail/(.*?)/(.*?).do");
                if (!_m_album_id.Success)
                    continue;

                Match _m_class_name = Regex.Match(str, @" data-group=" + "\"" + @"(.*?)" + "\"" + @".*?");
                if (!_m_class_name.Success)
                    continue;

                Match _m_url = Regex.Match(str, @" href=" + "\"" + @"(.*?)" + "\"");
                if (!_m_url.Success)
                    continue;


                string name = _m_name.Groups[1].Value;
                string album_id = _m_album_id.Groups[2].Value;
                string pic_count = _m_pics.Groups[1].Value;
                string preview_url = _m_preview_url.Groups[1].Value;
               string class_name = _m_class_name.Groups[1].Value;

                bool b_rights = false;
                string album_url = "";
                // album_index only advances for accepted candidates, so the first accepted entry
                // requests page=1, the second page=2.
                string class_url = string.Format(@"http://www.lofter.com/group/{0}/{1}?type=group&lograph=1&page={2}", UserId, album_id, (album_index++).ToString());
                string group_content = piwr.getStringData(class_url, cc);
                // An absolute link found on the group page is taken as proof of access; its
                // address becomes the preview's Url.
                Match m_album_link = Regex.Match(group_content, @"href=" + "\"" + @"http://(.*?)" + "\"" + ".*?");
                if ( m_album_link.Success )
                {
                    if( !string.IsNullOrEmpty  (m_album_link.Groups[1].Value))
                    {
                        b_rights = true;
                        album_url = "http://" + m_album_link.Groups[1].Value;
                    }
                }

                PreviewAlbum preview = new PreviewAlbum();
                preview.Name = name;
                preview.Id = album_id;
                // Index is 1-based in order of addition, independent of album_index.
                preview.Index = PreviewAlbums.Count + 1;
                preview.ClassName = class_name;
                preview.Url = album_url;
                preview.PreviewUrl = preview_url;
                // Throws FormatException if the captured count is not a plain integer, ending the
                // whole listing.
                preview.PhotoCount = int.Parse(pic_count);
                preview.HasRight = b_rights;
                //预估专辑大小
                preview.GenerateLocalAlbumFolderPhotoCount(this, true);

                // Entries with no access link are marked as needing a password, which leads to
                // AuthAlbum.
                if (preview.HasRight)
                    preview.AuthMode = Gather.AuthMode.Public;
                else
                    preview.AuthMode = Gather.AuthMode.Password;

                PreviewAlbums.Add(preview);
            }
        }

        /// <summary>
        /// 获取专辑授权，如用户名/密码。
        /// </summary>
        /// <param name="previewAlbum"></param>
        /// <returns></returns>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            string url = string.Format("http://{0}.lofter.com", UserId);
            Obremex.Download.Album.WebLoginForm loginForm =
                new Obremex.Download.Album.WebLoginForm(url);
            loginForm.LoginSuccessFlag = CurrentTemplate.LoginSuccessFlag;
            loginForm.cookie_domains.Add("lofter.com");
            // msg is empty on both outcomes; only the return value tells success.
            msg = "";

            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                this.cc = loginForm.cc;
                cookie_string = getCookieString("lofter.com");

                // Unlike Login, this turns the proxy off, so requests after this dialog go out
                // without it.
                piwr.IsUserProxy = false;
                piwr.IsManualPostCookie = true;
                piwr.IsAllowAutoRedirect = true;
                piwr.SetHeaderValue("Cookie", cookie_string);
                piwr.SetHeaderValue("Referer", "http://www.lofter.com");

                return true;
            }
            return false;
        }
    }

    public class LofterAlbum : Album
    {
        /// <summary>
        /// Builds a public album from the preview and fills it with photos before returning, so the
        /// call blocks for the network requests of every page.
        /// </summary>
        public static Album createAlbum(LofterSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
        {
            Album album = new LofterAlbum();
            album.AuthMode = Obremex.Download.Gather.AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;

            album.CopyFromPreviewAlbum(previewAlbum);
            // Set after CopyFromPreviewAlbum so that the copied name is replaced with an empty
            // one.
            album.Name = "";
            //根据相册编号获取大图下载地址
            int photos_index = 1;
            (album as LofterAlbum).DetachPhotos(site, previewAlbum.Url, albumIndex, photos_index);

            return album;
        }


        /// <summary>
        /// 获取每个相册需要下载的照片
        /// </summary>
        /// <param name="site"></param>
        /// <param name="url"></param>
        /// <param name="albumIndex"></param>
        public void DetachPhotos(LofterSite site, string url, int albumIndex, int photo_index)
        {
            string cont = site.piwr.getStringData(url, site.cc, site.CurrentTemplate.CharSet, 2);
            // Post blocks are searched with one class spelling first and the other only when the
            // first finds none.
            MatchCollection m_pics_raw = RegexHelper.Match(cont, @" <div" + ' ' + "class=" + "\"" + @"m-post m-post-2020 m-post14" + "\"" + @".*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m_pics_raw.Count == 0)
            {
                m_pics_raw = RegexHelper.Match(cont, @" <div" + ' ' + "class=" + "\"" + @"m-post m-post-2020 m-post-14" + "\"" + @".*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            foreach (Match m_pic_raw in m_pics_raw)
            {
                string img_raw = m_pic_raw.Value;
                // Stopping the run returns at once, which also skips the next-page step, so photos
                // already added stay in the album.
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }
                // The template's pause runs before each post, including ones later skipped.
                System.Threading.Thread.Sleep(site.CurrentTemplate.DetachSleep);

                if (string.IsNullOrEmpty(img_raw))
                    continue;
                //02.获取当期照片链接
                string sub_url = RegexHelper.MatchOnce(img_raw, @" href=" + "\"" + @"(.*?)" + '\"', RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // The data-user-id value serves as the fallback photo name when no title is found.
                string title = RegexHelper.MatchOnce(img_raw, @" data-user-id" + "=\"" + @"(.*?)" + '\"', RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // An empty post page skips that post without changing photo_index.
                string cont2 = site.piwr.getStringData(sub_url, site.cc, site.CurrentTemplate.CharSet, 2);
                if (string.IsNullOrEmpty(cont2))
                    continue;

                // Two content div spellings are tried in turn; if both fail the image search runs
                // on an empty string and finds nothing.
                string auto_attach_content = RegexHelper.MatchOnce(cont2, @" <div class=" + "\"" + @"content" + "\"" + ">(.*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(auto_attach_content))
                {
                    auto_attach_content = RegexHelper.MatchOnce(cont2, @"<div class=" + "\"" + @"content load-end" + "\"" + ">(.*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }

                // Tags preceded by a space are preferred; the unspaced pattern only runs when none
                // are found.
                MatchCollection pics = RegexHelper.Match(auto_attach_content, @" <img" + ".*?" + @">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (pics.Count == 0)
                {
                    pics = RegexHelper.Match(auto_attach_content, @"<img" + ".*?" + @">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                int photo_link_index = 1;

                foreach (Match m_pic in pics)
                {
                    string pic_raw = m_pic.Value;
                    string src_url = RegexHelper.MatchOnce(pic_raw, @" data-original=" + "\"" + @"(.*?)" + '\"', RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(src_url))
                        src_url = RegexHelper.MatchOnce(pic_raw, @"data-original=" + "\"" + @"(.*?)" + '\"', RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    string extName = Path.getExtName(src_url);
                    // For a "name.gif.jpg" address the source is re-read with the extension from
                    // getExtName inserted into the pattern; images with no data-original are
                    // skipped below.
                    if (src_url.Contains(".gif.jpg"))
                        src_url = RegexHelper.MatchOnce(pic_raw, @" data-original=" + "\"" + @"(.*?)" + extName + @"(.*?)" + '\"', RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (!string.IsNullOrEmpty(src_url))
                    {
                        string referer = RegexHelper.MatchOnce(src_url, @"(^.*.com)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        string content = RegexHelper.MatchOnce(auto_attach_content, @"<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        string trueName = HtmlHelper.removeHtmlCode(content);
                        if (string.IsNullOrEmpty(trueName))
                        {
                            trueName = title;
                        }
                        // The name is cut to 50, then numbered within the album, so posts with the
                        // same title do not share file names: the album's second image becomes
                        // "Sunset-2" when its post is titled "Sunset".
                        trueName = StringHelper.cutString(trueName, 50, true);
                        // photo_index is the running count across all pages of this album, not the
                        // index within one post.
                        trueName = trueName + "-" + photo_index.ToString();
                        Parent.LastMessage = string.Format("[{0}/{1}]正在分析相册[{2}][{3}]的图片：{4}", albumIndex, Parent.SelectedAlbums.Count, this.Name, photo_index, "");
                        this.AddPhoto(Photo.createPhoto(this, referer, photo_index, src_url, trueName, "", "", null, ""));
                        photo_index++;
                        photo_link_index++;
                    }
                }
            }

            //获取下一页链接
            MatchCollection next_page_raw = RegexHelper.Match(cont, @"<a" + @".*?" + @"blog" + '/'+ @"(.*?)" + @"</a>", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            foreach (Match m_next_page in next_page_raw)
            {

                string str = m_next_page.Value;
                // Only the first anchor marked as a next link is followed; the loop breaks after
                // it whether or not a blog id was found.
                if (str.Contains("js-next") || str.Contains("js-pteIC-next"))
                {
                    string blogId = RegexHelper.MatchOnce(str, @"href=" + "\"" + @"/detail/blog/(.*?)" + "\"" + @".*?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(blogId))
                    {
                        break;
                    }

                    url = string.Format(@"http://{0}.lofter.com/detail/blog/{1}", site.UserId, blogId);

                    // Recursion goes one level per page and passes the current photo_index so
                    // numbers keep rising; each level's loop runs to its end before the caller
                    // returns.
                    DetachPhotos(site, url, albumIndex, photo_index);
                    break;
                }
            }

        }

    }


    public class LofterPhoto : Photo
    {


    }
}
