/*
 * Builds a QQSpaceExAlbum from a PreviewAlbum and fills it with photos by paging through a remote
 * photo-list service. createAlbum reads server addresses and account values from the site's
 * Attributes and cookies, and derives a request token by running a script function on a cookie
 * value. It then asks for pages of up to 500 entries and parses each JSONP reply with
 * Newtonsoft.Json. Each catalog entry becomes a QQSpaceExPhoto, optionally after a per-photo
 * lookup for an original-image address. A static request counter shared across all albums pauses
 * the process after every 45 paged requests made with a token.
 */
using System;
using System.Linq;
using System.Text;
using Obremex.Download.Gather;
using System.Web;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.Util;
using System.Text.RegularExpressions;
using System.Net;
using Newtonsoft.Json;
using Obremex.CommonLib.App;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.QQ
{
    /// <summary>
    /// Album subtype whose photos are loaded once by the static createAlbum factory rather than by
    /// the constructor.
    /// </summary>
    public class QQSpaceExAlbum : Album
    {
        /// <summary>
        /// Counts paged list requests made with a non-empty token across every createAlbum call in
        /// the process; it is never reset here, so the 45-request pause spans albums.
        /// </summary>
        public static int request_count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Album createAlbum(QQSpaceExSite site, PreviewAlbum previewAlbum, int albumIndex)
        {
            Obremex.CommonLib.App.Log.OutputInfo(string.Format("\u5B89\u88C5\u76F8\u518C\uFF1A{0}", previewAlbum.Name));
            Album album = new QQSpaceExAlbum();
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);
            // Without the right, the album still keeps its planned status and copied metadata, but
            // no list requests are sent for it.
            if (!previewAlbum.HasRight)
            {
                Obremex.CommonLib.App.Log.OutputInfo(string.Format("\u60A8\u6CA1\u6709\u6743\u9650\u4E0B\u8F7D\u76F8\u518C\uFF1A{0}", previewAlbum.Name));
                return album;
            }
            // Integer division gives the last page index and the loop below runs it inclusively,
            // so 1200 photos give 2 and three requests at offsets 0, 500 and 1000; 1000 photos
            // also give three requests.
            long albumPageCount = previewAlbum.PhotoCount / 500;
            string hostUin = site.Attributes[""].ToString();
            site.Attributes[""].ToString();
            string listServer = site.Attributes[""].ToString();
            string viewerUin = site.Attributes[""].ToString();
            string token = "";
            // The token is optional; when it stays empty, the throttling counter below is never
            // advanced.
            if (site.Attributes.Contains(""))
            {
                token = site.Attributes[""].ToString();
            }
            string pskey = "";
            // Takes the first cookie whose name matches and URL-decodes it; if none matches, pskey
            // stays empty and that is what the script function receives.
            CookieCollection cks = site.cc.GetCookies(new Uri(""));
            foreach (Cookie c in cks)
            {
                if (c.Name == "")
                {
                    pskey = HttpUtility.UrlDecode(c.Value);
                    break;
                }
            }
            object[] gtkArgs = new object[] { pskey };
            // The script result gtk is later formatted into the init URL, each page URL and each
            // original-photo query.
            object gtk = site.MSScriptControl.Run("", ref gtkArgs);
            string skeyValue = site.getCookieValue("skey", "");
            // When there is no skey cookie, a value built from a script call is added as a cookie
            // so later requests through site.cc carry it.
            if (string.IsNullOrEmpty(skeyValue))
            {
                object[] noArgs = new object[0];
                site.MSScriptControl.Run("", ref noArgs).ToString();
                string hostValue = "" + site.MSScriptControl.Run("", ref noArgs);
                site.cc.Add(new Uri(""), new Cookie("", hostValue));
            }
            string photoListUrl = site.Attributes[""].ToString();
            string initUrl = string.Format("", photoListUrl, viewerUin, hostUin, album.Id, gtk, token);
            // The reply to this first request is discarded; only its effect on site.cc and the
            // connection state matters to what follows.
            site.piwr.getStringData(initUrl, site.cc, Encoding.GetEncoding(""));
            // k numbers photos across all pages and rises only when a photo is actually added, so
            // it equals the photo's position in the album.
            int k = 1;
            int offset = 0;
            for (long i = 0; i <= albumPageCount; i++)
            {
                string url = "";
                url = string.Format("", listServer, hostUin, album.Id, token, gtk, viewerUin, offset);
                // Offsets advance by the same 500 used for albumPageCount, so request i asks for
                // entries starting at i*500.
                offset += 500;
                if (!string.IsNullOrEmpty(token))
                {
                    request_count++;
                    // Every 45th counted request (the 45th, 90th and so on) sleeps 30 seconds
                    // before the page is fetched.
                    if (request_count % 45 == 0)
                    {
                        int waitTime = 30;
                        site.LastMessage = "";
                        System.Threading.Thread.Sleep(1000 * waitTime);
                    }
                }
                Obremex.CommonLib.App.Log.OutputInfo(string.Format("HTTP\u5730\u5740\uFF1A{0}", url));
                // The referer, manual cookie mode and Cookie header are set again for each page,
                // right before the fetch.
                site.piwr.Refer = string.Format("", site.TargetQQ);
                site.piwr.IsManualPostCookie = true;
                site.piwr.SetHeaderValue("Cookie", site.getCookieString("RK"));
                string content = "";
                // Up to three attempts, stopping early once the reply is non-empty and contains
                // the expected marker; after three failures the last reply is kept.
                for (int j = 1; j <= 3; j++)
                {
                    content = site.piwr.getStringData(url, site.cc, Encoding.GetEncoding(""));
                    if (!string.IsNullOrEmpty(content) && content.Contains(""))
                    {
                        break;
                    }
                }
                // A page that still fails is only logged and skipped, so later pages are still
                // requested and the album ends up partial.
                if (string.IsNullOrEmpty(content) || !content.Contains(""))
                {
                    Obremex.CommonLib.App.Log.OutputInfo(string.Format("\u83B7\u53D6\u7167\u7247\u5217\u8868\u5931\u8D25\uFF1A{0}\uFF0C\u7AD9\u70B9\uFF1A{1}", album.Name, i, url));
                    Obremex.CommonLib.App.Log.OutputInfo(string.Format("\uFF0Ccontent={0}", content));
                }
                else
                {
                    // This marker ends the whole album: LastMessage is set and null is returned,
                    // discarding photos gathered from earlier pages.
                    if (content.Contains(""))
                    {
                        site.LastMessage = "";
                        Obremex.CommonLib.App.Log.OutputInfo(string.Format("\u83B7\u53D6\u7167\u7247\u5217\u8868\u5931\u8D25\uFF1A{0}\uFF0C\u7AD9\u70B9\uFF1A{1}\u3002\u8BBF\u95EE\u592A\u9891\u7E41\uFF0C\u4E2D\u65AD\u4E0B\u8F7D\u3002\u5F53\u524D\u5DF2\u8BBF\u95EE{2}\u6B21", album.Name, i, request_count));
                        return null;
                    }
                    // The JSON object is cut out of the JSONP wrapper; the second extraction is
                    // tried only when the first finds nothing.
                    string cString = StringHelper.getBlockContent(content, "jsonpCallback([");
                    if (string.IsNullOrEmpty(cString))
                    {
                        cString = StringHelper.getBlockContent(content, "", "({");
                    }
                    JObject rootJO = JObject.Parse(cString);
                    if (rootJO == null)
                    {
                        Obremex.CommonLib.App.Log.OutputInfo(string.Format("\u89E3\u6790JSON\u65F6\u51FA\u9519\uFF1A{0}", album.Name));
                        continue;
                    }
                    // The entries are read from data.catalog, or from data.album when catalog is
                    // missing; a page with neither is logged and skipped.
                    JObject main_JO = rootJO["data"] as JObject;
                    if (main_JO == null)
                    {
                        continue;
                    }
                    JArray catalog_JA = main_JO["catalog"] as JArray;
                    if (catalog_JA == null)
                    {
                        Obremex.CommonLib.App.Log.OutputInfo(string.Format("", cString));
                        catalog_JA = main_JO["album"] as JArray;
                        if (catalog_JA == null)
                        {
                            Obremex.CommonLib.App.Log.OutputInfo(string.Format("\u89E3\u6790JSON\u65F6\u51FA\u9519\uFF1A{0}", cString));
                            continue;
                        }
                    }
                    for (int cki = 0; cki < catalog_JA.Count; cki++)
                    {
                        // A non-object entry ends processing of the rest of this page.
                        JObject catalog_JO = catalog_JA[cki] as JObject;
                        if (catalog_JO == null)
                        {
                            break;
                        }
                        string name = "";
                        string isShowOriginalPhoto = Global.config.getValue("");
                        // When the configured flag matches, each photo costs an extra request that
                        // looks up its original-image address.
                        if (isShowOriginalPhoto == "")
                        {
                            string sleep = Global.config.getValue("\u4FDD\u5B58\u56FE\u7247\u95F4\u9694");
                            if (string.IsNullOrEmpty(sleep))
                            {
                                sleep = "3";
                            }
                            // The interval is in seconds and may be fractional; "1.5" sleeps 1500
                            // ms, and a missing value falls back to 3 seconds, i.e. 3000 ms.
                            int sleepTime = (int)(1000 * double.Parse(sleep));
                            System.Threading.Thread.Sleep(sleepTime);
                            JValue id_JV = catalog_JO["id"] as JValue;
                            string id = id_JV.Value.ToString();
                            JValue desc_JV = catalog_JO["desc"] as JValue;
                            // A regex pulls one part of the entry's desc value into the per-photo
                            // query URL.
                            string descValue = RegexHelper.MatchOnce(desc_JV.Value.ToString(), "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            site.webRequest.IsManualPostCookie = true;
                            site.webRequest.CookieContainer2CookieString("", site.cc);
                            string queryUrl = string.Format("", listServer, gtk, descValue, id, token, hostUin);
                            string content2 = site.webRequest.getStringData(queryUrl, site.cc, "", 2);
                            // Retries up to five more times while the reply is 200 characters or
                            // shorter; a reply containing the marker also sets LastMessage and
                            // stops retrying.
                            for (int j3 = 0; j3 < 5; j3++)
                            {
                                if (content2.Length > 200)
                                {
                                    break;
                                }
                                content2 = site.webRequest.getStringData(queryUrl, site.cc, "", 2);
                                if (content2.Contains(""))
                                {
                                    site.LastMessage = "";
                                    break;
                                }
                            }
                            string cString2 = StringHelper.getBlockContent(content2, "showOriginal(", "");
                            JObject soJO = string.IsNullOrEmpty(cString2) ? null : JObject.Parse(cString2);
                            if (soJO != null)
                            {
                                JObject data_JO2 = soJO[""] as JObject;
                                if (data_JO2 != null)
                                {
                                    JArray photoList_JA = data_JO2[""] as JArray;
                                    if (photoList_JA != null)
                                    {
                                        // Scans the returned list for the entry whose id equals
                                        // this catalog id; its url field wins, otherwise a
                                        // non-empty fallback field is used.
                                        for (int j3 = 0; j3 < photoList_JA.Count; j3++)
                                        {
                                            JObject photo_JO = photoList_JA[j3] as JObject;
                                            JValue id_JV2 = photo_JO[""] as JValue;
                                            if (id_JV2 != null && id_JV2.Value.ToString() == id)
                                            {
                                                JValue url_JV2 = photo_JO[""] as JValue;
                                                if (url_JV2 != null)
                                                {
                                                    name = url_JV2.Value.ToString();
                                                    break;
                                                }
                                                else if (string.IsNullOrEmpty(name))
                                                {
                                                    string tmp = "";
                                                    JValue gifurl_JV = photo_JO[""] as JValue;
                                                    if (gifurl_JV != null)
                                                    {
                                                        tmp = gifurl_JV.Value.ToString();
                                                    }
                                                    if (!string.IsNullOrEmpty(tmp))
                                                    {
                                                        name = tmp;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // When no address came from the per-photo lookup, or the lookup was off,
                        // the entry's origin_url is used.
                        if (string.IsNullOrEmpty(name))
                        {
                            JValue url_JV = catalog_JO["origin_url"] as JValue;
                            if (url_JV != null)
                            {
                                name = url_JV.Value.ToString();
                            }
                        }
                        string photoOriginalName = "";
                        // If no address is found even then, name takes another catalog field;
                        // otherwise original_name is kept as photoOriginalName.
                        if (string.IsNullOrEmpty(name))
                        {
                            JValue desc_JV = catalog_JO[""] as JValue;
                            if (desc_JV != null)
                            {
                                name = desc_JV.Value.ToString();
                            }
                        }
                        else
                        {
                            JValue desc_JV = catalog_JO["original_name"] as JValue;
                            if (desc_JV != null)
                            {
                                photoOriginalName = desc_JV.Value.ToString();
                            }
                        }
                        // Entries with no usable name are skipped without advancing k.
                        if (!string.IsNullOrEmpty(name))
                        {
                            string recommend = "";
                            JValue recommend_JV = catalog_JO["app_set_name"] as JValue;
                            if (recommend_JV != null)
                            {
                                recommend = recommend_JV.Value as string;
                            }
                            string original_name = "";
                            JValue original_name_JV = catalog_JO["original_name"] as JValue;
                            if (original_name_JV != null)
                            {
                                original_name = original_name_JV.Value as string;
                            }
                            // The type defaults to 1 when absent; the JValue is unboxed straight
                            // to long.
                            long photoType = 1;
                            JValue type_JV = catalog_JO["type"] as JValue;
                            if (type_JV != null)
                            {
                                photoType = (long)type_JV.Value;
                            }
                            string image_type = "\u9759\u6001\u56FE";
                            // Types 1 and 5 share one label, 2 and 3 get their own, and any other
                            // value keeps the default label and is logged.
                            switch (photoType)
                            {
                                case 1:
                                case 5:
                                    image_type = "";
                                    break;
                                case 2:
                                    image_type = "";
                                    break;
                                case 3:
                                    image_type = "";
                                    break;
                                default:
                                    image_type = "\u9759\u6001\u56FE";
                                    Obremex.CommonLib.App.Log.OutputInfo("image_type" + photoType);
                                    break;
                            }
                            DateTime? shootTime = null;
                            long cTime = 0;
                            JValue cTime_JV = catalog_JO["cTime"] as JValue;
                            if (cTime_JV != null)
                            {
                                cTime = (long)cTime_JV.Value;
                            }
                            // A zero or missing cTime leaves shootTime null; a positive value is
                            // converted and shifted forward eight hours.
                            if (cTime > 0)
                            {
                                shootTime = TimeHelper.toDateTime(cTime).AddHours(8);
                            }
                            string title = "";
                            JValue title_JV = catalog_JO["title_encoded"] as JValue;
                            if (title_JV != null)
                            {
                                title = title_JV.Value as string;
                            }
                            // An empty title falls back to the running number, so the third added
                            // photo is titled "3"; otherwise "&quot;" entities are stripped.
                            if (string.IsNullOrEmpty(title))
                            {
                                title = k.ToString();
                            }
                            else
                            {
                                title = title.Replace("&quot;", "");
                            }
                            // Progress text uses albumIndex against the selected album count and k
                            // against the preview's photo count.
                            album.Parent.LastMessage = string.Format("", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, k, previewAlbum.PhotoCount);
                            album.AddPhoto(QQSpaceExPhoto.createPhoto(album, title, k, name, recommend, image_type, photoOriginalName, shootTime, original_name));
                            k++;
                        }
                    }
                }
            }
            return album;
        }

        /// <summary>
        /// Empty constructor; all state is set by createAlbum after construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QQSpaceExAlbum()
        {
        }
    }
}
