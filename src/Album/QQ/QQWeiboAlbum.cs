/*
 * Builds downloadable albums from JSON photo listings fetched through the site's shared web
 * request object and cookie container. createIndexAlbum requests the first page of the account's
 * photo stream and passes it to parseIndexAlbum. parseIndexAlbum adds one photo per size entry
 * and, while the response reports more, fetches and parses the next page. createAlbum instead
 * loops over a page count estimated from the preview album's photo count at 24 per page, parsing
 * each page inline. Every fetch reuses the site's request state, so the Referer header is set
 * before each call.
 */
using System;
using System.Linq;
using Obremex.Download.Gather;
using System.Text.RegularExpressions;
using Obremex.CommonLib;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.IO;
using Newtonsoft.Json.Linq;
using App = Obremex.CommonLib.App;

namespace Obremex.Download.Album.QQ
{
    public class QQWeiboAlbum : Album
    {
        /// <summary>
        /// Parses one page of the photo stream into album, then fetches and parses the next page by
        /// recursion when has_more equals 1. The incoming photo_index is overwritten for each photo
        /// from album.Photos.Count, so numbering continues across pages. The method returns without
        /// adding anything when data or photos is missing.
        /// </summary>
        public static void parseIndexAlbum(string content, Album album, int photo_index, int page_index, QQWeiboSite site, string gtk)
        {
            JObject jo = JObject.Parse(content);
            if (jo == null)
            {
                App.Log.OutputInfo("解析最新照片错误");
                return;
            }
            JObject data = jo["data"] as JObject;
            if (data == null)
                return;
            JArray pics = data["photos"] as JArray;
            if (pics == null)
                return;
            // Both keep the values from the last photo processed. site_name ends up holding that
            // photo's upload time as text and is sent as the _r value of the next-page request.
            String last_photo = "";
            String site_name = "";
            for (int i = 0; i < pics.Count; i++)
            {
                JObject pic = pics[i] as JObject;
                // A non-object entry stops the loop, so the rest of this page's photos are not
                // added.
                if (pic == null)
                    break;
                string desc = "";
                JValue pic_name = pic["name"] as JValue;
                if (pic_name != null)
                {
                    desc = pic_name.Value as string;
                }

                string pic_url = "";
                JValue pic_url_ = pic["url"] as JValue;
                if (pic_url_ != null)
                {
                    pic_url = pic_url_.Value as string;
                    // The url field is stripped of HTML and cut to 100 characters; it becomes the
                    // photo's description, not its download address.
                    pic_url = StringHelper.cutString(HtmlHelper.removeHtmlCode(pic_url), 100, true);
                }

                DateTime? dt = null;
                long unixtime = 0;
                JValue photo_time = pic["uploaded_time"] as JValue;
                if (photo_time != null)
                {
                    // A missing uploaded_time, or a value of 0, leaves unixtime at 0, and dt then
                    // stays null.
                    unixtime = (long)photo_time.Value;
                    site_name = photo_time.Value.ToString();
                }
                if (unixtime > 0)
                {
                    // The result of TimeHelper.toDateTime is shifted forward eight hours.
                    dt = TimeHelper.toDateTime(unixtime).AddHours(8);
                }

                last_photo = desc;

                // Each size entry becomes its own Photo, so a picture listed in three sizes adds
                // three photos.
                JArray pic_sizes = pic["sizes"] as JArray;
                for (int j = 0; j < pic_sizes.Count; j++)
                {
                    JObject pic_size = pic_sizes[j] as JObject;
                    if (pic_size == null)
                        continue;
                    JValue jv_size_url = pic_size["url"] as JValue;
                    if (jv_size_url != null)
                    {
                        // The download URL is the size entry's url with x500.jpg appended.
                        string url = (string)jv_size_url.Value + @"x500.jpg";
                        long size = 1;

                        JValue jv_size_id = pic_size["id"] as JValue;
                        // size stays 1 when id is missing or not an integer. Values 1, 2 and 3 map
                        // to big, middle and small; any other value keeps original and is logged.
                        if ((jv_size_id != null) && (jv_size_id.Type == JTokenType.Integer))
                            size = (long)jv_size_id.Value;

                        string url_type = "original";
                        if (size == 1)
                        {
                            url_type = "big";
                        }
                        else if (size == 2)
                        {
                            url_type = "middle";
                        }
                        else if (size == 3)
                        {
                            url_type = "small";
                        }
                        else
                            App.Log.OutputInfo("pic_size:" + size);
                        // With 5 photos already in the album the next index is 6, and the d5
                        // format names it desc_00006.
                        photo_index = album.Photos.Count + 1;
                        string name = String.Format("{0}_{1:d5}", desc, photo_index);
                        album.AddPhoto(Photo.createPhoto(album, name, photo_index, url, name, "", "", dt, pic_url));
                        // Progress text for the site, built from the page index and the photo
                        // index.
                        album.Parent.LastMessage = String.Format("解析第{0}页的第{1}个照片", page_index, photo_index);
                    }
                }
            }

            JValue has_more = data["has_more"] as JValue;
            if (has_more != null)
            {
                // Only the value 1 triggers another page; any other value ends paging.
                long hm = (long)has_more.Value;
                if (hm == 1)
                {
                    page_index++;
                    // The next-page URL uses the incremented page index, the target account, gtk
                    // and site_name.
                    string url = string.Format(@"http://{2}.v.t.qq.com/asyn/getalbumlist.php?fopageid=-&pageindex={0}&fansuin={2}&picformat=4&gnum=90&qzreferrer=http%3A%2F%2F{2}.v.t.qq.com%2Fphoto-{0}&format=4&gtk={3}&_r={4}", page_index, last_photo, site.TargetAccount, gtk, site_name);
                    string fake_content = site.webRequest.getStringData(url, site.cc, "2370", 2);
                    if (!String.IsNullOrEmpty(fake_content))
                    {
                        // Recursion depth grows by one per page, and an empty response ends the
                        // chain.
                        parseIndexAlbum(fake_content, album, photo_index, page_index, site, gtk);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a QQWeiboAlbum that copies Id, AuthMode and the preview fields and is marked as
        /// planned. It then fetches page 1 of the account's photo stream. An empty response returns
        /// the album with no photos.
        /// </summary>
        public static Album createIndexAlbum(QQWeiboSite site, PreviewAlbum previewAlbum, int albumIndex, string gtk)
        {
            Album digkAlbum = new QQWeiboAlbum();
            digkAlbum.Id = previewAlbum.Id;
            digkAlbum.AuthMode = previewAlbum.AuthMode;
            digkAlbum.Parent = site;
            digkAlbum.Plan = DownloadPlan.Plan;
            digkAlbum.Status = DownloadStatus.Plan;
            digkAlbum.CopyFromPreviewAlbum(previewAlbum);
            digkAlbum.GenerateName(previewAlbum.Name);
            int page_index = 1;
            // Refer and the Referer header are set before the request so the listing is fetched
            // with the account's photo page as referrer.
            site.webRequest.Refer = @"http://user.photo.qq.com/photo";
            int photo_index = 1;
            site.webRequest.SetHeaderValue("Referer", String.Format(@"http://user.photo.qq.com/{0}/photo", site.TargetAccount));
            string getAlbumListUrl = String.Format(@"http://{1}.v.t.qq.com/asyn/getalbumlist.php?fopageid=-&pageindex={0}&fansuin={1}&picformat=4&gnum=90&qzreferrer=http%3A%2F%2F{1}.v.t.qq.com%2Fphoto&format=4&gtk={2}&_r=2531", page_index, site.TargetAccount, gtk);
            string fake_content = site.webRequest.getStringData(getAlbumListUrl, site.cc, "2370", 2);

            if (String.IsNullOrEmpty(fake_content))
                return digkAlbum;

            // Page 1 is passed literally; photo_index is recomputed inside parseIndexAlbum.
            parseIndexAlbum(fake_content, digkAlbum, photo_index, 1, site, gtk);


            return digkAlbum;
        }
        /// <summary>
        /// Collects one named album by paging through the mobile photo listings, 24 photos per
        /// request. Pages that come back empty, or that lack data or photos, are skipped with
        /// continue and do not end the loop.
        /// </summary>
        public static Album createAlbum(QQWeiboSite site, PreviewAlbum previewAlbum, int albumIndex, string gtk)
        {
            App.Log.OutputInfo(String.Format("开始收集相册{0}", previewAlbum.Name));
            Album digkAlbum = new QQWeiboAlbum();
            digkAlbum.Id = previewAlbum.Id;
            digkAlbum.AuthMode = previewAlbum.AuthMode;
            digkAlbum.Parent = site;
            digkAlbum.Plan = DownloadPlan.Plan;
            digkAlbum.Status = DownloadStatus.Plan;
            digkAlbum.CopyFromPreviewAlbum(previewAlbum);
            digkAlbum.GenerateName(previewAlbum.Name);


            int sz = 24;
            // Integer division: 48 photos give 3 pages, 47 give 2, and 0 still requests one page.
            int page = (previewAlbum.PhotoCount / sz) + 1;
            site.webRequest.Refer = @"http://user.photo.qq.com/photo";
            int photo_index = 1;
            for (int i = 1; i <= page; i++)
            {
                // Each page URL carries the page number, page size, album id and gtk, and the
                // Referer is reset for every page.
                string getAlbumPicListUrl = string.Format(@"http://mobile.t.qq.com/photo?_wv=3&u={0}&from=profile#!album/{1}/{2}/{3}/{4}///", site.GuestCode, i, sz, previewAlbum.Id, gtk);
                site.webRequest.SetHeaderValue("Referer", String.Format(@"http://mobile.t.qq.com/photo?_wv=3&u={0}&from=profile#!album/{1}", site.TargetAccount, previewAlbum.Id));

                string fake_content = site.webRequest.getStringData(getAlbumPicListUrl, site.cc, "2370", 2);

                if (String.IsNullOrEmpty(fake_content))
                    continue;

                JObject jo = JObject.Parse(fake_content);
                if (jo == null)
                {
                    App.Log.OutputInfo("解析相册照片列表出错");
                    continue;
                }
                JObject data = jo["data"] as JObject;
                if (data == null)
                    continue;
                JArray pics = data["photos"] as JArray;
                if (pics == null)
                    continue;

                for (int j = 0; j < pics.Count; j++)
                {
                    JObject pic = pics[j] as JObject;
                    if (pic == null)
                        break;
                    string desc = "";
                    JValue pic_name = pic["name"] as JValue;
                    if (pic_name != null)
                    {
                        desc = pic_name.Value as string;
                    }

                    string pic_url = "";
                    JValue pic_url_ = pic["url"] as JValue;
                    if (pic_url_ != null)
                    {
                        pic_url = pic_url_.Value as string;
                        // Unlike the index path, the description comes from the title attribute
                        // inside the url field's HTML. Tags are removed and the text is cut to 100
                        // characters after that.
                        pic_url = RegexHelper.MatchOnce(pic_url, "title=\"(?<pic>.+?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        pic_url = StringHelper.cutString(HtmlHelper.removeHtmlCode(pic_url), 100, true);
                    }

                    DateTime? dt = null;
                    long unixtime = 0;
                    JValue photo_time = pic["uploaded_time"] as JValue;
                    if (photo_time != null)
                    {
                        unixtime = (long)photo_time.Value;
                    }
                    if (unixtime > 0)
                    {
                        dt = TimeHelper.toDateTime(unixtime).AddHours(8);
                    }

                    // As in parseIndexAlbum, each size entry adds a separate photo.
                    JArray pic_sizes = pic["sizes"] as JArray;
                    for (int k = 0; k < pic_sizes.Count; k++)
                    {

                        JObject pic_size = pic_sizes[k] as JObject;
                        if (pic_size == null)
                            continue;
                        JValue jv_size_url = pic_size["url"] as JValue;
                        if (jv_size_url != null)
                        {
                            string url = (string)jv_size_url.Value + @"x500.jpg";
                            long size = 1;

                            JValue jv_size_id = pic_size["id"] as JValue;
                            if ((jv_size_id != null) && (jv_size_id.Type == JTokenType.Integer))
                                size = (long)jv_size_id.Value;

                            string url_type = "original";
                            if (size == 1)
                            {
                                url_type = "big";
                            }
                            else if (size == 2)
                            {
                                url_type = "middle";
                            }
                            else if (size == 3)
                            {
                                url_type = "small";
                            }
                            else
                                App.Log.OutputInfo("pic_size:" + size);
                            // Here photo_index is a running counter incremented after each added
                            // photo, so names run desc_00001, desc_00002 and so on across all
                            // pages.
                            string name = String.Format("{0}_{1:d5}", desc, photo_index);
                            digkAlbum.AddPhoto(Photo.createPhoto(digkAlbum, name, photo_index, url, name, "", "", dt, pic_url));
                            photo_index++;
                            digkAlbum.Parent.LastMessage = String.Format("解析第{0}个相册的{1}照片{2}/{3}", albumIndex, digkAlbum.Parent.SelectedAlbums.Count, digkAlbum.Name, photo_index, previewAlbum.PhotoCount);
                        }
                    }
                }
            }
            // The album is returned even if every page was skipped, and it then has no photos.
            return digkAlbum;

        }
    }
}
