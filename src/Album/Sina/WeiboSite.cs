/*
 * Gathers Weibo photo albums through one shared web request and cookie container. Init accepts a
 * URL, and Login captures cookies through a browser dialog. getStartURL finds the owner's uid and
 * returns the album-list URL. QueryAlbumsBySilent reads that album list into PreviewAlbums.
 * QueryAlbums lets the user choose from the previews and builds a WeiboAlbum for each choice.
 * Values pass between steps through Attributes: uid and MainPageUrl, written by getStartURL, are
 * read later by album creation and by AuthAlbum, which posts a password for albums marked as
 * needing one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Net;
using System.Runtime.CompilerServices;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Newtonsoft.Json.Linq;
using App = Obremex.CommonLib.App;

namespace Obremex.Download.Album.Sina
{
    public class WeiboSite : Site
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WeiboSite():base()
        {
            // Each site gets its own Weibo template, whose LoginSuccessFlag Login uses. Login is
            // required before gathering.
            this.CurrentTemplate = new WeiboTemplate();
            this.IsNeedLogin = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Init(string url)
        {
            bool ret = false;
                        
            // The match is case-insensitive and accepts only the two URL forms. Each accepted form
            // clears Attributes, which drops any uid from an earlier run. Any other URL returns
            // false and leaves Attributes untouched.
            if (url.ToLower().StartsWith("http://photo.weibo.com/albums/get_all?uid="))//主页网址
            {                
                ret = true;
                this.Attributes.Clear();
                this.Attributes.Add("MainPageUrl", url);
                
            }
            else if (url.ToLower().Contains("/albums/detail?album_id="))//新浪博客相册页
            {
                
                ret = true;
                this.Attributes.Clear();
                this.Attributes.Add("AlbumPageUrl", url);
            }

            return ret;            
        }

        /// <summary>
        /// Returns "" until Init or getStartURL has stored the address.
        /// </summary>
        public string MainPageUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.Attributes.Contains("MainPageUrl"))
                {
                    return this.Attributes["MainPageUrl"].ToString();
                }
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Login(string loginUrl="")
        {
            // The dialog opens on a fixed album-list address and detects success with the
            // template's flag. Cookies are gathered for the four listed domains under a fixed
            // browser user agent.
            WebLoginForm dlg = new WebLoginForm("http://photo.weibo.com/albums/get_all?uid=1000000000");
            dlg.LoginSuccessFlag = this.CurrentTemplate.LoginSuccessFlag;
            dlg.cookie_domains.Add("www.weibo.com");
            dlg.cookie_domains.Add("photo.weibo.com");
            dlg.cookie_domains.Add(".weibo.com");
            dlg.cookie_domains.Add(".sina.com.cn");
            dlg.Headers = "User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E)";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                
                // The captured cookie container is reused by every later request from this site.
                this.cc = dlg.cc;

                this.webRequest.IsUserProxy = false;

                //采用自定义的Cookie方式
                this.webRequest.IsManualPostCookie = true;
                //采用自动重定向方式，因为要模拟浏览器
                this.webRequest.IsAllowAutoRedirect = true;

                // Because cookies are posted manually, they are copied into a header once here.
                // Cookies that change later are not reflected in this header.
                this.webRequest.SetHeaderValue("Cookie",this.getCookieString("photo.weibo.com"));                
                this.webRequest.SetHeaderValue("Referer", "http://photo.weibo.com/albums");

                return true;
            }

            return false;
        }

        /// <summary>
        /// 取得网址资源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<string> getStartURL(string args)
        {
            List<string> urls = new List<string>();
            // Fetches the address the user gave and looks for an ouid value of 5 to 30 digits. A
            // failed fetch or no match returns an empty list.
            string strHtml = webRequest.getStringData(args, cc,Encoding.GetEncoding("utf-8"));
            if (String.IsNullOrEmpty(strHtml))
            {
                return urls;
            }

            Match m = Regex.Match(strHtml, "(?<=\"ouid\":\")\\d{5,30}(?=\")",RegexOptions.Singleline | RegexOptions.IgnoreCase );
            if (!m.Success)
            {
                return urls;
            }

            // Stored for WeiboAlbum.createAlbum and AuthAlbum, which both read it from Attributes.
            SetAttributeStringValue("uid", m.Value);            

            string url = string.Format("http://photo.weibo.com/albums/get_all?uid={0}", m.Value);
            SetAttributeStringValue("MainPageUrl", url);

            // This single URL asks for page 1 with 21 albums of albumType 3. QueryAlbumsBySilent
            // reads only one response, so the preview list holds at most one such page.
            string url1 =string.Format("http://photo.weibo.com/albums/get_all?uid={0}&page=1&count=21&albumType=3", m.Value);
            urls.Add(url1);


            string myPageUrl = Attributes["MainPageUrl"].ToString();

            // This second fetch serves only the display name. The name is the title text before
            // the album suffix, falling back to the uid, or to the raw args when the fetch returns
            // nothing.
            string strHtml11 = webRequest.getStringData(myPageUrl, cc, Encoding.GetEncoding("utf-8"));

            if (!string.IsNullOrEmpty(strHtml11))
            {
                Match mUserName = Regex.Match(strHtml11, "(?<=<title>)[^<>]+(?=的相册[^<>]*</title>)");

                this.Name = "新浪相册-" + (mUserName.Success ? mUserName.Value : GetAttributeStringValue("uid"));
            }
            else
            {
                this.Name = "新浪相册-" + args;
            }
            
            return urls;
        }


        /// <summary>
        ///  获取相册列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QueryAlbums()
        {
            // Without a start URL there is nothing to list, so the method returns before any
            // dialog appears.
            if (this.StartUrls.Count == 0)
            {
                return false;
            }

            AlbumSelectForm dlg = new AlbumSelectForm(this);
            // The album list is loaded synchronously before the selection dialog is shown, so the
            // dialog opens with PreviewAlbums already filled.
            this.QueryAlbumsBySilent();
            this.LastMessage = "正在获取相册列表，请稍候...";

            // Only Cancel aborts. Any other dialog result goes on to build albums.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }


            this.LastMessage = "正在根据预览相册列表生成正式相册...";
            // A 1-based position that createAlbum shows in its progress text against the selected
            // album count.
            int albumIndex = 1;
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {                
                // createAlbum fetches every page of the album right here, so this loop performs
                // the network work for each selection in turn.
                Album album = WeiboAlbum.createAlbum(this, previewAlbum, "", albumIndex++); 
                if (album != null)
                {
                    this.Albums.Add(album);
                }                
            }



            return true;
        }

        /// <summary>
        ///  获取相册列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void QueryAlbumsBySilent()
        {
            // The list is cleared first, so any early return leaves it empty rather than holding
            // stale entries.
            this.PreviewAlbums.Clear();
            string url = this.StartUrls[0];
            string strHtml = webRequest.getStringData(url, cc, Encoding.GetEncoding("utf-8"));
            if (String.IsNullOrEmpty(strHtml))
            {
                return;
            }

            // Uses the same A00006 success prefix that album page requests are checked against.
            if (!strHtml.StartsWith("{\"code\":\"A00006\""))
            {
                App.Log.OutputInfo("match failed ..."); 
                return;
            }

            JObject obj = JObject.Parse(strHtml);
            if (obj == null)
            {
                return;
            }

            JObject jdata = obj["data"] as JObject;
            if (jdata == null)
            {
                return;
            }
            JArray jalbum_list = jdata["album_list"] as JArray;
            if (jalbum_list == null)
            {
                return;
            }

            // Entries are read in order. A missing required field ends the whole scan with break,
            // keeping albums already added and dropping all later ones. The required fields are an
            // object entry, iscomplete, a non-empty album_id, album_name, cover_pic, album_desc
            // and count. pass_time is optional.
            for (int i = 0; i < jalbum_list.Count; i++)
            {
                JObject jp = jalbum_list[i] as JObject;
                if (jp == null)
                {
                    break;
                }
                

                bool isFlush = false;
                JValue jp_iscomplete = jp["iscomplete"] as JValue;
                if (jp_iscomplete == null)
                {
                    break;                    
                }
                // Any string value for iscomplete counts as true. Other values are cast to bool,
                // so they must be JSON booleans.
                if (jp_iscomplete.Value.GetType().FullName == typeof(string).FullName)
                {
                    isFlush = true;
                }
                else
                {
                    isFlush = (bool)jp_iscomplete.Value;
                }


                JValue jp_album_id = jp["album_id"] as JValue;
                if (jp_album_id == null)
                {
                    break;                    
                }
                string album_id = jp_album_id.Value as string;
                if (String.IsNullOrEmpty(album_id))
                {
                    break;               
                }


                string album_url = "";

                JValue jp_album_name = jp["album_name"] as JValue;
                if (jp_album_name == null)
                {
                    break;                    
                }
                string album_name = jp_album_name.Value as string;
                // An empty name becomes the prefix plus the id, so album id "123" is shown as
                // "相册-123".
                if (String.IsNullOrEmpty(album_name))
                {
                    album_name = "相册-" + album_id;
                }

                JValue jp_cover_pic = jp["cover_pic"] as JValue;
                if (jp_cover_pic == null)
                {
                    break;                    
                }
                string cover_pic = jp_cover_pic.Value as string;

                JValue jp_album_desc = jp["album_desc"] as JValue;
                if (jp_album_desc == null)
                {
                    break;         
                }
                string album_desc = jp_album_desc.Value as string;


                JObject jp_count = jp["count"] as JObject;
                if (jp_count == null)
                {
                    break;                    
                }
                JValue jp_jp_count = jp_count["photos"] as JValue;
                // count.photos is unboxed as a long and later narrowed to int for PhotoCount.
                long count = (long)jp_jp_count.Value;

                JValue jp_pass_time = jp["pass_time"] as JValue;
                string pass_time = "";
                if (jp_pass_time != null)
                {
                    pass_time = jp_pass_time.Value as string;
                }

                PreviewAlbum previewAlbum = new PreviewAlbum();
                previewAlbum.Name = album_name;
                previewAlbum.Id = album_id;
                // Index is the 1-based position in the returned array. ClassName carries the album
                // description, and Url stays empty.
                previewAlbum.Index = i + 1;
                previewAlbum.ClassName = album_desc;
                previewAlbum.Url = album_url;
                previewAlbum.PreviewUrl = cover_pic;                    
                previewAlbum.PhotoCount = (int)count;
                previewAlbum.HasRight = isFlush;
                previewAlbum.Attributes.Add("CreateTime", pass_time);

                previewAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);

                // iscomplete decides access. Complete albums are public, and the rest need an
                // answer and get an empty QuestionS, which AuthAlbum shows in its dialog.
                if (previewAlbum.HasRight)
                {
                    previewAlbum.AuthMode = AuthMode.Public;
                }
                else
                {
                    previewAlbum.AuthMode = AuthMode.QA;
                    previewAlbum.Attributes.Add("QuestionS", "");
                }

                this.PreviewAlbums.Add(previewAlbum);
            }

            App.Log.OutputInfo("AlbumListManager's count ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {            
            // Read from the value getStartURL stored. The question itself comes from the QuestionS
            // attribute set in QueryAlbumsBySilent.
            string uid = this.Attributes["uid"].ToString();
            msg = "";

            QuestionAnswerForm dlg = new QuestionAnswerForm();
            dlg.Question = previewAlbum.Attributes["QuestionS"].ToString();
            dlg.AlbumName = previewAlbum.Name;
            
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return false;
            }

            string question = HttpUtility.UrlEncode(dlg.Question);
            string answer =   HttpUtility.UrlEncode(dlg.Answer);

            string subUrl = "http://photo.weibo.com/password/pass_cert";            

            // Only the URL-encoded answer is posted, as password, together with the uid and album
            // id.
            string subData = string.Format("uid={0}&photo_aid={1}&password={2}",uid,previewAlbum.Id,answer);
            string refer = string.Format("http://photo.weibo.com/{0}/talbum/answer", uid);
            // Refer is set on the shared request object, so it stays in effect for requests made
            // after this one.
            webRequest.Refer = refer;

            string strHtml = webRequest.PostData(subUrl, subData, cc, Encoding.GetEncoding("utf-8"));
            

            Match mMsg = Regex.Match(strHtml, "(?<=\"msg\":\")[^\"]*(?=\")");
            msg = mMsg.Success?Regex.Unescape(mMsg.Value):"";

            Match mResult = Regex.Match(strHtml, "(?<=\"result\":)(true|false)(?=[,}])");
            // The result is true only when a literal true follows "result": and is itself followed
            // by a comma or closing brace. A missing field means false.
            bool result = mResult.Success? mResult.Value.ToLower() == "true":false;

            return result;
        }
    }
}
