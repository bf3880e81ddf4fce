/*
 * Recognizes mall product URLs and turns the first start URL into a single preview album, which
 * JDAlbum.createAlbum expands into a full album. Init must run first: it stores MallType and
 * Domain in Attributes, and QueryAlbums returns false when MallType is missing. Category-page
 * parsing fills PreviewAlbums, following "next" links by recursion and skipping duplicate item
 * URLs through htItems. htItems is cleared at the start of each QueryAlbums. Both the product path
 * and the category path set the site Name from the fetched page through getBrandName.
 */
using System;
using System.Text;
using Obremex.Download.Gather;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Util;
using System.Collections;
using System.Windows.Forms;
using Obremex.Download.Tools;

namespace Obremex.Download.Album.JD
{
    public class JDSite : Site
    {
        /// <summary>
        /// Item URLs already turned into preview albums; only the keys are read, and the values are
        /// empty strings.
        /// </summary>
        Hashtable htItems;
        
        public JDSite()
            : base()
        {
            htItems = new Hashtable();
            this.CurrentTemplate = new JDTemplate();
        }

        public override bool Init(string url)
        {
            // Cleared on every call, so a URL that fails to match leaves no MallType, and
            // QueryAlbums then returns false.
            this.Attributes.Clear();
            // Requires an http scheme, one of the listed mall names as the second host label, and
            // a slash after the host, so https URLs do not match.
            string regStr = @"http://[^.]*.(taobao|tmall|jd|yhd|suning|vancl|vip|amazon|dangdang|jumei|mbaobao|winxuan|newegg|icson|51buy).[^/]*/";

            if (Regex.Match(url, regStr).Success)
            {
                this.Attributes.Add("MallType", "network");
                // Domain holds the scheme, host and trailing slash up to ".com/". Hosts with
                // another ending give no match here, and category parsing later stops when Domain
                // is empty.
                string domain = Obremex.CommonLib.Util.RegexHelper.MatchOnce(url,@"http://[^.]*.(taobao|tmall|jd|yhd|suning|vancl|vip|amazon|dangdang|jumei|mbaobao|winxuan|newegg|icson|51buy).com/", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                this.Attributes.Add("Domain", domain);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Type, ItemId and Domain each return an empty string when the attribute is absent. Type
        /// containing "smlcategory" selects the list block and the item URL form in category
        /// parsing.
        /// </summary>
        public string Type
        {
            get
            {
                if (this.Attributes.Contains("Type"))
                {
                    return this.Attributes["Type"].ToString();
                }

                return "";
            }
        }

        public string ItemId
        {
            get
            {
                if (this.Attributes.Contains("ItemId"))
                {
                    return this.Attributes["ItemId"].ToString();
                }

                return "";
            }
        }

        public string Domain
        {
            get
            {
                if (this.Attributes.Contains("Domain"))
                {
                    return this.Attributes["Domain"].ToString();
                }

                return "";
            }
        }

        /// <summary>
        /// Uses only the first start URL. The page is fetched as gb2312 here just to read the
        /// brand, and createAlbum fetches the same URL again as UTF-8.
        /// </summary>
        public override bool QueryAlbums()
        {
            htItems.Clear();

            if (this.StartUrls.Count == 0)
            {
                return false;
            }

            string u = this.StartUrls[0];

            if (!this.Attributes.ContainsKey("MallType"))
            {
                return false;
            }

            string mallType = this.Attributes["MallType"].ToString();
            bool showDialog = false;

            switch (mallType)
            {
                case "network":
                {
                    this.webRequest.IsAllowAutoRedirect = true;
                    // Redirects are allowed on this request object before the fetch.
                    string content = this.webRequest.getStringData(u, this.cc, "gb2312", 2);

                    //初始化品牌名称
                    this.getBrandName(content);

                    //添加商品
                    PreviewAlbum album = new PreviewAlbum();
                    album.Url = u;
                    album.Index = 1;

                    this.SelectedAlbums.Add(album);
                }
                    break;
            }

            // Only when showDialog is set does the user pick albums; cancelling returns false
            // before any album is created.
            if (showDialog)
            {
                AlbumSelectForm selectForm = new AlbumSelectForm(this);
                this.LastMessage = "";

                if (selectForm.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }

            this.LastMessage = "正在创建商品……";
            // Starts at 1 and advances even when createAlbum returns null, so the progress numbers
            // count attempts, not created albums.
            int index = 1;

            foreach (PreviewAlbum album in this.SelectedAlbums)
            {
                Obremex.Download.Album.Album newAlbum = JDAlbum.createAlbum(this, album, index++, this.SelectedAlbums.Count);

                // Null results from createAlbum, such as pages with no title, are skipped, and
                // QueryAlbums still returns true.
                if (newAlbum != null)
                {
                    this.Albums.Add(newAlbum);
                }
            }

            return true;
        }

        /// <summary>
        /// Name is always assigned, even to an empty brand when neither source matches. Brand
        /// lookup runs only when Init stored MallType "network".
        /// </summary>
        private void getBrandName(string content)
        {
            string brand = string.Empty;

            if (this.GetAttributeStringValue("MallType") == "network")
            {
                // The first source is the brand span, with HTML removed from the match. A
                // non-empty value X becomes "【X", with an opening bracket and no closing one.
                string match = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content, Regex.Escape("<span class=\"sp-brand\">品牌：") + "[^<]*" + Regex.Escape("</span>"));

                if (!string.IsNullOrEmpty(match))
                {
                    string value = Obremex.CommonLib.Util.HtmlHelper.removeHtmlCode(match);

                    if (!string.IsNullOrEmpty(value))
                    {
                        brand = "【" + value;
                    }
                }

                if(string.IsNullOrEmpty(brand))
                {
                    // The fallback looks for the pageConfig script and reads its name:'...' field.
                    // The block pattern stops at the first slash, so a script with a slash before
                    // its closing tag gives no match.
                    string regPageConfig = @"<script type=""text/javascript"">var pageConfig[^/]*</script>";
                    string match2 = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content, regPageConfig);

                    if (!string.IsNullOrEmpty(match2))
                    {
                        string regNameUrl = @"(?<=name:')[^']*";

                        string match3 = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(match2, regNameUrl);

                        if (!string.IsNullOrEmpty(match3))
                        {
                            brand = "【" + match3;
                        }
                    }
                }
            }

            // Control characters are removed, and Name is set even when brand is still empty.
            this.Name = Obremex.CommonLib.Util.StringHelper.removeControlChar(brand);
        }

        /// <summary>
        /// Fetches a category page as UTF-8 and logs and returns when the content is empty.
        /// Otherwise it sets the brand name and parses the page as page 1, and the recursion inside
        /// detachAlbumsByCategoryPage walks the later pages.
        /// </summary>
        private void getAlbumsByCategory(string url, string categoryName, int curIndex, int totalCount)
        {
            this.webRequest.IsAllowAutoRedirect = true;

            //京东的编码格式
            string content = this.webRequest.getStringData(url, this.cc, System.Text.Encoding.GetEncoding("utf-8"));

            if (string.IsNullOrEmpty(content))
            {
                Obremex.CommonLib.App.Log.OutputInfo("京东获取分类页面失败。url=" + url);
                return;
            }

            this.getBrandName(content);
            this.detachAlbumsByCategoryPage(content, 1, categoryName, curIndex, totalCount);

            //翻页信息
            Match pageInfo = Regex.Match(content, Regex.Escape("<div class=\"pagin pagin-m\">") + "[<>/:a-zA-Z0-9-_.'\"=%&+\\?\\s]*" + Regex.Escape("</div>"), RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (pageInfo.Success)
            {
                // The total page count is read from the pager's "共" span; int.Parse throws if the
                // matched text is not digits alone.
                Match totalPageCount = Regex.Match(pageInfo.Value, Regex.Escape("<span>共") + "[0-9]+" + Regex.Escape("</span>"), RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (totalPageCount.Success)
                {
                    string strCount = totalPageCount.Value.Trim();

                    if (!string.IsNullOrEmpty(strCount))
                    {
                        int total = int.Parse(strCount);
                    }
                }
            }
        }

        private void detachAlbumsByCategoryPage(string content, int curpage, string categoryName, int curIndex, int totalCount)
        {
            string categoryNameTemp = "";

            // Without a given name, the title match is used as the class name, and it keeps the
            // literal tag: "<title>Phones</title>" gives "<title>Phones".
            if (string.IsNullOrEmpty(categoryName))
            {
                Match className = Regex.Match(content, Regex.Escape("<title>") + "[^<]*");

                if (className.Success)
                {
                    categoryNameTemp = className.Value;
                }
            }
            else
            {
                categoryNameTemp = categoryName;
            }

            //切出商品部分
            Match productsPart = null;

            // The list block pattern allows only ASCII letters, digits, whitespace and a few
            // symbols up to "</ul>". Content with any other character gives no match, so the
            // method logs the page and returns.
            if (this.Type.Contains("smlcategory"))
            {
                productsPart = Regex.Match(content, Regex.Escape("<div marker1 class=\"goods-list-m smallCategory\">") + "[<>/:a-zA-Z0-9-_.'\"=%&+\\?\\s]*" + Regex.Escape("</ul>"), RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (!productsPart.Success)
                {
                    Obremex.CommonLib.App.Log.OutputInfo("没有找到京东小类商品父块内容：" + content);
                    return;
                }
            }
            else
            {
                productsPart = Regex.Match(content, Regex.Escape("<div id=\"J_goodsList\" class=\"goods-list-m\" ps=\"products\">") + "[<>/:a-zA-Z0-9-_.'\"=%&+\\?\\s]*" + Regex.Escape("</ul>"), RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (!productsPart.Success)
                {
                    Obremex.CommonLib.App.Log.OutputInfo("没有找到京东大类商品父块内容：" + content);
                    return;
                }
            }

            //切出li部分
            Match items = Regex.Match(productsPart.Value, Regex.Escape("<li>") + "[^/]*" + Regex.Escape("</li>"), RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (!items.Success)
            {
                Obremex.CommonLib.App.Log.OutputInfo("没有找到京东li块：" + productsPart.Value);
                return;
            }

            //域名
            string domain = string.Empty;

            if (this.Attributes.Contains("Domain"))
            {
                domain = this.Attributes["Domain"].ToString();
            }

            //如果没有域名则不继续
            if (string.IsNullOrEmpty(domain))
            {
                return;
            }

            // Advances to the next match before processing the current one, so the loop condition
            // tests whether another li block follows.
            do
            {
                string itemContent = items.Value;
                items = items.NextMatch();

                //切出商品链接
                Match itemUrl = Regex.Match(itemContent, Regex.Escape(domain + "item/") + @"[^\""]*");

                if (itemUrl.Success)
                {
                    //切出商品名称
                    Match itemName = Regex.Match(itemContent, "(?<=title=\")[^\"]*");

                    if (itemName.Success)
                    {
                        //切一张预览图片地址
                        Match previewImg = Regex.Match(itemContent, "src=\"" + @"http://[^\""]*");

                        string tempPreviewUrl = "";
                        if (previewImg.Success)
                        {
                            tempPreviewUrl = previewImg.Value;
                        }

                        // Duplicates are skipped by item URL across every page reached by
                        // recursion, until the next QueryAlbums clears htItems.
                        if (!htItems.Contains(itemUrl.Value))
                        {
                            htItems.Add(itemUrl.Value,"");
                            string name = itemName.Value;
                            string id = itemUrl.Value;
                            string albumUrl = "";

                            // Small-category items use the form "{Domain}item/{match}.html"; other
                            // items use the same form without ".html".
                            if (this.Type.Contains("smlcategory"))
                            {
                                albumUrl = string.Format("{0}item/{1}.html", domain, itemUrl.Value);
                            }
                            else
                            {
                                albumUrl = string.Format("{0}item/{1}", domain, itemUrl.Value);
                            }

                            PreviewAlbum p = new PreviewAlbum();
                            p.Name = Obremex.CommonLib.Util.HtmlHelper.removeHtmlCode(name);
                            p.Id = id;
                            p.ClassName = categoryNameTemp;
                            p.Url = albumUrl;
                            p.PreviewUrl = tempPreviewUrl;
                            p.PhotoCount = -1;
                            p.HasRight = true;
                            p.AuthMode = AuthMode.Public;
                            // Each new preview album raises the count shown at the end of the
                            // progress message.
                            this.PreviewAlbums.Add(p);

                            this.LastMessage = string.Format("正在解析{0}({1}/{2})页的商品列表信息……({3})", categoryName, curIndex, totalCount, this.PreviewAlbums.Count);
                        }
                    }
                }

            }
            while (items.Success);

            //翻页处理

            Match pageInfos = Regex.Match(content, Regex.Escape("<div class=\"pagin pagin-m\">") + "[^/]*" + Regex.Escape("</div>"), RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (pageInfos.Success)
            {
                // Looks in the pager for a link ending at class "next" and takes its href. The
                // page number is the text after ">" within that value.
                Match pageInfo = Regex.Match(pageInfos.Value, Regex.Escape("<a href=\"") + "[^;]*" + Regex.Escape("class=\"next\""), RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (pageInfo.Success)
                {
                    Match nextUrlMat = Regex.Match(pageInfo.Value, "(?<=href=\")[^\"]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    if (nextUrlMat.Success)
                    {
                        string nextPageUrl = nextUrlMat.Value;
                        Match pageNoMat = Regex.Match(nextPageUrl, Regex.Escape(">") + "[^</]*");

                        if (pageNoMat.Success)
                        {
                            // int.Parse throws when the text after ">" is not a plain number.
                            int nextPageNo = int.Parse(pageNoMat.Value.ToString());

                            // Recursion continues only when the link points at exactly curpage +
                            // 1, so a repeated or skipped page number ends the walk. The next page
                            // is fetched with null in place of the site's cc argument.
                            if (nextPageNo == curpage + 1)
                            {
                                //请求下一页
                                string nextPage = this.webRequest.getStringData(nextPageUrl, null, System.Text.Encoding.GetEncoding("utf-8"));

                                if (!string.IsNullOrEmpty(nextPage))
                                {
                                    this.detachAlbumsByCategoryPage(nextPage, nextPageNo, categoryName, curIndex, totalCount);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
