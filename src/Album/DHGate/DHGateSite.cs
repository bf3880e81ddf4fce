/*
 * Reads the site's search-result pages into albums. Init checks the URL and records type "search"
 * in Attributes, and QueryAlbums returns false unless that entry exists, so Init must run first.
 * QueryAlbums fetches the first start URL, resets the site Name from the page, queues that URL as
 * a single preview, and builds each selected preview through DHGateAlbum.createAlbum. The
 * category-page parser adds PreviewAlbums and follows next-page links recursively. It uses the
 * htItems table so each product ID is added once; QueryAlbums clears that table at the start of
 * every query.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;

namespace Obremex.Download.Album.DHGate
{
    /// <summary>
    /// 敦煌网站
    /// </summary>
    public class DHGateSite
        : Site
    {
        /// <summary>
        /// 相册容器
        /// </summary>
        private Hashtable htItems;

        /// <summary>
        /// 构造
        /// </summary>
        public DHGateSite()
            : base()
        {
            //初始化
            htItems = new Hashtable();

            //初始化当前模板
            CurrentTemplate = new DHGateTemplate();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override bool Init(string url)
        {
            // Clearing first means a URL that fails the check leaves no type from an earlier call.
            Attributes.Clear();

            //搜索页：
            string regex1 = @"\A((http://)|(https://))([\w-]+)\.dhgate\.(com((\.cn)|(\.br))?)/searchgoods/[\d]+-(s|w)\d+(/[\d]+-(s|w)\d+)*/([^\\\/:\*\?""\<\>\|\)\(])+?\.html\Z";

            // The pattern anchors the whole string. It accepts http or https, one subdomain label,
            // a .com host optionally followed by .cn or .br, and /searchgoods/ with one or more
            // segments such as 12-s3 or 5-w1. It ends with a file name of characters other than
            // slashes, quotes, brackets and similar, plus .html; for example the path
            // /searchgoods/12-s3/5-w1/shoes.html matches.
            if (System.Text.RegularExpressions.Regex.Match(url, regex1).Success)
            {
                Attributes.Add("type", "search");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 采集类型
        /// </summary>
        public string Type
        {
            // Returns an empty string until Init has recorded a type.
            get
            {
                if (Attributes.Contains("type"))
                {
                    return Attributes["type"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 域名
        /// </summary>
        public string Domain
        {
            // Returns an empty string when Attributes has no "domain" entry.
            get
            {
                if (Attributes.Contains("domain"))
                {
                    return Attributes["domain"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 查询相册
        /// </summary>
        public override bool QueryAlbums()
        {
            // Clearing the ID table stops IDs from an earlier query from hiding items in this one.
            htItems.Clear();
            // Only the first start URL is used; any others are ignored.
            if (this.StartUrls.Count == 0) { return false; }
            string sUrl = StartUrls[0];

            if (!Attributes.ContainsKey("type"))
            {
                return false;
            }
            string stype = Attributes["type"].ToString();

            bool bIsNeedShowDialog = false;
            // Only the "search" type does work here; any other type goes straight to album
            // building with whatever SelectedAlbums already holds.
            switch (stype)
            {
                case "search":
                    webRequest.IsAllowAutoRedirect = true;
                    string content = webRequest.getStringData(sUrl, cc,
                        Encoding.GetEncoding(CurrentTemplate.CharSet));
                    // With Type "search", getBrandName never matches its shop-home case, so Name
                    // is set to an empty string.
                    getBrandName(content);

                    // The search page itself becomes the only preview album, with index 1.
                    PreviewAlbum album = new PreviewAlbum();
                    album.Url = sUrl;
                    album.Index = 1;
                    SelectedAlbums.Add(album);
                    break;
            }

            if (bIsNeedShowDialog)
            {
                AlbumSelectForm frmSelectAlbum = new AlbumSelectForm(this);
                this.LastMessage = "扫描分类中...";
                if (frmSelectAlbum.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }

            LastMessage = "扫描《创意宝贝》分类统计";
            // The index starts at 1 and moves on for every preview, even when creation fails, so
            // the progress text counts all selected entries.
            int iSelectedIndex = 1;
            foreach (PreviewAlbum pAlbum in SelectedAlbums)
            {
                Album album = DHGateAlbum.createAlbum(this,
                    pAlbum, iSelectedIndex++, SelectedAlbums.Count);
                // Null results are dropped without notice, and the method still returns true even
                // if no album was added.
                if (album != null)
                {
                    Albums.Add(album);
                }
            }

            return true;
        }

        /// <summary>
        /// 商铺名
        /// </summary>
        private void getBrandName(string content)
        {
            // Name is always overwritten. It stays empty unless Type equals the shop-home value
            // and the storename anchor text is found; then it becomes 《 plus that text, for
            // example "Shop" gives "《Shop".
            string result = "";
            if (Type == "商铺首页")
            {
                string sBrandName = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content,
                    @"(?<=<div class=""storename""><a [^>]+>)[^<]+");
                if (!string.IsNullOrEmpty(sBrandName))
                {
                    result = "《" + sBrandName;
                }
            }
            Name = result;
        }

        /// <summary>
        /// 从商品目录页得到相册
        /// </summary>
        private void getAlbumsByCategory(string url,
            string categoryName, int curIndex, int totalCount)
        {
            // Category pages are fetched with redirects allowed, the shared cookie container and
            // the template charset.
            webRequest.IsAllowAutoRedirect = true;
            string content = webRequest.getStringData(url, cc,
                Encoding.GetEncoding(CurrentTemplate.CharSet));
            // An empty page is logged with its URL, and nothing is parsed.
            if (string.IsNullOrEmpty(content))
            {
                Obremex.CommonLib.App.Log.OutputInfo("getAlbumsByCategory,content is empty." + url);
                return;
            }
            //商铺名
            getBrandName(content);

            // The first page is parsed as page 1; the parser follows later pages by itself.
            detachAlbumsByCategoryPage(content, 1, categoryName, curIndex, totalCount);

            //查找当前页
            System.Text.RegularExpressions.Match mPageDiv = System.Text.RegularExpressions.Regex.Match(content,
                @"\<div\sclass=""pagination""\>.+\<li\sclass=""currpage""\>[\s\t]*\d+[\s\t]*",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Singleline);
            if (mPageDiv.Success)
            {
                System.Text.RegularExpressions.Match mPage = System.Text.RegularExpressions.Regex.Match(mPageDiv.Value,
                    @"\d+[\s\t]*",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                    System.Text.RegularExpressions.RegexOptions.Singleline);
                if (mPage.Success)
                {
                    string sCurPage = mPage.Value.Trim();
                    if (!string.IsNullOrEmpty(sCurPage))
                    {
                        int iCurPage = int.Parse(sCurPage);
                    }//end curpage
                }
            }
        }

        /// <summary>
        /// 从商品目录详细页中解析
        /// </summary>
        private void detachAlbumsByCategoryPage(string content, int curpage,
            string categoryName, int curIndex, int totalCount)
        {
            //类名
            string sClassName = "";

            // A passed category name wins. Otherwise the first heading whose attributes contain
            // crumText is taken raw, tag included, for example <h2 class="crumText">Toys.
            if (string.IsNullOrEmpty(categoryName))
            {
                System.Text.RegularExpressions.Match mName = System.Text.RegularExpressions.Regex.Match(content,
                    @"\<h\d+[^>]+crumText[^>]+\>[^\<]+");
                if (mName.Success)
                {
                    sClassName = mName.Value;
                }
            }
            else
            {
                sClassName = categoryName;
            }

            System.Text.RegularExpressions.Match match;
            // A type containing 《书籍》 cuts out the block from dgcss-book-eachrow to the first dpp.
            // Any other type cuts from dgcss-publishlist to the first dp-gallery-type-category.
            // Singleline lets the lazy .+? span lines. On a miss, the whole page is logged and the
            // method returns, so no items are added and no paging happens.
            if (Type.Contains("《书籍》"))
            {
                //返回书籍显示的界面字符串
                match = System.Text.RegularExpressions.Regex.Match(content,
                    @"dgcss-book-eachrow.+?dpp",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                    System.Text.RegularExpressions.RegexOptions.Singleline);
                if (!match.Success)
                {
                    CommonLib.App.Log.OutputInfo("match book div fail." + content);
                    //在网页源代码中找到包含"dgcss-book-eachrow"并且以"dpp"结束的字符段
                    return;
                }
            }
            else
            {
                //返回不是书籍显示的界面字符串
                match = System.Text.RegularExpressions.Regex.Match(content,
                    @"dgcss-publishlist.+?dp-gallery-type-category",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                    System.Text.RegularExpressions.RegexOptions.Singleline);
                if (!match.Success)
                {
                    CommonLib.App.Log.OutputInfo("match publist div fail." + content);
                    //在网页源代码中找到包含"dgcss-publishlist"并且以"dp-gallery-type-category"结束的字符段
                    return;
                }
            }

            //从match中按宝贝图片和宝贝url匹配
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(match.Value,
                @"<a\s+(.+?)(?=</a>)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Singleline);
            // Each match runs from one <a to just before its </a>, so each anchor yields one
            // match.
            if (!m.Success)
            {
                CommonLib.App.Log.OutputInfo("match detail album fail." + match.Value);
                //在match中找到像<a xxxx。。。</a>的字符段
                return;
            }
            string sTmpUrl = "";
            if (Attributes.Contains("tmpUrl"))
            {
                sTmpUrl = Attributes["tmpUrl"].ToString();
            }
            // Without a non-empty tmpUrl attribute the method returns before adding items or
            // following the next page.
            if (string.IsNullOrEmpty(sTmpUrl)) { return; }

            //解析每个相册
            while (m.Success)
            {
                string divStr = m.Value;
                // The cursor moves forward before the body runs, so every path through the loop
                // moves on to the next anchor.
                m = m.NextMatch();

                //取相册ID
                System.Text.RegularExpressions.Match mId = System.Text.RegularExpressions.Regex.Match(divStr,
                    @"(?<=href=""/)[^/]+");
                //找到href后面，“/”前面的一段字符
                if (mId.Success)
                {
                    //提取<a>里的宝贝名称
                    System.Text.RegularExpressions.Match match2 = System.Text.RegularExpressions.Regex.Match(divStr,
                        @"(?<=<img[^>]+title="")[^""]+");

                    // An anchor is used only if it has a root-relative href, whose first path
                    // segment becomes the ID, and an img title that becomes the name. For example,
                    // href="/abc123/x" gives ID abc123.
                    if (match2.Success)
                    {
                        //提取<a>里的宝贝图片img
                        string previewUrl = "";
                        // The preview URL is the img src without its leading slash, and stays
                        // empty when src is not root-relative.
                        System.Text.RegularExpressions.Match mImg = System.Text.RegularExpressions.Regex.Match(divStr,
                            @"(?<=<img[^>]+src=""/)[^""]+");
                        if (mImg.Success)
                        {
                            previewUrl = mImg.Value;
                        }
                        // The first anchor seen with an ID wins; repeats on this page or on later
                        // pages are skipped.
                        if (!htItems.Contains(mId.Value))
                        {
                            htItems.Add(mId.Value, "");

                            string name = match2.Value;
                            string id = mId.Value;
                            // The album URL is tmpUrl, a slash and the ID, for example a tmpUrl
                            // ending in /item gives .../item/abc123.
                            string url = "";
                            if (Type.Contains("《书籍》"))
                            {
                                url = string.Format("{0}/{1}", sTmpUrl, id);
                            }
                            else
                            {
                                url = string.Format("{0}/{1}", sTmpUrl, id);
                            }
                            PreviewAlbum album = new PreviewAlbum();
                            // HTML markup is stripped from the name before it is stored.
                            album.Name = Obremex.CommonLib.Util.HtmlHelper.removeHtmlCode(name);
                            album.Id = id.ToString();
                            album.ClassName = sClassName;
                            album.Url = url;
                            album.PreviewUrl = previewUrl;
                            album.PhotoCount = -1;
                            album.HasRight = true;
                            album.AuthMode = Gather.AuthMode.Public;
                            PreviewAlbums.Add(album);
                            // The count in the message is the running total of PreviewAlbums
                            // across every parsed page.
                            this.LastMessage = string.Format(
                                "读取{0}[{1}/{2}],已经发现{3}个新相册...",
                                categoryName, curIndex, totalCount, PreviewAlbums.Count);
                        }
                    }//end match name
                }
            }//end while matchX

            //查找下一页
            System.Text.RegularExpressions.Match mNextPageDiv = System.Text.RegularExpressions.Regex.Match(content,
                @"<dl\s+class=""dgcss-pagination"">.+?(?=</dl>)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Singleline);
            // Paging takes the dgcss-pagination list, the text from the currpage marker on, and
            // the first href after it that contains BeginPage=N. That link is followed only when N
            // equals curpage+1: on page 1, BeginPage=2 is fetched but BeginPage=5 is not. Each
            // page adds one level of recursion.
            if (mNextPageDiv.Success)
            {
                //currpage
                System.Text.RegularExpressions.Match mCurPage = System.Text.RegularExpressions.Regex.Match(mNextPageDiv.Value,
                    @"class=""currpage"".+",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                    System.Text.RegularExpressions.RegexOptions.Singleline);
                if (mCurPage.Success)
                {
                    //下一页
                    System.Text.RegularExpressions.Match mClass = System.Text.RegularExpressions.Regex.Match(mCurPage.Value,
                        @"(?<=href="")[^""]+BeginPage=(?=([\d]+))([\d]+)",
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                        System.Text.RegularExpressions.RegexOptions.Singleline);
                    if (mClass.Success)
                    {
                        // The match holds the href up to and including the page digits, so the
                        // trailing-digit regex reads N; a number too large for int makes int.Parse
                        // throw.
                        string sNextUrl = mClass.Value;
                        System.Text.RegularExpressions.Match mCurNum = System.Text.RegularExpressions.Regex.Match(sNextUrl,
                            @"[\d]+$");
                        if (mCurNum.Success)
                        {
                            int iNextNum = int.Parse(mCurNum.Value.ToString());
                            if (iNextNum == curpage + 1)
                            {
                                //读取
                                string contentNext = webRequest.getStringData(sNextUrl, null,
                                    Encoding.GetEncoding("utf-8"));
                                // The next page is fetched with no cookie container and decoded as
                                // UTF-8, unlike the first page. An empty result ends paging.
                                if (!string.IsNullOrEmpty(contentNext))
                                {
                                    detachAlbumsByCategoryPage(contentNext,
                                        iNextNum, categoryName, curIndex, totalCount);
                                }
                            }
                        }
                    }
                }
            }
        }

	}//end class
}//end file
