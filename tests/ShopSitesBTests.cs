/*
 * Checks four shop templates: that each creates the expected Site type, which addresses its Init
 * accepts or refuses, and what album a product page yields. LocalSite serves pages carrying the
 * markup each album parser reads. Albums are built directly through each createAlbum, except for
 * Amazon, which goes through a full run via CustomRuleDownloadTests.Gather. DefaultSettings gives
 * a fresh save folder and blanks the download options in the global config before each test, and
 * again after the settings-form test, because those options carry over between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using Obremex.Download.Album;
using Obremex.Download.Album.Amazon;
using Obremex.Download.Album.DHGate;
using Obremex.Download.Album.EBay;
using Obremex.Download.Album.YiHaoDian;
using Obremex.Download.Gather;
using Xunit;

namespace Obremex.Download.Tests
{
    /// <summary>Amazon, DHGate, EBay and YiHaoDian templates, joined as MainForm joins them.</summary>
    public class ShopSitesBTests
    {
        /// <summary>
        /// Asserts that the template creates the given Site type, accepts the input, and uses the
        /// input unchanged as its only start URL.
        /// </summary>
        private static Site StartSite(string number, string input, Type siteType)
        {
            Template t = Template.GetUsableTemplate(false).Single(x => x.Number == number);
            Site site = t.CreateSiteInstance(t.Number, null);
            Assert.IsType(siteType, site);
            Assert.True(site.Init(input));
            Assert.Equal(new[] { input }, site.getStartURL(input));
            return site;
        }

        /// <summary>
        /// An address the YiHaoDian template accepts; the product pages themselves come from the
        /// local site.
        /// </summary>
        private const string YiHaoDianShop = "http://shop123.taobao.com/search.htm";

        /// <summary>The first address in the template's own tip, as a user would copy it.</summary>
        private static string TipAddress(string number)
        {
            Template t = Template.GetUsableTemplate(false).Single(x => x.Number == number);
            return Regex.Match(t.UserInputTip ?? "", @"http://\S+").Value;
        }

        private static void DefaultSettings()
        {
            CustomRuleDownloadTests.NewSaveFolder();
            foreach (string key in new[] { "DownloadFormat", "EBayMainPhoto", "EBaySKU", "EBayDescription", "UniqueFlag",
                "DownMainPhoto", "DownSKU", "DownDescription", "FocusImageMode", "dhgate_album_root_name",
                "dhgate_product_include_mainpic", "dhgate_product_include_desc", "cbOutputHtml", "cbCreateDescriptionPhoto" })
            {
                // Every listed option is set to empty, so each test starts from the same choices.
                Global.config.setValue(key, "", false);
            }
        }

        private static string EBayPage(LocalSite web)
        {
            // The description page is served on its own path; the item page only links it through
            // the vi_desc_if_frame iframe, so the album has to fetch it.
            web.Page("ebay/desc.html", "<p><img r=" + web.Root + "i1.ebayimg.com/d1.jpg ></p>");
            return web.Page("ebay/item.html", "<html><head><title>Demo Store</title></head>"
                + "<h1 class=\"it-ttl\" itemprop=\"name\" id=\"itemTitle\"><span>Details about</span>Demo Item</h1>"
                + "<script>var vmitems = [{" + web.Root + "eb1.jpg},{" + web.Root + "eb2.jpg}];</script>"
                + "<iframe id=\"vi_desc_if_frame\" class=\"desc_ifm\" src=\"" + web.Root + "ebay/desc.html\"></iframe></html>");
        }

        private static string YiHaoDianPage(LocalSite web)
        {
            return web.Page("yhd/item.html", "<html><head><title>Demo Shop</title></head>"
                + "<div class=\"go_lf title_link\"><h1>Demo Item</h1></div>"
                + "<div id=\"J_ImgBooth\"><img src=\"" + web.Root + "yh1_60x60.jpg\"><img data-src=\"" + web.Root + "yh2.jpg\"></div><p class=\"x\"></p>"
                + "<div id=\"description\"><img src=\"" + web.Root + "yd1.jpg\"><img src=\"" + web.Root + "yd2.jpg\"></div><script></script></html>");
        }

        private static void AssertPictures(Album.Album album, params string[] urls)
        {
            // Checks both the order and the exact URLs, then that every picture got a distinct
            // file path, so none is saved over another.
            Assert.Equal(urls, album.Photos.Select(p => p.Url));
            Assert.Equal(urls.Length, album.Photos.Select(p => p.Filepath).Distinct().Count());
        }

        /// <summary>"~/" in the script stands for the local site's root.</summary>
        [Theory]
        [InlineData("ImageBlockATF.initialize({\"initial\":[{\"hiRes\":\"~/a1.jpg\"},{\"hiRes\":\"~/a2.jpg\"},{\"hiRes\":null,\"large\":\"~/a3.jpg\"}]});")]
        [InlineData("var data = {\"colorImages\":{\"initial\":[{\"hiRes\":\"~/a1.jpg\",\"thumb\":\"\"},{\"hiRes\":\"~/a2.jpg\",\"thumb\":\"~/t2.jpg\"},{\"hiRes\":\"~/a3.jpg\"}]},\"x\":1};")]
        public void AmazonTemplateSavesEveryPictureOfTheProductPageUnderItsOwnName(string script)
        {
            DefaultSettings();
            string folder = Global.config.getValue("savefolder");
            using (var web = new LocalSite())
            {
                // All three pictures are served; in the first script a3 is reachable only through
                // its large entry, since its hiRes is null.
                foreach (string n in new[] { "a1", "a2", "a3" })
                {
                    web.Picture(n + ".jpg");
                }
                // The last breadcrumb part, Demo Album, is the folder name asserted below.
                string page = web.Page("www.amazon.com/Demo-Item/dp/B000TEST01", "<div>Home&nbsp;&gt;&nbsp;Demo Album</a></div>"
                    + "<script>" + script.Replace("~/", web.Root) + "</script>");
                Template t = Template.GetUsableTemplate(false).Single(x => x.Number == "0000A");

                Site site = CustomRuleDownloadTests.Gather(t, page);

                Assert.IsType<AmazonSite>(site);
                Assert.Equal(new[] { page }, site.StartUrls);
                Assert.Equal(GatherStatus.Over, GatherManager.Instance.Status);
                string[] files = Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories);
                // One file each for a1, a2 and a3.
                Assert.Equal(3, files.Length);
                Assert.All(files, f => Assert.Equal("Demo Album", Path.GetFileName(Path.GetDirectoryName(f))));
            }
        }

        [Fact]
        public void DHGateSearchPageAlbumTakesItsNameMainAndDescriptionPictures()
        {
            DefaultSettings();
            Site site = StartSite("5", "http://www.dhgate.com/searchgoods/100-s1/demo.html", typeof(DHGateSite));
            using (var web = new LocalSite())
            {
                // host keeps the leading //, so data-bigimg holds protocol-relative URLs; the
                // album is expected to list them with http: in front.
                string host = web.Root.Substring("http:".Length);
                string page = web.Page("dhgate/item.html", "<div class=\"xinjian2\">【Dress】</div>"
                    + "<ul class=\"thumb_list\" id=\"thumblist\"><li><img data-bigimg=\"" + host + "dh1.jpg\" src=\"t1.jpg\"></li>"
                    + "<li><img data-bigimg=\"" + host + "dh2.jpg\" src=\"t2.jpg\"></li></ul>"
                    + "<div id=productContent><img src=\"" + web.Root + "dd1.jpg\"><img src=\"" + web.Root + "dd2.jpg\"></div>"
                    + "<div class=\"remove-blank-product-content\"></div>");

                Album.Album album = DHGateAlbum.createAlbum(site, new PreviewAlbum { Url = page }, 1, 1);

                // The name is the xinjian2 div's text with its brackets.
                Assert.Equal("【Dress】", album.Name);
                AssertPictures(album, web.Root + "dh1.jpg", web.Root + "dh2.jpg", web.Root + "dd1.jpg", web.Root + "dd2.jpg");
            }
        }

        [Fact]
        public void EBayStoreAlbumTakesMainPicturesAndTheDescriptionFrameItLinks()
        {
            DefaultSettings();
            // Uses the address from the template's own tip, as a user would copy it.
            Site site = StartSite("EBay", TipAddress("EBay"), typeof(EBaySite));
            using (var web = new LocalSite())
            {
                Album.Album album = EBayAlbum.createAlbum(site, new PreviewAlbum { Url = EBayPage(web) }, 1, 1);

                Assert.Equal("Demo Item", album.Name);
                // The last picture comes from the r= attribute inside the description frame page.
                AssertPictures(album, web.Root + "eb1.jpg", web.Root + "eb2.jpg", web.Root + "i1.ebayimg.com/d1.jpg");
                // The request log shows the description frame was fetched.
                Assert.Contains("ebay/desc.html", web.Requests);
            }
        }

        [Fact]
        public void YiHaoDianShopAlbumTakesMainAndDescriptionPictures()
        {
            DefaultSettings();
            Site site = StartSite("2020052301", YiHaoDianShop, typeof(YiHaoDianSite));
            using (var web = new LocalSite())
            {
                Album.Album album = YiHaoDianAlbum.createAlbum(site, new PreviewAlbum { Url = YiHaoDianPage(web) }, 1, 1);

                Assert.Equal("Demo Item", album.Name);
                AssertPictures(album, web.Root + "yh1.jpg", web.Root + "yh2.jpg", web.Root + "yd1.jpg", web.Root + "yd2.jpg");
            }
        }

        [Theory]
        [InlineData("EBay")]
        [InlineData("2020052301")]
        public void UntickingMainPicturesInTheTemplateSettingsLeavesOnlyDescriptionPictures(string number)
        {
            DefaultSettings();
            Site site = StartSite(number, number == "EBay" ? TipAddress(number) : YiHaoDianShop, number == "EBay" ? typeof(EBaySite) : typeof(YiHaoDianSite));
            using (Form form = number == "EBay" ? new Album.EBay.SettingForm() : (Form)new YiHaoDianSettingForm())
            {
                // The form's private load and save handlers are invoked by reflection, so the
                // unticked setting is stored through the form's own save path.
                MethodInfo load = form.GetType().GetMethod("SettingForm_Load", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodInfo save = form.GetType().GetMethod("btnSave_Click", BindingFlags.Instance | BindingFlags.NonPublic);
                load.Invoke(form, new object[] { form, EventArgs.Empty });
                ((CheckBox)form.GetType().GetField("cbxMainPhoto", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Checked = false;
                save.Invoke(form, new object[] { form, EventArgs.Empty });
            }
            try
            {
                using (var web = new LocalSite())
                {
                    Album.Album album = number == "EBay"
                        ? EBayAlbum.createAlbum(site, new PreviewAlbum { Url = EBayPage(web) }, 1, 1)
                        : YiHaoDianAlbum.createAlbum(site, new PreviewAlbum { Url = YiHaoDianPage(web) }, 1, 1);

                    // Every remaining picture has to be a description picture; NotEmpty below
                    // keeps an empty album from passing this check.
                    Assert.All(album.Photos, p => Assert.Matches("/(i1.ebayimg.com/d1|yd1|yd2).jpg$", p.Url));
                    Assert.NotEmpty(album.Photos);
                }
            }
            finally
            {
                // Reset again, so the stored untick does not carry over into other tests.
                DefaultSettings();
            }
        }

        [Theory]
        [InlineData("http://www.ebay.com/sch/Album-Title_demo/m.html?_nkw=", "CATEGORY")]
        [InlineData("http://www.ebay.com/sch/Shoes/12345/i.html", "CATEGORY")]
        [InlineData("http://www.ebay.com/str/demostore", "CATALOG")]
        public void EBayInitGivesEveryAcceptedAddressTheQueryKindQueryAlbumsReads(string input, string kind)
        {
            Site site = StartSite("EBay", input, typeof(EBaySite));
            // Search and category addresses give CATEGORY, a store address CATALOG.
            Assert.Equal(kind, site.Attributes["furtherType"]);
        }

        [Theory]
        [InlineData("0000A", "http://www.example.com/Demo-Item/dp/B000TEST01")]
        [InlineData("5", "http://www.dhgate.com/product/demo/123.html")]
        [InlineData("EBay", "https://www.ebay.com/str/demostore")]
        [InlineData("2020052301", "http://shop123.taobao.com/index.htm")]
        public void InitRefusesAnAddressItsSiteCannotGather(string number, string input)
        {
            Template t = Template.GetUsableTemplate(false).Single(x => x.Number == number);
            // Each address is of a kind its site refuses: a non-Amazon host, a DHGate product
            // page, an eBay store that differs from an accepted one only by https, and a shop
            // index page instead of its search page.
            Assert.False(t.CreateSiteInstance(t.Number, null).Init(input));
        }
    }
}
