/*
 * Site driver for downloading picture albums from Baidu Tieba pages. getStartURL classifies the
 * input as "Tieba" when it begins with the template domain and "Topic" otherwise. For Tieba input,
 * QueryAlbums resolves an id and calls getAlbums, which pages through a JSON photo API and feeds
 * each returned list to parseAlbums to build PreviewAlbums. The user then chooses in
 * AlbumSelectForm, and each selected preview becomes an album. Topic input skips the query and
 * selects a single preview pointing at the URL. htPreviewAlbums is shared across the recursive
 * getAlbums calls so that a tid is not listed or requested twice.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Web;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Download.Tools;
using Obremex.CommonLib.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaPictureSite : Site
    {
        /// <summary>
        /// Set of tids already seen. Its keys are both the tid=...&amp; fragments matched in
        /// thumbnails and the raw tid strings from the tids array. QueryAlbums clears it before
        /// each Tieba query.
        /// </summary>
        private Hashtable htPreviewAlbums;
        /// <summary>
        /// Multiplier for the request timestamp. It grows by one on each getAlbums request and is
        /// never reset, so successive requests carry times 5, 10, 15 minutes ahead of now.
        /// </summary>
        private int add_minute;

        #region 构造函数
        public TiebaPictureSite()
        {
            htPreviewAlbums = new Hashtable();

            add_minute = 1;

            //构造函数中，设置基本的与模板相同的属性
            this.CurrentTemplate = new TiebaPictureTemplate();
        }
        #endregion 

        #region public Init(string url)
        /// <summary>
        /// 初始化Site，对于有些网站，输入URL地址后，可能需要查询一些参数
        /// 那么 可以在 下面的函数中根据URL的值查询出来
        /// 并保存下来，在后面页面地址的生成，或图片地址的查询中使用
        /// </summary>
        /// <param name="url"></param>
        /// <returns>返回true则URL有效，若返回false，则采集器会提示用户URL无效</returns>
        public override bool Init(string url)
        {
            // Only a null or empty URL is rejected here; any other text is accepted.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 属性 Type: Tieba  Topic:帖子
        /// <summary>
        /// Reads back the "Tieba" or "Topic" value written by getStartURL; createAlbum and
        /// QueryAlbums branch on it.
        /// </summary>
        public String Type
        {
            get
            {
                return GetAttributeStringValue("Type");
            }
        }
        #endregion 

        #region getStartURL
        /// <summary>
        /// 获得URL列表
        /// 采集器使用一个List<string>来保存所有的URL
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override List<string> getStartURL(string args)
        {
            List<string> lstStartURL = new List<string>();
            // Clearing the attributes drops Type, ID and any other values left from a previous run
            // before Type is set again.
            Attributes.Clear();
            string albumListUrl = "";
            // Input beginning with the template domain is a Tieba page; anything else is treated
            // as a topic. In both cases the input itself becomes the single start URL, unchanged.
            if (args.StartsWith(CurrentTemplate.Domain))
            { 
                this.SetAttributeStringValue("Type","Tieba");
            }
            else
            {
                this.SetAttributeStringValue("Type", "Topic");
            }

            albumListUrl = args;


            lstStartURL.Add(albumListUrl);
            return lstStartURL;
        }
        #endregion 
        #region QueryAlbums
        /// <summary>
        /// 查询相册列表，并根据用户的选择生成相册
        /// </summary>
        /// <returns></returns>
        public override bool QueryAlbums()
        {
            if (StartUrls.Count == 0)
            {
                return false;
            }
            // Only the first start URL is used.
            string albumID = StartUrls[0];
            string _id = "";
            // Inputs not starting with the Tieba address skip the fetch and use the whole input
            // string as the id.
            if (albumID.StartsWith("http://tieba.baidu.com"))
            {
                string htmlContent = webRequest.getStringData(albumID, null, CurrentTemplate.CharSet, 2);

                if (string.IsNullOrEmpty(htmlContent))
                {
                    return false;
                }
                // The stored ID is the digits of uid="…". A page without it fails the query.
                Match matchUid = Regex.Match(htmlContent, @"uid=""(\d+)""");
                if (!matchUid.Success)
                {
                    return false;
                }
                _id = matchUid.Groups[1].Value;
            }
            else
            { 
               _id =  albumID ;
            }
            Name = "百度贴吧 [" + _id + "] 的图片";
            //设计：相册的ID一来就存在 SetAttributeStringValue中
            SetAttributeStringValue("ID", _id);

            //编码一下，在后期的过程特别重要 
            string BD_USER_ID_URL_ENCODE = HttpUtility.UrlEncode(_id, Encoding.GetEncoding("gb2312")).ToUpper();
            // The id is URL-encoded in gb2312 and upper-cased, so the percent escapes use capital
            // hex digits.
            SetAttributeStringValue("BD_USER_ID_URL_ENCODE", BD_USER_ID_URL_ENCODE);
            //说明有  根据相册进行查询，
            AlbumSelectForm form;

            PreviewAlbum pa;
            if (this.Type == "Tieba")
            {
                //请在AlbumSelectForm里，把列表显示出来
                form = new AlbumSelectForm(this);

                LastMessage = "正在查询贴吧所有的相册，请稍侯...";

                // getAlbums starts at batch range 1 to 720 with all four page values at 0. It
                // fills PreviewAlbums, and the dialog is shown only after it returns, so the
                // dialog can list the results.
                htPreviewAlbums.Clear();
                getAlbums(1, 720, 0, 0, 0, 0);

                LastMessage = "正在查询贴吧所有的相册...完成";

                // Cancel aborts the whole query and no album is created.
                if (form.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }
            else {
                 // A topic gets one preview with an empty name, the input URL and index 1, added
                 // straight to SelectedAlbums without a dialog.
                 pa = new PreviewAlbum();
                pa.Name = "";
                pa.Url = albumID;
                pa.Index = 1;
                SelectedAlbums.Add(pa);
            }
            // Albums are numbered from 1 in selection order. The loop stops early when the gather
            // manager's EnableRun turns false, and albums already created are kept.
            int index = 0x01;
            foreach (PreviewAlbum previewAlbum in SelectedAlbums)
            {
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }

                Album aa = TiebaPictureAlbum.createAlbum(this, previewAlbum, index);
                if (aa != null)
                {
                    this.Albums.Add(aa);
                }

                index++;
            }
            return true;
        }
        #endregion 

        /// <summary>  
        /// 通过DateTime获得时间戳(.NET)  
        /// </summary>  
        /// <param name="TheDate">DateTime</param>  
        /// <returns>返回long整形的时间戳，单位：毫秒</returns>  
        public long MilliTimeStamp(DateTime TheDate)
        {
            // Computes milliseconds since the Unix epoch by subtracting tick counts after
            // converting the date to UTC.
            DateTime d1 = new DateTime(1970, 1, 1);
            DateTime d2 = TheDate.ToUniversalTime();
            TimeSpan ts = new TimeSpan(d2.Ticks - d1.Ticks);
            return (long)ts.TotalMilliseconds;
        }
      
        /// <summary>
        /// Turns one JSON list of album entries into PreviewAlbums and returns true only if at
        /// least one new preview was added. Each entry must be an object whose thumbnail string
        /// holds a tid=...&amp; fragment, a numeric mid of at least seven digits, a jpg/gif/png URL
        /// and some text before .jpg. Entries missing any of these are skipped without error.
        /// </summary>
        private bool parseAlbums(JArray jsoArrayAlbums) {
            bool keepParse = false; 
            for (int j = 0; j < jsoArrayAlbums.Count; j++)
            {
                JObject jsonAlbum = jsoArrayAlbums[j] as JObject;
                //tid 
                if (jsonAlbum != null)
                {
                    JValue jsoTid = jsonAlbum["thumbnail"] as JValue;
                    String strJsoTid = jsoTid.Value as String;
                    if (!string.IsNullOrEmpty(strJsoTid))
                    {
                        // The tid fragment, including its prefix and trailing ampersand, is both
                        // the dedupe key and the preview id. Because the pattern is greedy, it
                        // runs to the last & in the string.
                        Match matchTid = Regex.Match(strJsoTid, @"tid=.+&");
                        if (matchTid.Success)
                        {
                            Match matchMid = Regex.Match(strJsoTid, @"(?<=mid=)\d+");
                            if (matchMid.Success)
                            {
                                // The preview name is the first seven characters of the mid
                                // digits; a mid shorter than seven digits skips the entry.
                                Match matchBatch = Regex.Match(matchMid.Value, @"(?<=).{7}");
                                if (matchBatch.Success)
                                {
                                    Match matchThumbnail = Regex.Match(strJsoTid, @"http(.+?\.((jpg)|(gif)|(png)|(JPG)|(GIF)|(PNG)))");
                                    if (matchThumbnail.Success)
                                    {
                                        // Everything before the last .jpg is parsed as the photo
                                        // count; when that text is not a plain integer, TryParse
                                        // leaves the count at 0.
                                        Match matchPhotoCount = Regex.Match(strJsoTid, @".+(?=\.jpg)");
                                        if (matchPhotoCount.Success)
                                        {
                                            int tmpiPhotoCount = 0;
                                            int.TryParse(matchPhotoCount.Value, out tmpiPhotoCount);
                                            if (!htPreviewAlbums.ContainsKey(matchTid.Value))
                                            {
                                                htPreviewAlbums.Add(matchTid.Value, matchTid.Value);
                                                PreviewAlbum pa = new PreviewAlbum();
                                                pa.Name = matchBatch.Value;
                                                pa.Id = matchTid.Value;
                                                // Index is one past the current count, so previews
                                                // are numbered 1, 2, 3 in the order they are parsed.
                                                pa.Index = this.PreviewAlbums.Count + 1;
                                                pa.Url = "";
                                                pa.ClassName = "tb_photoView";
                                                pa.PreviewUrl = matchThumbnail.Value;
                                                pa.AuthMode = AuthMode.Public;
                                                pa.HasRight = true;
                                                pa.PhotoCount = tmpiPhotoCount;
                                                pa.GenerateLocalAlbumFolderPhotoCount(this, true);
                                                this.PreviewAlbums.Add(pa);
                                                keepParse = true;
                                                LastMessage = string.Format("查询所有各相册相总数: {0} 个", this.PreviewAlbums.Count);
                                             }

                                        }

                                    }

                                }

                            }
                        }
                    }
                }

            }
            return keepParse;
        }
        /// <summary>
        /// Fetches one batch of thread albums for the stored ID, then recurses to the next batch
        /// while new albums keep turning up. batch_start and batch_end go into the ps and pe query
        /// values. col1 to col4 carry the page values ref, curr, total and CURRENT_NUM from each
        /// response into the following POST bodies. A missing piece of the response ends the walk,
        /// keeping what has been parsed so far.
        /// </summary>
        private void getAlbums(int batch_start, int batch_end, int col1, int col2, int col3, int col4)
        {
            List<PreviewAlbum> previewAlbumList = new List<PreviewAlbum>();
            //获取相册列表
            object objUid = this.Attributes["ID"];
            //下载所有相册
            if (objUid != null)
            {
                string strUid = objUid.ToString();
                if(!string.IsNullOrEmpty(strUid))
                {
                    String getThreadAlbumsUrl = "{0}/photo/m?lp=5021&ie=gbk&tpl=aui&alt=jview&rn=11&flux=0&lastx=switch&isnew=1&tid={1}&last=true&ps={2}&pe={3}&abt={8}";
                    // Fills in the domain, the ID as tid, the batch range and a timestamp some
                    // minutes ahead of now. The timestamp moves further ahead on every call
                    // because add_minute is incremented.
                    String getPhotoListUrl = String.Format(getThreadAlbumsUrl, CurrentTemplate.Domain, strUid, batch_start, batch_end, col1, col2, col3, col4, MilliTimeStamp(DateTime.Now.AddMinutes(add_minute++ * 5)));
                    PIWebRequest pi1 = new PIWebRequest();
                    pi1.SetHeaderValue("Accept", "text/plain, */*; q=0.01");
                    pi1.Refer = string.Format("http://tieba.baidu.com/f?ie=utf-8&kw=%E5%8F%88%E6%98%AF%E4%BB%80%E4%B9%B3&fr=search", strUid);
                    pi1.ContentType = "";
                    pi1.SetHeaderValue("x-requested-with", "XMLHttpRequest");
                    pi1.SetHeaderValue("Connection", "Keep-Alive");
                    pi1.SetHeaderValue("Cache-Control", "no-cache"); 
                    // The request is retried once when the first response is empty; a second empty
                    // response ends the walk.
                    string threadAlbumsJson = pi1.getStringData(getPhotoListUrl, cc, Encoding.Default);
                    if (string.IsNullOrEmpty(threadAlbumsJson))
                    {
                        //继续
                         threadAlbumsJson = pi1.getStringData(getPhotoListUrl, cc, Encoding.Default);
                    }
                    if (string.IsNullOrEmpty(threadAlbumsJson)) {
                        return;
                    }
                    // Only a body that begins with the photo key is treated as the expected JSON;
                    // any other body stops the walk here.
                    if (!threadAlbumsJson.StartsWith("{\"photo\""))
                    {
                        return;
                    }
                    JObject threadAlbumsRoot = JObject.Parse(threadAlbumsJson);
                    if (threadAlbumsRoot == null)
                    {
                        return;
                    }
                    JObject threadAlbumsData = threadAlbumsRoot["data"] as JObject;
                    if (threadAlbumsData == null)
                    {
                        return;
                    }
                    JObject threadAlbumsPage = threadAlbumsData["page"] as JObject;
                    if (threadAlbumsPage == null)
                    {
                        return;
                    }
                    JValue pageRef = threadAlbumsPage["ref"] as JValue;
                    JValue pageCurr = threadAlbumsPage["curr"] as JValue;
                    JValue pageTotal = threadAlbumsPage["total"] as JValue;
                    JValue pageCurrentNum = threadAlbumsPage["CURRENT_NUM"] as JValue;
               
                    // Page values may arrive as JSON strings or numbers. Strings are parsed, and
                    // numbers are unboxed as long before narrowing to int, so "ref":"3" and
                    // "ref":3 both give col1 = 3.
                    if (pageRef.Type == JTokenType.String)
                    {
                        col1 = int.Parse(pageRef.Value.ToString());
                    }
                    else {
                        col1 = (int)((long)pageRef.Value);
                    }
                    if (pageCurr.Type == JTokenType.String)
                    {
                        col2 = int.Parse(pageCurr.Value.ToString());
                    }
                    else
                    {
                        col2 = (int)((long)pageCurr.Value);
                    }
                    if (pageTotal.Type == JTokenType.String)
                    {
                        col3 = int.Parse(pageTotal.Value.ToString());
                    }
                    else
                    {
                        col3 = (int)((long)pageTotal.Value);
                    }
                    if (pageCurrentNum.Type == JTokenType.String)
                    {
                        col4 = int.Parse(pageCurrentNum.Value.ToString());
                    }
                    else
                    {
                        col4 = (int)((long)pageCurrentNum.Value);
                    }
                    JArray threadAlbumList = threadAlbumsData["list"] as JArray;
                    if (threadAlbumList == null)
                    {
                        return;
                    }
                    bool keepParse = false;

                    // The first list fills PreviewAlbums directly. The tids array lists further
                    // thread ids, whose details are then requested by POST in groups.
                    keepParse = parseAlbums(threadAlbumList);
                    //剩余的，一批30个
                    JArray remainTids = threadAlbumsData["tids"] as JArray;
                    if (remainTids == null)
                    {
                        return;
                    }
                    // The walk starts at index 31 of tids and posts up to 60 new ids per round.
                    // With 100 tids, remainfetchCount starts at 70 and drops to 10 and then -50,
                    // so two rounds run: indexes 31 to 90, then 91 to 99.
                    int fetchCount = 30;
                    int fetchBegin = fetchCount + 1;
                    int batchCount = 60;
                    int remainfetchCount = remainTids.Count - fetchCount;
                    int times = (remainTids.Count - fetchCount) / batchCount;
                    while (remainfetchCount > 0)
                    {
                        remainfetchCount -= batchCount;

                        String threadAlbum = "";
                        for (int i = 0; i < batchCount; i++)
                        {
                            if (fetchBegin > remainTids.Count - 1)
                            {
                                break;
                            }
                            JValue remainTid = remainTids[fetchBegin] as JValue;
                            String tidJSON = remainTid.Value as String;
                            // Ids already seen are skipped, so a round may collect fewer than 60
                            // ids or none; an empty round sends no request.
                            if (!htPreviewAlbums.ContainsKey(tidJSON))
                            {
                                htPreviewAlbums.Add(tidJSON, tidJSON);

                                threadAlbum += string.Format("tid={0}&", tidJSON);
                            }
                            fetchBegin++;

                        }
                      

                        if (!string.IsNullOrEmpty(threadAlbum))
                        {
                            threadAlbum = threadAlbum.Substring(0, threadAlbum.Length - 9);

                            PIWebRequest pi2 = new PIWebRequest();
                            pi2.SetHeaderValue("Accept", "application/json, text/javascript, */*; q=0.01");
                            pi2.SetHeaderValue("Accept-Language", "zh-cn");
                            pi2.Refer = string.Format("http://tieba.baidu.com/f?ie=utf-8&kw=%E5%8F%88%E6%98%AF%E4%BB%80%E4%B9%B3&fr=search", strUid);
                            string kwEncode = HttpUtility.UrlEncode(this.GetAttributeStringValue("kw"), Encoding.GetEncoding("gbk")).ToUpper();
                            // This second Refer assignment replaces the first; it carries the kw
                            // attribute URL-encoded as GBK and upper-cased.
                            pi2.Refer = string.Format("http://tieba.baidu.com/photo/g/bw/picture/list?kw={0}&alt=jview&rn=200&pn=1&ps=1&pe=60&abt=pb&pt=0", kwEncode);
                            pi2.ContentType = "application/x-www-form-urlencoded";
                            pi2.SetHeaderValue("Pragma", "No-cache");
                            pi2.SetHeaderValue("Cache-Control", "no-cache");
                            // The page values from the last response go into the form as pn=col1,
                            // ps=col2, pe=col3 and ref=col4.
                            string formData = string.Format("ie=utf-8&picture_source=m&type=bw&scene=page&abt=pb&rn=200&pn={0}&ps={1}&pe={2}&ref={3}&from=index&last=false&cur_count=32&tids=[{4}]", col1, col2, col3, col4, threadAlbum);
                            string photoDetailUrl = string.Format("http://tieba.baidu.com/photo/detail?tids=[{0}]", strUid);
                            String strTiebaPostJSON2 = pi2.PostData(photoDetailUrl, formData, cc, Encoding.Default);
                            if (!string.IsNullOrEmpty(strTiebaPostJSON2))
                            {
                                // A body that is not photo JSON skips only this round; a parsed
                                // body lacking data, list or page ends the whole walk.
                                if (!strTiebaPostJSON2.StartsWith("{\"photo\""))
                                {

                                    continue;
                                }
                                JObject postRoot = JObject.Parse(strTiebaPostJSON2);
                                if (postRoot == null)
                                {
                                    return;
                                }
                                JObject postData = postRoot["data"] as JObject;
                                if (postData == null)
                                {
                                    return;
                                }
                                JArray postAlbumList = postData["list"] as JArray;
                                if (postAlbumList == null)
                                {
                                    return;
                                }
                                // keepParse is overwritten each round, so only the last parsed
                                // list decides whether the next batch is fetched.
                                keepParse = parseAlbums(postAlbumList);
                                //再取下一批的 ，再来Post，再取list,再存储
                                JObject postPage = postData["page"] as JObject;
                                if (postPage == null)
                                {
                                    return;
                                }
                                JValue postPageRef = postPage["ref"] as JValue;
                                JValue postPageCurr = postPage["curr"] as JValue;
                                JValue postPageTotal = postPage["total"] as JValue;
                                JValue postPageCurrentNum = postPage["CURRENT_NUM"] as JValue;
                                // These page values are read the same way as for the first
                                // response and feed the next round's form.
                                if (postPageRef.Type == JTokenType.String)
                                {
                                    col1 = int.Parse(postPageRef.Value.ToString());
                                }
                                else
                                {
                                    col1 = (int)((long)postPageRef.Value);
                                }
                                if (postPageCurr.Type == JTokenType.String)
                                {
                                    col2 = int.Parse(postPageCurr.Value.ToString());
                                }
                                else
                                {
                                    col2 = (int)((long)postPageCurr.Value);
                                }
                                if (postPageTotal.Type == JTokenType.String)
                                {
                                    col3 = int.Parse(postPageTotal.Value.ToString());
                                }
                                else
                                {
                                    col3 = (int)((long)postPageTotal.Value);
                                }
                                if (postPageCurrentNum.Type == JTokenType.String)
                                {
                                    col4 = int.Parse(postPageCurrentNum.Value.ToString());
                                }
                                else
                                {
                                    col4 = (int)((long)postPageCurrentNum.Value);
                                }
                            }
                        }

                    }

                    // The next batch starts 361 past the current start and spans 360 values. From
                    // 1 to 720, the next call uses 362 to 721, then 723 to 1082, and each batch
                    // adds one level of recursion.
                    if (keepParse)
                    {
                        batch_start = batch_start + 120 * 3 + 1;
                        batch_end = batch_start + 120 * 3 - 1;
                        this.getAlbums(batch_start, batch_end, col1, col2, col3, col4);

                    }

                }


            }
        }
    }
}
