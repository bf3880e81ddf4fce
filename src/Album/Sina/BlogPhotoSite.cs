/*
 * Handles a user's photo albums on one photo service. Init resolves a user id from the input,
 * either digits, a script element, or a page fetched and searched for an id. getStartURL builds
 * the album-list URL, main page and site name from that id, so it must run after Init. QueryAlbums
 * needs non-empty StartUrls. It loads preview albums silently, lets the user pick some in a
 * dialog, then builds a full album for each pick through BlogPhotoAlbum.createAlbum. AuthAlbum
 * asks the user for an answer to an album's question, posts it and reads the success flag from the
 * response.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

#endregion

namespace Obremex.Download.Album.Sina
{
    public class BlogPhotoSite : Site
    {
        public BlogPhotoSite() : base()
        {
            CurrentTemplate=new BlogPhotoTemplate();
        }

        /// <summary>
        /// Returns an empty string until Init stores an id, and URLs built from it then carry an
        /// empty id.
        /// </summary>
        public string UserId
        {
            get
            {
                if (Attributes.Contains("UserId"))
                {
                    return Attributes["UserId"].ToString();
                }
                return "";
            }
        }
        public override bool Init(string args)
        {
            // Clearing first keeps an id from an earlier Init from surviving this call.
            Attributes.Clear();
            // Input that is purely digits is stored as the user id unchanged, with no page fetch.
            if (Regex.Match(args, @"^\s*\d+\s*$").Success)
            {
                // The input is stored as given, including any surrounding whitespace the pattern
                // allows.
                SetAttributeStringValue("UserId", args);
                return true;
            }
            // For input starting with a script tag, the matched script element text itself is
            // stored under UserId, and nothing is fetched.
            if (args.StartsWith("<scr"))
            {
                string scrStr = RegexHelper.MatchOnce(args, @"<scr[^<]+</script>",RegexOptions.IgnoreCase|RegexOptions.Singleline);
                SetAttributeStringValue("UserId", scrStr);
                return true;
            }
            // Any other input is treated as a URL and fetched as UTF-8.
            string html=webRequest.getStringData(args, cc, "utf-8", 2);
            if (!string.IsNullOrEmpty(html))
            {
                // The page is searched for a data-uid attribute first, then for a $uid assignment
                // holding a quoted number.
                string userIdStr = RegexHelper.MatchOnce(html, @"data-uid=""(\d+)""",RegexOptions.IgnoreCase|RegexOptions.Singleline);
                if (string.IsNullOrEmpty(userIdStr))
                {
                    userIdStr = RegexHelper.MatchOnce(html, @"\$uid=[^=]+=\s*'(\d+)'",RegexOptions.IgnoreCase|RegexOptions.Singleline);
                }
                // The result is stored and true returned even if both searches fail. False comes
                // only from an empty fetch.
                SetAttributeStringValue("UserId", userIdStr);
                return true;
            }
            return false;
        }

        public override bool Login(String loginUrl = "")
        {
            // No login is performed; this site always reports failure.
            return false;
        }

        public override List<string> getStartURL(String args)
        {
            List<string> urls = new List<string>();
            string url = string.Format("http://photo.weibo.com/record/getPhotoAlbumList?uid={0}&pageSize=0&type=0", UserId);
            urls.Add(url);
            // MainPageUrl and Name are set as side effects, so callers relying on them need
            // getStartURL to have run.
            MainPageUrl = string.Format("http://photo.weibo.com/{0}/albums?rightmod=1&template=2",UserId);
            Name = "博客图片_"+UserId.ToString();
            return urls;
        }

        public override bool QueryAlbums()
        {
            // Without a start URL nothing is fetched and no dialog is shown.
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            // The form is created before the silent query, but shown only after PreviewAlbums is
            // filled. The user's choice is read back through SelectedAlbums.
            AlbumSelectForm selectForm = new AlbumSelectForm(this);
            QueryAlbumsBySilent();
            LastMessage="请勾选需要采集的相册。";
            if (selectForm.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            LastMessage = "开始创建相册采集计划...";
            // The 1-based position is passed so the progress text reads e.g. album 2 of 5.
            int index = 1;
            foreach (PreviewAlbum previewAlbum in SelectedAlbums)
            {
                Album album = BlogPhotoAlbum.createAlbum(this, previewAlbum, "", index++);
                if (album != null)
                {
                    Albums.Add(album);
                }
            }
            return true;
        }

        /// <summary>
        /// Scans album list items. An item becomes a preview album only if it yields a title, a
        /// detail link and a 16-digit id; otherwise it is silently skipped.
        /// </summary>
        private void CreatePreviewAlbum(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            Match albumMatch = Regex.Match(content, @"<li class=""PCD_albumpic""[^<]+((?!</li>).)+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            while (albumMatch.Success)
            {
                string def = albumMatch.Value;
                // Advancing before the checks means an item that fails them still moves the loop
                // to the next match.
                albumMatch = albumMatch.NextMatch();
                Match nameMatch = Regex.Match(def, @"http://photo.weibo.com/[^/j]+/albums/detail(((?!title=)((?!>)(.|\n)))+)title="" (?<name>((?!"">)(.|\n))*)"">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (nameMatch.Success)
                {
                    Match urlMatch = Regex.Match(def, @"http://photo.weibo.com/[^/]+/albums/detail((?!>).)+",
                                              RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (urlMatch.Success)
                    {
                        // The id must be exactly 16 digits, with no digit, plus or question mark
                        // on either side, so a run of 17 digits does not match.
                        Match idMatch = Regex.Match(urlMatch.Value, @"(?<![\d+?])\d{16}(?![\d+?])", RegexOptions.IgnoreCase|RegexOptions.Singleline);
                        if (idMatch.Success)
                        {
                            string name = nameMatch.Groups["name"].Value;
                            string id = idMatch.Value;
                            PreviewAlbum previewAlbum = new PreviewAlbum();
                            previewAlbum.Name = name;
                            previewAlbum.Id = id;
                            // The index continues from the current count, so numbering stays
                            // 1-based and unbroken across all fetched pages.
                            previewAlbum.Index = PreviewAlbums.Count + 1;
                            previewAlbum.ClassName = "galdemex";
                            previewAlbum.Url = "";
                            previewAlbum.PreviewUrl = "";
                            // The real photo count is not read from the page; -1 is stored
                            // instead.
                            previewAlbum.PhotoCount = -1;
                            previewAlbum.HasRight = true;
                            previewAlbum.AuthMode = AuthMode.Public;
                            previewAlbum.GenerateLocalAlbumFolderPhotoCount(this,true);
                            PreviewAlbums.Add(previewAlbum);
                        }
                    }
                }
            }
        }
        public override void QueryAlbumsBySilent()
        {
            // Clearing first keeps a repeated query from listing albums twice.
            PreviewAlbums.Clear();
            string url = this.StartUrls[0];
            // The first page is decoded as GBK, while later pages are read as UTF-8.
            string html = webRequest.getStringData(url, cc, Encoding.GetEncoding("gbk"));
            if (string.IsNullOrEmpty(html))
            {
                return;
            }
            Match albumCountMatch = Regex.Match(html,
                                                @"<span class=""count"" node-type=""albumCount"">\d+</span>",
                                                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!albumCountMatch.Success)
            {
                // Without the count span no preview albums are created at all, not even from this
                // first page.
                return;
            }
            Match countMatch = Regex.Match(albumCountMatch.Value, @"\d+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!countMatch.Success)
            {
                return;
            }
            CreatePreviewAlbum(html);
            int photoCount = int.Parse(countMatch.Value);
            int onePageCount = 50;
            // pageCount is count/50 + 1, and pages 2 to pageCount are fetched. A count of 120
            // gives 3 and fetches pages 2 and 3. A count of 30 gives 1 and fetches nothing more.
            int pageCount = photoCount / onePageCount + 1;
            for (int i = 2; i <= pageCount; i++)
            {
                url =
                    string.Format(
                        "http://photo.weibo.com/{0}/albums/custompage?album_type_id=0&page={1}&count=50&__rnd=1436335915974&_k=&_t=0&page_referer=&ajax=1&template=3&page_module_id=16&page_source_referer=1005_2615",
                        UserId,i);
                // An empty page is ignored, because CreatePreviewAlbum returns early on empty
                // content.
                string html2 = webRequest.getStringData(url, cc, Encoding.UTF8);
                CreatePreviewAlbum(html2);
            }
        }

        /// <summary>
        /// 验证相册
        /// </summary>
        /// <param name="previewAlbum">相册</param>
        /// <param name="msg">返回消息</param>
        /// <returns>是否成功</returns>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            // The UserId attribute and the preview's Question attribute are read directly and are
            // expected to be present.
            string uin = Attributes["UserId"].ToString();
            msg = "";
            QuestionAnswerForm form = new QuestionAnswerForm();
            form.Question = previewAlbum.Attributes["Question"].ToString();
            form.AlbumName = previewAlbum.Name;
            if (form.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            // The answer is URL-encoded because it goes into the form-encoded post body.
            string answer = HttpUtility.UrlEncode(form.Answer);
            string url = "";
            string url2 = string.Format("uin={0}&albumid={1}&blogpwd={2}&op=asyn&cmd=check_pwd_state",
                                                     uin, previewAlbum.Id, answer);
             url = "http://photo.weibo.com/record/checkBlogPwd";
            string referUrl = string.Format("http://photo.weibo.com/{0}/albums", uin);
            // Refer is set to the user's albums page before the post.
            webRequest.Refer = referUrl;
            string html = webRequest.PostData(url, url2, cc, Encoding.GetEncoding("GB2312"));
            // The message is pulled from the raw text by regex rather than a JSON parser, then
            // unescaped. If absent, the placeholder "空消息" is used.
            Match msgMatch = Regex.Match(html, "((?<=\"msg\" : \")[^\"]*(?=\"))");
            msg = msgMatch.Success ? Regex.Unescape(msgMatch.Value) : "空消息";
            Match successMatch = Regex.Match(html, "((?<=\"success\" : )[^,]*(?=,))");
            // Success requires the text between the success key and the next comma to equal "true"
            // in any case. For example, `"success" : true,` gives true, and a missing key gives
            // false.
            bool success = successMatch.Success ? successMatch.Value.ToLower() == "true" : false;
            return success;
        }

    }
}
