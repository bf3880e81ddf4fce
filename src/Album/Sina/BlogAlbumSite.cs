/*
 * Resolves a blog user id from the input, lists that user's albums from the album-list API, lets
 * the user pick albums in a dialog, then builds each chosen album by scraping paged thumbnail HTML
 * into photos. Init must run first, because getStartURL, the listing and the page requests all
 * read the "UserId" attribute it stores. getStartURL also sets MainPageUrl, which createAlbum
 * later sends as the referrer. QueryAlbums calls QueryAlbumsBySilent to fill PreviewAlbums, and
 * after the dialog it turns each entry in SelectedAlbums into an album through
 * BlogAlbumAlbum.createAlbum. Albums the listing marks as not open get question-and-answer access,
 * which AuthAlbum checks by posting the user's answer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using Obremex.Download.Gather;
using Obremex.Download.Album;
using System.Windows.Forms;
using Obremex.CommonLib.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Obremex.Download.Album.Sina
{
    /// <summary>
    /// Keeps the resolved user id in the inherited Attributes bag under the key "UserId", and every
    /// request URL built below embeds it.
    /// </summary>
    public class BlogAlbumSite : Site
    {
        public BlogAlbumSite()
        {
            //增加一个模版
            CurrentTemplate = new BlogAlbumTemplate();
        }
        /// <summary>
        /// Returns an empty string until Init stores an id, so URLs built before that end with an
        /// empty userid parameter.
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
        /// <summary>
        /// Clears attributes left from an earlier run, then gets the id in one of three ways; it
        /// returns false only when the page fetch in the last way yields no text.
        /// </summary>
        public override bool Init(string args)
        {
            Attributes.Clear();

            // Input without the site's domain is stored verbatim as the id, e.g. "32427" gives
            // UserId "32427".
            if (!Regex.Match(args, @"tweetblog.example").Success)
            {
                //不包含校花网域名,则把参数当作用户ID
                SetAttributeStringValue("UserId", args);
                return true;
            }

            string userId;
            // For this prefix the id is read from the trailing digits after "userid=" with no page
            // request, e.g. "...userid=32427" gives "32427".
            if (args.StartsWith(@"http://[tweetblog"))
            {
                userId = RegexHelper.MatchOnce(args, @"(?<=userid=)\d+$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                SetAttributeStringValue("UserId", userId);
                return true;
            }
            // Any other URL on the domain is fetched and the id is read from the page's task_id
            // script variable, falling back to U_ID; whatever the fallback yields is stored and
            // true is returned.
            string html = webRequest.getStringData(args, this.cc, "utf-8", 2);
            if (!string.IsNullOrEmpty(html))
            {
                string task_id = RegexHelper.MatchOnce(html, @"(?<=var task_id = "")\d+(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(task_id))
                {
                    task_id = RegexHelper.MatchOnce(html, @"(?<=U_ID = "")\d+(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                SetAttributeStringValue("UserId", task_id);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Login is not supported for this site and always reports failure.
        /// </summary>
        public override bool Login(string loginUrl = "")
        {
            return false;
        }
        /// <summary>
        /// Builds the single album-list API URL and also sets MainPageUrl and a Name made of an
        /// opening bracket plus the id.
        /// </summary>
        public override List<string> getStartURL(string args)
        {
            List<string> list = new List<string>();
            //http://album.tweetblog.example/index.php?d=albumapi&m=albumlist&userid=32427&time=-1
            string url = string.Format("http://album.tweetblog.example/index.php?d=albumapi&m=albumlist&userid={0}&time=-1", UserId);
            list.Add(url);
            this.MainPageUrl = string.Format("http://album.tweetblog.example/index.php?g=album&userid={0}", UserId);
            this.Name = "【" + UserId.ToString();
            return list;
        }
        /// <summary>
        /// Returns false when no start URL exists. The listing is refreshed before the dialog is
        /// shown; Cancel returns false and adds no albums.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (StartUrls.Count == 0)
            {
                return false;
            }

            AlbumSelectForm form = new AlbumSelectForm(this);
            QueryAlbumsBySilent();

            LastMessage = "实时刷新相册列表...";

            if (form.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }

            LastMessage = "实时刷新相册列表...";
            // ii gives each selected album a 1-based position that createAlbum shows in its
            // progress message; albums that come back null are skipped.
            int ii = 1;
            foreach (PreviewAlbum item in this.SelectedAlbums)
            {
                Album album = BlogAlbumAlbum.createAlbum(this, item, "", ii++);
                if (album != null)
                {
                    Albums.Add(album);
                }
            }

            return true;

        }

        /// <summary>
        /// PreviewAlbums is cleared first, so an empty or unexpected response leaves the list
        /// empty.
        /// </summary>
        public override void QueryAlbumsBySilent()
        {
            this.PreviewAlbums.Clear();
            string url = this.StartUrls[0];
            string html = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("utf-8"));
            if (string.IsNullOrEmpty(html))
            {
                return;
            }
            string task_jsonString = "";
            //截取function album_parm(){  return{ 到 };} 之间的任
            if (html.StartsWith("function album_parm(){  return{"))
            {
                task_jsonString = html.Remove(0, "function album_parm(){  return".Length);
                task_jsonString = task_jsonString.Remove(task_jsonString.LastIndexOf(';'));
            }
            else
            {
                return;
            }
            // A missing or wrongly typed field ends the whole method with return, so rows after a
            // bad one are dropped while rows already added stay.
            JObject jo = JObject.Parse(task_jsonString);
            if (jo == null) { return; }
            JObject jo_content = jo["content"] as JObject;
            if (jo_content == null) { return; }
            JArray ja_rows = jo_content["list"] as JArray;
            if (ja_rows == null) { return; }

            for (int i = 0; i < ja_rows.Count; i++)
            {
                JObject jo_row = ja_rows[i] as JObject;
                if (jo_row == null) { return; }

                JValue jvField = jo_row["more_access_ok"] as JValue;
                if (jvField == null) { return; }
                // more_access_ok must be a JSON boolean for this cast, and id and counts must be
                // JSON strings, because they are read with "as string" and then used through
                // ToString and int.Parse.
                bool isPublic = (bool)jvField.Value;

                JValue jvField_id = jo_row["id"] as JValue;
                if (jvField_id == null) { return; }
                string id = jvField_id.Value as string;

                JValue jvField_counts = jo_row["counts"] as JValue;
                if (jvField_counts == null) { return; }
                string counts = jvField_counts.Value as string;

                JValue jvField_name = jo_row["name"] as JValue;
                if (jvField_name == null) { return; }
                string name = jvField_name.Value as string;

                if (string.IsNullOrEmpty(name))
                {
                    return;
                }

                JValue jvField_previewUrl = jo_row["adpic"] as JValue;
                if (jvField_previewUrl == null) { return; }
                string previewUrl = jvField_previewUrl.Value as string;

                JValue jvField_describe = jo_row["describe"] as JValue;
                if (jvField_describe == null) { return; }
                string describe = jvField_describe.Value as string;

                PreviewAlbum pa = new PreviewAlbum();
                pa.Name = name;
                pa.Id = id.ToString();
                // Index is the entry's 1-based position in the list as it is built.
                pa.Index = PreviewAlbums.Count + 1;
                pa.ClassName = "系列1";
                pa.Url = "";
                pa.PreviewUrl = previewUrl;
                pa.PhotoCount = int.Parse(counts);
                pa.HasRight = isPublic;
                pa.GenerateLocalAlbumFolderPhotoCount(this, true);
                // Albums that are not open get QA mode with an empty question, which AuthAlbum
                // later shows in its form.
                if (isPublic)
                {
                    pa.AuthMode = AuthMode.Public;
                }
                else
                {
                    pa.AuthMode = AuthMode.QA;
                    pa.Attributes["Question"] = "";
                }


                PreviewAlbums.Add(pa);
            }
        }

        /// <summary>
        /// Shows the question form, and Cancel returns false with an empty msg. Otherwise it posts
        /// the member id, album id and URL-encoded answer with a referrer built from the id; the
        /// encoded question is not sent. msg becomes the unescaped msg script variable or a
        /// fallback text, and success requires isok to be 1.
        /// </summary>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            string taskid = Attributes["UserId"].ToString();
            msg = "";
            QuestionAnswerForm qaForm = new QuestionAnswerForm();
            qaForm.Question = previewAlbum.Attributes["Question"].ToString();
            qaForm.AlbumName = previewAlbum.Name;
            if (qaForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }

            string question = HttpUtility.UrlEncode(qaForm.Question);
            string answer = HttpUtility.UrlEncode(qaForm.Answer);

            //判断用户答案是否正确
            string authUrl = "http://album.tweetblog.example/include/checkvisit.php";
            string authData = string.Format("member_id={0}&wid={1}&rpwd={2}", taskid, previewAlbum.Id, answer);
            string refer = string.Format("http://album.tweetblog.example/album.php?userid={0}&g=album&time=", taskid);
            webRequest.Refer = refer;
            string result = webRequest.PostData(authUrl, authData, this.cc, Encoding.GetEncoding("utf-8"));
            Match msgM = Regex.Match(result, @"(?<=var msg="")[^""]+");
            msg = msgM.Success ? Regex.Unescape(msgM.Value) : "未知错误";
            Match isOkM = Regex.Match(result, @"(?<=var isok=)\d");
            bool isOk = isOkM.Success ? isOkM.Value.ToLower() == "1" : false;
            return isOk;
        }
    }
    #region 专辑

    public class BlogAlbumAlbum : Album
    {
        public BlogAlbumAlbum()
        {
        }

        /// <summary>
        /// http://album.tweetblog.example/index.php?d=albumapi&m=albuminfo&time=-1&id=1394530&p=1
        /// </summary>
        /// <param name="previewAlbum"></param>
        /// <returns></returns>
        public static Album createAlbum(BlogAlbumSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
        {
            // Pages hold 12 photos, so the count is PhotoCount / 12 + 1, e.g. 25 photos gives 3
            // pages, 24 also gives 3 with the last empty, and 0 gives 1.
            int pageSize = 12;
            int pageCount = previewAlbum.PhotoCount / pageSize + 1;
            Album album = new BlogAlbumAlbum();

            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            //获取预览信息
            album.CopyFromPreviewAlbum(previewAlbum);

            // The final name comes from GenerateName after the preview data has been copied in.
            album.GenerateName(previewAlbum.Name);

            //获取该专辑下的所有照片列表（必须）
            //http://album.tweetblog.example/index.php?d=albumapi&m=albuminfo&time=-1&id=1394516&p=1

            int index = 1;
            string cookieStr = "";
            cookieStr = site.getCookieString("http://www.example.com");
            cookieStr += @";ad_position_1=%7Bi%3A0%3Bs%3A16%3A%22%E9%A6%96%E9%A1%B5%E5%B7%A6%E4%B8%8A%E8%A7%92%22%3B%7D; TwID=YOUR_TWID; PHPSESSID=YOUR_SESSION_ID; krgoyhb=YOUR_KRGOYHB; member_id=YOUR_MEMBER_ID; memberca=YOUR_MEMBERCA; viewlb=YOUR_VIEWLB";

            // Each page request sets manual cookie posting and the main page as referrer; a page
            // that returns no text is skipped and the loop goes on.
            for (int i = 1; i <= pageCount; i++)
            {
                string imagesUrl = string.Format("http://album.tweetblog.example/index.php?d=albumapi&m=albumview&userid={0}&id={1}&p={2}", site.UserId, album.Id, i);
                //获取该页数据
                site.webRequest.IsManualPostCookie = true;
                site.webRequest.Refer = site.MainPageUrl;
                string html = site.webRequest.getStringData(imagesUrl, site.cc, Encoding.GetEncoding("utf-8"));
                if (string.IsNullOrEmpty(html)) { continue; }
                // Each album_thumb div up to the next "/div>" is one photo candidate; only divs
                // with an anchor that has an href become photos.
                Match divM = Regex.Match(html, @"(?<=<div id=""album_thumb"")[\s\S]+?(?=/div>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                while (divM.Success)
                {
                    string html_div = divM.Value;
                    divM = divM.NextMatch();
                    Match m_aDivUrl = Regex.Match(html_div, @"(?<=<a)[\s\S]+?/a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (m_aDivUrl.Success)
                    {
                        Match m_aurl = Regex.Match(m_aDivUrl.Value, @"(?<=href="")[\s\S]+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (m_aurl.Success)
                        {
                            Match m_description = Regex.Match(html_div, @"(?<=<span)[\s\S]+?/span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            Match m_name = Regex.Match(html_div, @"(?<=<img title="")[\s\S]+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            // The description is the span's text with its class wrapper removed,
                            // or empty when no span matches; the photo name is the running index,
                            // so names go 1, 2, 3 across all pages.
                            string description = m_description.Value.Replace(@"<span class=""f999"">", "").Replace("</span>", "");
                            string name = index.ToString();
                            album.AddPhoto(BlogAlbumPhoto.createPhoto(album, name, index, m_aurl.Value, name, "", "", null, description));

                            // Progress reports the album position among the selected albums and
                            // the photo index against the count from the listing.
                            album.Parent.LastMessage = string.Format("【相册{0}/{1}】正在扫描【{2}】的第【{3}/{4}】张照片的信息", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, index, previewAlbum.PhotoCount);
                            index++;
                        }
                    }
                }
            }

            return album;
        }
    }
    #endregion

    #region 图片

    /// <summary>
    /// Adds nothing to Photo; photos are created through BlogAlbumPhoto.createPhoto in createAlbum.
    /// </summary>
    public class BlogAlbumPhoto : Photo
    {
        public BlogAlbumPhoto()
        {

        }
    }
    #endregion
}
