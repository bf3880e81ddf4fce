/*
 * Scans shop listing pages for album candidates, lets the user pick among them, and turns the
 * picks into download albums. Init checks the start URL and records a subdomain and a type tag in
 * the base Attributes table, and QueryAlbums branches on that tag, so Init has to run first. The
 * shop and category paths fetch pages as GB2312, add a default preview album, then parse listing
 * pages into PreviewAlbums. Those paths move through numbered pagination one page at a time by
 * recursion. htItems is shared by every page parsed in one QueryAlbums run and drops repeated
 * album links.
 */
namespace Obremex.Download.Album.YiHaoDian
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Obremex.CommonLib.App;
    using Obremex.CommonLib.Net;
    using Obremex.CommonLib.Util;
    using Obremex.Download.Gather;
    using System;
    using System.Text;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Besides htItems, its state lives in the inherited Attributes table: Domain and Type are
    /// written by Init, and UserId is read by the page parser.
    /// </summary>
    public class YiHaoDianSite : Site
    {
        /// <summary>
        /// Set of album link values already turned into previews in the current run; only the keys
        /// matter, the values are empty strings. It is cleared only at the start of QueryAlbums, so
        /// duplicates are dropped across pages and categories.
        /// </summary>
        private Hashtable htItems;

        public YiHaoDianSite()
        {
            htItems = new Hashtable();
            // The template's CharSet is used only by the Taobao.Mobile branch; the other fetches
            // name GB2312 directly.
            CurrentTemplate = new YiHaoDianTemplate();
        }

        /// <summary>
        /// 根据传入的URL确定站点
        /// </summary>
        public override bool Init(string url)
        {
            // Clearing first keeps a Domain or Type left from an earlier URL from surviving when
            // this URL does not match.
            Attributes.Clear();

            Match m = Regex.Match(url, @"[0-9a-zA-Z]+(?=\.taobao\.com)");
            if (m.Success)
            {
                Attributes.Add("Domain", m.Value);
            }

            // Only http URLs whose path starts with /search pass. "Taobao" is the only tag this
            // method sets, which leads QueryAlbums into getAlbumsByShop.
            string pattern = @"^http://\w+\.taobao\.com/search.htm\S*";
            Match match = Regex.Match(url, pattern);
            if (match.Success)
            {
                Attributes.Add("Type", "Taobao");//淘宝类型
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields an empty string instead of null when no tag is stored, so the Contains and
        /// equality checks elsewhere work before Init has matched.
        /// </summary>
        public String Type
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

        public String Domain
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

        /// <summary>
        /// Returns false when there is no start URL, no type tag, or the user cancels the dialog.
        /// Otherwise it returns true, even if no album was built.
        /// </summary>
        public override bool QueryAlbums()
        {
            htItems.Clear();

            if (this.StartUrls.Count == 0)
            {
                return false;
            }

            string sourceUrl = this.StartUrls[0];

            if (!Attributes.ContainsKey("Type"))
            {
                return false;
            }

            string type = Attributes["Type"].ToString();
            bool hasCategory = false;
            // Four tags fill PreviewAlbums and set hasCategory so the user chooses in the dialog.
            // Three tags put the start URL straight into SelectedAlbums and skip the dialog.
            // Unknown tags do nothing and still reach the album loop.
            switch (type)
            {
                case "Taobao":
                    this.getAlbumsByShop(sourceUrl);
                    hasCategory = true;
                    break;
                case "Taobao.Shop.TMall":
                    this.getAlbumsByShop4TMall(sourceUrl);
                    hasCategory = true;
                    break;
                case "Taobao.TaojiApp":
                    this.getAlbumsByCategory(sourceUrl, "", 1, 1);
                    hasCategory = true;
                    break;
                case "Taobao.Search":
                    this.getAlbumsByCategory(sourceUrl, "", 1, 1);
                    hasCategory = true;
                    break;
                case "Taobao.Mobile":
                    // This branch passes cc and the template charset, while the two item branches
                    // below pass null and GB2312.
                    webRequest.IsAllowAutoRedirect = true;
                    string pageContent = this.webRequest.getStringData(
                        sourceUrl, cc,
                        Encoding.GetEncoding(this.CurrentTemplate.CharSet));
                    this.getShopName(pageContent);

                    PreviewAlbum mobileAlbum = new PreviewAlbum();
                    mobileAlbum.Url = sourceUrl;
                    // Only the mobile branch sets Index on its preview.
                    mobileAlbum.Index = 1;
                    this.SelectedAlbums.Add(mobileAlbum);
                    break;
                case "Taobao.Item.Album":
                    webRequest.IsAllowAutoRedirect = true;
                    string pageContent2 =        this.webRequest.getStringData(
                                sourceUrl, null,
                                Encoding.GetEncoding("GB2312"));
                    this.getShopName(pageContent2);
                    PreviewAlbum itemAlbum = new PreviewAlbum();
                    itemAlbum.Url = sourceUrl;
                    this.SelectedAlbums.Add(itemAlbum);
                    break;
                case "Taobao.Item":
                    string pageContent3 = this.webRequest.getStringData(
                                sourceUrl, null,
                                Encoding.GetEncoding("GB2312"));
                    this.getShopName(pageContent3);
                    PreviewAlbum itemPage = new PreviewAlbum();
                    itemPage.Url = sourceUrl;
                    this.SelectedAlbums.Add(itemPage);
                    break;
                default:
                    break;

            }

            // The loop below reads SelectedAlbums after the dialog closes, so the selection has to
            // be in place by then.
            if (hasCategory)
            {
                AlbumSelectForm albumSelectDialog = new AlbumSelectForm(this);
                LastMessage = "采集相册选择完毕。";
                if (albumSelectDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }

            LastMessage = "正在创建专辑队列。";
            // Albums are numbered from 1 in selection order and get the total count, e.g. the
            // second of five receives 2 and 5. Null results are skipped, so Albums can end up
            // shorter than SelectedAlbums.
            int i = 1;
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                Album album = YiHaoDianAlbum.createAlbum(this, previewAlbum, i++, this.SelectedAlbums.Count);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }

            return true;
        }

        private void getAlbumsByShop(string url)
        {
            webRequest.IsAllowAutoRedirect = true;
            string pageContent = webRequest.getStringData(
                url, null,
                Encoding.GetEncoding("GB2312"));
            // The shop name is taken before the empty check, so getShopName sees the raw fetch
            // result.
            this.getShopName(pageContent);


            if (string.IsNullOrEmpty(pageContent))
            {
                return;
            }

            // The default preview stands for the whole shop and is added before any category
            // parsing, so it comes first in the dialog list.
            PreviewAlbum defPreview = new PreviewAlbum();
            defPreview.Name = "默认相册";
            defPreview.Id = "-1";//表示店铺中所有宝贝生成的相册
            defPreview.ClassName = "";
            defPreview.Url = url;
            defPreview.PreviewUrl = "";
            defPreview.PhotoCount = -1;
            defPreview.HasRight = true;

            defPreview.AuthMode = AuthMode.Public;
            defPreview.GenerateLocalAlbumFolderPhotoCount(this, false);
            this.PreviewAlbums.Add(defPreview);

            // Narrows the search to the sidebar block when that markup is found and falls back to
            // the whole page otherwise.
            Match leftNavMatch = Regex.Match(pageContent, @"(?<=<div class=""categories-con"">).+?(?=</div>\s+?</div>\s+?</div>\s+?<div class=""J_TSearchForm"">)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            string content = leftNavMatch.Success ? leftNavMatch.Value : pageContent;

            MatchCollection categoryList
                = Regex.Matches(content, @"(?<=<div class=""seller-box"">).+?(</div>|</dt>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (categoryList == null)
            {
                return;
            }

            string parentCategoryName = RegexHelper.MatchOnce(
pageContent, @"(?<=<ul class=""J_TWidget.+?""><li class=""item curr""><b></b><a href="")http://w*.*\.taobao.com/category-\d+(?=.htm\?search=y)",
                RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (!string.IsNullOrEmpty(parentCategoryName))
            {
                getAlbumsByCategory(parentCategoryName, "", 1, 1);
            }
        }

        /// <summary>
        /// Same default preview as getAlbumsByShop. The category URL here is built from Domain
        /// instead of being read from the page.
        /// </summary>
        private void getAlbumsByShop4TMall(string url)
        {
            webRequest.IsAllowAutoRedirect = true;
            string pageContent = webRequest.getStringData(
                url, null,
                Encoding.GetEncoding("GB2312"));
            this.getShopName(pageContent);


            if (string.IsNullOrEmpty(pageContent))
            {
                return;
            }

            PreviewAlbum defPreview = new PreviewAlbum();
            defPreview.Name = "默认相册";
            defPreview.Id = "-1";//表示店铺中所有宝贝生成的相册
            defPreview.ClassName = "";
            defPreview.Url = url;
            defPreview.PreviewUrl = "";
            defPreview.PhotoCount = -1;
            defPreview.HasRight = true;

            defPreview.AuthMode = AuthMode.Public;
            defPreview.GenerateLocalAlbumFolderPhotoCount(this, false);
            this.PreviewAlbums.Add(defPreview);


            string parentCategoryName = string.Format("http://{0}.tmall.com/category.htm", Domain);
            if (!string.IsNullOrEmpty(parentCategoryName))
            {
                getAlbumsByCategory(parentCategoryName, "", 1, 1);
            }
        }

        /// <summary>
        /// Runs once per site in effect: once Name is set, later calls return at once, so the first
        /// page fetched decides the name.
        /// </summary>
        private void getShopName(string content)
        {
            if (!string.IsNullOrEmpty(this.Name))
            {
                return;
            }

            // Only the plain "Taobao" tag derives a name from page content. Other tags just pass
            // an existing Name through CheckName.
            if (this.Type == "Taobao")
            {
                this.Name = "淘宝收藏夹_" + RegexHelper.MatchOnce(
                   content,
                   @"(?<=<title>).+?(?=</title>)",
                   RegexOptions.IgnoreCase | RegexOptions.Singleline);

                // An empty title match leaves only the prefix, so the nick:'...'} value in the
                // page script is tried next.
                if (this.Name == "淘宝收藏夹_")
                {
                    this.Name = "淘宝收藏夹_" + RegexHelper.MatchOnce(
                        content,
                        @"(?<=nick:').+?(?='\})",
                        RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }


            }

            this.Name = Site.CheckName(this.Name);
        }

        private void getAlbumsByCategory(string url, string categoryName, int curIndex, int totalCount)
        {
            webRequest.IsAllowAutoRedirect = true;
            // Unlike most fetches in this class, this one passes cc.
            string content = webRequest.getStringData(url, cc,
                Encoding.GetEncoding("GB2312"));
            if (string.IsNullOrEmpty(content))
            {
                Log.OutputInfo("[getAlbumsByCategory] 异常 " + url);
                return;
            }

            this.getShopName(content);

            // Parsing starts at page 1, and detachAlbumsByCategoryPage follows the later pages
            // itself.
            this.detachAlbumsByCategoryPage(
                content, 1,
                categoryName,
                curIndex,
                totalCount);


            Match pageMatch = Regex.Match(
                content,
                @"(?<=<div class=""pagination"">.+?</div>)",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (pageMatch.Success)
            {
                Match pageCountMatch = Regex.Match(pageMatch.Value,
                @"(?<=.+pagination-last.+</s><a href="".+"">共)\d+(?=页)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (pageCountMatch.Success)
                {
                    string pageCount = pageCountMatch.Value.Trim();
                    if (!string.IsNullOrEmpty(pageCount))
                    {
                        int.Parse(pageCount);
                    }
                }
            }
        }

        /// <summary>
        /// 从相册页面提取专辑
        /// </summary>
        private void detachAlbumsByCategoryPage(
            string content, int curpage,
            string categoryName,
            int curIndex,
            int totalCount)
        {
            string curCategoryName = "";
            // All callers in this class pass an empty categoryName, so the page title is used. The
            // groups capture rather than look around, so the tags stay in: "<title>Shop</title>"
            // becomes ClassName as is.
            if (string.IsNullOrEmpty(categoryName))
            {

                Match c0 = Regex.Match(
                    content,
                    @"(<title>).+?(</title>)");
                if (c0.Success)
                {
                    curCategoryName = c0.Value;

                }
            }
            else
            {
                curCategoryName = categoryName;
            }

            Match content_match = null;
            // Plain "Taobao" does not contain "Taobao." (with the dot), so it takes the
            // J_ShopSearchResult branch and the taobao URL form below.
            if (Type.Contains("Taobao."))
            {
                content_match = Regex.Match(
                    content,
                    @"(?<=<ul class=""photo-list"">).+?(?=</dl>\s+</li>\s+</ul>\s+</div>\s+</div>)",
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // On failure the whole page is logged, and this page and every later page are
                // skipped.
                if (!content_match.Success)
                {
                    Log.OutputInfo("[Tmall.album.getCategoryPage未能正确截取] " + content);
                    return;
                }
            }

            else
            {
                content_match = Regex.Match(
                   content,
                   @"(?<=<ul id=""J_ShopSearchResult"">).+?(?=</ul>)",
                   RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!content_match.Success)
                {
                    Log.OutputInfo("[Taobao.album.getCategoryPage未能正确截取] " + content);
                    return;
                }
            }

            // Matches anchors with an inline background-image style. The data-p variant is tried
            // only when the first form finds nothing, and NextMatch then continues with whichever
            // pattern matched.
            Match albumMatch = Regex.Match(
               content_match.Value,
               @"<a\s+href="".+?""\sstyle=""background-image:url\(.+?\)"">",
               RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!albumMatch.Success)
            {
                albumMatch = Regex.Match(
                content_match.Value,
                @"<a\s+data-p=""1-48-5"" href="".+?""\sstyle=""background-image:url\(.+?\)"">",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!albumMatch.Success)
                {
                    Log.OutputInfo("[albumMatch匹配异常] " + content_match.Value);
                    return;
                }
            }
            string userId = "";
            if (Attributes.Contains("UserId"))
            {
                userId = Attributes["UserId"].ToString();
            }

            // Without a UserId in Attributes no previews are built, and pagination is not followed
            // either, because this return comes before it.
            if (string.IsNullOrEmpty(userId))
            {
                return;
            }

            while (albumMatch.Success)
            {
                string albumValue = albumMatch.Value;
                // The match is advanced before processing, so the continue statements below still
                // move on to the next anchor.
                albumMatch = albumMatch.NextMatch();

                // The href value, or data-href when that is empty, serves as the dedupe key and
                // the preview Id, and is placed into the category URL.
                string tempUrl = RegexHelper.MatchOnce(
                    albumValue,
                  @"(?<=href="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(tempUrl))
                {
                    tempUrl = RegexHelper.MatchOnce(
                    albumValue,
                  @"(?<=data-href="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(tempUrl))
                    {
                        continue;
                    }
                }

                // Takes the digits after user_number_id=, e.g. "...user_number_id=12345&..." gives
                // "12345". Failing that, digits after J_ShopId= are cleaned and trimmed, and the
                // anchor is skipped if nothing is left.
                string aName = RegexHelper.MatchOnce(
                    albumValue,
                    @"(?<=user_number_id=)\d+(?=.*)",
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(aName))
                {
                    aName = RegexHelper.MatchOnce(
                        albumValue,
                        @"(?<=J_ShopCategory1007010\.pageNo=.*J_ShopId=)\d+(?=;)",
                        RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    aName = HtmlHelper.removeHtmlCode(aName);
                    aName = aName.Trim();
                    if (string.IsNullOrEmpty(aName))
                    {
                        continue;
                    }
                }

                string previewUrl = "";
                // Takes the first absolute http or https URL in the anchor text. That is the href
                // when the href is absolute, and otherwise the background-image url if that one is
                // absolute.
                Match previewMatch = Regex.Match(
                    albumValue,
                   @"(http|https):\/\/([\w-]+\.)+[\w-]+(?::\d+)?(\/[\w- ./?%&=]*)?");
                if (previewMatch.Success)
                {
                    previewUrl = previewMatch.Value;
                }

                if (!htItems.Contains(tempUrl))
                {
                    htItems.Add(tempUrl, "");

                    String aUrl;

                    if (!Type.Contains("Taobao."))
                    {
                        aUrl = string.Format("http://shop{0}.taobao.com/category-{1}-1120261301.htm?scene=taobao_shop&tsearch=y&pageNo=1#anchor", userId, tempUrl);
                    }
                    else
                    {
                        aUrl = string.Format("http://{0}.tmall.com/category-{1}-1120261301.htm?scene=taobao_shop&tsearch=y&pageNo=1#anchor", userId, tempUrl);
                    }

                    PreviewAlbum preview = new PreviewAlbum();
                    preview.Name = HtmlHelper.removeHtmlCode(aName);
                    preview.Id = tempUrl.ToString();
                    preview.ClassName = curCategoryName;

                    preview.Url = aUrl;
                    preview.PreviewUrl = previewUrl;
                    preview.PhotoCount = -1;
                    preview.HasRight = true;

                    preview.AuthMode = AuthMode.Public;
                    preview.GenerateLocalAlbumFolderPhotoCount(this, false);

                    PreviewAlbums.Add(preview);

                    // Progress text reports the category, the caller's index and total, and the
                    // running preview count across all pages.
                    LastMessage = string.Format("扫描分类{0}当前第[{1}/{2}]个专辑页面,目前获得 {3} 个相册。", categoryName, curIndex, totalCount, PreviewAlbums.Count);
                }
            }



            // The pagination block is looked up under two class names. The first block found
            // decides which links are examined.
            Match pageListMatch = Regex.Match(content, @"(?<=<div class=""pagination"">).+?(?=</div>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!pageListMatch.Success)
            {
                pageListMatch = Regex.Match(content, @"(?<=<div class=""page"">).+?(?=</div>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            if (pageListMatch.Success)
            {
                // Numbered page links are examined until the next page is found. If none is a shop
                // taobao category URL for the next page, scanning stops here.
                Match pageItemMatch = Regex.Match(pageListMatch.Value,
                    @"(?<=<a href="").+?(?="" onclick="".+?"">\d+</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                while (pageItemMatch.Success)
                {
                    Match pageUrlMatch = Regex.Match(pageItemMatch.Value,
                    @"http://shop\d+\.taobao\.com/category-\w+-\w+.htm\?scene=taobao_shop&tsearch=y&pageNo=\d+#anchor", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // Advanced before the checks, so links that fail the URL or number match are
                    // passed over.
                    pageItemMatch = pageItemMatch.NextMatch();
                    if (pageUrlMatch.Success)
                    {
                        string pageValue = pageUrlMatch.Value;

                        //匹配分页页码
                        Match pageMatch = Regex.Match(
                            pageValue, @"(?<=&pageNo=)\d+(?=#anchor)");
                        if (!pageMatch.Success)
                        {
                            pageMatch = Regex.Match(pageValue, @"(?<=pageNo=)\d+");
                        }
                        if (pageMatch.Success)
                        {
                            int page = int.Parse(pageMatch.Value.ToString());
                            // Only the link to the exact next page is followed, e.g. on page 2
                            // only page 3. After one fetch the loop breaks, so each page starts at
                            // most one recursive call and the recursion depth grows by one per
                            // page.
                            if (page == curpage + 1)
                            {
                                string pageHtml = webRequest.getStringData(pageValue, null,
                                    Encoding.GetEncoding("GB2312"));
                                if (!string.IsNullOrEmpty(pageHtml))
                                {
                                    // The same category and counters are passed on, so the
                                    // progress message keeps naming this category on every page.
                                    this.detachAlbumsByCategoryPage(pageHtml, page, categoryName, curIndex, totalCount);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

    }
}
