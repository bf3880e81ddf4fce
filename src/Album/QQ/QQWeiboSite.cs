/*
 * Adapts a QQ Weibo photo page to the album downloader. Init takes the target account and main
 * page; getStartURL may read a guest code from the page and loads the script file; OpenMainPage
 * then shows a browser login dialog and keeps its cookies. QueryAlbums builds albums: in album
 * mode it pages through a JSON album list into preview albums for the user to pick, and otherwise
 * it makes one index album from the start URL. Both paths need a token that a script function
 * computes from the p_skey cookie, so the script must be loaded and the login done before albums
 * are queried. State is shared through Attributes, the cookie container cc and two request
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Web;
using Obremex.CommonLib;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.UI;
using System.Windows.Forms;
using Obremex.CommonLib.IO;
using Obremex.Download.Gather;
using Newtonsoft.Json.Linq;
using App = Obremex.CommonLib.App;

namespace Obremex.Download.Album.QQ
{
    public class QQWeiboSite : Site
    {
        /// <summary>
        /// Second request object, used only for the album-list JSON calls; OpenMainPage gives it
        /// its own Referer and cookie header.
        /// </summary>
        public PIWebRequest piwr;
        public string cookie_string;


        /// <summary>
        /// Backing field of the MSScriptControl property.
        /// </summary>
        private MSScriptControl.ScriptControl cs;
        /// <summary>
        /// Sets up a JavaScript script host in safe-subset mode and marks the site as needing
        /// login; no script code is loaded until getStartURL runs.
        /// </summary>
        public QQWeiboSite()
            : base()
        {
            piwr = new PIWebRequest();
            this.cookie_string = "";
            CurrentTemplate = new QQWeiboTemplate();
            this.MSScriptControl = new MSScriptControl.ScriptControlClass();

            this.MSScriptControl.UseSafeSubset = true;
            this.MSScriptControl.Language = "javascript";

            this.IsNeedLogin = true;
        }
        /// <summary>
        /// 目标账号
        /// </summary>
        public String TargetAccount
        {
            get
            {
                // Returns an empty string instead of null when Init has not stored the attribute.
                if (this.Attributes.Contains("TargetAccount"))
                {
                    return this.Attributes["TargetAccount"].ToString();
                }
                return "";
            }
        }
        /// <summary>
        /// 登录账号
        /// </summary>
        public String LoginAccount
        {
            get
            {
                if (this.Attributes.Contains("LoginAccount"))
                {
                    return this.Attributes["LoginAccount"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 访客代码
        /// </summary>
        public String GuestCode
        {
            get
            {
                if (this.Attributes.Contains("GuestCode"))
                {
                    return this.Attributes["GuestCode"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Reads the whole file and appends it to the script host, so its functions can be called
        /// through Run; calling it again appends the code again.
        /// </summary>
        public void AddCodeFromFile(String filename)
        {
            String text = File.readEntireFileContent(filename);

            this.MSScriptControl.AddCode(text);
        }


        public MSScriptControl.ScriptControl MSScriptControl
        {
            get
            {
                return this.cs;
            }
            set
            {
                this.cs = value;
            }

        }
        /// <summary>
        /// An empty or null argument fails at once; otherwise earlier attributes are cleared before
        /// the new target is stored.
        /// </summary>
        public override bool Init(String args)
        {
            if (String.IsNullOrEmpty(args))
            {
                return false;
            }

            this.Attributes.Clear();
            // A full URL is used as the main page as is. Its first path segment is the account.
            if (args.ToLower().StartsWith("http://"))
            {
                this.MainPageUrl = args;
                // For an argument whose path starts with "/abc/photos", TargetAccount becomes
                // "abc".
                this.SetAttributeStringValue("TargetAccount", RegexHelper.MatchOnce(args, @"^http://[^/]+/([^/?#]+)", RegexOptions.IgnoreCase));

            }
            else
            {
                this.SetAttributeStringValue("TargetAccount", args);
                // A bare account name such as "abc" gives the photos page of that account on
                // weibo.com.
                this.MainPageUrl = String.Format("http://weibo.com/{0}/photos", this.TargetAccount);
            }
            return true;
        }
        public override List<String> getStartURL(String args)
        {
            List<String> result = new List<String>();


            App.Log.OutputInfo("getStartURL " + args);

            // Only q.weibo.com pages go through the guest-code lookup; any other start URL is used
            // as the main page directly.
            if (args.ToLower().StartsWith("http://q.weibo.com/"))
            {
                this.webRequest.IsManualPostCookie = true;
                this.webRequest.CookieContainer2CookieString("t.qq.com", this.cc);
                this.webRequest.IsAllowAutoRedirect = true;
                String mainPageStr = this.webRequest.getStringData(args, this.cc, "", 2);
                if (String.IsNullOrEmpty(mainPageStr))
                {
                    return result;
                }


                // The page holds JSON with backslash-escaped quotes, so the pattern matches the
                // text \"key\":\"...\" and captures lazily up to the next escaped quote.
                String guest_code = RegexHelper.MatchOnce(mainPageStr, @"\\""key\\"":\\""(.*?)\\""", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                // With no guest code the result stays empty, so the script file is not loaded
                // either.
                if (String.IsNullOrEmpty(guest_code))
                {
                    return result;
                }
                this.SetAttributeStringValue("GuestCode", guest_code);
                this.MainPageUrl = String.Format("http://weibo.com/{0}/photos", this.TargetAccount);
            }


            result.Add(this.MainPageUrl);

            App.Log.OutputInfo("getStartURL 开始加载JS代码");
            // The script file is found under the application startup folder; it must define
            // get_gtk, which get_gtk() calls later.
            string a = string.Format("{0}\\CD\\名品相册-天喜版\\ission.js", System.Windows.Forms.Application.StartupPath);
            this.AddCodeFromFile(a);
            App.Log.OutputInfo("getStartURL 加载JS代码结束");

            return result;
        }
        /// <summary>
        /// The loginUrl argument is not read; login goes through the same browser dialog as
        /// OpenMainPage.
        /// </summary>
        public override Boolean Login(String loginUrl = "")
        {
            String msg = "";

            return this.OpenMainPage(out msg);
        }

        public override bool QueryAlbums()
        {
            // StartUrls must hold at least one entry; only the first is used.
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            string _start_url = this.StartUrls[0];
            this.Name = "qq" + "_" + this.TargetAccount;
            AlbumSelectForm albumSelect = new AlbumSelectForm(this);


            // WeiboSettingForm stores "downloadbyalbum" (mode "1") or "downloadbyindex" (mode "0").
            String downloadModel = App.Global.config.getValue("DownloadMethod") == "downloadbyalbum" ? "1" : "0";
            if (downloadModel == "1")
            {
                // The silent query fills PreviewAlbums before the selection dialog opens;
                // cancelling the dialog ends the query with false.
                this.QueryAlbumsBySilent();
                this.LastMessage = "正在查询静默模式下的相册...";
                if (albumSelect.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }
            else
            {

                // Index mode skips the album list and uses one preview album: index 1, no name,
                // the start URL.
                PreviewAlbum pa = new PreviewAlbum();
                pa.Index = 1;
                pa.Name = "";
                pa.Url = _start_url;
                this.SelectedAlbums.Add(pa);
            }

            this.LastMessage = "开始建立相册列表...";

            // Numbering starts at 1 and grows even when an album cannot be created, so later
            // albums keep their positions.
            int ai = 1;
            foreach (PreviewAlbum pa in this.SelectedAlbums)
            {
                Album new_album;
                // Albums listed in mode "1" are built by album id; the start URL of mode "0" builds
                // the index album.
                if(downloadModel == "1"){
                    new_album = QQWeiboAlbum.createAlbum(this, pa, ai, this.get_gtk());
                }else{
                    new_album = QQWeiboAlbum.createIndexAlbum(this, pa, ai, this.get_gtk());
                }
                if (new_album != null)
                {
                    
                    this.Albums.Add(new_album);
                }

                ai++;
            }
            return true;
        }

        /// <summary>
        /// Takes the first p_skey cookie for qzone.qq.com, URL-decodes it and passes it to the
        /// script function get_gtk; with no such cookie an empty string is passed.
        /// </summary>
        string get_gtk()
        {
            String bkn = "";
            foreach (Cookie ck in this.cc.GetCookies(new System.Uri("http://qzone.qq.com")))
            {
                if (ck.Name == "p_skey")
                {
                    bkn = HttpUtility.UrlDecode(ck.Value);
                    break;
                }
            }

            object[] parameters = new object[] { bkn };
            object gtk = this.MSScriptControl.Run("get_gtk", ref parameters);
            return gtk.ToString();
        }
        /**
         * 静默下载不生成相册列表主页HTML
        */
        public override void QueryAlbumsBySilent()
        {
            this.PreviewAlbums.Clear();
            String mainPageHtml = this.webRequest.getStringData(this.MainPageUrl, this.cc, Encoding.GetEncoding("utf-8"));
            if (String.IsNullOrEmpty(mainPageHtml))
            {
                return;
            }
             // The stored postUrl is the whole match, trailing "/photos" included, not just the
             // named group.
             Match m = System.Text.RegularExpressions.Regex.Match(mainPageHtml, @"(?<postUrl>http:\/\/q\.weibo\.com\/.*?(\/profile)?)\/photos");
            if (!m.Success)
            {
                return;
            }
            
            this.SetAttributeStringValue("postUrl", m.Value);
            
            getAlbums(this.GuestCode, get_gtk(), 1);
        }
        /// <summary>
        /// Loads one page of the album list and adds a preview album per entry, then loads the next
        /// page through a nested call.
        /// </summary>
        void getAlbums(string guest_code, string gtk, int page)
        {
            int page_size = 12;
            // Placeholders: {0} guest code, {1} page, {2} page size, {3} target account, {4} gtk
            // token; the other query values are fixed.
            String indexUrl = "http://api.t.qq.com/old/guest.php?act=p_weibo&num={2}&page={1}&guest_code={0}&attype=19&guest={3}&ownname=fangquan_user&r=0.13193438316974346&_csrfToken=2096989212&_tk={4}&_=1396929399795";
            String album_list_url = String.Format(indexUrl, guest_code, page, page_size, TargetAccount, gtk);
            App.Log.OutputInfo("album_list_url url:" + album_list_url);
            piwr.Refer = "http://q.weibo.com/profile?pos=headnav";
            String album_list_json_str = piwr.getStringData(album_list_url, this.cc, Encoding.GetEncoding("utf-8"));
            if (String.IsNullOrEmpty(album_list_json_str))
            {
                App.Log.OutputInfo("album_list_json_str is null");
                return;
            }
            App.Log.OutputInfo("album_list_json_str:" + album_list_json_str);

            App.Log.OutputInfo("cookie: " + (String.IsNullOrEmpty(getCookieString("t.qq.com")) ? "none" : "set"));
            JObject jresult = JObject.Parse(album_list_json_str);
            if (jresult == null)
            {
                App.Log.OutputInfo("解析JSON失败");
                return;
            }
            // A missing ret, top-level pic_num or data array ends the listing silently, keeping
            // the albums found so far.
            JValue ret_val = jresult["ret"] as JValue;
            if (ret_val == null)
            {
                return;
            }
            long ret = (long)ret_val.Value;

            JValue pic_num_val = jresult["pic_num"] as JValue;
            if (pic_num_val == null)
            {
                return;
            }
            long pic_num = (long)pic_num_val.Value;


            JArray data_val = jresult["data"] as JArray;
            if (data_val == null)
            {
                return;
            }
            for (int i = 0; i < data_val.Count; i++)
            {
                JObject album_obj = data_val[i] as JObject;
                if (album_obj == null)
                {
                    continue;
                }

                String album_id = "";
                // The album id is taken from "id", or from "aid" when "id" is absent; if neither
                // is a string it stays empty or becomes null.
                JValue album_id_val = album_obj["id"] as JValue;
                if (album_id_val != null)
                {
                    album_id = album_id_val.Value as String;
                }
                else
                {
                    album_id_val = album_obj["aid"] as JValue;
                    if (album_id_val != null)
                    {
                        album_id = album_id_val.Value as String;
                    }
                }

                long pic_num_a = 0;
                JValue pic_num_a_val = album_obj["pic_num"] as JValue;
                if (pic_num_a_val != null)
                {
                    pic_num_a = (long)pic_num_a_val.Value;
                }

                String album_name = "";
                JValue album_name_val = album_obj["name"] as JValue;
                if (album_name_val != null)
                {
                    album_name = album_name_val.Value as String;
                }

                long update_time = 0;
                DateTime? last_upload_time = null;

                long ut = 0;
                List<String> pic_ids = new List<string>();
                JArray pics_objs = album_obj["pics"] as JArray;
                // Every pics entry with a docIDs array adds its ids to pic_ids and its count to
                // ut.
                for (int pisi = 0; pics_objs != null && pisi < pics_objs.Count; pisi++)
                {
                    JArray pic_ids_val = pics_objs[pisi]["docIDs"] as JArray;
                    if(pic_ids_val != null){
                        for(int piii = 0; piii < pic_ids_val.Count; piii++){
                            JValue pic_id_val = pic_ids_val[piii] as JValue;
                            // Appending an empty string turns a null id value into "".
                            String pic_id = (String)pic_id_val.Value + "";
                            pic_ids.Add(pic_id);
                        }
                        JValue up_val = pics_objs[pisi]["ut"] as JValue;
                        if(up_val != null){
                            // Each entry with a ut value overwrites update_time, so the last such
                            // entry decides the upload time.
                            update_time = (long)up_val.Value;
                        }
                        ut += pic_ids_val.Count;
                    }
                }

                if (update_time > 0)
                {
                    // The converted time has eight hours added before it is shown as the update
                    // time.
                    last_upload_time = TimeHelper.toDateTime(update_time).AddHours(8);
                }
                String album_path = ""; ;

                PreviewAlbum pas = new PreviewAlbum();
                pas.Name = album_name;
                pas.Id = album_id;
                // PreviewAlbums is cleared only in QueryAlbumsBySilent, so numbering continues
                // across pages: twelve albums on page 1 put the first album of page 2 at index 13.
                pas.Index = this.PreviewAlbums.Count + 1;
                pas.ClassName = "";
                pas.Url = "";
                pas.UpdateTime = last_upload_time;
                pas.PreviewUrl = album_path;
                // The album's own pic_num wins when positive; otherwise the counted ids are used,
                // e.g. pic_num 0 with entries of 3 and 4 ids gives 7.
                pas.PhotoCount = pic_num_a > 0 ? (int)pic_num_a : (int)ut;
                pas.HasRight = true;
                pas.AuthMode = AuthMode.Public;
                pas.GenerateLocalAlbumFolderPhotoCount(this, true);

                if(pic_ids.Count > 0){
                    // The collected ids are attached only when there is at least one.
                    pas.Attributes.Add("album_dirs_photo_ids", pic_ids);
                }
                
                this.PreviewAlbums.Add(pas);
            }
            // The next page is requested only while the top-level pic_num equals 1; each page adds
            // one nesting level.
            if (pic_num == 1)
            {
                getAlbums(guest_code, gtk, page+1);
            }
        }

        /// <summary>
        /// The preview album is not consulted; authorising any album reopens the login dialog.
        /// </summary>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            return this.OpenMainPage(out msg);
        }

        public override bool OpenMainPage(out String msg)
        {
            String login_url = this.MainPageUrl;

            WebLoginForm wlf = new WebLoginForm(login_url);
            
            // The dialog collects cookies for these domains into its container, which replaces cc
            // on OK.
            wlf.cookie_domains.Add("qzone.qq.com");
            wlf.cookie_domains.Add("eqq.com");
            wlf.cookie_domains.Add("weibo.com");

            wlf.LoginTip = "正在载入天喜相册图片采集助手，请稍后...\n静默下载请确保当前账户已登录，且相册为公开";
            msg = "";
            DialogResult result = wlf.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {

                this.cc = wlf.cc;


                #region 构建piwr 分离出来一会用在webRequest上
                // The album-list requests go without a proxy and carry a Referer plus a cookie
                // header built from the qq.com cookies just received.
                piwr.IsUserProxy = false;
                piwr.SetHeaderValue("Referer", "http://t.qq.com/#vfm=pic");
                    piwr.IsManualPostCookie = true;
                    piwr.SetHeaderValue("Cookie", this.getCookieString("qq.com"));
                #endregion
                String bkn = "";
                foreach (Cookie ck in this.cc.GetCookies(new System.Uri("http://www.weibo.com")))
                {
                    if (ck.Name == "ALF")
                    {
                        bkn = ck.Value;
                        String numMatch = "";
                        // Collects the leading run of '0' and 'o' characters in the ALF value and
                        // removes it: "00o123" gives "00o" and leaves "123".
                        foreach (char c in bkn)
                        {
                            if (c != '0' && c!= 'o')
                            {
                                break;
                            }else{
                                numMatch += c;
                            }
                            
                        }
                        bkn = ck.Value.Replace(numMatch, "");
                        break;
                    }
                }
                // Without an ALF cookie the login account is stored as an empty string.
                SetAttributeStringValue("LoginAccount", bkn);

                this.webRequest.IsManualPostCookie = true;
                // Later page requests through webRequest, such as QueryAlbumsBySilent, send the
                // q.weibo.com cookies as a fixed header.
                this.webRequest.SetHeaderValue("Cookie", this.getCookieString("q.weibo.com"));

                return true;
            }
            // Closing the dialog without OK leaves cc and both request objects as they were.
            return false;
        }
    }
}
