/*
 * Holds the per-site state of an album download: login cookies, start URLs, the preview albums
 * found, the ones the user selected, the Album objects built from them, and photo progress
 * counters. The base Login, QueryAlbums, QueryAlbumsBySilent and AuthAlbum throw, so a subclass
 * must override each one it calls. OpenMainPage shows a login dialog and, on OK, replaces the
 * cookie container that getCookieString and getCookieValue read. The counters feed IsOver and
 * UpdateProgressMessage, and Reset zeroes them and empties Albums and SelectedAlbums. Attributes
 * is a Hashtable read and written through typed helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using System.Net;
using Newtonsoft.Json.Linq;
using Obremex.Download.Gather;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.App;
using Newtonsoft.Json;
using Obremex.CommonLib.IO;
using System.IO;
using Obremex.Download.Album;

namespace Obremex.Download.Album
{
    public class Site
    {
        /// <summary>
        /// 当前使用的模板
        /// </summary>
        public Template CurrentTemplate { get; set; }
        /// <summary>
        /// 主页地址
        /// </summary>
        public string MainPageUrl { get; set; }
        /// <summary>
        /// 次站点的Cookie作用域
        /// </summary>
        public List<string> CookieDomains { get; set; }
        /// <summary>
        /// 开始的URL
        /// </summary>
        public List<string> StartUrls { get; set; }
        /// <summary>
        /// 用户输入的参数
        /// </summary>
        public string UserArgs { get; set; }
        /// <summary>
        /// 专辑总数
        /// </summary>
        public int AlbumCount { get; set; }
        /// <summary>
        /// 客户端
        /// </summary>
        public PIWebRequest webRequest = new PIWebRequest();

        

        /// <summary>
        /// cookie
        /// </summary>
        public CookieContainer cc { get; set; }
        /// <summary>
        /// 站点名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 站点编码
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 认证方式
        /// </summary>
        public AuthMode AuthMode { get; set; }
        /// <summary>
        /// 是否需要登录
        /// </summary>
        public bool IsNeedLogin { get; set; }
        /// <summary>
        /// 登录提示
        /// </summary>
        public string LoginTip { get; set; }
        /// <summary>
        /// 预览专辑列表
        /// </summary>
        public List<PreviewAlbum> PreviewAlbums
        {
            get; set;
        }
        /// <summary>
        /// 选择的预览专辑列表
        /// </summary>
        public List<PreviewAlbum> SelectedAlbums
        {
            get; set;
        }
        /// <summary>
        /// 专辑列表
        /// </summary>
        public List<Album> Albums
        {
            get; set;
        }
        /// <summary>
        /// 最后一条错误信息
        /// </summary>
        public string LastMessage { get; set; }
        /// <summary>
        /// 属性列表
        /// </summary>
        public Hashtable Attributes { get; set; }
        /// <summary>
        /// 下载管理
        /// </summary>
        protected GatherManager objGaher { get; set; }
        /// <summary>
        /// 是否下载完成
        /// </summary>
        public bool IsSpiderOver { get; set; }
        /// <summary>
        /// 下载状态
        /// </summary>
        public DownloadStatus Status { get; set; }
        /// <summary>
        /// 计划数                
        /// </summary>
        public int PlanCount { get; set; }
        /// <summary>
        /// 正在采集数
        /// </summary>
        public int WorkingCount { get; set; }
        /// <summary>
        /// 完成数
        /// </summary>        
        public int FinishedCount { get; set; }
        /// <summary>
        /// 失败数
        /// </summary>                
        public int FailedCount { get; set; }
        /// <summary>
        /// 过滤数
        /// </summary>                
        public int FilterCount { get; set; }
        /// <summary>
        /// 进度信息
        /// </summary>
        public String ProgressMessage { get; set; }
        /// <summary>
        /// 更新进度信息
        /// </summary>
        public void UpdateProgressMessage()
        {
            // Builds one line made of two parts joined with no separator. The album part is Albums
            // against SelectedAlbums, for example 3 of 4 gives "总完成:75%(3/4)". With nothing
            // selected it falls back to the preview album count. The photo part is (FinishedCount
            // + FailedCount) against PlanCount, for example (10 + 2) of 40 gives "完成:30%(12/40)".
            string s1 = "";
            int v1, v2;
            // SelectedAlbums is created in the constructor and only cleared by Reset, never set to
            // null here, so reading Count is safe as long as no caller assigns null.
            if (SelectedAlbums.Count > 0)
            {
                v1 = this.Albums.Count;
                v2 = SelectedAlbums.Count;
                s1 = String.Format("总完成:{0}%({1}/{2})", Math.Round(v1 * 1.0 / v2 * 100, 2), v1, v2);
            }
            else
            {
                s1 = String.Format("总数:{0}", this.GetPreviewAlbumCount());
            }
            // The division is done in floating point, so a PlanCount of 0 gives NaN or Infinity in
            // the text instead of throwing.
            int v3 = this.PlanCount;
            int v4 = this.FinishedCount + this.FailedCount;
            string s2 = String.Format("完成:{0}%({1}/{2})", Math.Round(v4 * 1.0 / v3 * 100, 2), v4, v3);
            this.ProgressMessage = String.Format(@"{0}{1}",
                string.IsNullOrEmpty(s1) ? "" : "采集进度:" + s1,
                string.IsNullOrEmpty(s2) ? "" : "图片" + s2);
        }
        /// <summary>
        /// 下载是否完成
        /// </summary>
        /// <returns></returns>
        public bool IsOver()
        {
            // Any photo still in progress means the download is not over, even if the counts
            // already add up.
            if (this.WorkingCount > 0)
            {
                return false;
            }
            // Failed photos count toward completion, so 30 finished plus 10 failed out of 40
            // planned ends the download. With all counters at 0, as right after Reset, this
            // returns true.
            if (FinishedCount + FailedCount >= PlanCount)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 构造
        /// </summary>
        public Site()
        {
            // Every list and the Hashtable get an instance here, so Count, Clear and foreach calls
            // elsewhere in the class do not hit null.
            Albums = new List<Album>();
            cc = new CookieContainer();
            StartUrls = new List<string>();
            PreviewAlbums = new List<PreviewAlbum>();
            SelectedAlbums = new List<PreviewAlbum>();
            IsNeedLogin = false;
            Attributes = new Hashtable();
            MainPageUrl = "";
            CookieDomains = new List<string>();
        }
        /// <summary>
        /// 获取预览专辑数量
        /// </summary>
        /// <returns></returns>
        public int GetPreviewAlbumCount()
        {
            return PreviewAlbums.Count;
        }
        /// <summary>
        /// 获取专辑数量
        /// </summary>
        /// <returns></returns>
        public int GetAlbumCount()
        {
            return Albums.Count;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="args"></param>
        public virtual bool Init(string args)
        {
            //初始化站点对象
            if (String.IsNullOrEmpty(args))
            {
                // An empty or null argument is rejected before Attributes is touched, so the
                // attributes from the previous run survive a failed Init.
                return false;
            }
            // Clearing the attributes keeps values stored for an earlier argument from carrying
            // into this run.
            this.Attributes.Clear();
            return true;
        }
        /// <summary>
        /// 登录
        /// </summary>
        /// <returns></returns>
        public virtual bool Login(string loginUrl = "")
        {
            throw new Exception("未实现站点登录的方法！");
        }
        /// <summary>
        /// 获取初始URL
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual List<string> getStartURL(string args)
        {
            // The default start list is the user argument as its only entry, unchanged, even when
            // it is null or empty.
            List<string> _tmpList = new List<string>();
            _tmpList.Add(args);
            return _tmpList;
        }
        /// <summary>
        /// 查询专辑
        /// </summary>
        /// <returns></returns>
        public virtual bool QueryAlbums()
        {
            throw new Exception("未实现查询专辑函数！");
        }

        /// <summary>
        /// 查询专辑，静默模式，用于进查询
        /// </summary>
        /// <returns></returns>
        public virtual void QueryAlbumsBySilent()
        {
            throw new Exception("未实现查询专辑函数！");
        }
        /// <summary>
        /// 打开主页
        /// </summary>
        public virtual  bool OpenMainPage(out string msg)
        {
            // The dialog gets the main page URL, the tip and every cookie domain before it opens,
            // because ShowDialog blocks until the user closes it.
            WebLoginForm fm = new WebLoginForm(this.MainPageUrl);
            fm.LoginTip = this.LoginTip;
            foreach (string domain in this.CookieDomains)
            {
                fm.cookie_domains.Add(domain);
               
            }
            // The base version never sets a message, so msg is always empty here.
            msg = "";
            if (fm.ShowDialog() == DialogResult.OK)
            {
                // On OK the whole container is swapped for the dialog's one, so any cookies held
                // before are dropped. On cancel cc stays as it was.
                this.cc = fm.cc;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 认证
        /// </summary>
        /// <returns></returns>
        public virtual bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            throw new Exception("未实现AuthAlbum函数！");
        }
        /// <summary>
        /// 获取站点图片
        /// </summary>
        /// <returns></returns>
        public virtual List<Photo> GetAllPhotos()
        {
            // A new list is built on each call, with the photos of the matching albums appended in
            // the order of Albums.
            List<Photo> photos = new List<Photo>();
            foreach (Album al in this.Albums)
            {
                // Only albums still waiting (Plan and Status both Plan) give photos. Others are left
                // out.
                if (al.Plan == DownloadPlan.Plan && al.Status == DownloadStatus.Plan)
                {
                    photos.AddRange(al.Photos);
                }
            }
            return photos;
        }
        /// <summary>
        /// 获取站点状态数量
        /// </summary>
        /// <param name="status"></param>
        public int GetCount4Status(DownloadStatus status)
        {
            // Adds up each album's own count for the status, so the result is 0 when there are no
            // albums.
            int count1 = 0;
            foreach (Album al in this.Albums)
            {
                count1 += al.GetCount4Status(status);
            }
            return count1;
        }

        /// <summary>
        /// 判断是否每个专辑都下载完毕了
        /// </summary>
        /// <returns></returns>
        protected bool IsDownloadOver()
        {
            // Returns true when Albums is empty, and false at the first album that is not
            // finished.
            foreach (Album album in Albums)
            {
                if (!album.IsDownloadOver())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 获取cookie域的字符串
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public string getCookieString(string domain)
        {
            string cookies_string = "";
            // Cookies are looked up for the http URI of the host, so the domain must be a bare
            // host such as "example.com", without a scheme.
            CookieCollection cookies = this.cc.GetCookies(new System.Uri("http://" + domain));
            foreach (Cookie cke in cookies)
            {
                // Each pair is written as name=value followed by a semicolon, with the value
                // URL-decoded. For example, two cookies a="1" and b="x%20y" give "a=1;b=x y;". No
                // cookies gives an empty string.
                cookies_string += string.Format("{0}={1};", cke.Name, HttpUtility.UrlDecode(cke.Value));
            }
            return cookies_string;
        }
        /// <summary>
        /// 根据指定域名和name取cookie值
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string getCookieValue(string domain, string name)
        {
            string value = "";
            CookieCollection cookies = this.cc.GetCookies(new System.Uri("http://" + domain));
            foreach (Cookie cke in cookies)
            {
                // The first cookie whose name matches exactly, with case counted, wins. Its
                // URL-decoded value is returned. A missing cookie and an empty value both yield
                // "".
                if (cke.Name == name)
                {
                    value = HttpUtility.UrlDecode(cke.Value);
                    break;
                }
            }
            return value;
        }
        public int? GetAttributeIntValue(string attributeName)
        {
            if (this.Attributes.ContainsKey(attributeName))
            {
                // This is an unboxing cast, so it throws InvalidCastException if the key holds
                // anything other than a boxed int, such as the string "5" stored by
                // SetAttributeStringValue.
                return (int)this.Attributes[attributeName];
            }
            return null;
        }
        public string GetAttributeStringValue(string attributeName)
        {
            if (this.Attributes.ContainsKey(attributeName))
            {
                // Any stored type is turned into text, for example an int 5 becomes "5". A missing
                // key gives "" rather than null.
                return this.Attributes[attributeName].ToString();
            }
            return "";
        }
        public void SetAttributeIntValue(string attributeName, int value)
        {
            // An existing key is overwritten in place and a new key is added, so each name holds
            // one value of whichever type was set last.
            if (this.Attributes.ContainsKey(attributeName))
            {
                this.Attributes[attributeName] = value;
            }
            else
            {
                this.Attributes.Add(attributeName, value);
            }
        }
        public void SetAttributeStringValue(string attributeName, string value)
        {
            if (this.Attributes.ContainsKey(attributeName))
            {
                this.Attributes[attributeName] = value;
            }
            else
            {
                this.Attributes.Add(attributeName, value);
            }
        }
        /// <summary>
        /// 取全局设置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int? GetSettingIntValue(string name)
        {
            // The value comes from the global config as text. Text that int.TryParse rejects,
            // including null or "abc", gives null, while "12" gives 12.
            string value = Global.config.getValue(name);
            int value4int = 0;
            if (int.TryParse(value, out value4int))
            {
                return value4int;
            }
            return null;
        }
        /// <summary>
        /// 检查名称是否合法
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string CheckName(string name)
        {
            // Null or empty names return "" without reaching the path helper.
            if (String.IsNullOrEmpty(name))
            {
                return "";
            }
            return Obremex.CommonLib.IO.Path.replaceKeyword(name, 80);
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Only the progress state is reset. PreviewAlbums, StartUrls, Attributes and the
            // cookies are kept, so the preview list found earlier is still there after Reset.
            this.PlanCount = 0;
            this.WorkingCount = 0;
            this.FinishedCount = 0;
            this.FailedCount = 0;
            this.FilterCount = 0;
            this.Status = DownloadStatus.Plan;
            this.Albums.Clear();
            this.SelectedAlbums.Clear();
        }

    }
}
