/*
 * Collects the pictures of one Tieba album and adds them to the album one by one. It reads the
 * quality setting and loads an index page to scrape the total picture count. It then requests the
 * JSON picture list page by page, using the last added picture_id as the cursor for the next
 * request. All requests share the parent's web request object, cookie container and referer.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

using Obremex.CommonLib.Util;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.Baidu
{
    /// <summary>
    /// 贴吧-图片专辑
    /// </summary>
    public class TiebaPicturePhoto : Photo
    {
        public static void createPhotos(Album album, string url, int photoCount, int albumIndex)
        {
            //图片质量
            String quality = Global.config.getValue("TiebaPictureQuality");
            // Any configured value other than "no" enables quality=sample on both the index and
            // list URLs.
            bool needQuality = (quality == "no" ? false : true);

            string username = album.Parent.GetAttributeStringValue("BD_USER_ID_URL_ENCODE");
            string indexUrl = String.Format("http://photo.tieba.baidu.com/photo/h?kw={0}&un={1}{2}", username, album.Id, needQuality ? "&quality=sample" : "");
            string refer = String.Format("http://photo.tieba.baidu.com/photo/u?un={0}&id={1}", username, album.Id);
            string html = WebRequestHelper.getStringDataFromUrl(indexUrl, refer, album.Parent.cc, true);
            if (string.IsNullOrEmpty(html))
                return;
            // Captures the total after the slash in the page's "现在…/N张图片" text; if it is missing,
            // no photos are added.
            string regionPhotoCount = RegexHelper.MatchOnce(html, "现在.*?/(.*?)张图片</span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(regionPhotoCount))
                return;
            // The photoCount argument is replaced by the scraped total. This parse is outside the
            // try block, so non-numeric text throws to the caller.
            photoCount = int.Parse(regionPhotoCount);
            // Assumes 48 pictures per list page plus one extra request: 100 photos give 100/48+1 =
            // 3 pages, and 96 photos also give 3.
            long pageCount = photoCount / 48 + 1;
            // An empty cursor requests the first page. After each added picture the cursor holds
            // that picture's id.
            string startPicId = "";
            int photoIndex = 1;
            // Holds every picture_id seen on any page, so an id that appears again is not added
            // twice.
            Hashtable hash = new Hashtable();
            //列表分页
            for (long pageIndex = 0; pageIndex < pageCount; pageIndex++)
            {
                String listUrl = String.Format(@"http://photo.tieba.baidu.com/photo/bw/picture/list?kw={0}&un={1}&picture_id={2}{3}"
                    , username, album.Id, startPicId, needQuality ? "&quality=sample" : ""); 
                album.Parent.webRequest.Refer = refer;
                //listHtml: {"has_more":1,"photo_list":[{"photo_url":"http://imgsrc.baidu.com/forum/pic/item/24fcc3cec3fdfc033436c798db3f8794a4c2265b.jpg","title":"","create_time":1315622956,"picture_id":"24fcc3cec3fdfc033436c798db3f8794a4c2265b"},
                string listHtml = album.Parent.webRequest.getStringData(listUrl, album.Parent.cc, "utf-8", 2);
                if (string.IsNullOrEmpty(listHtml))
                {
                    Log.OutputInfo("分页获取贴吧用户图片URL错误,用户名:" + username + ",Url:" + listUrl);
                    // A failed page is skipped without moving the cursor, so the next iteration
                    // repeats the same request while the page counter still advances.
                    continue;
                }
                if (!listHtml.StartsWith("{\"has_more\":"))
                {
                    Log.OutputInfo(username + "分页获取贴吧用户图片JSON数据(2)错误,Url:" + listUrl);
                    continue;
                }
                try
                {
                    // The lazy pattern ends each match at the first closing brace. The first match
                    // therefore spans from has_more through the first photo's fields, which still
                    // lets the first picture be read.
                    MatchCollection matches = RegexHelper.Match(listHtml, "{.*?}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    foreach (Match match in matches)
                    {
                        string picId = RegexHelper.MatchOnce(match.Value, @"picture_id"":""(.*?)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (hash.Contains(picId))
                            continue;
                        hash.Add(picId, "");
                        string picUrl = RegexHelper.MatchOnce(match.Value, @"photo_url"":""(.*?)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        // A picture without a URL is skipped, but its id stays in the table.
                        if (string.IsNullOrEmpty(picUrl))
                            continue;
                        album.Parent.LastMessage = String.Format("({0}/{1})正在获取专辑“{2}”第{3}/{4}张图片的信息..."
                                   , albumIndex, album.Parent.SelectedAlbums.Count, album.Name, photoIndex, photoCount);
                        string countPicUrl = picUrl;

                        startPicId = picId;
                        // photoIndex is a 1-based sequence number that counts only the pictures
                        // actually added.
                        album.AddPhoto(Photo.createPhoto(album, countPicUrl, photoIndex, string.Format("{0}", picUrl),
                             picId, "", "", null, ""));
                        photoIndex++;
                    }
                }
                catch (Exception e)
                {
                    // A parse error abandons the rest of this page only; the loop goes on to the
                    // next page.
                    Log.OutputException(e);
                }
            }
        }
    }
}
