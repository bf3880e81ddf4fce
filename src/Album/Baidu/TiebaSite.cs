/*
 * Turns user input into a Tieba user's start page, lists that user's posts as preview albums and
 * builds the ones chosen in a dialog. getStartURL must run first: it resets Attributes and stores
 * the nickname and its URL-encoded form, qmUsername, which QueryAlbums, getAlbums and
 * TiebaAlbum.createPhotos read. QueryAlbums fetches the first start URL and parses its HTML, plus
 * further pages from a JSON endpoint, into PreviewAlbums. It then shows the selection form and
 * creates a TiebaAlbum for each selected entry while the gather manager allows running.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obremex.Download.Album;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaSite : Site
    {
        public TiebaSite()
            : base()
        {
            CurrentTemplate = new TiebaTemplate();
        }

        /// <summary>
        /// Any non-empty string passes, whether it is an address or a bare user name; null and
        /// empty fail.
        /// </summary>
        public override bool Init(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据传入的参数获取对应的地址
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override List<string> getStartURL(string args)
        {
            List<string> urls = new List<string>();
            // Clearing first keeps a nickname from earlier input from surviving when this input
            // yields none.
            this.Attributes.Clear();
            string nickname = "";
            if (args.StartsWith("http://"))
            {
                string content = webRequest.getStringData(args, this.cc, "UTF-8", 2);
                if (!string.IsNullOrEmpty(content))
                {
                    // The name is read from the page script first, with the album page title as a
                    // fallback; if both miss, no URL is returned.
                    nickname = Obremex.CommonLib.Util.RegexHelper.MatchOnce(content, @"un: '(?<name>.+?)',", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (string.IsNullOrEmpty(nickname))
                    {
                        nickname = Obremex.CommonLib.Util.RegexHelper.MatchOnce(content, @"<title>(?<name>.+?)的个人相册</title>", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                }
            }
            else
            {
                nickname = args;
            }

            if (!string.IsNullOrEmpty(nickname))
            {
                SetAttributeStringValue("nickname", nickname);
                // The name is encoded with Encoding.Default rather than the UTF-8 used to read
                // pages. ToUpper covers the whole result, so escapes read like %E5 and ASCII
                // letters in the name are upper-cased too.
                string searchUsername=System.Web.HttpUtility.UrlEncode(nickname, System.Text.Encoding.Default).ToUpper();
                SetAttributeStringValue("qmUsername", searchUsername);
                string searchurl = string.Format("http://tieba.baidu.com/home/main?un={0}", searchUsername);
                urls.Add(searchurl);
            }

            // An empty list means no name was found; QueryAlbums then returns false once these are
            // its StartUrls.
            return urls;
        }

        /// <summary>
        /// 查询专辑列表
        /// </summary>
        /// <returns></returns>
        public override bool QueryAlbums()
        {
            if (StartUrls.Count == 0)
            {
                return false;
            }

            string url = StartUrls[0];
            AlbumSelectForm form = new AlbumSelectForm(this);
            this.Name = "贴吧 - " + Attributes["nickname"].ToString();
            LastMessage = "正在查询相册列表...";
            getAlbums(url);
            LastMessage = "查询结束";

            // Cancel returns false with no album created.
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }

            // tempIndex is 1-based and becomes the album's position in its progress message.
            int tempIndex = 1;
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                // When running is disabled the loop stops, yet the method still returns true with
                // the albums built so far.
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }

                Album album = TiebaAlbum.createAlbum(this, previewAlbum, tempIndex);
                if (album != null)
                {
                    this.Albums.Add(album);
                }

                tempIndex++;
            }

            return true;
        }

        /// <summary>
        /// 获取专辑总数
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private int getAlbumCount(string content)
        {
            // The dots in the pattern are unescaped and match any character; the digits after it
            // are the count getAlbums pages by, and 0 is returned when they are absent.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(content, @"(?<=TB.user.m = )\d+", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (match.Success)
            {
                return int.Parse(match.Value);
            }

            return 0;
        }

        /// <summary>
        /// 查询一页的结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private void queryAlbum4Page(string data)
        {
            // Only a photo-list block that also contains theme-wid is parsed; without one the page
            // adds nothing.
            System.Text.RegularExpressions.Match alltieMatch = System.Text.RegularExpressions.Regex.Match(data, @"<ul id=""photo-list"" class=""clearfix"">.+?theme-wid.+?</ul>", System.Text.RegularExpressions.RegexOptions.Singleline);
            if (!alltieMatch.Success)
            {
                return;
            }

            //取图片部分
            for (System.Text.RegularExpressions.Match imgMatch = System.Text.RegularExpressions.Regex.Match(alltieMatch.Value, @"(?<=<li>).+?(?=</li>)", System.Text.RegularExpressions.RegexOptions.Singleline);
                imgMatch.Success; imgMatch = imgMatch.NextMatch())
            {
                System.Text.RegularExpressions.Match cover = System.Text.RegularExpressions.Regex.Match(imgMatch.Value, "(?<=<img src=\").+?(?=\")");
                System.Text.RegularExpressions.Match title = System.Text.RegularExpressions.Regex.Match(imgMatch.Value, "(?<=title=\").+?(?=\")");
                System.Text.RegularExpressions.Match count = System.Text.RegularExpressions.Regex.Match(imgMatch.Value, @"(?<=<span class=""thread-all"">).+?(?=</span>)");
                System.Text.RegularExpressions.Match value = System.Text.RegularExpressions.Regex.Match(imgMatch.Value, "(?<=href=\").+?(?=\")");
                // Takes the digits right after /p/ or post_id= in the link, so /p/12345?pn=1 gives
                // 12345; on no match, Match.ToString gives an empty id.
                System.Text.RegularExpressions.Match time = System.Text.RegularExpressions.Regex.Match(value.Value, @"(?=(?<=(/p/|post_id=)))\d+");
                string tid = time.ToString();
                PreviewAlbum previewAlbum = new PreviewAlbum();
                previewAlbum.Name = title.Success ? Obremex.CommonLib.IO.Path.replaceKeyword(title.Value, 80) : "";
                previewAlbum.Id = tid;
                // Index counts on from albums already added, so it stays 1-based and unbroken
                // across pages.
                previewAlbum.Index = this.PreviewAlbums.Count + 1;
                previewAlbum.Url = value.Success ? value.Value : "";
                previewAlbum.ClassName = "default";
                previewAlbum.PreviewUrl = cover.Success ? cover.Value : "";
                previewAlbum.AuthMode = Obremex.Download.Gather.AuthMode.Public;
                previewAlbum.HasRight = true;
                // The count text must be plain digits, or int.Parse throws FormatException.
                previewAlbum.PhotoCount = count.Success ? int.Parse(count.Value) : 0;
                previewAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);
                this.PreviewAlbums.Add(previewAlbum);
            }
        }
        /// <summary>
        /// 查询相册列表
        /// </summary>
        /// <param name="url"></param>
        private void getAlbums(string url)
        {
            List<PreviewAlbum> albums = new List<PreviewAlbum>();
            string qmUsername = this.Attributes["qmUsername"].ToString();
            if (!string.IsNullOrEmpty(qmUsername))
            {
                // Unlike the photo requests, the list pages are read without the site's cc.
                string content = webRequest.getStringData(url, null, "UTF-8", 2);
                if (string.IsNullOrEmpty(content))
                {
                    return;
                }

                // Page one is parsed straight from the fetched HTML, and the album count comes
                // from the same page.
                this.queryAlbum4Page(content);

                //pn 30一页，页数，相册数
                int albumCount = this.getAlbumCount(content);
                // Each page holds 30 entries and one page is added: 75 albums gives 75 / 30 + 1 =
                // 3 pages, so pages 2 and 3 come from the JSON endpoint below.
                int pageCount = (albumCount / 30) + 1;

                for (int j = 2; j <= pageCount; j++)
                {
                    string albumListUrl = string.Format("http://tieba.baidu.com/f/profile/ajax?un={0}&pn={1}&problem=&tbs=&action=my_post", qmUsername, j);
                    string d = webRequest.getStringData(albumListUrl, null, "UTF-8", 2);
                    // The HTML fragment sits in no.data of the JSON reply. An empty reply, or one
                    // missing either level, is skipped.
                    if (string.IsNullOrEmpty(d))
                        continue;
                    Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Parse(d);
                    if (o == null)
                        continue;
                    Newtonsoft.Json.Linq.JObject no = o["no"] as Newtonsoft.Json.Linq.JObject;
                    if (no == null)
                        continue;
                    Newtonsoft.Json.Linq.JValue data = no["data"] as Newtonsoft.Json.Linq.JValue;
                    if (data == null)
                        continue;
                    // The fragment goes through the same HTML parser as page one, so it must carry
                    // the same photo-list markup.
                    this.queryAlbum4Page(data.Value.ToString());
                }
            }
        }
    }
}
