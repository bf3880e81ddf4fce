/*
 * Drives one album-gathering session for an account number the user types in. Init stores the
 * number as TargetQQ. getStartURL fetches profile XML to fill the nickname, gender and online
 * attributes and loads the helper JavaScript. Login takes cookies from an embedded browser form
 * and sets headers on the shared PIWebRequest. QueryAlbums lists albums silently, lets the user
 * pick some and builds an Album for each pick. State passes between steps through Attributes, the
 * cookie container cc and the script engine, so the steps must run in that order: the listing and
 * auth requests need the script's getGTK function and the cookies that Login stores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using Newtonsoft.Json.Linq;

using Obremex.CommonLib.Util;
using Obremex.CommonLib;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.UI;

namespace Obremex.Download.Album.QQ
{
    public class QQGroupSite:Site
    {
        /// <summary>
        /// Shared request object. Login sets its headers once, and each later request overwrites
        /// its Refer before fetching.
        /// </summary>
        public PIWebRequest piwr;

        public string cookie_string;

        public QQGroupSite()
        {
            piwr = new PIWebRequest();

            cookie_string = "";

            this.CurrentTemplate = new QQGroupTemplate();

            // The COM script control runs the helper JavaScript. Its language is set here, before
            // AddCodeFromFile passes any code to it.
            this.MSScriptControl = new MSScriptControl.ScriptControlClass();
            this.MSScriptControl.Language = "JavaScript";

            // Marks the site as needing Login; the uin cookie and g_tk used by later requests come
            // from that session.
            this.IsNeedLogin = true;
        }

        /// <summary>
        /// Returns an empty string when Init has stored no target, so Login can still build its
        /// URL, with an empty targetUin.
        /// </summary>
        public string TargetQQ
        {
            get
            {
                if (this.Attributes.Contains("TargetQQ"))
                {
                    return this.Attributes["TargetQQ"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// A missing file sets LastMessage and logs an error instead of throwing, so no code is
        /// added and later getGTK calls have nothing to run.
        /// </summary>
        public void AddCodeFromFile(string filename)
        {
            if (!System.IO.File.Exists(filename))
            {
                this.LastMessage = "解析Js脚本所需要的基础库丢失";
                Log.OutputError(filename+"不存在");
                return;
            }
            string code_content = Obremex.CommonLib.IO.File.readEntireFileContent(filename);

            this.MSScriptControl.AddCode(code_content);
        }

        /// <summary>
        /// Js脚本处理引擎 
        /// </summary>
        public MSScriptControl.ScriptControl MSScriptControl
        {
            get;
            set;
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Init(string args)
        {
            if (string.IsNullOrEmpty(args))
            {
                return false;
            }

            // Input containing the host pattern anywhere counts as a URL and is rejected. A bare
            // number such as 123456 fails the match and is stored as TargetQQ.
            Regex url_regex = new Regex(@"^.*(qq)\.(com).*$");
            Match url_match = url_regex.Match(args);
            if (!url_match.Success)
            {
                // Clearing first means a repeated Init drops the earlier target together with
                // every attribute derived from it.
                this.Attributes.Clear();
                this.Attributes.Add("TargetQQ", args);
                return true;
            }
            //参数包含了URL格式
            return false;
        } 
        
        /// <summary>
        /// 解析用户输入以获得可用的入口url列表
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override List<string> getStartURL(string args)
        {
            List<string> start_urls = new List<string>();
            start_urls.Add(args);

            // QueryAlbums and QueryAlbumsBySilent return early without this key, so it marks that
            // getStartURL has run.
            this.Attributes.Add("AlbumURLTemplate", args);

            // Reads TargetQQ through the indexer, so Init must have stored it first.
            string uinResolveURL = string.Format("http://w.qq.com/cgi-bin/friend_info?act=uin2qq&fruins={0}", this.Attributes["TargetQQ"].ToString());
            start_urls.Add(uinResolveURL);

            string bawdgeInfoURL = string.Format("http://w.qq.com/cgi-bin/get_badge_cs?bd_index={0}", this.Attributes["TargetQQ"].ToString());
            // Profile data is fetched right away rather than queued. An empty response leaves out
            // the nickname and gender attributes, which later makes QueryAlbums return false.
            string xml_bawdgeInfo = WebRequestHelper.getStringDataFromUrl(bawdgeInfoURL, "", null, true);
            if (!string.IsNullOrEmpty(xml_bawdgeInfo))
            {
                XmlDocument xml_doc_bawdgeInfo = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // response refers to.
                xml_doc_bawdgeInfo.XmlResolver = null;
                xml_doc_bawdgeInfo.LoadXml(xml_bawdgeInfo);
                
                // userId picks the item that describes the target: nickname (T) and gender (E)
                // come from the item whose UE text equals it. For example, userId 42 gives the
                // path item[UE[text()='42']]/T.
                XmlNode node_userId = xml_doc_bawdgeInfo.SelectSingleNode("root/userInfo/userId");

                XmlNode node_nickName = node_userId == null ? null : xml_doc_bawdgeInfo.SelectSingleNode("root/userInfo/item[UE[text()='"+node_userId.InnerText+"']]/T");
                if (node_nickName != null) this.Attributes.Add("TargetQQ_Nickname", node_nickName.InnerText);

                XmlNode node_gander = node_userId == null ? null : xml_doc_bawdgeInfo.SelectSingleNode("root/userInfo/item[UE[text()='" + node_userId.InnerText + "']]/E");
                if (node_gander != null) this.Attributes.Add("TargetQQ_Gander", node_gander.InnerText);

                // The online flag ignores userId and is taken from the first item that has an L
                // node.
                XmlNode node_online = xml_doc_bawdgeInfo.SelectSingleNode("root/userInfo/item/L");
                if (node_online != null) this.Attributes.Add("TargetQQ_Online", node_online.InnerText);
            }
            // The script path is relative to the executable's folder. Each call to getStartURL
            // adds the same code to the engine again.
            string jsCodePath = string.Format(@"{0}\Obremex\CommonLib\Download\Album\QQ\deepdownload.js", System.Windows.Forms.Application.StartupPath);
            AddCodeFromFile(jsCodePath);
            
            return start_urls;
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="loginUrl"></param>
        /// <returns></returns>
        public override bool Login(string loginUrl = "")
        {
            string url = string.Format("http://h.photo.qq.com/cgi-bin/h5/qzone_app/photo?via=QZ.HashRefresh&targetUin={0}",this.TargetQQ);
            
            // Shows a modal browser form with the listed host names as its cookie domains. Only an
            // OK result copies the form's cookies into cc and sets up piwr.
            WebLoginForm form = new WebLoginForm(url);
            form.cookie_domains.Add("h.photo.qq.com");
            form.cookie_domains.Add("ptlogin2.photo.qq.com");
            form.cookie_domains.Add("p.photo.qq.com");
            if (form.ShowDialog() == DialogResult.OK)
            {
                //保存Cookie
                this.cc = form.cc;

                this.piwr.IsUserProxy = false;
                this.piwr.SetHeaderValue("X-Requested-With", "XMLHttpRequest");
                this.piwr.IsManualPostCookie = true;
                
                // The Cookie header is computed from cc once, at login time.
                this.piwr.SetHeaderValue("Cookie", this.getCookieString("photo.qq.com"));

                string my_qq = "";
                // Removes the leading run of '0' and 'o' characters from the uin cookie to get the
                // plain number. For example, 'o0012345' gives the prefix 'o00' and my_qq '12345'.
                // Without a uin cookie, my_qq stays empty.
                foreach (System.Net.Cookie cookie in cc.GetCookies(new System.Uri("http://photo.qq.com/")))
                {
                    if (cookie.Name == "uin")
                    {
                        string prefix = "";
                        string v = cookie.Value;
                        for (int i = 0; i < v.Length; i++)
                        {
                            char c = v[i];
                            if (c == '0' || c == 'o')
                            {
                                prefix += c;
                            }
                            else
                            {
                                break;
                            }
                        }
                        my_qq = cookie.Value.Replace(prefix, "");
                        break;
                    }
                }

                // Assigning in place keeps MyQQ current when Login runs again with another
                // account.
                if (this.Attributes.Contains("MyQQ"))
                {
                    this.Attributes["MyQQ"] = my_qq;
                }
                else
                {
                    //保持当前登录账号
                    this.Attributes.Add("MyQQ", my_qq);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 查询并初始化Albums
        /// </summary>
        /// <returns></returns>
        public override bool QueryAlbums()
        {
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            string templateUrl = this.StartUrls[0];

            // Missing nickname or gender means the profile fetch in getStartURL found nothing, and
            // the whole query is refused.
            if (!this.Attributes.ContainsKey("AlbumURLTemplate"))
            {
                return false;
            }
            if (!this.Attributes.ContainsKey("TargetQQ_Nickname"))
            {
                return false;
            }
            if (!this.Attributes.ContainsKey("TargetQQ_Gander"))
            {
                return false;
            }
            string targetQQ = this.Attributes["TargetQQ"].ToString();
            string nickName = this.Attributes["TargetQQ_Nickname"].ToString();
            string gander = this.Attributes["TargetQQ_Gander"].ToString();
            
            // For example, target 12345 gives the site name QQ_12345.
            this.Name = "QQ_"+targetQQ;

            AlbumSelectForm form = new AlbumSelectForm(this);
            //先静默自动获取
            this.QueryAlbumsBySilent();
            this.LastMessage = "请您选择相册";
            if (form.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            this.LastMessage = "正在解析选中的相册中的图片";
            //依次生成Album
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                Album album = QQGroupAlbum.createAlbum(this, previewAlbum);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }
            return true;
        }

        /// <summary>
        /// 静默获取相册
        /// </summary>
        public override void QueryAlbumsBySilent()
        {
            // Clearing first makes each call replace the earlier list. The early returns below
            // leave it empty or only partly filled.
            this.PreviewAlbums.Clear();

            if (!this.Attributes.ContainsKey("AlbumURLTemplate"))
            {
                return;
            }
            if (!this.Attributes.ContainsKey("TargetQQ_Nickname"))
            {
                return;
            }
            if (!this.Attributes.ContainsKey("TargetQQ_Gander"))
            {
                return;
            }
            string targetQQ = this.Attributes["TargetQQ"].ToString();
            string nickName = this.Attributes["TargetQQ_Nickname"].ToString();
            string gander = this.Attributes["TargetQQ_Gander"].ToString();

            // Empty unless a TargetQQ_Frndkey attribute exists. It fills the uin parameter of both
            // listing requests.
            string frndkey = "";
            if (this.Attributes.ContainsKey("TargetQQ_Frndkey"))
            {
                frndkey = this.Attributes["TargetQQ_Frndkey"].ToString();
            }
            // g_tk is computed by the script's getGTK from the logged-in session's uin cookie, not
            // from the target's number.
            string targetUIN = getCookieValue("photo.qq.com","uin");
            object[] objs = new object[1];
            objs[0] = targetUIN;
            object gtk = this.MSScriptControl.Run("getGTK", ref objs);

            // From this first request only data.albumClassId is used, and it becomes every
            // preview's ClassName.
            string getAlbumList_url = string.Format("http://p.photo.qq.com/fcgi-bin/mobile/qlondon/p_qzone_cgi.fcg?uin={0}&bqzfriend={1}&reqFrom=inGodH5&g_tk={2}",frndkey,targetQQ,gtk);

            string refer = "http://h5.qzone.qq.com/h5app/getPhotoListView";
            this.piwr.Refer = refer;
            string html = this.piwr.getStringData(getAlbumList_url,null, Encoding.UTF8);
            
            if (string.IsNullOrEmpty(html))
            {
                return;
            }

            string block = StringHelper.getBlockContent(html, @"^\{", @"\}$");
            if (string.IsNullOrEmpty(block)) return;
            JObject obj_json = JObject.Parse(block);
            if (obj_json == null) return;
            JObject data_json = obj_json["data"] as JObject;
            if (data_json == null) return;
            JValue value_main_class = data_json["albumClassId"] as JValue;
            if (value_main_class == null) return;
            string main_class = value_main_class.Value.ToString();

            // Albums are paged 500 at a time. The offset advances until it exceeds albumsInUser: a
            // total of 1200 fetches offsets 0, 500 and 1000, then stops at 1500. A total of
            // exactly 500 still requests offset 500. The do-while makes sure the first page is
            // always fetched, even though the total starts at -1.
            int total_album_count = -1;
            int pos_album = 0;
            int count_album = 500;
            do
            {
                string getAlbumList_url2 = string.Format("http://photo.qq.com/fcgi-bin/java/g_cgi_qq_V2_xml.fcg?uin={0}&frnduin={1}&bqzfriend={1}&g_tk={2}&offset={3}&limit={4}&needSharedAlbumList=0&move=1&source=1&flag=1&needClassInfo=0&fromSideBar=1&needDefaultClassInfo=0&needMsg=0&needFriendFlag=0&qzreferrer=http://photo.qq.com/frdphoto/"
                    , frndkey, targetQQ, gtk, pos_album, count_album);

                string json_album = this.piwr.getStringData(getAlbumList_url2, null, Encoding.UTF8);
                string json_album_block = StringHelper.getBlockContent(json_album, @"^\{", @"\}$");
                if (string.IsNullOrEmpty(json_album_block)) return;
                JObject obj_album_json = JObject.Parse(json_album_block);
                if (obj_album_json == null) return;
                JObject album_data_json = obj_album_json["data"] as JObject;
                if (album_data_json == null) return;
                JArray albums_array = album_data_json["albumList"] as JArray;
                if (albums_array == null) return;

                // An entry that is not an object, or has no id, ends the scan of this page through
                // break. An empty id skips only that entry.
                for (int i = 0; i < albums_array.Count; i++)
                {
                    JObject obj_album = albums_array[i] as JObject;
                    if (obj_album == null) break;
                    JValue value_album_id = obj_album["id"] as JValue;
                    if (value_album_id == null) break;
                    // The "as string" cast gives null for a non-string id, and such an entry is
                    // skipped.
                    string albumID = value_album_id.Value as string;
                    if (!string.IsNullOrEmpty(albumID))
                    {
                        // The t parameter carries the stored gender attribute.
                        string albumUrl = string.Format("http://h5.qzone.qq.com/h5app/photolist?uin={0}&albumid={1}&t={2}", targetQQ, albumID, gander);

                        string title = "";
                        JValue value_title = obj_album["name"] as JValue;
                        if (value_title != null)
                        {
                            title = value_title.Value as string;
                        }

                        string previewUrl = "";
                        JValue value_preview = obj_album["pre"] as JValue;
                        if (value_preview != null)
                        {
                            previewUrl = value_preview.Value as string;
                        }

                        JValue value_photo_count = obj_album["total"] as JValue;
                        if (value_photo_count != null)
                        {
                            // Json.NET keeps integer values as long, hence the unboxing to long
                            // before narrowing to int. An album without a total is not listed.
                            long photoCount = (long)value_photo_count.Value;

                            PreviewAlbum previewAlbum = new PreviewAlbum();
                            previewAlbum.Name = title;
                            previewAlbum.Id = albumID;
                            // Index is 1-based and keeps counting across all pages.
                            previewAlbum.Index = this.PreviewAlbums.Count + 1;
                            previewAlbum.ClassName = main_class;
                            previewAlbum.Url = albumUrl;
                            previewAlbum.PreviewUrl = previewUrl;
                            previewAlbum.PhotoCount = (int)photoCount;
                            previewAlbum.HasRight = true;
                            previewAlbum.AuthMode = Obremex.Download.Gather.AuthMode.Public;

                            previewAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);
                            this.PreviewAlbums.Add(previewAlbum);
                        }
                    }
                }

                // When albumsInUser is missing, paging stops, but this page's albums are kept.
                JValue value_total_album_count = album_data_json["albumsInUser"] as JValue;
                if (value_total_album_count == null) return;
                pos_album += count_album;
                total_album_count = (int)(long)value_total_album_count.Value;
            }
            while (pos_album <= total_album_count);
        }

        /// <summary>
        /// 鉴权
        /// </summary>
        /// <param name="previewAlbum"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            // Asks the user for the answer to the album's question and sends it. Returns true
            // whenever the dialog is not cancelled, without reading the server's reply.
            msg = "";
            //获取我的QQ
            string myQQ = getCookieValue("photo.qq.com", "uin");
            object[] objs = new object[1];
            objs[0] = myQQ;
            object gtk = this.MSScriptControl.Run("getGTK", ref objs);

            // The indexer reads TargetQQ, the nickname, gender, online and frndkey attributes, so
            // all of them must already be set.
            string targetQQ = this.Attributes["TargetQQ"].ToString();
            string targetQQNickname = this.Attributes["TargetQQ_Nickname"].ToString();
            string targetQQGander = this.Attributes["TargetQQ_Gander"].ToString();
            string targetQQOnline = this.Attributes["TargetQQ_Online"].ToString();
            string frndkey = this.Attributes["TargetQQ_Frndkey"].ToString();

            Sina.QuestionAnswerForm form = new Sina.QuestionAnswerForm();
            // previewAlbum must carry a Question attribute.
            form.Question = previewAlbum.Attributes["Question"].ToString();
            form.AlbumName = previewAlbum.Name;
            if (form.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            
            //模拟计算方式加密
            string _mypwd = System.Web.HttpUtility.UrlEncode(form.Question);
            string _mypwpen = CommonLib.App.Cryptography.MD5.Encrypt(form.Answer).ToUpper();
            // u2 carries the gender attribute, t2 the online flag, and type is fixed at 0.
            string authpwd_url = string.Format("http://photo.qq.com/fcgi-bin/java/friendgroup/g_cgi_attach_answer?refer=http://rk.photo.qq.com/icgi-bin/rooms/entry&u2={0}&uin={1}&albumid={2}&frnduin={3}&g_tk={4}&t2={5}"
                + "&type={6}&myQa={7}&myQaPwpen={8}", targetQQGander, targetQQ, previewAlbum.Id, frndkey, gtk, targetQQOnline
                , 0, _mypwd, _mypwpen);

            string refer = "http://m.photo.qq.com/cgi-bin/h5_shakephoto_userphotolist?_wv=1";
            this.piwr.Refer = refer;

            // The response is decoded as GB2312 and then discarded.
            this.piwr.getStringData(authpwd_url, null, Encoding.GetEncoding("gb2312"));

            return true;
        }
    }
}
