/*
 * Handles photo albums in one account's QQ Zone. Init stores the target account number.
 * getStartURL builds the home page address, scrapes script and link text from the info-center page
 * into Attributes, and loads a local JavaScript file into the script control. Login or
 * OpenMainPage shows a browser login dialog, keeps its cookies, fixes the shared request's Cookie
 * header and derives the "token" attribute from the p_skey cookie. QueryAlbumsBySilent turns the
 * JSONP album list into PreviewAlbums, and QueryAlbums lets the user pick among them. Both query
 * methods need the token, g_qzonetoken and truename keys to be present first.
 */
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using MSScriptControl;
using System.Text.RegularExpressions;
using Obremex.Download.Tools;

namespace Obremex.Download.Album.QQ
{
    /// <summary>
    /// One request object, one script control and the base cookie container serve every call on an
    /// instance, so login state set by one method is what later list requests carry.
    /// </summary>
    public class QQSpaceExSite : Site
    {
        /// <summary>
        /// Login and OpenMainPage turn off its proxy and set its User-Agent and Cookie headers;
        /// QueryAlbumsBySilent sets its referer and fetches the album list through it.
        /// </summary>
        public PIWebRequest piwr;

        public String cookie_string = "";

        #region 属性
        /// <summary>
        /// Returns the value Init stored under "qq", or an empty string before Init has run; the
        /// login, home page and album list addresses all embed it.
        /// </summary>
        public string TargetQQ
        {
            get
            {
                if (Attributes.Contains("qq"))
                    return Attributes["qq"].ToString();
                return "";
            }
        }

        #endregion

        #region 加载打码的代码


        /// <summary>
        /// Appends the file's whole text to the script control, so the functions it defines, such
        /// as getCSRFToken, can then be called with Run. A missing file only sets LastMessage and
        /// logs an error, and nothing is added.
        /// </summary>
        public void AddCodeFromFile(string filename)
        {
            if (!System.IO.File.Exists(filename))
            {
                LastMessage = "打码js不存在";
                Log.OutputError(filename + " is not exisits!");
                return;
            }

            String source = Obremex.CommonLib.IO.File.readEntireFileContent(filename);
            MSScriptControl.AddCode(source);
        }



        #endregion

        private ScriptControl _ms;
        public ScriptControl MSScriptControl { get { return _ms; } set { _ms = value; } }

        /// <summary>
        /// The script control runs JavaScript limited to its safe subset. IsNeedLogin flags the
        /// site as needing a login before albums are queried.
        /// </summary>
        public QQSpaceExSite():base()
        {
            piwr = new PIWebRequest();
            CurrentTemplate = new QQSpaceExTemplate();
            this.MSScriptControl = new ScriptControlClass();
            MSScriptControl.UseSafeSubset = true;
            MSScriptControl.Language = "javascript";
            IsNeedLogin = true;
        }

        /// <summary>
        /// 初始化网站信息
        /// </summary>
        /// <param name="args">创建网站的参数</param>
        public override bool Init(String args)
        {
            // An empty or null argument reports failure and leaves Attributes as they were.
            if (String.IsNullOrEmpty(args))
                return false;
            // A home page address gives its account number; any other argument is kept as the
            // account number.
            Match m = Regex.Match(args, @"^http://user\.qzone\.qq\.com/(\d+)");
            // Clearing drops every key from an earlier run, including url, token and the scraped
            // values, so the Add calls here and in getStartURL do not meet duplicates. For
            // example, a home page address for account 12345 with a trailing path stores "12345",
            // and the bare argument "12345" also stores "12345".
            this.Attributes.Clear();
            Attributes.Add("qq", m.Success ? m.Groups[1].Value : args);
            return true;
        }

