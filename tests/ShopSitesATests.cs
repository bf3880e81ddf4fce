/*
 * Runs shop templates against LocalSite pages, either through a full gather run or by calling one
 * query or album builder directly. Create finds a template by number, requires Init to accept the
 * input and stores getStartURL's result in StartUrls; most tests then point StartUrls at a local
 * page. Run queues one MultiTaskItem for the first start address on the GatherManager singleton,
 * begins the run and polls until it ends. Files lists the saved pictures relative to the save
 * folder, so assertions compare whole output trees.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Obremex.Download.Album;
using Obremex.Download.Album.Taobao;
using Obremex.Download.Gather;
using Obremex.Download.MultiTask;
using Xunit;

namespace Obremex.Download.Tests
{
    /// <summary>Taobao, Alibaba 1688, Aliexpress, Yupoo and JD, joined as MainForm joins them.</summary>
    public class ShopSitesATests
    {
        /// <summary>The registered template's site after Init and getStartURL with the typed input.</summary>
        private static Site Create(string number, string input)
        {
            // Single throws when the number is missing or registered twice.
            Template template = Template.GetUsableTemplate(false).Single(t => t.Number == number);
            Site site = template.CreateSiteInstance(template.Number, null);
            Assert.True(site.Init(input));
            // The start list is stored on the site here, because Run reads StartUrls[0].
            site.StartUrls = site.getStartURL(input);
            return site;
        }

        /// <summary>Gathers as the start button does and waits for the run's end.</summary>
        private static void Run(Site site)
        {
            // Only the first start address is queued; any further entries in StartUrls are not
            // used by Run.
            GatherManager.Instance.AddTask(new MultiTaskItem { site = site, url = site.StartUrls[0] });
            GatherManager.Instance.Begin();
            var clock = Stopwatch.StartNew();
            // The loop checks every 100 ms and stops on Over, Abort or after 60 seconds. A timeout
            // raises nothing, so a stuck run shows up as failed file assertions afterward.
            while (GatherManager.Instance.Status != GatherStatus.Over && GatherManager.Instance.Status != GatherStatus.Abort && clock.Elapsed.TotalSeconds < 60)
            {
                Thread.Sleep(100);
            }
        }

        private static string[] Files(string folder)
        {
            // Substring(folder.Length + 1) removes the folder and the separator that follows it.
            // Backslashes become forward slashes, and ordinal sorting gives a fixed order; for
            // example "x/主图1.jpg" sorts before "x/主图2.jpg".
            return Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// Each row gives a template, the typed input, the attribute key that holds the chosen
        /// type, its expected value and the single start address. A bare numeric input becomes a
        /// timeline address carrying user_id. The keyword row shows "+" in the query decoded to a
        /// space. The 1012 row shows ?page=1 appended.
        /// </summary>
        [Theory]
        [InlineData("19101", "123456789", "Type", "SiteTrade", "http://taobao.example/timeline_good_shop.htm?user_id=123456789")]
        [InlineData("19101", "http://s.taobao.com/search_shop.htm?q=demo", "Type", "SearchShop", "http://s.taobao.com/search_shop.htm?q=demo")]
        [InlineData("Alibaba", "http://www.1688.com/page/searchcollection.htm?keywords=iPhone+6", "keywords", "iPhone 6", "http://www.1688.com/page/searchcollection.htm?keywords=iPhone+6")]
        [InlineData("Aliexpress", "http://www.aliexpress.com/store/123456", "type", "shop", "http://www.aliexpress.com/store/123456")]
        [InlineData("Aliexpress", "http://www.aliexpress.com/store/product/demo-item/123456_32123456789.html", "type", "album", "http://www.aliexpress.com/store/product/demo-item/123456_32123456789.html")]
        [InlineData("Aliexpress", "http://www.aliexpress.com/category/100003109/women-clothing.html", "type", "category", "http://www.aliexpress.com/category/100003109/women-clothing.html")]
        [InlineData("1012", "http://v.yupoo.com/photos/demo/123-1.html", "PatternIndex", "albums", "http://v.yupoo.com/photos/demo/123-1.html?page=1")]
        [InlineData("JD", "http://item.jd.com/100012.html", "MallType", "network", "http://item.jd.com/100012.html")]
        public void PromptInputGivesTheSiteTypeAndStartAddress(string number, string input, string key, string type, string start)
        {
            Site site = Create(number, input);

            // The key is looked up exactly as written in the row, and the rows differ in case
            // ("Type" and "type").
            Assert.Equal(type, site.GetAttributeStringValue(key));
            Assert.Equal(new[] { start }, site.StartUrls);
        }

        [Fact]
        public void TaobaoItemSavesEachMainPictureUnderItsOwnNameWithThePageAsReferer()
        {
            string folder = CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            {
                // The thumbnails' addresses have no scheme, as on the site.
                string thumbs = string.Concat(new[] { "tb1", "tb2", "tb3" }.Select(n => "<li><a href=\"#\"><img src=\"" + web.Picture(n + ".jpg").Substring("http:".Length) + "_50x50q90.jpg\"></a></li>"));
                // The shop-name span is closed by </a>, and the expected folder "Demo Shop" shows
                // the name is read up to that tag.
                string page = web.Page("item.htm", "<html><span class=\"shop-name\">Demo Shop</a><ul id=\"J_UlThumb\" class=\"tb-thumb\">" + thumbs + "</ul></html>");
                Site site = Create("19101", "http://s.taobao.com/search_shop.htm?q=demo");
                site.StartUrls = new List<string> { page };

                Run(site);

                // Files land under a prefix folder for search input, then the shop name, with main
                // pictures numbered from 1 in thumbnail order.
                Assert.Equal(new[] { "搜索市场-/Demo Shop/主图1.jpg", "搜索市场-/Demo Shop/主图2.jpg", "搜索市场-/Demo Shop/主图3.jpg" }, Files(folder));
                // After the run Refer holds the item page address, the page the pictures were
                // found on.
                Assert.Equal(page, site.webRequest.Refer);
            }
        }

        [Theory]
        [InlineData("1", 1)]
        [InlineData("0", 0)]
        public void TaobaoSettingsDialogsMainPictureChoiceDecidesTheMainPictures(string choice, int count)
        {
            using (var web = new LocalSite())
            {
                string page = web.Page("item.htm", "<span class=\"shop-name\">Demo Shop</a><ul id=\"J_UlThumb\" class=\"tb-thumb\"><li><img src=\"//127.0.0.1/tb1.jpg_50x50q90.jpg\"></li></ul>");
                Site site = Create("19101", "http://s.taobao.com/search_shop.htm?q=demo");
                // The setting is applied after Create and cleared in finally so the shared config
                // does not reach other tests. With one thumbnail, "1" gives one main photo and "0"
                // gives none.
                Global.config.setValue("Taobao.Setting.DownloadMainPhoto", choice, false);
                try
                {
                    // createAlbum is called directly, so no gather run and no download take place.
                    Assert.Equal(count, TaobaoAlbum.createAlbum(site, new PreviewAlbum { Url = page }, 1, 1).Photos.Count);
                }
                finally
                {
                    Global.config.setValue("Taobao.Setting.DownloadMainPhoto", "", false);
                }
            }
        }

        /// <summary>
        /// A taobao shop address leads to a category.htm listing and a tmall address to search.htm.
        /// Both are served on the replaced Domain.
        /// </summary>
        [Theory]
        [InlineData("http://shop123.taobao.com/shop/view_shop.htm", "category.htm")]
        [InlineData("http://shop123.tmall.com/shop/view_shop.htm", "search.htm")]
        public void TaobaoShopReadsItsListingOnTheShopsOwnHost(string address, string listing)
        {
            using (var web = new LocalSite())
            {
                Global.config.setValue("AUTO_SELECT_ALL", "1", false);
                Site site = Create("19101", address);
                // The shop's host is served here; more than ten cookies count as signed in.
                site.SetAttributeStringValue("Domain", new Uri(web.Root).Authority);
                site.StartUrls = new List<string> { web.Page("shop.htm", "<html></html>") };
                for (int i = 0; i < 11; i++)
                {
                    site.cc.Add(new Cookie("c" + i, "1", "/", "127.0.0.1"));
                }
                // The listing holds a next-page link and a skip link with an absolute address.
                web.Page(listing, "<div class=\"page\"><span class=\"page-next\"><a href=\"" + listing + "?p=2\">2</a></span></div>"
                    + "<div class=\"bdrcnd-search\"><a class=\"skip\" href=\"" + web.Root + "skip.htm\">跳转</a></div>");

                Assert.True(site.QueryAlbums());
                // Both the listing and the skip page must have been requested, which shows the
                // query follows the skip link found on the listing.
                Assert.Contains(listing, web.Requests);
                Assert.Contains("skip.htm", web.Requests);
            }
        }

        [Fact]
        public void AlibabaKeywordSavesOnePicturePerDetailPageUnderItsOwnName()
        {
            string folder = CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            {
                Global.config.setValue("AUTO_SELECT_ALL", "1", false);
                // A photo count of 3 matches the three detail pages registered below, numbered 1
                // to 3.
                Global.config.setValue("Alibaba_DefaultPhotoCount", "3", false);
                web.Page("page/searchcollection.htm?keywords=demo", "<a href=\"/detail/777.html\" title=\"Demo\"><img src=\"p.jpg\"></a>");
                for (int n = 1; n <= 3; n++)
                {
                    // Each detail page is a script line that sets the proImg markup. The img's alt
                    // ends up in the saved name, as in 1_alt=Demo.jpg.
                    web.Page("detail/777/" + n + ".html", "$(\".detail-proImg\").html(\"<img src=\"\"" + web.Picture("ab" + n + ".jpg") + "\" alt=\"Demo\">\");");
                }
                Template template = Template.GetUsableTemplate(false).Single(t => t.Number == "Alibaba");
                Site site = template.CreateSiteInstance(template.Number, null);
                // The template's host, served here.
                site.CurrentTemplate.Domain = template.Domain.Replace("www.1688.com", new Uri(web.Root).Authority);
                // The input is a bare keyword, so Init and getStartURL build the search address on
                // the replaced domain.
                Assert.True(site.Init("demo"));
                site.StartUrls = site.getStartURL("demo");

                Run(site);

                // The folder joins a fixed prefix with the keyword, then the link title "Demo".
                Assert.Equal(new[] { "阿里巴巴_demo/Demo/1_alt=Demo.jpg", "阿里巴巴_demo/Demo/2_alt=Demo.jpg", "阿里巴巴_demo/Demo/3_alt=Demo.jpg" }, Files(folder));
            }
        }

        [Fact]
        public void AliexpressItemSavesGalleryAndDescriptionPicturesUnderTheirOwnNames()
        {
            string folder = CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            {
                // Gallery entries are written as key:'address', pairs inside the imageGallery
                // object, each ending in _350x350.jpg.
                string gallery = string.Concat(new[] { "ae1", "ae2" }.Select(n => n + ":'" + web.Picture(n + ".jpg_350x350.jpg") + "',"));
                string page = web.Page("item.html", "<h1 itemprop=\"name\" class=\"product-name\">Demo Item</h1><script>imageGallery = {" + gallery + "};window.runParams = {};</script>"
                    + "<div id=\"product-description\"><img src=\"" + web.Picture("d1.jpg") + "\"></div>");
                Site site = Create("Aliexpress", "http://www.aliexpress.com/store/product/demo-item/123_456.html");
                site.StartUrls = new List<string> { page };

                Run(site);

                // Gallery pictures and description pictures are numbered separately, each starting
                // at 1, under a folder named from the product-name heading.
                Assert.Equal(new[] { "Demo Item/主图1.jpg", "Demo Item/主图2.jpg", "Demo Item/描述图1.jpg" }, Files(folder));
            }
        }

        [Fact]
        public void AliexpressShopAsksForItsCategoriesBySellerIdAndListsTheirItems()
        {
            CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            {
                Global.config.setValue("AUTO_SELECT_ALL", "1", false);
                string category = web.Page("category/1/demo.html", "<ul><li class=\"item\"><a href=\"" + web.Root + "store/product/x/1_2.html\">X</a></li></ul>");
                // This address has to match the one the site builds exactly. 777 is the
                // principalPk read from the store page, and the JSON resultList supplies the
                // category page address.
                web.Page("store/categoryMain.htm?sellerPk=777&page=1&t=0.6814652604424495", "{\"resultList\":[{\"url\":\"" + category + "\",\"name\":\"C\"}]}");
                Site site = Create("Aliexpress", "http://www.aliexpress.com/store/123456");
                // The start address's host, served here.
                site.SetAttributeStringValue("domain", web.Root);
                site.StartUrls = new List<string> { web.Page("store/123456", "<script>window.runParams.principalPk = '777';</script>") };

                Run(site);

                // The preview list holds the product link from the category page, one entry per li
                // item.
                Assert.Equal(new[] { web.Root + "store/product/x/1_2.html" }, site.PreviewAlbums.Select(a => a.Url));
            }
        }

        [Fact]
        public void YupooAlbumTakesEachPicturesAddressFromItsProgressiveSource()
        {
            CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            {
                // Set in shared config before Create, so the run reads it.
                Global.config.setValue("http_sleep", "0", false);
                // Each image div carries three addresses. The assertion shows data-progressive is
                // the one kept, given an https scheme.
                string images = string.Concat(new[] { "y1", "y2" }.Select(n => "<div class=\"image__main\" data-src=\"//127.0.0.1/" + n + "s.jpg\" data-origin-src=\"//127.0.0.1/" + n + "o.jpg\" data-progressive=\"//127.0.0.1/" + n + ".jpg\"></div><div class=\"image__detail-box\"></div>"));
                // The photos come from a separate request: the start address with
                // ?&tab=instagram&page=1 appended.
                web.Page("album.html?&tab=instagram&page=1", "<div class=\"showindex__children\"><div class=\"album__main\" data-id=\"1\">x<div class=\"showimg__container\">" + images + "</div><div></div></div>");
                Site site = Create("1012", "http://v.yupoo.com/photos/demo/123-1.html");
                // The start page holds the album title and the count "(2p)" after a non-breaking
                // space.
                site.StartUrls = new List<string> { web.Page("album.html", "<h1>Demo</h1>&nbsp;(2p)") };

                Run(site);

                // Exactly one album must have been built, holding both pictures in page order.
                Assert.Equal(new[] { "https://127.0.0.1/y1.jpg", "https://127.0.0.1/y2.jpg" }, site.Albums.Single().Photos.Select(p => p.Url));
            }
        }

        [Fact]
        public void YupooCategoryListsItsAlbumsAtAddressesOnTheListingsHost()
        {
            using (var web = new LocalSite())
            {
                Global.config.setValue("AUTO_SELECT_ALL", "1", false);
                Site site = Create("1012", "http://www.yupoo.com/categories/5");
                // The cls_last link points to page 2. The second page is served at
                // list.html?page=2 on the start page's path, not at the link's own /categories
                // path.
                site.StartUrls = new List<string> { web.Page("list.html", "<ul><li>§positem-itemwrapper<a class=\"album_title\" href=\"/albums/9.html\">Nine</a></li></ul><a class=\"cls_last\" href=\"/categories/5?page=2\">尾页</a>") };
                web.Page("list.html?page=2", "<ul><li>§positem-itemwrapper<a class=\"album_title\" href=\"/albums/10.html\">Ten</a></li></ul>");

                Assert.True(site.QueryAlbums());
                // Relative album links are resolved against web.Root and listed across both pages
                // in order.
                Assert.Equal(new[] { web.Root + "albums/9.html", web.Root + "albums/10.html" }, site.PreviewAlbums.Select(a => a.Url));
            }
        }

        [Fact]
        public void JDItemIsNamedAfterItsBrandAndSavesThePicturesOfTheConfiguredLookupHost()
        {
            string folder = CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            {
                // The lookup host points at LocalSite. The handler path served below carries the
                // BrandCode and SpuNo values the site sends.
                Global.config.setValue("JDFetchDcHost", new Uri(web.Root).Authority, false);
                web.Page("jd.info/Handlers/JDInfo.ashx?Method=GetSpuInfo&BrandCode=999999&SpuNo=1", "{\"img\":\"" + web.Picture("exp1.jpg") + "\"}");
                Site site = Create("JD", "http://item.jd.com/100012.html");
                // The brand comes from the name in pageConfig and the title from the title
                // element, and allData holds a single entry.
                site.StartUrls = new List<string> { web.Page("100012.html", "<title>Demo</title><script type=\"text/javascript\">var pageConfig = {name:'Demo Brand'}</script><script>allData = {1}</script>") };

                Run(site);

                // The name is a fixed opening bracket followed by the brand, with no closing
                // bracket.
                Assert.Equal("【Demo Brand", site.Name);
                // The one saved file sits under the site name, then the page title, named with a
                // fixed prefix and index 1.
                Assert.Equal(new[] { site.Name + "/Demo/经验图_1.jpg" }, Files(folder));
            }
        }
    }
}
