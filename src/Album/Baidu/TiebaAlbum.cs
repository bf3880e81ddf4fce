/*
 * Builds an album for one entry a user picked on a Tieba site and fills it with photos.
 * createAlbum copies the id, auth mode and name from the preview, links the album to its site and
 * marks it planned, then calls createPhotos. createPhotos pages through a JSON post list for the
 * user whose encoded name TiebaSite.getStartURL stored under qmUsername. It turns each list entry
 * into a TiebaPhoto and writes progress to the site's LastMessage.
 */
using System;
using Obremex.Download.Album;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaAlbum : Album
    {
        /// <summary>
        /// 创建专辑
        /// </summary>
        /// <param name="site"></param>
        /// <param name="previewAlbum"></param>
        /// <param name="albumIndex"></param>
        /// <returns></returns>
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex)
        {
            TiebaAlbum album = new TiebaAlbum();
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            // Parent has to be set before createPhotos runs, because that method reads the encoded
            // user name and the cc value from the site.
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);
            album.createPhotos(previewAlbum.Url,previewAlbum.PhotoCount, albumIndex);
            return album;
        }

        /// <summary>
        /// 获取专辑的照片
        /// </summary>
        public void createPhotos(string url,int photoCount, int albumIndex)
        {
            string qmUsername = this.Parent.Attributes["qmUsername"].ToString();
            //多页
            int perPageCount = 200;
            // One page holds up to 200 entries and one page is always added, so 450 photos gives
            // 450 / 200 + 1 = 3 requests, and 0 photos still gives 1.
            int pageCount = photoCount / perPageCount + 1;
            for (int j = 0; j < pageCount; j++)
            {
                int startIndex = j * perPageCount;
                int endIndex = startIndex + perPageCount - 1;
                if (endIndex > photoCount)
                {
                    endIndex = photoCount;
                }

                if (startIndex > photoCount)
                {
                    startIndex = photoCount;
                }
                // The page number sent is 1-based, j + 1.
                string photoUrl = string.Format("http://tieba.baidu.com/f/profile/ajax?un={0}&pn={1}&problem=&tbs=&action=my_post", qmUsername, j + 1, startIndex, endIndex);
                string photoList = Parent.webRequest.getStringData(photoUrl, Parent.cc, "UTF-8", 2);

                if (!string.IsNullOrEmpty(photoList))
                {
                    Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Parse(photoList);
                    if (o == null)
                        continue;
                    Newtonsoft.Json.Linq.JObject data = o["no"] as Newtonsoft.Json.Linq.JObject;
                    if (data == null)
                        continue;
                    Newtonsoft.Json.Linq.JArray obj = data["list"] as Newtonsoft.Json.Linq.JArray;
                    if (obj == null)
                        continue;
                    for (int i = 0; i < obj.Count; i++)
                    {
                        Newtonsoft.Json.Linq.JObject imgJobject = obj[i] as Newtonsoft.Json.Linq.JObject;
                        // A malformed entry, or one missing title, sum or umg_url, ends the loop
                        // for the whole page instead of skipping only that entry.
                        if (imgJobject == null)
                            break;

                        Newtonsoft.Json.Linq.JValue codeJvalue = imgJobject["title"] as Newtonsoft.Json.Linq.JValue;
                        if (codeJvalue == null)
                            break;
                        string tid = codeJvalue.Value as string;
                        Newtonsoft.Json.Linq.JValue orderJvalue = imgJobject["sum"] as Newtonsoft.Json.Linq.JValue;
                        if (orderJvalue == null)
                            break;
                        // Json.NET keeps JSON integers as long, so the unboxing cast works; a sum
                        // of 0 gives photo order 1.
                        long order = (long)orderJvalue.Value + 1;
                        Newtonsoft.Json.Linq.JValue fnameJvalue = imgJobject["umg_url"] as Newtonsoft.Json.Linq.JValue;
                        if (fnameJvalue == null)
                            break;
                        string fname = fnameJvalue.Value as string;
                        string orgPostPage = string.Format("http://tieba.baidu.com/p/{0}?pn=1", tid);
                        this.AddPhoto(TiebaPhoto.createPhoto(this, tid, (int)order, fname, orgPostPage, "", "", null,""));

                        // i restarts at 0 on each page, so the shown count is the position within
                        // the current page, not across the album.
                        this.Parent.LastMessage = string.Format("({0}/{1})正在获取:{2} {3}/{4}", albumIndex, Parent.SelectedAlbums.Count, this.Name, i, photoCount);
                    }
                }
            }
        }
    }
}
