/*
 * Recognises category URLs, and for a matching start URL fetches the page, sets the site Name from
 * the storefront heading, and turns that URL into Album objects through AmazonAlbum.createAlbum.
 * Init must run first, because it stores the "Type" attribute that QueryAlbums, getBrandName and
 * the page scraper branch on. The page scraper walks product anchors, builds one PreviewAlbum per
 * new "otb-" id, and follows "Next Page" links recursively. It uses htItems, cleared at the start
 * of each query, to skip products already seen on earlier pages.
 */
using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Download.Tools;

namespace Obremex.Download.Album.Amazon {
    public class AmazonSite : Site {
        // 私有成员变量
        private Hashtable htItems;

        /// <summary>
        /// 构造
        /// </summary>
        public AmazonSite() : base() {
            this.htItems = new Hashtable();
            this.CurrentTemplate = new AmazonTemplate();
        }

        /// <summary>
        /// 判断是否属于当前站点
        /// </summary>
        public override bool Init(string url) {
            // Clearing first means a Type left by an earlier matching URL does not survive a URL
            // that fails the pattern.
            this.Attributes.Clear();

            // 1.判断是不是属于当前模板下的站点
            string pattern = @"(http://)?[\w\.]+((amazon)|(jpdesigns))\.\w+/[\w-]+/";
            if (Regex.Match(url, pattern).Success) {
                // Every accepted URL is tagged "Class"; that is the only mode QueryAlbums acts on.
                this.Attributes.Add("Type", "Class");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type {
            // Empty until Init has accepted a URL.
            get {
                if (this.Attributes.Contains("Type")) {
                    return this.Attributes["Type"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 域名
        /// </summary>
        public string Domain {
            // Empty when no "Domain" attribute exists, and in that case the page scraper adds
            // nothing.
            get {
                if (this.Attributes.Contains("Domain")) {
                    return this.Attributes["Domain"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 查询相册
        /// </summary>
        public override bool QueryAlbums() {
            // Resets duplicate tracking so ids from a previous query are not skipped.
            htItems.Clear();

            // Only the first start URL is used, and only when Init has set a Type.
            if (this.StartUrls.Count == 0) {
                return false;
            }
            string url = this.StartUrls[0];

            // Without the Type set by Init nothing is queried.
            if (!this.Attributes.ContainsKey("Type")) {
                return false;
            }
            string modeType = this.Attributes["Type"].ToString();

            bool bNeedSelected = false;
            // Only "Class" adds a preview entry; any other Type adds nothing here.
            switch (modeType) {
                case "Class":
                    {
                        // 一、采集一个大分类下的所有列表信息
                        webRequest.IsAllowAutoRedirect = true;
                        // Decoded with the template charset, which AmazonTemplate sets to utf-8.
                        string content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding(CurrentTemplate.CharSet));

                        // This fetch only sets Name; the preview entry holds just the URL, so
                        // createAlbum downloads the same page again.
                        this.getBrandName(content);
                        PreviewAlbum pa = new PreviewAlbum();
                        pa.Url = url;
                        pa.Index = 1;
                        this.SelectedAlbums.Add(pa);
                    }
                    break;
                default:
                    break;
            }

            if (bNeedSelected) {
                // 选择相册
                AlbumSelectForm f = new AlbumSelectForm(this);
                this.LastMessage = "查询结束";
                if (f.ShowDialog() == DialogResult.Cancel) {
                    return false;
                }
            }

            // The index is 1-based and advances for every selected entry, including those that end
            // up null.
            int albumIndex = 1;
            foreach (PreviewAlbum preAlbum in this.SelectedAlbums) {
                Album album = AmazonAlbum.createAlbum(this, preAlbum, albumIndex++, this.SelectedAlbums.Count);
                // Null albums (wrong site type or no name found) are skipped, and the query still
                // reports success.
                if (album != null) {
                    this.Albums.Add(album);
                }
            }
            return true;
        }

        /// <summary>
        /// Sets Name to "Amazon-" plus the first bold text inside the block running from the "main"
        /// div to the "category-view" id; a page with "&lt;b&gt;Shop&lt;/b&gt;" there gives
        /// "Amazon-Shop". In every other case Name is reset to empty.
        /// </summary>
        private void getBrandName(string content) {
            string name = "";

            if (this.Type == "Class") {
                // main region	
                string regMainRegion = @"<div\s+id=(/)?""main.*?id=(/)?""category-view";
                string mainContent = Tools.RegexHelper.Instance.MatchOnce(content, regMainRegion);

                if (!string.IsNullOrEmpty(mainContent)) {
                    //SELLER STOREFRONT
                    string regSelName = @"(?<=<b>)(.+?)(?=</b>)";
                    string storeName = Tools.RegexHelper.Instance.MatchOnce(mainContent, regSelName);

                    if (!string.IsNullOrEmpty(storeName)) {
                        name = "Amazon-" + storeName;
                    }
                }
            }

            this.Name = name;
        }

        /// <summary>
        /// Fetches a category page as gb2312, logs and stops when nothing comes back, then sets
        /// Name and scrapes the first page of products. It then looks for the "num" link inside the
        /// "pages" div; int.Parse throws if that link's trimmed text is not a plain integer.
        /// </summary>
        private void getAlbumsByCategory(string url, string categoryName, int curIndex, int totalCount) {
            webRequest.IsAllowAutoRedirect = true;
            string content = webRequest.getStringData(url, this.cc, Encoding.GetEncoding("gb2312"));
            if (string.IsNullOrEmpty(content)) {
                Log.OutputInfo("无法获取 " + url);
                return;
            }
            this.getBrandName(content);
            this.detachAlbumsByCategoryPage(content, 1, categoryName, curIndex, totalCount);

            Match m = Regex.Match(content, @"(?<=<div[^>]+class=""pages"")(.|\n)+?(?=</div)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) {
                return;
            }

            Match m1 = Regex.Match(m.Value, @"(?<=<a[^>]+class=""num"")(.|\n)+?(?=</a)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m1.Success) {
                return;
            }
            string strPages = m1.Value.Trim();
            if (!string.IsNullOrEmpty(strPages)) {
                int pagecount = int.Parse(strPages);
            }
        }

        /// <summary>
        /// Uses the supplied category name for each entry's ClassName, or the page &lt;title&gt;
        /// when none is given.
        /// </summary>
        private void detachAlbumsByCategoryPage(string content, int curpage, string categoryName, int curIndex, int totalCount) {
            string name = "";
            if (string.IsNullOrEmpty(categoryName)) {
                Match mName = Regex.Match(content, @"(?<=<title>).*?(?=</title>)");
                if (mName.Success) {
                    name = mName.Value;
                }
            }
            else {
                name = categoryName;
            }

            Match mCenter;
            // Class pages must list id="products" before class="products" on the <ul>; other types
            // expect the reverse order.
            if (this.Type.Contains("Class")) {
                mCenter = Regex.Match(content, @"(?<=<ul\s+id=(/)?""products"".+?class=""products"")(.|\n)+?(?=</ul>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!mCenter.Success) {
                    Log.OutputInfo("无法取到Class类型URL=" + content);
                    return;
                }
            }
            else {
                mCenter = Regex.Match(content, @"(?<=<ul\s+class=""products"".+?id=(/)?""products"")(.|\n)+?(?=</ul>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!mCenter.Success) {
                    Log.OutputInfo("无法取到非Class类型URL=" + content);
                    return;
                }
            }
            Match m = Regex.Match(mCenter.Value, @"(?<=<a[^>]+class=(/)?""start(/)?""[^>]+href=(/)?""http(/)?://)(.|\n)+?(?=>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) {
                Log.OutputInfo("无法取到标志性标签URL=" + mCenter.Value);
                return;
            }


            // 取得对应的domain
            string domain = "";
            if (this.Attributes.Contains("Domain")) {
                domain = this.Attributes["Domain"].ToString();
            }
            // Without a Domain no entries are built, and following pages are not requested either.
            if (string.IsNullOrEmpty(domain)) {
                return;
            }

            while (m.Success) {
                string website = "";
                website = m.Value;

                // Anchors without an "otb-" number, such as "otb-42", are skipped, as are those
                // without an alt attribute.
                Match m1 = Regex.Match(website, @"otb-\d+");

                if (m1.Success) {
                    Match m3 = Regex.Match(website, @"(?<=alt="")(.|\n)+?(?=(\\)?"")");
                    if (m3.Success) {
                        string previewUrl = "";
                        // The preview image URL is optional and stays empty when no src attribute
                        // is present.
                        Match m4 = Regex.Match(website, @"(?<=src=(\\)?"")(.|\n)+?(?=(\\)?"")");
                        if (m4.Success) {
                            previewUrl = m4.Value;
                        }

                        // Each product is added once per query, even when it appears on several
                        // pages.
                        if (!htItems.Contains(m1.Value)) {
                            // 避免反复
                            htItems.Add(m1.Value, "");

                            string productName = m3.Value;
                            string id = m1.Value;
                            string url;
                            // With domain "shop" and id "otb-42" the URL ends in
                            // "/shop/detail/otb-42".
                            if (this.Type.Contains("Class")) {
                                url = string.Format(@"http://www.amazon.com/{0}/detail/{1}", domain, m1.Value);
                            }
                            else {
                                url = string.Format(@"http://www.amazon.com/{0}/detail/{1}", domain, m1.Value);
                            }

                            PreviewAlbum preAlb = new PreviewAlbum();
                            preAlb.Name = HtmlHelper.removeHtmlCode(productName);
                            preAlb.Id = id.ToString();
                            preAlb.ClassName = name;
                            preAlb.Url = url;
                            preAlb.PreviewUrl = previewUrl;
                            preAlb.PhotoCount = -1;
                            preAlb.HasRight = true;
                            preAlb.AuthMode = AuthMode.Public;
                            this.PreviewAlbums.Add(preAlb);
                            // The progress message shows the category position and the running
                            // count of preview entries.
                            this.LastMessage = string.Format("正在从{0}[{1}/{2}]中获取生成相册........{3}", categoryName, curIndex, totalCount, this.PreviewAlbums.Count);
                        }
                    }
                }
                m = m.NextMatch();
            }

            // 搜索下一页
            Match mNextPage = Regex.Match(content, @"<a\s+[^>]*href=[^>]+>\s*Next Page", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (mNextPage.Success) {
                Match mHref = Regex.Match(mNextPage.Value, @"(?<=href=(\\)?"")[^""\\]+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (mHref.Success) {
                    Match mUrl = Regex.Match(mHref.Value, @"http://[^\s""]+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (mUrl.Success) {
                        string nextPageUrl = mUrl.Value;
                        Match mStr = Regex.Match(nextPageUrl, @"(?<=page=)\d+");
                        if (mStr.Success) {
                            string strPageNum = (mStr.Value.ToString());
                            int pagecount = int.Parse(strPageNum);
                            if (pagecount == (curpage + 1)) {
                                string nextPageContent = webRequest.getStringData(nextPageUrl, null, Encoding.GetEncoding("gb2312"));
                                if (!string.IsNullOrEmpty(nextPageContent)) {
                                    this.detachAlbumsByCategoryPage(nextPageContent, pagecount, categoryName, curIndex, totalCount);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
