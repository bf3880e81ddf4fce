/*
 * Builds a downloadable album for one selected Weibo preview album by paging through the photo
 * listing endpoint with the site's shared web request. createAlbum reads the uid that
 * WeiboSite.getStartURL stored in the site's attributes, so that step has to run first. Each page
 * is fetched with up to three attempts and parsed with Newtonsoft JSON. Every photo entry becomes
 * a WeiboPhoto with a title, a main URL, a backup URL and a time. Pages that fail or lack the
 * expected shape are logged or skipped, and paging stops early when the gather manager turns
 * running off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obremex.CommonLib.App;
using System.Runtime.CompilerServices;
using Obremex.CommonLib.Util;
using Newtonsoft.Json.Linq;
using Obremex.Download.Gather;
using App = Obremex.CommonLib.App;

namespace Obremex.Download.Album.Sina
{
    public class WeiboAlbum:Album
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Album createAlbum(WeiboSite site, PreviewAlbum previewAlbum, string url,int albumIndex)
        {
            // Must match the count parameter sent in every page request below, because the page
            // total is derived from it.
            int pageSize = 30;

            // The page total is one more than the integer quotient. For example, 60 photos give
            // 60/30+1 = 3 pages, the last of which may come back empty, and 59 photos give 2
            // pages.
            int totalPage = previewAlbum.PhotoCount / pageSize + 1;
            // Set by WeiboSite.getStartURL from the ouid found on the start page.
            string uid = site.Attributes["uid"].ToString();

            
            Album album = new WeiboAlbum();
            album.AuthMode = Obremex.Download.Gather.AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;            
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;

            // Preview fields are copied first, and the folder name is then generated from the
            // preview album's name.
            album.CopyFromPreviewAlbum(previewAlbum);           

            album.GenerateName(previewAlbum.Name);


            // These two number repeated titles. Titles A, A, A, B get the suffixes "", "2", "3",
            // "". An empty title is named by its running index and leaves lastTitle unchanged.
            string lastTitle = "";
            int photoIndex = 1;
            // A 1-based running count of every added photo across all pages. It feeds the progress
            // text, the fallback title for untitled photos, and the photo's id and index.
            int photoRealIndex = 1;

            List<string> firstError = new List<string>();


            for (int page = 1; page <= totalPage; page++)
            {
                // Checked once per page, so a stop request takes effect between pages. The album
                // is still returned with the photos gathered so far.
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }


                string subUrl = string.Format("http://photo.weibo.com/photos/get_all?uid={0}&album_id={1}&count={2}&page={3}&type=3", uid, album.Id, pageSize, page);

                // Albums named like the default micro album or its backup are listed with type=0
                // instead of type=3.
                if (previewAlbum.Name.EndsWith("的备份微相册") || previewAlbum.Name == "微相册")
                {
                    subUrl = string.Format("http://photo.weibo.com/photos/get_all?uid={0}&album_id={1}&count={2}&page={3}&type=0", uid, album.Id, pageSize, page);
                }


                // Progress text showing album position among the selected albums, album name,
                // current page over total pages, and photos added over the preview's photo count.
                album.Parent.LastMessage = string.Format("[{0}/{1}]{2} 第{3}/{4}页 [{5}/{6}]...", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, page, totalPage, photoRealIndex, previewAlbum.PhotoCount);
                


                string strJson = "";
                // Retries immediately with no delay. A response counts as good only if it is
                // non-empty and begins with the A00006 code prefix.
                for (int i = 1; i <= 3; i++)//错误时允许重试3次
                {
                    strJson = site.webRequest.getStringData(subUrl, null,Encoding.GetEncoding("utf-8"));
                    if (!string.IsNullOrEmpty(strJson) && strJson.StartsWith("{\"code\":\"A00006\""))
                    {
                        break;
                    }
                }
                

                // After three bad responses, the URL and last body are logged and this page is
                // skipped. Later pages are still tried, and photoRealIndex is not advanced for the
                // lost page.
                if (string.IsNullOrEmpty(strJson) ||  !strJson.StartsWith("{\"code\":\"A00006\""))
                {
                    App.Log.OutputInfo("读取链接:" + subUrl);
                    App.Log.OutputInfo("json result: " + strJson);

                    continue;                       
                }


                // Only the prefix has been checked so far. Parse throws on malformed JSON, and
                // that exception leaves createAlbum uncaught.
                JObject jo = JObject.Parse(strJson);
                if (jo == null)
                {
                    continue;
                }

                // The expected shape is data.photo_list as an array. If either piece is missing,
                // the whole page is skipped.
                JObject jdata = jo["data"] as JObject;
                if (jdata==null)
                {
                    continue;
                }
                JArray jphoto_list = jdata["photo_list"] as JArray;
                if (jphoto_list == null)
                {
                    continue;
                }

                for (int i = 0; i < jphoto_list.Count ; i++)
                {
                    // Entries that are not objects are skipped without using up a running index.
                    JObject jp = jphoto_list[i] as JObject;
                    if (jp == null)
                    {
                        continue;
                    }

                    string pic_large = "";
                    // pic_host is the prefix for the constructed download URLs. It stays "" when
                    // it is absent or not a string.
                    JValue jp_pic_host = jp["pic_host"] as JValue;                    
                    if (jp_pic_host != null)
                    {
                        pic_large = jp_pic_host.Value as string;
                    }
                                         
                    string newTitle = "";
                    string title = "";

                    JValue jp_title = jp["title"] as JValue;
                    if (jp_title != null)
                    {

                        title = jp_title.Value as string;
                    }

                    // An untitled photo is named by its running index, so the seventh photo added
                    // gets "7".
                    if (string.IsNullOrEmpty(title))
                    {
                        newTitle = photoRealIndex.ToString();
                    }
                    else if (title != lastTitle)
                    {
                        photoIndex = 1;

                        newTitle = "";

                        lastTitle = title;
                        photoIndex++;
                    }
                    else
                    {
                        newTitle = photoIndex.ToString();
                        photoIndex++;

                    }

                    
                    string real_title = "";

                    // When the entry has no title key at all, real_title stays empty and the
                    // numbering suffix is not appended.
                    JValue jpitgocolumn_title = jp["title"] as JValue;
                    if (jpitgocolumn_title != null)
                    {
                        real_title = jpitgocolumn_title.Value as string;
                        if (String.IsNullOrEmpty(real_title))
                        {
                            JValue jptitle = jp["title"] as JValue;
                            if (jptitle != null)
                            {
                                real_title = jptitle.Value as string;
                            }
                        }

                        // Markup is stripped and the text cut to 50 characters before the suffix
                        // is added. Repeated titles A, A therefore become "A" and "A2".
                        real_title = HtmlHelper.removeHtmlCode(real_title);
                        real_title = StringHelper.cutString(real_title, 50, true);
                        real_title = real_title + newTitle.ToString();
                    }

                    string dowloadurl_large = "";
                    string dowloadurl_large_bak = "";
                    string photoId = "";
                    string extName = "";

                    // The preferred URLs are built from host and id. For example, host "H/" and id
                    // "X" give "H/large/X" as the main URL and "H/original/X" as the backup.
                    JValue jpid = jp["photo_id"] as JValue;
                    if (jpid != null)
                    {
                        photoId = jpid.Value as string;
                        if (!String.IsNullOrEmpty(photoId))
                        {
                            dowloadurl_large = string.Format("{0}large/{1}", pic_large, photoId);
                            dowloadurl_large_bak = string.Format("{0}original/{1}", pic_large, photoId);

                        }
                    }

                    // Used only when photo_id is missing or empty. In that case img_url supplies
                    // the main URL and large_Img the backup.
                    if (String.IsNullOrEmpty(dowloadurl_large))
                    {
                        JValue jplarge = jp["img_url"] as JValue;
                        if (jplarge != null)
                        {
                            dowloadurl_large = jplarge.Value.ToString();
                        }

                        JValue jporiginal = jp["large_Img"] as JValue;
                        if (jporiginal != null)
                        {
                            dowloadurl_large_bak = jporiginal.Value.ToString();
                        }
                    }



                    string desc = real_title;
                    DateTime? dt = null;
                    JValue jpupdate_time = jp["update_time"] as JValue;
                    if (jpupdate_time != null)
                    {
                        // update_time is unboxed as a long, converted by TimeHelper and shifted
                        // forward eight hours.
                        long time = (long)jpupdate_time.Value;
                        dt = TimeHelper.toDateTime(time);
                        dt = dt.Value.AddHours(8);
                    }

                    string urlBak = dowloadurl_large_bak;
                    // The photo gets the running index as its id rather than the JSON photo_id.
                    // real_title is passed as its name, with an empty extension and description.
                    string photo_id= photoRealIndex.ToString();


                    album.AddPhoto(WeiboPhoto.createPhoto(album, photo_id, photoRealIndex, dowloadurl_large, desc, extName, urlBak, dt, ""));

                    photoRealIndex++;


                }              
            }    

            return album;
        }

    }
}