        /// <summary>
        /// Returns a one-item list holding the home page address, which is also stored as
        /// MainPageUrl. The local script is loaded last, whether or not the info-center page came
        /// back.
        /// </summary>
        public override List<String> getStartURL(String args)
        {
            List<String> urls = new List<String>();
            Log.OutputInfo("start parse page:" + args);
            // Add throws if the key already exists, so this runs once per site.
            Attributes.Add("url", args);

            String url = String.Format("http://user.qzone.qq.com/{0}", Attributes["qq"].ToString());
            urls.Add(url);
            MainPageUrl = url;

            string mainPageUrl = string.Format("http://user.qzone.qq.com/{0}/infocenter", Attributes["qq"].ToString());
            // If the reply is empty, no scraping happens and g_qzonetoken, truename and a_tag stay
            // unset, so both query methods return early; token may still come from Login.
            string html = WebRequestHelper.getStringDataFromUrl(mainPageUrl, "", null, true);
            if (!string.IsNullOrEmpty(html))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                // LoadXml throws unless the page is well-formed XML.
                doc.XmlResolver = null;
                Log.OutputInfo("main page loaded");
                doc.LoadXml(html);

                // The page title text is the search key: each lookup takes the first script whose
                // text contains it.
                XmlNode nameNode = doc.SelectSingleNode("//title");
                XmlNode token_node = doc.SelectSingleNode("//body//script[contains(text(),\"" + nameNode.InnerText + "\")]");
                // The indexer, unlike Add, overwrites any token already stored by Login.
                Attributes["token"] = token_node.InnerText;

                // This uses the same query as the token lookup, so both keys receive the same
                // script text.
                XmlNode g_qzonetoken_node = doc.SelectSingleNode("//body//script[contains(text(),\"" + nameNode.InnerText + "\")]");
                Attributes.Add("g_qzonetoken", g_qzonetoken_node.InnerText);


                // This lookup searches head scripts instead of body scripts.
                XmlNode trueNameNode = doc.SelectSingleNode("//head//script[contains(text(),\"" + nameNode.InnerText + "\")]");
                Attributes.Add("truename", trueNameNode.InnerText);

                // Takes the link text under the fourth li element inside the pageHead div.
                // QueryAlbumsBySilent treats a_tag as optional and uses an empty string without
                // it.
                XmlNode aTagNode = doc.SelectSingleNode("//div[@id=\"pageHead\"]//li[4]//a");
                Attributes.Add("a_tag", aTagNode.InnerText);
            }

            Log.OutputInfo("load script");
            // The script is expected in a js folder under the application's startup directory.
            string jsPath = string.Format("{0}\\js\\qzone.js", Application.StartupPath);
            AddCodeFromFile(jsPath);
            Log.OutputInfo("parse end");
            return urls;
        }

