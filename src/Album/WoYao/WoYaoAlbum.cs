/*
 * Builds a download album from a preview entry and fills it with photos gathered from the site's
 * pages and a JSON photo API. The factory copies identity and auth data from the preview, links
 * the album to its site, names it, then calls the photo gatherer. The gatherer reads the web
 * request, cookies and charset of the WoYaoSite through Parent. It scrapes photo ids from the
 * album page, requests each photo's JSON record, unwraps the callback wrapper, and adds one Photo
 * per distinct id while posting progress text to the site. It also calls itself for script blocks
 * that carry photo ids.
 */
using System;
using Obremex.Download.Gather;
using Obremex.Download;
using Obremex.CommonLib.Util;
using Obremex.ThirdPart;
using Obremex.Framework;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obremex.Download.Album.WoYao
{
    public class WoYaoAlbum : Album
    {

        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex)
        {
            WoYaoAlbum album = new WoYaoAlbum();
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            // Parent must be set before createPhotos, which casts it to WoYaoSite for its request
            // object; a Parent of another type makes the cast yield null and the first request
            // throw.
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            // Naming comes before gathering because the progress messages include Name.
            album.GenerateName(previewAlbum.Name);
            album.createPhotos(previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);
            return album;

        }

        /// <summary>
        /// Older gatherer: pulls an album id from a link in the page, then requests a photo info
        /// list whose photo_list entries each give url, share_url and lloc.
        /// </summary>
        public void createPhotos_old(string url, int photoCount, int albumIndex)
        {
            WoYaoSite site = Parent as WoYaoSite;
            string html = site.webRequest.getStringData(url, site.cc, site.CurrentTemplate.CharSet, 2);
            // An empty or failed page fetch leaves the album with no photos.
            if (string.IsNullOrEmpty(html))
            {
                return;
            }
            string preUrl = string.Format(@"http://tuan.qq.com/wl/getphotolink?uin={0}&log_info=&albumid=", site.UserId);
            // Captures 30 to 100 non-space characters after the link prefix that end before an
            // ampersand; the match is greedy, so it stops at the last ampersand within that span.
            string albumid = RegexHelper.MatchOnce(html, preUrl + @"(?<id>\S{30,100})&", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            int pageSize = 24;
            int pageCount = photoCount / pageSize;
            Hashtable hs = new Hashtable();
            int pageIndex = 1;
            // Runs the same request twice; the id table keeps the second pass from adding photos
            // already seen.
            for (int i = 0; i <= 1; i++)
            {
                string searchUrl = string.Format(@"http://tuan.qq.com/cgi-bin/gpa/fcg_album_photo_info_qq_new?uin={0}&"
                + @"begin=&num=120&albumid={1}&r=0.17937800144683662&reinfo=GBKZ%B9%DA%BD%AD%3A%D3%C2%D1%D4%20%CF%C4%C8%F118%C9%CF%BA%A3%C2%ED%C8%F8%CA%B7%C6%A4+M5&"
                + @"qzreferrer=http://user.qzone.qq.com/", site.UserId, albumid);
                string content = site.webRequest.getStringData(searchUrl, Parent.cc, site.CurrentTemplate.CharSet, 2);
                if (!string.IsNullOrEmpty(content))
                {
                    // Strips the callback wrapper so only JSON remains, e.g.
                    // _Callback({"data":{}}) becomes {"data":{}}; Replace drops every occurrence
                    // of the prefix, and text that is not valid JSON makes Parse throw out of this
                    // method.
                    string ct = content.Replace("_Callback(", "");
                    if (ct.EndsWith(")"))
                    {
                        ct = ct.Substring(0, ct.Length - 1);
                    }
                    JObject jo = JObject.Parse(ct);
                    if (jo != null)
                    {
                        JObject dataJo = jo["data"] as JObject;
                        if (dataJo != null)
                        {
                            JArray photoValuesJA = dataJo["photo_list"] as JArray;
                            if (photoValuesJA != null)
                            {
                                for (int b = 0; b < photoValuesJA.Count; b++)
                                {
                                    JObject photoValueJO = photoValuesJA[b] as JObject;
                                    if (photoValueJO != null)
                                    {
                                        JValue url_precise_jv = photoValueJO["url"] as JValue;
                                        if (url_precise_jv != null)
                                        {
                                            string originalUrl = url_precise_jv.Value as string;
                                            if (!string.IsNullOrEmpty(originalUrl))
                                            {
                                                JValue pageUrl_jv = photoValueJO["share_url"] as JValue;
                                                if (pageUrl_jv != null)
                                                {
                                                    string pageUrl = pageUrl_jv.Value as string;
                                                    JValue id_jv = photoValueJO["lloc"] as JValue;
                                                    if (id_jv != null)
                                                    {
                                                        string id = id_jv.Value as string;
                                                        // Photos are keyed by lloc, so each id is added once
                                                        // per call; pageIndex counts only added photos,
                                                        // giving 1, 2, 3 for three distinct ids.
                                                        if (!hs.Contains(id))
                                                        {
                                                            hs.Add(id, id);
                                                            this.AddPhoto(Photo.createPhoto(this, originalUrl, pageIndex, id, pageUrl));
                                                            // Progress shows the album position among the
                                                            // selected albums, the album name, the zero-based
                                                            // array position b and the expected total.
                                                            Parent.LastMessage = string.Format(@"正在采集第 {0}/{1} 个专辑 {2}， 第 {3} 张图片地址，共计 {4} 张图片", albumIndex, Parent.SelectedAlbums.Count, Name, b, photoCount);
                                                            pageIndex++;
                                                        }
                                                    }
                                                }

                                            }

                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Scrapes the album page, queries the photo API once per pid found in the list items, then
        /// follows photo ids in view scripts by calling itself.
        /// </summary>
        public void createPhotos(string url, int photoCount, int albumIndex)
        {
            WoYaoSite site = Parent as WoYaoSite;
            string html = site.webRequest.getStringData(url, site.cc, site.CurrentTemplate.CharSet,2);
            if (string.IsNullOrEmpty(html))
            {
                return;
            }
            string preUrl = string.Format(@"http://api.weibo.com/2/photo/list.json?source=APP_KEY&uid={0}&need_count=1&count=50&trim_list=0", site.UserId);
            string albumid = RegexHelper.MatchOnce(html, preUrl + @"(?<id>\S{5,100})&", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // The dedup table and counter are local, so ids are filtered only within one call and
            // a nested call restarts numbering at 1.
            Hashtable hs = new Hashtable();
            int pageIndex = 1;


            // Greedy span from the author photos block to the last tab-list marker after it; the
            // list item scan below looks only inside this text.
            string t = RegexHelper.MatchOnce(html, @"<div class=""author_photos"">(?<v>\S.+)<div class=""tab-list-wrap"" node-type=""photo_term_boxs"">", RegexOptions.Singleline | RegexOptions.IgnoreCase);

            // The lazy match takes each li up to its first closing tag; an li with no space after
            // the tag name is not matched.
            MatchCollection mcs = RegexHelper.Match(t, @"<li ([^>]*)>(?<v>\S.+?)</li>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

            foreach (Match match in mcs)
            {
                // Checked before each item so a stop request ends gathering promptly; photos
                // already added stay in the album.
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }
                string innerT = RegexHelper.MatchOnce(match.Value, @"picInfo='(?<v>\S+)'", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                // When no picInfo is found this leaves only the scheme, the pid match then fails
                // and the item is skipped.
                innerT = @"http://" + innerT;

                // A pid is letters, digits or underscores, e.g. pid=abc_12&x=1 gives abc_12.
                string pd = RegexHelper.MatchOnce(innerT, @"pid=(?<v>\w+)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (!string.IsNullOrEmpty(pd))
                {
                    string searchUrl = string.Format(@"http://api.weibo.com/2/photo/list.json?source=APP_KEY&uid={0}&need_count=1&count=50&trim_list=0&pid={1}", site.UserId, pd);
                    string content = site.webRequest.getStringData(searchUrl, Parent.cc, site.CurrentTemplate.CharSet,2);
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Unwraps the callback as in the older gatherer; here the fields sit
                        // directly under data, one photo per response.
                        string ct = content.Replace("_Callback(", "");
                        if (ct.EndsWith(")"))
                        {
                            ct = ct.Substring(0, ct.Length - 1);
                        }
                        JObject jo = JObject.Parse(ct);
                        if (jo != null)
                        {
                            JObject dataJo = jo["data"] as JObject;
                            if (dataJo != null)
                            {
                                JValue url_precise_jv = dataJo["url"] as JValue;
                                if (url_precise_jv != null)
                                {
                                    string originalUrl = url_precise_jv.Value as string;
                                    if (!string.IsNullOrEmpty(originalUrl))
                                    {
                                        JValue pageUrl_jv = dataJo["share_url"] as JValue;
                                        if (pageUrl_jv != null)
                                        {
                                            string pageUrl = pageUrl_jv.Value as string;
                                            JValue id_jv = dataJo["lloc"] as JValue;
                                            if (id_jv != null)
                                            {
                                                string id = id_jv.Value as string;
                                                if (!hs.Contains(id))
                                                {
                                                    hs.Add(id, id);
                                                    this.AddPhoto(Photo.createPhoto(this, id, pageIndex, originalUrl, pageUrl));
                                                    // Progress uses pageIndex, the one-based count of
                                                    // photos added in this call.
                                                    Parent.LastMessage = string.Format(@"正在采集第 {0}/{1} 个专辑 {2}， 第 {3} 张图片地址，共计 {4} 张图片", albumIndex, Parent.SelectedAlbums.Count, Name, pageIndex, photoCount);
                                                    pageIndex++;
                                                }
                                            }

                                        }

                                    }

                                }
                            }
                        }
                    }
                }

            }


            {
                // Second pass over the whole page: the text between the plc_photo div and the next
                // div with an empty id, matched lazily.
                string po = RegexHelper.MatchOnce(html, @"<div id=""plc_photo""(?<v>\S.+?)<div id="""">", RegexOptions.Singleline | RegexOptions.IgnoreCase);

                {
                    // Each FM.view script block is a candidate; only blocks that mention photo_id
                    // are followed.
                    MatchCollection c = RegexHelper.Match(po, @"<script>FM.view\(\{(?<v>\S.+?)</script>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

                    foreach (Match match in c)
                    {
                        if (match.Value.Contains("photo_id"))
                        {
                            // The digits after photo_id= become the pid; with no digits the URL
                            // ends in pid= and is still requested.
                            string gf = RegexHelper.MatchOnce(match.Value, @"photo_id=(?<v>\d+)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                            gf = @"http://api.weibo.com/2/photo/list.json?source=APP_KEY&uid=" + site.UserId + @"&need_count=1&count=50&trim_list=0&pid=" + gf;
                            // The API URL is passed as the page URL, so its response becomes the
                            // html of a nested call that repeats both passes with its own dedup
                            // table and adds photos to this same album.
                            createPhotos(gf, photoCount, albumIndex);
                        }
                    }
                }
            }

        }
    }
}
