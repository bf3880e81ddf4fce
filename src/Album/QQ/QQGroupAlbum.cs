/*
 * Builds the download album for one QQ album selected in QQGroupSite and fills it with photos.
 * createAlbum copies the preview's details and returns early when the album has no rights or no
 * URL. Otherwise it computes g_tk with the site's script engine and passes it to createPhotos.
 * createPhotos pages through the photo list with the site's shared request object piwr and unwraps
 * each reply with getPhotoList. It turns every entry into a Photo through getString and
 * getUploadTime, and stops early whenever GatherManager disables running.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.QQ
{
    /// <summary>
    /// QQ相册中选中的一个相册
    /// 按 QQGroupSite 生成的相册地址分页读取照片列表，每页 500 张，逐张加入下载
    /// </summary>
    public class QQGroupAlbum : Album
    {
        /// <summary>
        /// 每页读取的照片数，与 QQGroupSite 读取相册列表的分页大小相同
        /// </summary>
        private const int PageSize = 500;

        /// <summary>
        /// 生成相册并加入其中的照片；没有权限的相册只生成空相册
        /// </summary>
        /// <param name="site"></param>
        /// <param name="previewAlbum"></param>
        /// <returns></returns>
        public static Album createAlbum(QQGroupSite site, PreviewAlbum previewAlbum)
        {
            Obremex.CommonLib.App.Log.OutputInfo(string.Format("开始收集相册：{0}", previewAlbum.Name));
            QQGroupAlbum album = new QQGroupAlbum();
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            album.Parent = site;
            // A new album starts in the Plan state, for both its plan and its status.
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            // Without rights, the album is returned with its copied details but no photos.
            if (!previewAlbum.HasRight)
            {
                Obremex.CommonLib.App.Log.OutputInfo(string.Format("您没有权限下载相册：{0}", previewAlbum.Name));
                return album;
            }
            // 相册地址由 QQGroupSite.QueryAlbumsBySilent 生成（含 uin、albumid）
            if (string.IsNullOrEmpty(previewAlbum.Url))
            {
                return album;
            }

            // g_tk 与查询相册列表时相同：由 photo.qq.com 的 uin cookie 经脚本 getGTK 算出
            object[] gtkArgs = new object[] { site.getCookieValue("photo.qq.com", "uin") };
            // Run takes its arguments by ref as an object array, and the resulting g_tk goes
            // unchanged into every page URL.
            object gtk = site.MSScriptControl.Run("getGTK", ref gtkArgs);

            album.createPhotos(site, previewAlbum, gtk);
            return album;
        }

        /// <summary>
        /// 分页读取照片列表。页数为 PhotoCount / 500 + 1，某页读取或解析失败时跳过该页
        /// </summary>
        private void createPhotos(QQGroupSite site, PreviewAlbum previewAlbum, object gtk)
        {
            // 在选中列表中的位置，仅用于进度信息
            int albumIndex = site.SelectedAlbums.IndexOf(previewAlbum) + 1;
            // Example: 1200 photos give 1200 / 500 + 1 = 3 pages, requested with offsets 0, 500
            // and 1000.
            int pageCount = previewAlbum.PhotoCount / PageSize + 1;
            // 相册内照片的序号，只在加入照片时增加
            int photoIndex = 1;

            // 与查询相册列表相同的来源页，Cookie 头已由 QQGroupSite.Login 设在 piwr 上
            site.piwr.Refer = "http://h5.qzone.qq.com/h5app/getPhotoListView";
            for (int page = 0; page < pageCount; page++)
            {
                // This is checked before each page, so a stop request ends paging while photos
                // already added stay in the album.
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }
                // previewAlbum.Url must already contain a query string, because the parameters are
                // appended with &.
                string url = string.Format("{0}&g_tk={1}&offset={2}&limit={3}", previewAlbum.Url, gtk, page * PageSize, PageSize);
                string content = site.piwr.getStringData(url, null, Encoding.UTF8);
                if (string.IsNullOrEmpty(content))
                {
                    Obremex.CommonLib.App.Log.OutputInfo(string.Format("获取照片列表失败：{0}，地址：{1}", this.Name, url));
                    // A failed page is logged and skipped. photoIndex is untouched, so the next
                    // page's photos continue the numbering without a gap.
                    continue;
                }

                JArray photos = getPhotoList(content);
                if (photos == null)
                {
                    Obremex.CommonLib.App.Log.OutputInfo(string.Format("解析照片列表出错：{0}，地址：{1}", this.Name, url));
                    continue;
                }

                for (int i = 0; i < photos.Count; i++)
                {
                    JObject photo = photos[i] as JObject;
                    if (photo == null)
                    {
                        continue;
                    }
                    // 优先下载原图，普通大图作为备用地址
                    string photoUrl = getString(photo, "raw");
                    string urlBak = getString(photo, "url");
                    // With no raw address, the normal url becomes the main address and no backup
                    // is kept. With neither address, the entry is dropped without using up a
                    // number.
                    if (string.IsNullOrEmpty(photoUrl))
                    {
                        photoUrl = urlBak;
                        urlBak = "";
                    }
                    if (string.IsNullOrEmpty(photoUrl))
                    {
                        continue;
                    }

                    string photoId = getString(photo, "lloc");
                    // lloc is preferred as the photo id and id is the fallback; both may be empty.
                    if (string.IsNullOrEmpty(photoId))
                    {
                        photoId = getString(photo, "id");
                    }
                    // 同名照片加上序号区分，如第 7 张 "IMG" 为 "IMG_00007"，无名称时只用序号
                    string title = HtmlHelper.removeHtmlCode(getString(photo, "name"));
                    string name = string.IsNullOrEmpty(title) ? photoIndex.ToString("d5") : string.Format("{0}_{1:d5}", title, photoIndex);
                    string desc = HtmlHelper.removeHtmlCode(getString(photo, "desc"));

                    // photoIndex serves as both the photo number and the name suffix.
                    this.AddPhoto(Photo.createPhoto(this, photoId, photoIndex, photoUrl, name, "", urlBak, getUploadTime(photo), desc));
                    // Example status: "(2/5)正在获取:Trip 37/1200" for the 37th photo of the second of
                    // five selected albums.
                    site.LastMessage = string.Format("({0}/{1})正在获取:{2} {3}/{4}", albumIndex, site.SelectedAlbums.Count, this.Name, photoIndex, previewAlbum.PhotoCount);
                    photoIndex++;
                }
            }
        }

        /// <summary>
        /// 取出照片数组 data.photoList（部分返回为 data.photos）；内容不是 JSON 或缺少数组时返回 null
        /// </summary>
        private static JArray getPhotoList(string content)
        {
            // 返回可能带回调函数包裹（JSONP），取第一个 "{" 到最后一个 "}" 之间的 JSON
            int start = content.IndexOf('{');
            int end = content.LastIndexOf('}');
            // Example: "cb({"data":{...}});" is cut down to the object between the first { and the
            // last }.
            if (start < 0 || end <= start)
            {
                return null;
            }
            string block = content.Substring(start, end - start + 1);
            JObject root;
            try
            {
                root = JObject.Parse(block);
            }
            catch (JsonException e)
            {
                // Only JSON parse errors are caught; they are logged and treated like a missing
                // list.
                Obremex.CommonLib.App.Log.OutputException(e);
                return null;
            }
            JObject data = root["data"] as JObject;
            if (data == null)
            {
                return null;
            }
            // A key that is present but is not an array counts as missing, so the fallback key is
            // tried.
            JArray photos = data["photoList"] as JArray;
            if (photos == null)
            {
                photos = data["photos"] as JArray;
            }
            return photos;
        }

        /// <summary>
        /// 上传时间：数字为 Unix 秒（加 8 小时为北京时间），文本按日期解析；没有时为 null
        /// </summary>
        private static DateTime? getUploadTime(JObject photo)
        {
            JValue value = photo["uploadtime"] as JValue;
            if (value == null || value.Value == null)
            {
                return null;
            }
            // Integer values are Unix seconds; zero or a negative value means no time.
            if (value.Type == JTokenType.Integer)
            {
                long unixTime = (long)value.Value;
                if (unixTime > 0)
                {
                    return TimeHelper.toDateTime(unixTime).AddHours(8);
                }
                return null;
            }
            DateTime dt;
            // Any other value, such as text, is parsed with DateTime.TryParse under the current
            // culture, and a failed parse gives null.
            if (DateTime.TryParse(value.Value.ToString(), out dt))
            {
                return dt;
            }
            return null;
        }

        /// <summary>
        /// 取字符串字段，缺少或为 null 时为空字符串
        /// </summary>
        private static string getString(JObject obj, string key)
        {
            JValue value = obj[key] as JValue;
            // Missing keys, JSON null, and nested objects or arrays all read as the empty string,
            // while numbers come back as their text.
            if (value == null || value.Value == null)
            {
                return "";
            }
            return value.Value.ToString();
        }
    }
}