        public override bool Login(String loginUrl = "")
        {
            // The sign-in page is opened with the target's zone page as its return address.
            string targetQQ = string.Format("http://i.qq.com/?s_url=http://user.qzone.qq.com/{0}", TargetQQ);
            WebLoginForm login_form = new WebLoginForm(targetQQ);
            login_form.cookie_domains.Add("qq.com");
            login_form.cookie_domains.Add("qzone.qq.com");
            login_form.cookie_domains.Add("i.qq.com");
            if (login_form.ShowDialog() == DialogResult.OK)
            {
                // The base cookie container now holds the dialog's cookies; QueryAlbumsBySilent
                // later reads p_skey from it.
                cc = login_form.cc;

                piwr.IsUserProxy = false;
                piwr.SetHeaderValue("User-Agent", "Mozilla/4.0 (compatible; MSIE 9.0; Windows NT 5.1; Trident/4.0; .NET4.0C; .NET CLR 2.0.50727; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)");

                piwr.IsManualPostCookie = true;
                // The header is fixed here as a string, so cookies added to cc afterwards are not
                // sent until Login or OpenMainPage runs again.
                piwr.SetHeaderValue("Cookie", getCookieString("user.qzone.qq.com"));

                string guid = "";
                foreach (Cookie c in cc.GetCookies(new System.Uri("http://qzone.qq.com")))
                {
                    if (c.Name == "p_skey")
                    {
                        // Collects the leading run of '0' and 'o' characters. Replace then removes
                        // every occurrence of that run, not only the prefix: "o0abc" gives "abc",
                        // and "00a00b" gives "ab". If there is no p_skey cookie, token becomes an
                        // empty string.
                        string index = "";
                        string a = c.Value;
                        for (int i = 0; i < a.Length; i++)
                        {
                            char b = a[i];
                            if (b == '0' || b == 'o')
                                index += b;
                            else
                                break;
                        }
                        guid = c.Value.Replace(index, "");
                        break;
                    }
                }

                // Assigned, as in OpenMainPage, so Login and getStartURL may run in either order.
                Attributes["token"] = guid;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs a start URL and the three attribute keys. It rebuilds the previews, shows the
        /// selection dialog, then creates albums in the order they were selected.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (StartUrls.Count == 0)
                return false;
            String url = this.StartUrls[0];

            if (Attributes.ContainsKey("token") == false)
                return false;
            if (Attributes.ContainsKey("g_qzonetoken") == false)
                return false;
            if (Attributes.ContainsKey("truename") == false)
                return false;

            String token = Attributes["token"].ToString();
            String g_qzonetoken = Attributes["g_qzonetoken"].ToString();
            String trueName = Attributes["truename"].ToString();
            // The site name is "QQ_" followed by the account number.
            Name = "QQ_" + TargetQQ;

            // The form is created first, but it is shown only after QueryAlbumsBySilent has
            // refilled PreviewAlbums.
            AlbumSelectForm selectForm = new AlbumSelectForm(this);
            this.QueryAlbumsBySilent();
            LastMessage = "请选择需要下载的相册";
            if (selectForm.ShowDialog() == DialogResult.Cancel)
                return false;
            LastMessage = "相册解析完毕";
            Int32 index = 1;
          
            // The static request counter of QQSpaceExAlbum starts from zero for each batch.
            QQSpaceExAlbum.request_count = 0;
            foreach (PreviewAlbum pa in this.SelectedAlbums)
            {

                // Stopping the gatherer ends the loop between albums. Albums already created stay
                // in Albums, and the method still returns true.
                if (GatherManager.Instance.EnableRun == false)
                    break;
                // Albums without view right are skipped and do not use up an index. For example,
                // selected albums A (right), B (none) and C (right) get indexes 1 and 2.
                if (pa.HasRight)
                {
                    Album album = QQSpaceExAlbum.createAlbum(this, pa, index);
                    // A failed creation stops the remaining albums and still returns true.
                    if (album == null)
                        break;
                    Albums.Add(album);
                    index++;
                }

            }


            return true;
        }

        /// <summary>
        /// Always empties PreviewAlbums first, so a missing key or a failed request leaves the list
        /// empty.
        /// </summary>
        public override void QueryAlbumsBySilent()
        {
            PreviewAlbums.Clear();
            if (Attributes.ContainsKey("token") == false)
                return;
            if (Attributes.ContainsKey("g_qzonetoken") == false)
                return;
            if (Attributes.ContainsKey("truename") == false)
                return;

            String token = Attributes["token"].ToString();
            String g_qzonetoken = Attributes["g_qzonetoken"].ToString();
            String trueName = Attributes["truename"].ToString();
            String a_tag = "";
            if (Attributes.ContainsKey("a_tag"))
                a_tag = Attributes["a_tag"].ToString();
            String p_skey = "";
            // cc must already be filled by Login or OpenMainPage. Without a p_skey cookie,
            // getCSRFToken receives an empty string.
            foreach (Cookie c in cc.GetCookies(new System.Uri("http://qzone.qq.com")))
            {
                if (c.Name == "p_skey")
                {
                    p_skey = HttpUtility.UrlDecode(c.Value);
                    break;
                }
            }
            Object[] args = new Object[] { p_skey };
            Object bkn;
            // Run calls the named function from the loaded script with the args array; its result
            // becomes g_tk.
            bkn = MSScriptControl.Run("getCSRFToken", ref args);

            // Placeholders: {0} is g_qzonetoken, {1} is the account number used as both hostUin
            // and uin, {2} is a_tag and {3} is the script result. None of them is URL-encoded.
            String getPhotoAlbumListUrl = String.Format("http://h5.qzone.qq.com/proxy/domain/photo.qzone.qq.com/fcgi-bin/fcg_list_album_v3?g_tk={3}&hostUin={1}&uin={1}&format=jsonp&qzonetoken={0}&a_tag={2}", g_qzonetoken, TargetQQ, a_tag, bkn);

            String refer = String.Format("http://user.qzone.qq.com/{0}", TargetQQ);
            piwr.Refer = refer;
            String jsonString = piwr.getStringData(getPhotoAlbumListUrl, null, Encoding.GetEncoding("utf-8"));

            if (String.IsNullOrEmpty(jsonString))
                return;

            // 截取我们需要的主要的部分
            String mainContent = StringHelper.getBlockContent(jsonString, "(", ");//");


            // Parse throws on text that is not a JSON object.
            JObject json = JObject.Parse(mainContent);

            if (json == null)
                return;
            // Class names come from data.data, while the album list is read from the first data
            // level below.
            JObject d = json["data"] as JObject;
            if (d == null)
                return;
            JObject data = d["data"] as JObject;
            if (data == null)
                return;
            JArray albumListModeClass = data["albumListModeClass"] as JArray; 
            if (albumListModeClass == null)
                return;
            Hashtable classIdNameMap = new Hashtable();
            // Reading classes stops at the first malformed entry, and later classes then fall back
            // to the default name. A repeated classId makes Hashtable.Add throw.
            for (int i = 0; i < albumListModeClass.Count; i++)
            {
                JObject classItem = albumListModeClass[i] as JObject;
                if (classItem == null)
                    break;
                JValue classId = classItem["classId"] as JValue;
                if (classId == null)
                    break;
                Int64 classIdValue = (Int64)classId.Value;

                JValue className = classItem["className"] as JValue;
                if (className == null)
                    break;
                String classNameValue = className.Value as String;
                if (String.IsNullOrEmpty(classNameValue))
                    break;
                // Keys are boxed Int64 values, and the lookup at PreviewAlbum creation also uses
                // Int64, so the two match.
                classIdNameMap.Add(classIdValue, classNameValue); 
            }

            // An empty or missing setting means 0, which means no limit; text that is not a number
            // makes Int32.Parse throw.
            String count = Global.config.getValue("QQSpaceQieryAlbumMaxCount");
            if (String.IsNullOrEmpty(count))
                count = "0";
            Int32 maxCount = Int32.Parse(count);



            JArray albumList = d["albumList"] as JArray;
            if (albumList == null)
                return;

            Int32 pa_index = 1;
            for (int i = 0; i < albumList.Count; i++)
            {
                // return, not continue: a malformed entry, or a missing albumType or id, ends the
                // whole scan and keeps only the previews added so far.
                JObject albumItem = albumList[i] as JObject;
                if (albumItem == null)
                    return;

                // The limit counts list positions, including skipped entries. With 5, only
                // positions 0 to 4 are examined.
                if (maxCount > 0 && i >= maxCount)
                {
                    Log.OutputInfo("达到最大相册数限制");
                    return;
                }

                JValue albumType = albumItem["albumType"] as JValue;
                if (albumType == null)
                    return;
                Int64 albumTypeValue = (Int64)albumType.Value;

                JValue id = albumItem["id"] as JValue;
                if (id == null)
                    return;
                String idValue = id.Value as String;
                // An entry with an empty id is skipped without using up a preview index.
                if (!String.IsNullOrEmpty(idValue))
                {
                    // Token, id and trueName are inserted without encoding.
                    String albumUrl = String.Format("http://user.qzone.qq.com/photo/{1}?g_tk={0}&name={2}", token, idValue, trueName);


                    JValue name = albumItem["name"] as JValue;
                    String nameValue = "";
                    if (name != null)
                        nameValue = name.Value as String;

                    JValue previewPhoto = albumItem["picurl"] as JValue;
                    String previewPhotoValue = "";
                    if (previewPhoto != null)
                        previewPhotoValue = previewPhoto.Value as String;

                    Int64 albumClassValue = 0;
                    JValue albumClass = albumItem["classId"] as JValue;
                    if (albumClass != null)
                        albumClassValue = (Int64)albumClass.Value;

                    // Entries that lack viewType or total are skipped.
                    JValue albumRight = albumItem["viewType"] as JValue;
                    if (albumRight != null)
                    {
                        Int64 albumRightValue = (Int64)albumRight.Value;
                        JValue photoCount = albumItem["total"] as JValue;
                        if (photoCount != null)
                        {


                            Int64 photoCountValue = (Int64)photoCount.Value;

                            JValue albumSort = albumItem["sortType"] as JValue;
                            String albumSortValue = "";
                            if (albumSort != null)
                                albumSortValue = albumSort.Value as String;

                            JValue albumDesc = albumItem["desc"] as JValue;
                            String descValue = "";
                            if (albumDesc != null)
                                descValue = albumDesc.Value as String;

                            JValue albumUpdateTime = albumItem["modifyTime"] as JValue;
                            DateTime? dt = null;
                            if (albumUpdateTime != null)
                            {
                                Int64 t = (Int64)albumUpdateTime.Value;
                                // A zero modifyTime falls back to lastUploadTime, if that is
                                // present.
                                if (t == 0)
                                {

                                    albumUpdateTime = albumItem["lastUploadTime"] as JValue;
                                    if (albumUpdateTime != null)
                                        t = (Int64)albumUpdateTime.Value;
                                }

                                DateTime temp = TimeHelper.toDateTime(t);
                                //原始值与真实偏差8个小时
                                dt = temp.AddHours(8);
                            }

                            PreviewAlbum pa = new PreviewAlbum();
                            pa.Name = nameValue;
                            pa.Description = descValue;
                            pa.Index = (int)pa_index;
                            pa.Id = idValue;
                            // A class id missing from the map, including the default 0 when
                            // classId is absent, gives the default album name.
                            pa.ClassName = classIdNameMap.Contains(albumClassValue) ? classIdNameMap[albumClassValue].ToString() : "默认相册";
                            pa.Description = descValue;
                            pa.UpdateTime = dt;
                            pa.Url = albumUrl;
                            pa.PreviewUrl = previewPhotoValue;
                            pa.PhotoCount = (Int32)photoCountValue;
                            // Only viewType 1 grants right; QueryAlbums creates albums only for
                            // these.
                            pa.HasRight = (albumRightValue == 1);
                            pa.Attributes.Add("sortType", albumSortValue);
                            pa.GenerateLocalAlbumFolderPhotoCount(this, true);
                            // albumType 1 is public, 3 and 4 are friends only, and 5 is
                            // question-protected. Other values leave AuthMode at the PreviewAlbum
                            // default.
                            if (albumTypeValue == 1)
                                pa.AuthMode = AuthMode.Public;
                            else if (albumTypeValue == 3)
                                pa.AuthMode = AuthMode.Friend;
                            else if (albumTypeValue == 4)
                                pa.AuthMode = AuthMode.Friend;
                            else if (albumTypeValue == 5)
                                pa.AuthMode = AuthMode.QA;
                            this.PreviewAlbums.Add(pa);
                            // The index counts only added previews, starting at 1.
                            pa_index++;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// The preview album is not used; authorizing simply repeats the main page login.
        /// </summary>
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out String msg)
        {
            return OpenMainPage(out msg);
        }

        /// <summary>
        /// Same steps as Login, except the dialog opens MainPageUrl, which getStartURL set. msg is
        /// always empty, and a cancelled dialog returns false with cc and the headers unchanged.
        /// </summary>
        public override bool OpenMainPage(out String msg)
        {
            WebLoginForm login_form = new WebLoginForm(MainPageUrl);
            login_form.cookie_domains.Add("qq.com");
            login_form.cookie_domains.Add("qzone.qq.com");
            login_form.cookie_domains.Add("i.qq.com");
            msg = "";
            if (login_form.ShowDialog() == DialogResult.OK)
            {
                cc = login_form.cc;

                piwr.IsUserProxy = false;
                piwr.SetHeaderValue("User-Agent", "Mozilla/4.0 (compatible; MSIE 9.0; Windows NT 5.1; Trident/4.0; .NET4.0C; .NET CLR 2.0.50727; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)");

                piwr.IsManualPostCookie = true;
                piwr.SetHeaderValue("Cookie", getCookieString("user.qzone.qq.com"));

                string guid = "";
                foreach (Cookie c in cc.GetCookies(new System.Uri("http://qzone.qq.com")))
                {
                    if (c.Name == "p_skey")
                    {
                        string index = "";
                        string a = c.Value;
                        for (int i = 0; i < a.Length; i++)
                        {
                            char b = a[i];
                            if (b == '0' || b == 'o')
                                index += b;
                            else
                                break;
                        }
                        guid = c.Value.Replace(index, "");
                        break;
                    }
                }
                if (Attributes.Contains("token"))
                {
                    Attributes["token"] = guid;
                }
                else
                {
                    Attributes.Add("token", guid);
                }
                return true;
            }
            return false;
        }
    }
}
