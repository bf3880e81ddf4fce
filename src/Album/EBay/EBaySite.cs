/*
 * Turns an eBay start address into downloadable albums, one per listing, for a picture-gathering
 * site framework. Init classifies the address into Attributes, and QueryAlbums then branches on
 * the "furtherType" value: a store address becomes a single selected album, while a search or
 * category address is fetched and scanned by detachAlbumsByCategoryPage, which recurses through
 * the following pages. During that scan, the htItems table drops repeated listing ids, and the
 * collected PreviewAlbums are shown in AlbumSelectForm. Each selected preview is then passed to
 * EBayAlbum.createAlbum, which fetches the item page, picks a name and adds photos according to
 * configuration switches. Init must succeed before QueryAlbums, because QueryAlbums returns false
 * when "furtherType" is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;

using Obremex.CommonLib;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.Framework;
using Obremex.Download.Gather;
using System.Windows.Forms;
using Obremex.Download.Tools;
using Obremex.Download.Configs;
using RegexHelper = Obremex.CommonLib.Util.RegexHelper;
using App = Obremex.CommonLib.App;

namespace Obremex.Download.Album.EBay
{
    #region EBaySite

    public class EBaySite : Site
    {
        //保存SKU到site里
        private Hashtable htItems = null;
        public EBaySite()
            : base()
        {
            // Keys are listing ids already turned into preview albums during the current
            // QueryAlbums run, and the values are unused empty strings; clearing happens at the
            // start of each run, so duplicates are dropped within one run only.
            htItems = new Hashtable();

            // createAlbum later reads CurrentTemplate.CharSet to decode each item page.
            CurrentTemplate = new EBayTemplate();
        }

        #region getName, Init(string url)
        public override bool Init(string url)
        {
            Attributes.Clear();
            if (Regex.Match(url, @"^http://www.ebay.com/sch/Album-Title_([^/]+)/m\.html\?_nkw=$").Success)
            {
                Attributes.Add("type", "album");
                Attributes.Add("furtherType", "CATEGORY");
                return true;
            }
            else if (url.StartsWith("http://www.ebay."))
            {
                if (url.Contains("/str/"))
                {
                    Attributes.Add("furtherType", "CATALOG");
                    return true;
                }
                else
                {
                    Attributes.Add("furtherType", "CATEGORY");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Yields "" unless Init matched the search-results pattern, and getBrandName branches on
        /// this value.
        /// </summary>
        public string Type
        {
            get
            {
                if (Attributes.Contains("type"))
                    return Attributes["type"].ToString();
                return "";
            }
        }
        /// <summary>
        /// Init in this class never adds a "Domain" attribute, so after Init alone this returns "".
        /// </summary>
        public string Domain
        {
            get
            {
                if (Attributes.Contains("Domain"))
                    return Attributes["Domain"].ToString();
                return "";
            }
        }
        #endregion

        #region QueryAlbums
        /// <summary>
        /// Returns false when there is no start URL or no "furtherType", or when the user cancels
        /// the selection dialog; only StartUrls[0] is ever examined. CATEGORY4GB is handled exactly
        /// like CATEGORY, although Init itself only produces CATEGORY or CATALOG.
        /// </summary>
        public override bool QueryAlbums()
        {
            //首先将相册数据清空
            htItems.Clear();

            //取第一个URL进行分析
            if (StartUrls.Count == 0)
                return false;

            string url = StartUrls[0];
            if (!Attributes.ContainsKey("furtherType"))
                return false;

            string furtherType = Attributes["furtherType"].ToString();

            // Set only by the category branches, whose collected previews must be shown to the
            // user before albums are built.
            bool isAf = false;
            switch (furtherType)
            {
                case "CATALOG":
                    {
                        this.webRequest.IsAllowAutoRedirect = true;
                        string pageContent = this.webRequest.getStringData(url, this.cc, Encoding.GetEncoding("utf-8"));
                        // Sets the site Name from the store page before the page itself is queued
                        // as one album.
                        getBrandName(pageContent);

                        //直接显示列表
                        var pa = new PreviewAlbum();
                        //没有展开子分类
                        //CATALOG : 直接分析
                        //CATEGORY : 要递推
                        pa.Url = url;
                        // For a store address there is no listing scan and no dialog; the store
                        // page's URL becomes the single selected album.
                        this.SelectedAlbums.Add(pa);
                        break;
                    }
                case "CATEGORY":
                    {
                        getAlbumsByCategory(url, "", 1, 1);
                        isAf = true;
                        break;
                    }
                case "CATEGORY4GB":
                    {
                        getAlbumsByCategory(url, "", 1, 1);
                        isAf = true;
                        break;
                    }
            }

            if (isAf)
            {
                //显示相册列表
                var af = new AlbumSelectForm(this);
                LastMessage = "下列相册等待处理";
                // Cancel aborts before any Album is created, leaving Albums untouched.
                if (af.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }

            // The index is 1-based and passed with the total count for progress reporting. A null
            // result is skipped, so Albums can end up shorter than SelectedAlbums.
            var index = 1;
            foreach (PreviewAlbum prevAlb in SelectedAlbums)
            {
                var alb = EBayAlbum.createAlbum(this, prevAlb, index++, SelectedAlbums.Count);
                if (alb != null)
                    Albums.Add(alb);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Overwrites the site Name on every call, even with "" when nothing matches, so the last
        /// page fetched decides it. For type "album", the text is taken from the page head between
        /// "View counter" and the next image tag. Otherwise it comes from the "var parentUrl =
        /// ...;" script statement. A match is stored with a leading underscore.
        /// </summary>
        private void getBrandName(string content)
        {
            //抽取store到SubDomain
            string brand = "";
            //<meta property="og:title" content="COASTAL ROAD CYCLING MERINO WOOL JERSEYより" />
            if (Type == "album")
            {
                string headContent = Tools.RegexHelper.Instance.MatchOnce(content, @"<head>.+?</head>");
                if (!string.IsNullOrEmpty(headContent))
                {
                    string store = Tools.RegexHelper.Instance.MatchOnce(headContent, @"View counter.+?\<img");
                    if (!string.IsNullOrEmpty(store))
                    {
                        brand = "_" + store;
                    }
                }
            }
            else
            {
                string storeUrl = Tools.RegexHelper.Instance.MatchOnce(content, @"var parentUrl = .+?;");
                if (!string.IsNullOrEmpty(storeUrl))
                {
                    brand = "_" + storeUrl;
                }
            }
            Name = brand;
        }

        #region getAlbumsByCategory
        /// <summary>
        /// Fetches the first page with redirects allowed and logs and stops when the page is empty.
        /// Otherwise it names the site and hands the page to detachAlbumsByCategoryPage as page 1,
        /// which follows the remaining pages itself. An empty categoryName makes the page parser
        /// derive the class name from the page.
        /// </summary>
        private void getAlbumsByCategory(string url, string categoryName, int curIndex, int totalCount)
        {
            this.webRequest.IsAllowAutoRedirect = true;
            string pageContent = this.webRequest.getStringData(url, this.cc, Encoding.GetEncoding("utf-8"));
            if (string.IsNullOrEmpty(pageContent))
            {
                App.Log.OutputInfo("无法载入页面：" + url);
                return;
            }
            getBrandName(pageContent);

            detachAlbumsByCategoryPage(pageContent, 1, categoryName, curIndex, totalCount);

            Match katalogMatch = Regex.Match(pageContent, @"<table class=""innerPglinks"">.+?</table>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (katalogMatch.Success)
            {
                Match pageNumMatch = Regex.Match(katalogMatch.Value, @"(?<=>)\d+(?=<)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (pageNumMatch.Success)
                {
                    string maxPageNum = pageNumMatch.Value.Trim();
                    if (!string.IsNullOrEmpty(maxPageNum))
                    {
                        int pageNum = int.Parse(maxPageNum);
                    }
                }
            }
        }
        #endregion

        #region detachAlbumsByCategoryPage
        /// <summary>
        /// Handles two page layouts, chosen by whether any "view_set_div" result blocks exist:
        /// search results, or a store item grid. In each block, an id and a title are both
        /// required, and a block missing either is skipped silently. A preview album is added only
        /// for an id not yet in htItems. After the blocks, the next page is fetched and this method
        /// recurses with curpage + 1, so recursion depth grows with the number of pages.
        /// </summary>
        private void detachAlbumsByCategoryPage(string content, int curpage, string categoryName, int curIndex, int totalCount)
        {
            string ClassName = "";
            if (string.IsNullOrEmpty(categoryName))
            {
                // With no category given, the class name is the text between the first ">" and the
                // next "<" inside the "rcnt" list item; it stays "" when that item is absent.
                ClassName = RegexHelper.MatchOnce(content, @"<li class=""rcnt"">.+?</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(ClassName))
                {
                    ClassName = RegexHelper.MatchOnce(ClassName, @"(?<=>).+?(?=<)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
            }
            else
            {
                ClassName = categoryName;
            }

            // A non-empty result selects the search-results layout; otherwise the store layout
            // below is tried on the same content.
            MatchCollection matches = RegexHelper.Match(content, @"""view_set_div s.+?"" data-rpos=""\d+""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (matches.Count > 0)
            {

                foreach (Match pd in matches)
                {
                    string matchContent = pd.Value;
                    string id = RegexHelper.MatchOnce(matchContent, @"(?<=data-itemid="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(id))
                    {
                        // This local Name hides the site's Name property, so the value set by
                        // getBrandName is not affected here.
                        string Name = RegexHelper.MatchOnce(matchContent, @"(?<=title="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (!string.IsNullOrEmpty(Name))
                        {
                            // Strips the link tooltip wording that surrounds the title attribute,
                            // leaving the listing title.
                            Name = Name.Replace("Click to view item details for ", "");
                            Name = Name.Replace(" (opens in new window or tab)", "");

                            string PreviewUrl = RegexHelper.MatchOnce(matchContent, @"(?<=image"" src="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                            string detailUrl = RegexHelper.MatchOnce(matchContent, @"(?<=href="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                            // The first block seen for an id wins, and later blocks with the same
                            // id on this page or later pages are ignored.
                            if (!htItems.Contains(id))
                            {
                                htItems.Add(id, "");
                                var name = Name;
                                var id0 = id;
                                var detailUrl2 = detailUrl;
                                var pa = new PreviewAlbum
                                {
                                    Name = HtmlHelper.removeHtmlCode(name),
                                    Id = id0.ToString(),
                                    ClassName = ClassName,
                                    Url = detailUrl2,
                                    PreviewUrl = PreviewUrl,
                                    PhotoCount = -1,
                                    HasRight = true,
                                    AuthMode = Gather.AuthMode.Public
                                };

                                PreviewAlbums.Add(pa);
                                // The count is the running total of PreviewAlbums across all pages
                                // parsed so far, not just this page.
                                LastMessage = string.Format("在分类{0}({1}/{2})中分析了{3}个相册", categoryName, curIndex, totalCount, PreviewAlbums.Count);
                            }
                        }
                    }

                }

                //再还原form
                var temp7 = RegexHelper.MatchOnce(content, @"<input type=""hidden"" name=""form""[^/]+?value=""\d+""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // This layout takes its continuation from the hidden "form" input, and any fetched
                // page is parsed recursively with the same category and progress values.
                if (!string.IsNullOrEmpty(temp7))
                {
                    var temp12 = RegexHelper.Match(temp7, @"""\d+""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    foreach (Match tempMa in temp12)
                    {
                        if (tempMa.Value.Contains("value="))
                        {
                            string nextPageNum = RegexHelper.MatchOnce(tempMa.Value, @"(?<=value="")\d+(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (!string.IsNullOrEmpty(nextPageNum))
                            {
                                var temp1 = nextPageNum;
                                string firstContent = webRequest.getStringData(temp1, null, "utf-8", 2);

                                if (!string.IsNullOrEmpty(firstContent))
                                {
                                    detachAlbumsByCategoryPage(firstContent, curpage + 1, categoryName, curIndex, totalCount);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Listing cards are searched only inside the "str-items" block up to its first
                // closing list tag; each card runs from its grid column div to the "gh-hdr-square"
                // marker.
                string katalogContent = RegexHelper.MatchOnce(content, @"<div class=""str-items.+?</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                matches = RegexHelper.Match(katalogContent, @"<div class=""str-col3 s-item grid_grid_6"">.+?class=""gh-hdr-square""", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                foreach (Match mch in matches)
                {
                    string matchContent = mch.Value;

                    // Store cards carry their id in "data-asset-id" rather than "data-itemid".
                    string id = RegexHelper.MatchOnce(matchContent, @"(?<=data-asset-id="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(id))
                    {
                        string Name = RegexHelper.MatchOnce(matchContent, @"(?<=itemprop=""name"">).+?(?=</h3>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (!string.IsNullOrEmpty(Name))
                        {
                            Name = Name.Replace("(opens in new window or tab)", "");
                            // Every space is removed here, unlike in the search layout; for
                            // example, "Wool Jersey" becomes "WoolJersey".
                            Name = Name.Replace(" ", "");

                            // Preview image and detail link come from microdata attributes; either
                            // may be "" and the preview album is still added.
                            string PreviewUrl = RegexHelper.MatchOnce(matchContent, @"(?<=itemprop=""image"" content="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                            string detailUrl = RegexHelper.MatchOnce(matchContent, @"(?<=<a itemprop=""url"" href="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                            if (!htItems.Contains(id))
                            {
                                htItems.Add(id, "");
                                var name = Name;
                                var id0 = id;
                                var detailUrl0 = detailUrl;

                                var pa = new PreviewAlbum
                                {
                                    Name = HtmlHelper.removeHtmlCode(name),
                                    Id = id0.ToString(),
                                    ClassName = ClassName,
                                    Url = detailUrl0,
                                    PreviewUrl = PreviewUrl,
                                    PhotoCount = -1,
                                    HasRight = true,
                                    AuthMode = Gather.AuthMode.Public
                                };

                                PreviewAlbums.Add(pa);
                                LastMessage = string.Format("在分类{0}({1}/{2})中分析了{3}个相册", categoryName, curIndex, totalCount, PreviewAlbums.Count);
                            }
                        }
                    }

                }

                //下一页
                var pageNext = RegexHelper.MatchOnce(content, @"(?<=<div class=""str-pagination__nav"">).+?(?=<div class=""clearfix"">)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // The pagination area lies between the nav div and the clearfix div, and each
                // labelled anchor in it is examined for the "Next page" label.
                if (!string.IsNullOrEmpty(pageNext))
                {
                    matches = RegexHelper.Match(pageNext, @"<a aria-label="".+?class=""str-pagination__item""", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    foreach (Match mtsh in matches)
                    {
                        if (mtsh.Value.Contains("Next page"))
                        {
                            var temp3 = RegexHelper.MatchOnce(mtsh.Value, @"(?<=""\d+"")[^/]+?(?=>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (!string.IsNullOrEmpty(temp3))
                            {
                                temp3 = temp3.Replace("href=\"", "");
                                var temp0 = "http://www.ebay." + temp3;

                                // This fetch uses no cookie container, unlike the first page fetch
                                // in getAlbumsByCategory.
                                string secendContent = webRequest.getStringData(temp0, null, "utf-8", 2);
                                if (!string.IsNullOrEmpty(secendContent))
                                {
                                    detachAlbumsByCategoryPage(secendContent, curpage + 1, categoryName, curIndex, totalCount);
                                    // Only one next page is followed per page. If a fetch comes
                                    // back empty, the loop goes on to any later "Next page"
                                    // anchor, and the chain ends when a page offers none.
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }

        #endregion

    }

    #endregion

    #region EBayAlbum

    public class EBayAlbum : Album
    {

        /// <summary>
        /// Returns null when the site is not an EBaySite, or when the item page is non-empty but
        /// shorter than 10 characters, or when no name can be found. The item page is fetched from
        /// the preview's Url using the template charset. Photos are then added from up to four
        /// sources, each gated by configuration.
        /// </summary>
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            //相册
            Album alb = new EBayAlbum();
            //将预览相册数据传入
            var casite = site as EBaySite;
            if (casite == null)
                return null;

            string content = site.webRequest.getStringData(previewAlbum.Url, site.cc, site.CurrentTemplate.CharSet, 2);

            //过滤访问页面错误的项目

            if (!string.IsNullOrEmpty(content) && content.Length < 10)
            {
                return null;
            }
            // An unset "UniqueFlag" falls back to "MainPicture", which takes the name from the
            // item title heading after its inner span; any other value reads a span from an
            // attribute-label cell instead.
            var uniqueFlag = App.Global.config.getValue("UniqueFlag");
            if (string.IsNullOrEmpty(uniqueFlag))
            {
                uniqueFlag = "MainPicture";
            }

            string albumName = "";
            //  <h1 class="product-header-title product-header-title--large" id="itemTitle" itemprop="name">
            if (uniqueFlag == "MainPicture")
            {
                var temp = Tools.RegexHelper.Instance.MatchOnce(content, @"<h1 class=""it-ttl"" itemprop=""name"" id=""itemTitle"">.+?</h1>");
                albumName = Tools.RegexHelper.Instance.MatchOnce(temp, @"(?<=</span>).+?(?=</h1>)");
            }
            else
            {
                var temp = Tools.RegexHelper.Instance.MatchOnce(content, @"<td class=""attrLabels"">״̬:</td>.+?</td>");
                albumName = Tools.RegexHelper.Instance.MatchOnce(temp, @"(?<=<span>).+?(?=</span>)");
            }
            // Falls back to the page <title> when the chosen source yields nothing.
            if (string.IsNullOrEmpty(albumName))
            {
                albumName = RegexHelper.MatchOnce(content, @"(?<=<title>).+?(?=</title>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            if (string.IsNullOrEmpty(albumName))
            {
                return null;
            }

            // Removes the "<!--sse-->" markers that can sit inside the extracted title text.
            albumName = albumName.Replace("<!--sse-->", "");
            albumName = albumName.Replace("<!--sse-->", "");

            // Each new album starts public and in the planned state, owned by the site that
            // created it.
            alb.AuthMode = Gather.AuthMode.Public;
            alb.Parent = site;
            alb.Plan = Gather.DownloadPlan.Plan;
            alb.Status = Gather.DownloadStatus.Plan;
            alb.CopyFromPreviewAlbum(previewAlbum);
            alb.GenerateName(albumName);


            // Only a preview whose Id is "MainPage" gets these photos, and they are added
            // regardless of the switches below.
            if (previewAlbum.Id == "MainPage")
            {
                alb.Photos.AddRange(EBayPhoto.createMainPagePhoto(alb, content));
            }

            // Each switch disables its source only when its value is exactly "no"; an empty or
            // missing value leaves the source enabled.
            var mainPictureFromZoomer =
                App.Global.config.getValue(ConfigSettings.Configs.EBayMainPictureFromZoomer);
            var mainPictureFromMainFile =
                App.Global.config.getValue(ConfigSettings.Configs.EBayMainPictureFromMainFile);
            var picturesFromSkuPictures = App.Global.config.getValue(ConfigSettings.Configs.EBayPicturesFromSkuPictures);
            var picturesFromSkuPicturesFile =
                App.Global.config.getValue(ConfigSettings.Configs.EBayPicturesFromSkuPicturesFile);
            var pictureFromDescription = App.Global.config.getValue(ConfigSettings.Configs.EBayPictureFromDescription);

            //主图
            if (mainPictureFromZoomer != "no" || mainPictureFromMainFile != "no")
            {
                EBayPhoto.createMainPhoto(alb, content);
            }

            //SKU图
            if (picturesFromSkuPictures != "no" || picturesFromSkuPicturesFile != "no")
            {
                alb.AddPhotos(EBayPhoto.createSkuPhoto(alb, content));
            }

            //详情图
            if (pictureFromDescription != "no")
            {
                // Description pictures live in a separate frame page. Its src address is fetched
                // as UTF-8 and replaces content, so description photos are parsed from that page
                // rather than from the item page.
                var temp2 = RegexHelper.MatchOnce(content, @"(?<=id=""vi_desc_if_frame"" class=""desc_ifm"" src="").+?(?="">)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(temp2))
                {
                    content = site.webRequest.getStringData(temp2, site.cc, "utf-8", 2);
                    if (!string.IsNullOrEmpty(content))
                    {
                        alb.AddPhotos(EBayPhoto.createDescriptionPhoto4EBay(alb, content));
                    }
                }
            }
            return alb;
        }
    }
    #endregion
}
