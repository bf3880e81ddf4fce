/*
 * Fills an album with photos read from a paged JSON photo list. createPhotos works out how many
 * pages of 24 items to request and fetches each one with the parent site's web request and
 * cookies. It hands the text to detachPhotos, which walks the content.prolist array and adds one
 * photo per item that has smallimg, title and vid values. Photos are numbered from the album's
 * running photo count, so numbering carries on across pages.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;
using Obremex.Framework;

namespace Obremex.Download.Album.Others
{
    public class DuiTangPhoto : Photo
    {
        /// <summary>
        /// Parsing goes content, then prolist, then each item. A missing content object adds
        /// nothing and logs nothing, while a missing prolist logs a format message. Items without
        /// smallimg, title or vid are passed over.
        /// </summary>
        public static void detachPhotos(Album album, string content, int photoCount, int startIndex) {
            if (string.IsNullOrEmpty(content)) {
                return;
            }

            JObject jo = JObject.Parse(content);
            if (jo == null) {
                Log.OutputInfo(string.Format("相册{0}的照片列表的内容格式不正确", album.Name));
                return;
            }
            JObject o = jo["content"] as JObject;
            if (o != null)  {
                JArray ja = o["prolist"] as JArray;
                if (ja == null)  {
                    Log.OutputInfo(string.Format("相册{0}的照片列表的内容格式不正确", album.Name));
                    return;
                }

                for (int i = 0; i < ja.Count; i++) {
                    JObject jo1 = ja[i] as JObject;
                    if (jo1 == null) {
                        return;
                    }
                    string picture = "";
                    JValue jv = null;
                    jv = jo1["smallimg"] as JValue;
                    if (jv != null) {
                        picture = jv.Value.ToString();

                        string title = "";
                        JValue jv1 = jo1["title"] as JValue;
                        if (jv1 != null) {
                            title = jv1.Value.ToString();

                            // Only the first tag-like match is looked up; Replace then removes
                            // every copy of that same text, while tags written differently stay in
                            // the title.
                            string title1 = RegexHelper.MatchOnce(title, "</?\\w+[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (!string.IsNullOrEmpty(title1)) {
                                title = title.Replace(title1, "");
                            }

                            string vid = "";
                            JValue jv2 = jo1["vid"] as JValue;
                            if (jv2 != null) {
                                vid = jv2.Value.ToString();
                                // Numbering follows the album's current photo count: with 24
                                // photos already held, this one is number 25, and the same figure
                                // is shown as progress against photoCount.
                                int fileIndex = album.Photos.Count + 1;
                                album.Parent.LastMessage = string.Format("第{0}张 总共{1}张 {2}", fileIndex, photoCount, vid);

                                album.AddPhoto(Photo.createPhoto(album, title, fileIndex, picture, vid, "", "", null, ""));
                            }
                        }
                    }
                }
            }

        }


        public static void createPhotos(Album album, string url, int photoCount, int albumIndex) {
           
            int userSize = 24;
            // The count is divided by the page size and one is added: 30 photos give 30/24+1 = 2
            // pages, and a count of 0 still requests one page.
            int pageCount = photoCount / userSize + 1;
            for (int i = 1; i <= pageCount; i++) {
                string url1 = string.Format("http://shop.merchant-photos.example/index.php/Com/Api/getProList?memberid=3957&typeid=3958&tid={0}&model=1&orderby=click&page={1}", album.Id, i);
                string content = album.Parent.webRequest.getStringData(url1, album.Parent.cc, "UTF-8", 2);
                detachPhotos(album, content, photoCount, i * userSize);
            }
        }
    }
}
