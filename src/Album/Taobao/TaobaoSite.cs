/*
 * Builds download albums from Taobao and Tmall shop, category and search pages by scraping their
 * HTML with regular expressions. Init sorts an input address into a page Type and stores it in the
 * base Attributes table with Domain, Surffix and ShopPrefix. QueryAlbums must come after Init,
 * because it returns false without a Type. It fetches the start page, may open a login window that
 * replaces the cookies in cc, and then, by Type, fills PreviewAlbums or SelectedAlbums. Each
 * selected album then becomes an Album, with a configured pause between albums. htItems is cleared
 * per run and keeps item ids unique across every category page scraped in that run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;


namespace Obremex.Download.Album.Taobao
{
    /// <summary>
    /// All state lives in the base Attributes table. The properties below only read it, and Init is
    /// the only method here that writes Type, Domain, Surffix and ShopPrefix.
    /// </summary>
    public class TaobaoSite : Site
    {
        //用来去除重复的店铺
        private System.Collections.Hashtable htItems;

        public TaobaoSite()
            : base()
        {
            htItems = new System.Collections.Hashtable();

            // getShopUrl and Init read CurrentTemplate.Domain, so the template must be assigned
            // here before either runs.
            this.CurrentTemplate = new TaobaoTemplate();
        }

        /// <summary>
        /// Returns true only when Domain contains taobao.com or tmall.com, or when the address
        /// starts with the template's shop address. On false, Attributes holds only Domain and
        /// Surffix.
        /// </summary>
        public override bool Init(string url)
        {
            // Type and ShopPrefix are set only in some branches, so clearing stops values from an
            // earlier address surviving into this one.
            Attributes.Clear();
            // A bare numeric id is expanded first, so Domain below is taken from the full shop
            // address and not from the digits.
            url = getShopUrl(url);

            this.SetAttributeStringValue("Domain", Obremex.CommonLib.Net.Uri.getDomain(url));
            // Reads the Domain property, which returns the attribute set on the previous line, so
            // these two lines must stay in this order. Login branches on Surffix being "hk".
            this.SetAttributeStringValue("Surffix", Obremex.CommonLib.Net.Uri.getSuffix(Domain));

            // The template's own shop address counts as a Taobao shop.
            if (Domain.Contains("taobao.com") || url.StartsWith("http://" + CurrentTemplate.Domain))
            {
                // "search_shop" also contains "shop", so it must be tested first. Otherwise a
                // search-shop address would be typed SiteTrade.
                if (url.Contains("search_shop"))
                {
                    this.SetAttributeStringValue("Type", "SearchShop");
                    this.SetAttributeStringValue("UriSource", url);
                }
                else if (url.Contains("shop"))
                {
                    this.SetAttributeStringValue("Type", "SiteTrade");
                }
                else
                {
                    this.SetAttributeStringValue("Type", "Other");

                    // The pattern matches the run of non-dot characters at the start of Domain, so
                    // a domain "abc.taobao.com" gives the prefix "abc".
                    string prefix = RegexHelper.MatchOnce(Domain, "[^.]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    this.SetAttributeStringValue("ShopPrefix", prefix);
                }

                return true;
            }
            else if (Domain.Contains("tmall.com"))
            {
                // Same order rule as above, and here it also holds for "search": an address
                // containing "search_shop" becomes SearchShop, one with only "shop" becomes
                // SubDomain, and one with "search" but no "shop" becomes "search".
                if (url.Contains("search_shop"))
                {
                    this.SetAttributeStringValue("Type", "SearchShop");
                    this.SetAttributeStringValue("UriSource", url);
                }
                else if (url.Contains("shop"))
                {
                    this.SetAttributeStringValue("Type", "SubDomain");
                }
                else if (url.Contains("search"))
                {
                    this.SetAttributeStringValue("Type", "search");
                }
                else
                {
                    this.SetAttributeStringValue("Type", "B2C");

                    string prefix = RegexHelper.MatchOnce(Domain, "[^.]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    this.SetAttributeStringValue("ShopPrefix", prefix);
                }

                return true;
            }

            return false;
        }

        public override List<string> getStartURL(string args)
        {
            // Expands a numeric id before the base class builds the start list, so StartUrls holds
            // a full address.
            return base.getStartURL(getShopUrl(args));
        }

        /// <summary>
        /// The prompt asks for the shop's user_id alone, which goes after the template's shop
        /// address. Any other input is taken as an address as it is.
        /// </summary>
        private string getShopUrl(string input)
        {
            return Regex.IsMatch(input, @"^\d+$") ? "http://" + CurrentTemplate.Domain + input : input;
        }

        /// <summary>
        /// Like the three properties below, this returns "" when the attribute is absent, so before
        /// Init a comparison such as Type == "SiteTrade" is false and does not throw.
        /// </summary>
        public string Type
        {
            get
            {
                if (Attributes.Contains("Type"))
                {
                    return Attributes["Type"].ToString();
                }

                return "";
            }
        }
        public string Domain
        {
            get
            {
                if (Attributes.Contains("Domain"))
                {
                    return Attributes["Domain"].ToString();
                }

                return "";
            }
        }
        public string ShopPrefix
        {
            get
            {
                if (Attributes.Contains("ShopPrefix"))
                {
                    return Attributes["ShopPrefix"].ToString();
                }

                return "";
            }
        }

        public string Surffix
        {
            get
            {
                if (Attributes.Contains("Surffix"))
                {
                    return Attributes["Surffix"].ToString();
                }

                return "";
            }
        }

        /* 确保已经登录，未登录则登录网站。
          * 登录成功后会更新cookie，提供后续站点访问使用
          * 
          * 1、把cc[凭证信息]保存下来
          * 2、把一些站点需要的Header信息保存。
          * 
          * **/
        public override bool Login(string loginUrl = "")
        {
            // In the "hk" branch the window opens at StartUrls[0], so at least one start address
            // must exist, and the loginUrl argument is ignored. Cancelling either window returns
            // false and leaves cc unchanged.
            if (Surffix == "hk")
            {
                WebLoginForm fm = new WebLoginForm(StartUrls[0]);

                fm.cookie_domains.Add("www.taobao.com");
                fm.cookie_domains.Add(Domain);
                fm.LoginTip = "请用淘宝手机客户端扫描二维码登录。（用淘宝网账户密码不可登录）";

                if (fm.ShowDialog() == DialogResult.OK)
                {
                    //设置凭证信息
                    this.cc = fm.cc;

                    // Logged-in requests go without a proxy. getAlbumsByCategory turns the proxy
                    // back on for its own fetch.
                    webRequest.IsUserProxy = false;

                    //设置一些与标签相关的请求头
                    webRequest.SetHeaderValue("DownloaderTag", "Taobao");

                    // With manual cookie posting on, the DefaultCookies header set next supplies
                    // the cookies that are sent.
                    webRequest.IsManualPostCookie = true;

                    //设置默认Cookie信息
                    webRequest.SetHeaderValue("DefaultCookies", getCookieString("Taobao"));

                    return true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(loginUrl))
                {
                    // Used only when the caller passes an empty string; QueryAlbums passes either
                    // "" or the shop address.
                    loginUrl = "https://login.taobao.com/member/login.jhtml?style=miniall&redirectURL=http%3A%2F%2Fi.taobao.com%2Fmy_taobao.htm%3Fspm%3D1.1997525045.1.3.uZuAjX&full_redirectURL=i.taobao.com%2Fmy_taobao.htm&tpl_redirectURL=http%3A%2F%2Fi.taobao.com%2Fmy_taobao.htm";
                }

                //1688使用另外的cookiename标签。因为还没有注册到site的switch里去。
                string cookiename = Domain.Contains("1688.com") ? "Taobao1688" : "Taobao";

                WebLoginForm fm = new WebLoginForm(loginUrl);
                cookiename = Domain;
                // The login window keeps cookies for the current domain and for the login host, so
                // a session made on the login page also covers the shop domain.
                fm.cookie_domains.Add(Domain);
                fm.cookie_domains.Add("login.taobao.com");
                fm.LoginTip = "请用淘宝手机客户端扫描二维码登录。（用淘宝网账户密码不可登录）";

                if (fm.ShowDialog() == DialogResult.OK)
                {
                    //设置凭证信息
                    this.cc = fm.cc;

                    webRequest.IsUserProxy = false;

                    //设置一些与标签相关的请求头
                    webRequest.SetHeaderValue("DownloaderTag", "Taobao");

                    webRequest.IsManualPostCookie = true;

                    //设置默认Cookie信息
                    webRequest.SetHeaderValue("DefaultCookies", Domain.Contains("1688.com") ? getCookieString(cookiename) : getCookieString(cookiename));


                    return true;
                }
            }

            return false;
        }

        public override void QueryAlbumsBySilent()
        {
            // QueryAlbums does not clear PreviewAlbums itself, so this variant empties it first to
            // stop results from a previous query piling up. It can still open the login and
            // selection dialogs.
            this.PreviewAlbums.Clear();
            QueryAlbums();
        }

        /// <summary>
        /// Returns false when there is no start address, no Type, or the selection dialog is
        /// cancelled. Otherwise it returns true even if no Album was created. SelectedAlbums and
        /// Albums are not cleared here.
        /// </summary>
        public override bool QueryAlbums()
        {
            // Clearing lets an id collected in an earlier run be listed again in this one.
            this.htItems.Clear();

            if (StartUrls.Count == 0)
            {
                return false;
            }

            string url = StartUrls[0];

            if (!Attributes.ContainsKey("Type"))
            {
                return false;
            }

            bool isLogin = false;
            // "1" in the settings dialog's ForceLogin forces the login window for every page type.
            string showLogin = Obremex.CommonLib.App.Global.config.getValue("Taobao.Setting.ForceLogin");
            // Only the exact value "1" forces login; any other value, empty or missing, leaves the
            // decision to the checks in each case below.
            if (showLogin == "1")
            {
                isLogin = true;
            }

            string uriType = Attributes["Type"].ToString();

            //重置代理标志
            webRequest.IsAllowAutoRedirect = true;
            webRequest.IsManualPostCookie = true;

            // This first fetch decodes as gb2312 for every Type. Only the two search cases read
            // its content, to look for their marker text.
            string content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("gb2312"));

            bool isNeedSelect = false;

            switch (uriType)
            {
                case "SiteTrade":
                    // A container with ten or fewer cookies is treated as not logged in. For
                    // example, 8 cookies opens the login window and 11 does not, unless ForceLogin
                    // is set. The same test repeats in the next three cases.
                    if (cc.Count <= 10)
                    {
                        isLogin = true;
                    }
                    if (isLogin)
                    {
                        // The shop address is passed as the login page, so outside the "hk" branch
                        // the window opens on the shop itself. Login's result is ignored, so
                        // scraping goes ahead with the old cookies if the user cancels.
                        Login(url);
                    }

                    // Fills PreviewAlbums with a catch-all entry plus the items of the shop's
                    // category page. The selection dialog then shows them.
                    getAlbumsByShop(url);

                    isNeedSelect = true;

                    break;
                case "SubDomain":
                    if (cc.Count <= 10)
                    {
                        isLogin = true;
                    }
                    if (isLogin)
                    {
                        Login("");
                    }

                    getAlbumsByShop4TMall(url);

                    isNeedSelect = true;

                    break;
                case "B2C":
                    if (cc.Count <= 10)
                    {
                        isLogin = true;
                    }
                    if (isLogin)
                    {
                        Login("");
                    }

                    // B2C and Other treat the given address as a single category page, numbered 1
                    // of 1 for the progress message.
                    getAlbumsByCategory(url, "", 1, 1);

                    isNeedSelect = true;

                    break;
                case "Other":
                    if (cc.Count <= 10)
                    {
                        isLogin = true;
                    }
                    if (isLogin)
                    {
                        Login("");
                    }

                    getAlbumsByCategory(url, "", 1, 1);

                    isNeedSelect = true;
                    break;
                case "SearchShop":
                    // A known message on the page triggers login, and after login the page is
                    // fetched again as utf-8 rather than gb2312.
                    if (content.Contains("您来晚了，没抢到该商品"))
                    {
                        isLogin = true;
                    }

                    if (isLogin)
                    {
                        Login("");

                        content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("utf-8"));
                    }

                    // For SearchShop, getShopName sets a fixed name and ignores the content.
                    getShopName(content);

                    {
                        //如果是搜索市场，则商铺名称则为："搜索市场"，否则为大分类下的所有相册。
                        PreviewAlbum pa = new PreviewAlbum();
                        pa.Url = url;

                        // Search pages skip the selection dialog. One album holding only the
                        // address goes straight into SelectedAlbums, so the whole search page is
                        // collected as a single album.
                        this.SelectedAlbums.Add(pa);
                    }

                    break;
                case "search":
                    if (content.Contains("亲，拍卖会太火爆了，请稍候重试^_^"))
                    {
                        isLogin = true;
                    }

                    if (isLogin)
                    {
                        // Unlike SearchShop, this passes the search address as the login page.
                        Login(url);

                        content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("utf-8"));
                    }

                    getShopName(content);

                    //如果是搜索市场，则商铺名称则为："搜索市场"，否则为大分类下的所有相册。
                    PreviewAlbum pa2 = new PreviewAlbum();
                    pa2.Url = url;

                    this.SelectedAlbums.Add(pa2);
                    break;
                case "PaiMai"://http://www.taobao.com/go/chn/paimai/mai.php?spm=&mid=w-12763116-0&wid=16648971823&cat=1025
                    //拍卖市场
                    content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("GBK"));

                    getShopName(content);

                    PreviewAlbum pm = new PreviewAlbum();
                    pm.Url = url;

                    this.SelectedAlbums.Add(pm);
                    break;
            }

            // Any Type matched by no case leaves isNeedSelect false. The loop below then runs over
            // whatever SelectedAlbums already holds.
            if (isNeedSelect)
            {
                AlbumSelectForm fm = new AlbumSelectForm(this);

                LastMessage = "正在获取相册目录……请等待";

                // Cancel returns before any Album is built. After OK, the loop reads
                // SelectedAlbums as the dialog left it.
                if (fm.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }

            LastMessage = "正在采集相册……请等待。";

            // nNum is the 1-based position of the album, passed together with the total so
            // createAlbum can report progress.
            int nNum = 1;
            foreach (PreviewAlbum album in this.SelectedAlbums)
            {
                // A null result is skipped without stopping the loop, and the pause below still
                // applies.
                Album a = TaobaoAlbum.createAlbum(this, album, nNum ++, this.SelectedAlbums.Count);

                if (a != null)
                {
                    Albums.Add(a);
                }

                //间隔
                string gatherSecond = Obremex.CommonLib.App.Global.config.getValue("taobao_interval_of_every_download");
                // An empty or missing setting falls back to 10 seconds.
                if (string.IsNullOrEmpty(gatherSecond))
                {
                    //未设置，默认为10秒。
                    gatherSecond = "10";
                }

                // No pause follows the last album. For example, three albums at the default
                // setting give two pauses of 10 seconds each.
                if (SelectedAlbums.IndexOf(album) != SelectedAlbums.Count - 1)
                {
                    // A value that is not an integer makes int.Parse throw FormatException, which
                    // ends the loop and the query.
                    int second = int.Parse(gatherSecond);
                    System.Threading.Thread.Sleep(second * 1000);
                }
            }

            return true;
        }

        /*==================旧版淘宝采集程序代码Start================================*/

        #region  辅助代码

        private void getAlbumsByShop(string url)
        {
            // Resets redirect, cookie and referer settings, because earlier calls such as Login or
            // getAlbumsByCategory may have changed this shared webRequest.
            webRequest.IsAllowAutoRedirect = true;
            webRequest.IsManualPostCookie = true;
            webRequest.Refer = "";

            string content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("GBK"));

            // Runs before the empty check. On empty content no pattern matches, so a name is only
            // set from a page that has content.
            getShopName(content);

            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            //生成大类相册（弥补漏采集到大分类）
            PreviewAlbum pa = new PreviewAlbum();
            // A catch-all album pointing at the shop address comes first, so the user can take the
            // whole shop even if category parsing misses items. Like every album built in this
            // file, its PhotoCount is set to -1.
            pa.Name = "所有抓取"; ;
            pa.Id = "AllCategory";
            pa.ClassName = "AllCategory";
            pa.Url = url;
            pa.PreviewUrl = "";
            pa.PhotoCount = -1;
            pa.HasRight = true;
            pa.AuthMode = Obremex.Download.Gather.AuthMode.Public;
            pa.GenerateLocalAlbumFolderPhotoCount(this, false);

            PreviewAlbums.Add(pa);

            Match mct = Regex.Match(content, "<div class=\"module module-shop-categories *\" id=\"J_Module\" data-role=\"module-base\">.*?<\\/div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string m = mct.Success ? mct.Value : content;

            MatchCollection mcs = Regex.Matches(m, "<li class=\"category\"[^<]*?>[^<]*?<a href\\s*=\\s*\"(http://[^\"]*?)\"[^>]*?(target\\s*=\\s*\"_blank\")*?[^>]*?>(?<cname>.*?)<", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (mcs == null)
            {
                return;
            }

            //解析采集规则的配置项
            string gatherLimitationForAlbumTaobao = Obremex.CommonLib.App.Global.config.getValue("taobao_interval_of_every_download");
            // Reads the same key as the pause setting in QueryAlbums: only the exact value "0"
            // skips category scraping, and an unset value still scrapes.
            if (gatherLimitationForAlbumTaobao != "0")
            {
                string newUrl = String.Format("http://{0}/category.htm", this.Domain);
                //生成大类
                if (!string.IsNullOrEmpty(newUrl))
                {
                    // The shop's category page on the current domain is scraped as one category,
                    // numbered 1 of 1.
                    getAlbumsByCategory(newUrl, "", 1, 1);
                }
            }
        }

        private void getAlbumsByShop4TMall(string url)
        {
            // Works like getAlbumsByShop but decodes as gb2312 and leaves the cookie and referer
            // settings as they are. Its second step scrapes the shop's search page instead of its
            // category page.
            webRequest.IsAllowAutoRedirect = true;

            string content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("gb2312"));

            getShopName(content);

            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            //生成大类相册（弥补漏采集到大分类）
            PreviewAlbum pa = new PreviewAlbum();
            pa.Name = "所有抓取"; ;
            pa.Id = "AllCategory";
            pa.ClassName = "AllCategory";
            pa.Url = url;
            pa.PreviewUrl = "";
            pa.PhotoCount = -1;
            pa.HasRight = true;
            pa.AuthMode = Obremex.Download.Gather.AuthMode.Public;
            pa.GenerateLocalAlbumFolderPhotoCount(this, false);
            PreviewAlbums.Add(pa);

            //解析采集规则的配置项
            string gatherLimitationForAlbumTaobao = Obremex.CommonLib.App.Global.config.getValue("taobao_interval_of_every_download");
            if (gatherLimitationForAlbumTaobao != "0")
            {
                string newUrl = String.Format("http://{0}/search.htm", this.Domain);
                //生成大类
                if (!string.IsNullOrEmpty(newUrl))
                {
                    getAlbumsByCategory(newUrl, "", 1, 1);
                }
            }
        }

        /// <summary>
        /// The first name found wins, and the early return also skips CheckName. The name kept is
        /// the matched HTML fragment, such as a whole anchor or img element, with a marketplace
        /// prefix in front. The branch depends on Type.
        /// </summary>
        private void getShopName(string content)
        {
            //如果已经存在店铺名称，则不需要再获取
            if (!string.IsNullOrEmpty(this.Name))
            {
                return;
            }

            if (Type == "SiteTrade")
            {
                //淘宝类型
                Match mshopname = Regex.Match(content, @"(<li class=""shop-name"">.*?</li>)|(<div class=""shop-name-wrap"">.*?</div>)|(<div class=""shop-header clearfix"">.*?</div>)|(<h1 class=""shop-name"">.*?</h1>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (mshopname.Success)
                {
                    //先查正则表达式的第一个结果
                    Match m = Regex.Match(mshopname.Value, "(?<1><a .*?>).*?(?<2></a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (m.Success)
                    {
                        this.Name = "淘宝-" + m.Value;
                    }
                    else
                    {
                        //查找第二个
                        m = Regex.Match(mshopname.Value, "(?<1><a .*?>).*?(?<2></a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                        if (m.Success)
                        {
                            this.Name = "淘宝-" + m.Value;
                        }
                    }
                }

                //如果没有获取到，使用另外一种方式来获取
                if (string.IsNullOrEmpty(this.Name))
                {
                    // Fallback for pages where no anchor was found. The result here gets no
                    // prefix.
                    string strBool = RegexHelper.MatchOnce(content, @"<div class=""shop-header clearfix"">.*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (!string.IsNullOrEmpty(strBool))
                    {
                        this.Name = RegexHelper.MatchOnce(strBool, "(<a .*?>).*?(</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                }
            }
            else if (Type == "SubDomain")
            {
                // Tmall shop header: the anchor is taken first, then a span. If neither is found,
                // the name is only the prefix.
                Match msb = Regex.Match(content, "<div class=\"shop-name\">([^<]*?<a[^>]*?>.*?</a>)*?[^<]*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);


                //天猫-第一种
                if (msb.Success)
                {
                    string a = RegexHelper.MatchOnce(msb.Value,
                        "<a [^>]*?>.*?</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (string.IsNullOrEmpty(a))
                    {
                        a = RegexHelper.MatchOnce(msb.Value,
                        "<span>.*?</span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }

                    this.Name = "天猫-" + a;
                }
            }
            else if (Type == "SearchShop")
            {
                //如果是搜索市场，则商铺名称则为："搜索市场"
                this.Name = "搜索市场-";
            }
            else
            {
                //天猫-第二种
                Match mb2c = Regex.Match(content, "<div class=\"logo\">.*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (mb2c.Success)
                {
                    Match m = Regex.Match(mb2c.Value, "<img [^>]*?/>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (m.Success)
                    {
                        if (Type.Contains("B2C"))
                        {
                            this.Name = "天猫-" + m.Value;
                        }
                        else
                        {
                            this.Name = "天猫，专卖店-" + m.Value;
                        }
                    }
                }
            }

            // Applied to whatever Name holds at this point, including an empty value when nothing
            // matched.
            Name = CheckName(Name);
        }

        /// <summary>
        /// 通过大分类来获取对应的相册
        /// </summary>
        /// <param name="url"></param>
        /// <param name="categoryName">大分类的名称</param>
        /// <param name="curIndex">当前大分类的排序序号</param>
        /// <param name="totalCount">大分类的总数</param>
        private void getAlbumsByCategory(string url, string categoryName, int curIndex, int totalCount)
        {
            webRequest.IsAllowAutoRedirect = true;
            // Turns the proxy on for this fetch. The re-login below turns it off again after a
            // successful login.
            webRequest.IsUserProxy = true;
            webRequest.IsManualPostCookie = true;

            string content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("utf-8"));

            // On an empty page nothing is added, and the caller carries on.
            if (string.IsNullOrEmpty(content))
            {
                Obremex.CommonLib.App.Log.OutputInfo("未能获取到大分类内容，链接：" + url);
                return;
            }

            //检查是否加载别的地方去
            if (content.Contains("您正在使用代理的方式打开") || content.Contains("拍下无法付款"))
            {
                //再次加载
                WebLoginForm fm = new WebLoginForm(url);
                fm.cookie_domains.Add("www.taobao.com");
                fm.cookie_domains.Add("login.taobao.com");
                fm.LoginTip = "请用淘宝手机客户端扫描二维码登录。（用淘宝网账户密码不可登录）";

                if (fm.ShowDialog() == DialogResult.OK)
                {
                    //设置凭证信息
                    this.cc = fm.cc;

                    webRequest.IsUserProxy = false;

                    //设置一些与标签相关的请求头
                    webRequest.SetHeaderValue("DownloaderTag", "Taobao");

                    webRequest.IsManualPostCookie = true;

                    webRequest.IsAllowAutoRedirect = true;

                    //设置默认Cookie信息
                    webRequest.SetHeaderValue("DefaultCookies", this.Surffix == "hk" ? getCookieString("Taobao") : getCookieString("Taobao"));

                    content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("gb2312"));
                }
                else
                {
                    Obremex.CommonLib.App.Log.OutputInfo("淘宝店铺分类页无法正常访问。加载直播间网页。");
                    return;
                }
            }

            // Runs on the final content, so a re-login page can still supply the shop name.
            getShopName(content);

            //获取分页，如果有分页，则转到别的去采集
            string elmArea1 = RegexHelper.MatchOnce(content, "<div class=\"bdrcnd-search\">.*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // When the search area holds a "skip" link, that page replaces the content. "&nbsp;"
            // is turned into "%20" before parsing.
            if (!string.IsNullOrEmpty(elmArea1))
            {
                string elmArea2 = RegexHelper.MatchOnce(elmArea1, "<a class=\"skip\"[^>]*?href=\"(.*?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (elmArea2.StartsWith("/search"))
                {
                    elmArea2 = "http://www." + Domain + elmArea2;
                }

                //获取最后一页的内容（等获取了再分页附页）

                content = webRequest.getStringData(elmArea2, this.cc, Encoding.GetEncoding("gb2312"));
                //如果碰到特殊字符(有可能出现全角的,全角是影响页面显示表格的)
                content = content.Replace("&nbsp;", "%20");
            }


            //第一页
            detachAlbumsByCategoryPage(content, 1, categoryName, curIndex, totalCount);
        }

        /// <summary>
        /// 根据大分类来获取对应相册
        /// </summary>
        /// <param name="content"></param>
        /// <param name="categoryName">大分类名称，如果没有名称，则需要解析获取</param>
        /// <param name="curIndex"></param>
        /// <param name="totalCount"></param>
        private void detachAlbumsByCategoryPage(string content, int curpage, string categoryName, int curIndex, int totalCount)
        {
            // Checked on every call, including recursive ones, so clearing EnableRun stops both
            // parsing and pagination.
            if (!GatherManager.Instance.EnableRun)
            {
                return;
            }

            string className = "";

            if (string.IsNullOrEmpty(categoryName))
            {
                // With no category name given, the label is the text inside the selected category
                // item up to its first span.
                Match m1 = Regex.Match(content, "(?<=<li class=\"category-selected\">)[^<]*?(?=<span)");

                if (m1.Success)
                {
                    className = m1.Value;
                }
            }
            else
            {
                className = categoryName;
            }

            string strelm1 = "";

            // SiteTrade pages list items in a div. Other pages use a ul, first skipping the
            // recommendation list variant and then accepting any shop-list ul.
            if (this.Type.Contains("SiteTrade"))
            {
                strelm1 = Obremex.CommonLib.Util.RegexHelper.MatchOnce(content, "<div class=\"shop-list.*?</div>(</div>)?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            else
            {
                //大类页面忽略掉推荐接口
                strelm1 = Obremex.CommonLib.Util.RegexHelper.MatchOnce(content, "<ul class=\"shop-list(?!-tuijian box-sizing-)[^>]*>.*?</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (string.IsNullOrEmpty(strelm1))
                {
                    strelm1 = Obremex.CommonLib.Util.RegexHelper.MatchOnce(content, "<ul class=\"shop-list[^>]*>.*?</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
            }

            if (string.IsNullOrEmpty(strelm1))
            {
                Log.OutputInfo("未能获取到相册列表区域的HTML代码:\r\n" + content);
                return;
            }

            // Items are li elements or, if there are none, dl elements. Every later item comes
            // from the same pattern through NextMatch.
            Match m = Regex.Match(strelm1, "<li [^>]*?>.*?</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (!m.Success)
            {
                m = Regex.Match(strelm1, "<dl [^>]*?>.*?</dl>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            if (!m.Success)
            {
                Log.OutputInfo("未能获大分类下相册数目结果：\r\n" + strelm1);
                return;
            }

            while (m.Success)
            {
                string element = m.Value;

                // The match advances before any continue below, so a skipped element cannot make
                // the loop repeat forever.
                m = m.NextMatch();

                // The id is the shop_id or user_number_id value up to the next "&". Otherwise it
                // is the text between "//shop" and the following Tmall domain, and without either
                // the element is skipped.
                string Id = RegexHelper.MatchOnce(element, "(?<=href=\"[^\"]*?shop_item.htm\\?shop_id=|user_number_id=).*?(?=&)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(Id))
                {
                    Id = RegexHelper.MatchOnce(element, "(?<=href=\"//shop).*?(?=\\.tmall\\.com)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (string.IsNullOrEmpty(Id))
                    {
                        continue;
                    }
                }
                  

                // The title paragraph is used as found. The alt fallback is stripped of HTML and
                // trimmed, and an empty result skips the element.
                string albumName = RegexHelper.MatchOnce(element, "(?<=<p class=\"title\">).*?(?=</p>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (string.IsNullOrEmpty(albumName))
                {
                    albumName = RegexHelper.MatchOnce(element, "(?<=alt=\").*?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    albumName = HtmlHelper.removeHtmlCode(albumName);

                    albumName = albumName.Trim();//去除空白

                    if (string.IsNullOrEmpty(albumName))
                    {
                        continue;
                    }
                }

                // Elements with no plain href after "<a " are dropped. A protocol-relative link
                // gets "https:" in front.
                string albumUrl = RegexHelper.MatchOnce(element, "(?<=<a href=\")[^'\"]*?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(albumUrl))
                {
                    if (albumUrl.StartsWith("//"))
                    {
                        albumUrl = "https:" + albumUrl;
                    }

                    string previewUrl = "";
                    //第一个img 就是预览地址
                    Match mPreurl = Regex.Match(element, "<img [^>]*?>");
                    if (mPreurl.Success)
                    {
                        // The preview holds the whole first img element, not only its source
                        // attribute.
                        previewUrl = mPreurl.Value;
                    }

                    // Ids already seen in this run, including ids from earlier pages, are dropped
                    // even when their name or link differs.
                    if (!htItems.Contains(Id))
                    {
                        htItems.Add(Id, "");

                        PreviewAlbum pa = new PreviewAlbum();

                        pa.Name = HtmlHelper.removeHtmlCode(albumName);
                        pa.Id = Id.ToString();
                        pa.Index = curIndex;
                        pa.ClassName = className;
                        pa.Url = albumUrl;
                        pa.PreviewUrl = previewUrl;
                        pa.PhotoCount = -1;

                        pa.HasRight = true;
                        pa.AuthMode = Obremex.Download.Gather.AuthMode.Public;
                        pa.GenerateLocalAlbumFolderPhotoCount(this, false);

                        PreviewAlbums.Add(pa);

                        LastMessage = String.Format("正在检查大分类：{0}，第 {1}/{2} 类，共发现相册 {3} 个……", categoryName, curIndex, totalCount, PreviewAlbums.Count);

                        // Index counts added albums. Starting at 1 with three new items gives 1,
                        // 2, 3, and the next page is called starting from 4.
                        curIndex++;
                    }
                }
            }

            //匹配下一页（PC端）：<a href="//list.taobao.com/itemlist/market1212_voucher.htm?spm=a22p2.1445731.1252617744.12.HrTUof&amp;e=FEEC38B1167900A1CDCAC8C3431422B6F72A81140B62CA4545E1116538DC65EA9839A528B73298BD450190BF29735F42EB3AD96E035A8CD3DEE79F96D562E72748CC78F754FC5B28B0D19A67FA1D014490F2BED9C45DAFAFD2FC76EC0D2D2C7D233FF446462EE231194#bd" verticalalign="middle" target="_self" class="J_Ajax num icon-tag">2</a>
            //匹配下一页（手机端）：<a href="//list.m.taobao.com/search_shop_item.htm?name_startsWith=a&amp;tab_index=3&amp;q=&amp;page_no=2&amp;qq-pf-to=pcqq.c2c">2</a>
            //使用 2 关键字
            Match curPage = Regex.Match(content, "<a href=\"[^'\"]*?\" verticalalign=\"middle\" target=\"_self\" class=\"J_Ajax num icon-tag\">2</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Two forms of a link labelled "2" are tried: the desktop pager anchor with its full
            // attribute set, then any anchor whose text is exactly "2".
            if (!curPage.Success)
            {
                curPage = Regex.Match(content, "<a href=\"[^'\"]*?\">2</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            if (curPage.Success)
            {
                //二级导航
                Match mfirst = Regex.Match(curPage.Value, "<ul class=\"navSiteClass\">.*?</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (mfirst.Success)
                {
                    //正则获取想要的值
                    Match last = Regex.Match(mfirst.Value, "<a href[^<]*?>.*?</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (last.Success)
                    {
                        string strVal = last.Value;

                        //http://list.taobao.com/market/wg2017fw.htm?pmfrom=nhcatsite&spm=a1z36.3001883.6837464.apage19.k4v5WI&pageNo=ls
                        if (strVal.ToLower().StartsWith("<a href=\"//"))
                        {
                            strVal = "<a href=\"http://" + strVal;
                        }

                        //指向了下一层
                        //<a href="#J_ItemList"
                        Match mlast = Regex.Match(strVal, "(?<=href=\")[^'\"]*?(?=\")");

                        if (!mlast.Success)
                        {
                            //拼接到第二页
                            mlast = Regex.Match(strVal, "(?<=href=\")[^'\"]*?(?=\"\\s+)");
                        }

                        if (mlast.Success)
                        {
                            //最后一页
                            int compValue = int.Parse(mlast.Value.ToString());
                            //第二页
                            if (compValue == curpage + 1)
                            {
                                string nextUrl = strVal;

                                string newContent = webRequest.getStringData(nextUrl, this.cc, Encoding.GetEncoding("gb2312"));
                                if (!string.IsNullOrEmpty(newContent))
                                {
                                    //再次分离

                                    string nf = RegexHelper.MatchOnce(newContent, "(?<=<ul class=\"shop-list)[^<]*?(?=</ul>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                                    if (!string.IsNullOrEmpty(nf))
                                    {
                                        string last_url = RegexHelper.MatchOnce(nf, "<a class=\"ui-page-next\".*?</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                        if (last_url.StartsWith("/category.htm"))
                                        {
                                            last_url = "http://" + Domain + last_url;
                                        }

                                        // "&amp;" in the link is decoded so the query string is
                                        // sent as real parameters.
                                        last_url = last_url.Replace("&amp;", "&");

                                        newContent = webRequest.getStringData(last_url, this.cc, Encoding.GetEncoding("gb2312"));
                                        // Same non-breaking-space replacement as in
                                        // getAlbumsByCategory, so later parsing sees the same
                                        // form.
                                        newContent = newContent.Replace("&nbsp;", "%20");
                                    }

                                    // Recurses on the fetched page, which is the replaced content
                                    // when a next-page link was found. htItems keeps ids from
                                    // being added twice.
                                    detachAlbumsByCategoryPage(newContent, compValue, categoryName, curIndex, totalCount);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }

    /*==================旧版淘宝采集程序代码End================================*/
}
