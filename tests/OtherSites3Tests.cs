/*
 * Drives registered templates through the same calls the main form makes, then checks what each
 * site class reads from pages served by the in-process LocalSite helper. Start finds a template by
 * number, builds its site, requires Init to accept the input and hands back getStartURL's list.
 * Most tests then replace StartUrls with a LocalSite page, so QueryAlbums or an album or photo
 * builder reads local markup. Idle is called first in tests that query or download, because
 * GatherManager.Instance and Global.config are process-wide and shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obremex.Download.Album;
using Obremex.Download.Album.Moko;
using Obremex.Download.Album.Others;
using Obremex.Download.Album.Yupoo;
using Obremex.Download.Gather;
using Xunit;

namespace Obremex.Download.Tests
{
    /// <summary>
    /// Huaban, Moko, WoYao, DouBan, DuiTang, Topit and the Yupoo community templates, joined as
    /// MainForm joins them; pages are served on 127.0.0.1 only.
    /// </summary>
    public class OtherSites3Tests
    {
        /// <summary>Template → site → Init → getStartURL, as buttonStart_Click does.</summary>
        private static Site Start(string number, string input, out List<string> startUrls)
        {
            // Single throws when no usable template carries the number, or when more than one
            // does, so a missing or duplicated registration fails here and not later.
            Template t = Template.GetUsableTemplate(false).Single(x => x.Number == number);
            // The template's own number goes in as the first argument. The concrete Site subclass
            // that comes back is what the first theory checks with IsType.
            Site site = t.CreateSiteInstance(t.Number, null);
            // A false result means the template rejects the shape of the typed input. Asserting
            // here keeps getStartURL from running on a site that has not been set up.
            Assert.True(site.Init(input));
            // The start list is only returned through the out parameter, not stored. Tests that
            // query pages assign StartUrls themselves.
            startUrls = site.getStartURL(input);
            return site;
        }

        /// <summary>No run in progress: albums are not built past the previews, photos are not queued.</summary>
        private static void Idle()
        {
            // Cleared before each use because the GatherManager singleton keeps its state from one
            // test to the next.
            GatherManager.Instance.EnableRun = false;
            // Guid format "N" gives 32 hex digits with no dashes, so each call points savefolder
            // at a new folder and saved files from different tests never share a directory.
            Global.config.setValue("savefolder", Path.Combine(Path.GetTempPath(), "other3-" + Guid.NewGuid().ToString("N")), false);
        }

        /// <summary>
        /// Each row gives a template number, the typed input, the exact Site subclass that template
        /// must build and the single start address expected back. In the QQ014 row a bare id 12345
        /// becomes a reader address ending in tid/12345. In the Other-001 row extra query
        /// parameters are placed around album_id=77. The other rows keep the input unchanged.
        /// </summary>
        [Theory]
        [InlineData("U039", "http://huaban.com/boards/6135851/", typeof(Album.Huaban.HuabanSite), "http://huaban.com/boards/6135851/")]
        [InlineData("106002001", "http://www.moko.cc/post/1234/list/0_album-user-1234.html", typeof(MokoSite), "http://www.moko.cc/post/1234/list/0_album-user-1234.html")]
        [InlineData("woyao_v1_a", "http://suruitu.woyao.com/album/427551/card/0", typeof(Album.WoYao.WoYaoSite), "http://suruitu.woyao.com/album/427551/card/0")]
        [InlineData("029", "http://www.douban.com/photos/album/123456/", typeof(DouBanSite), "http://www.douban.com/photos/album/123456/")]
        [InlineData("QQ014", "12345", typeof(DuiTangSite), "http://shop.merchant-photos.example/index.php/default/reader/slideAll/tid/12345")]
        [InlineData("Other-001", "http://topit.me/apps/plugin_report?mod=plugin&album_id=77", typeof(TopitSite), "http://topit.me/apps/plugin_report?mod=plugin&pluginid=local_album:Xpassport&forward_step=canvas_album_detail_member_space&album_id=77&user_id=2222699&pub_id=0")]
        [InlineData("YUPOOALBUM", "https://shop.x.yupoo.com/albums/123?uid=1", typeof(YupooCommunitySite), "https://shop.x.yupoo.com/albums/123?uid=1")]
        public void TemplateCreatesItsSiteWhichTakesThePromptedAddress(string number, string input, Type siteType, string startUrl)
        {
            List<string> urls;
            Site site = Start(number, input, out urls);

            // IsType requires the exact runtime type, so a subclass of the expected site would
            // fail.
            Assert.IsType(siteType, site);
            // Exactly one start address must come back, equal to the row's value.
            Assert.Equal(new[] { startUrl }, urls);
        }

        [Fact]
        public void HuabanBoardPageGivesTheBoardIdAndPinCount()
        {
            Idle();
            using (var web = new LocalSite())
            {
                List<string> urls;
                Site site = Start("U039", "http://huaban.com/boards/6135851/", out urls);
                // The board data is a JSON object assigned in a script. The expected values show
                // board_id and pin_count are read from it, while the title "b" is unused because
                // the name is a fixed prefix plus the id.
                site.StartUrls = new List<string> { web.Page("board.html", "<script>app.page[\"pins\"] = [];\napp.page[\"board\"] = {\"board_id\":6135851, \"pin_count\":45, \"title\":\"b\"};</script>") };

                Assert.True(site.QueryAlbums());

                PreviewAlbum board = Assert.Single(site.PreviewAlbums);
                Assert.Equal("6135851", board.Id);
                Assert.Equal(45, board.PhotoCount);
                Assert.Equal("花瓣网 6135851", board.Name);
            }
        }

        /// <summary>
        /// Init succeeds only for listing-shaped addresses and sets Type from the path: user moblog
        /// lists with a catalogid, post album lists with a catalogid, and activity lists. A single
        /// post page is rejected, and Type stays an empty string rather than null.
        /// </summary>
        [Theory]
        [InlineData("http://photo.moko.cc/user/30/list/0_moblog-user-30.html-catalogid-8", "个人-组图")]
        [InlineData("http://photo.moko.cc/post/30/list/0_album-user-30.html-catalogid-39", "个人-单个专辑")]
        [InlineData("http://www.moko.cc/activity/supervene/list/1.html", "音乐会")]
        [InlineData("http://www.moko.cc/post/30.html", null)]
        public void MokoAddressShapeChoosesTheListing(string input, string type)
        {
            var site = new MokoSite();

            Assert.Equal(type != null, site.Init(input));
            Assert.Equal(type ?? "", site.Type);
        }

        [Fact]
        public void MokoAlbumPageSavesEachWaterfallPicture()
        {
            Idle();
            using (var web = new LocalSite())
            {
                List<string> urls;
                Site site = Start("106002001", "http://www.moko.cc/post/1234/list/0_album-user-1234.html", out urls);
                // Two pictures sit in waterfall_pic containers. web.Picture serves a local image
                // and returns its address, so the expected Urls can be built from web.Root.
                string pictures = string.Concat(new[] { "1", "2" }.Select(n => "<div class=\"waterfall_pic lazy-loaded\"><p><img src=\"" + web.Picture("moko/" + n + ".jpg") + "\"></p></div>"));
                // The title link mixes plain text and a bold element. The expected "Local Album"
                // shows that tags inside the title-main link are stripped and the text is joined.
                string page = web.Page("post/1.html", "<div class=title-main><span>x</span><a href=\"/u\">Local <b>Album</b></a></div>" + pictures);

                // createAlbum is called directly with the preview pointing at the local page, so
                // no site query runs first.
                Album.Album album = MokoAlbum.createAlbum(site, new PreviewAlbum { Url = page, Index = 1 }, 1, 1);

                Assert.Equal("Local Album", album.Name);
                Assert.Equal(new[] { web.Root + "moko/1.jpg", web.Root + "moko/2.jpg" }, album.Photos.Select(p => p.Url));
                // Photo names are the file names without their extension, so "1.jpg" gives "1".
                Assert.Equal(new[] { "1", "2" }, album.Photos.Select(p => p.Name));
                // A Download result of 1 counts as success. The file must then exist at Filepath,
                // inside the fresh savefolder that Idle set.
                Assert.All(album.Photos, p => Assert.Equal(1, p.Download()));
                Assert.All(album.Photos, p => Assert.True(File.Exists(p.Filepath)));
            }
        }

        [Fact]
        public void WoYaoTakesTheUserFromTheAlbumHomeAddress()
        {
            List<string> urls;
            var site = (Album.WoYao.WoYaoSite)Start("woyao_v1_a", "http://suruitu.woyao.com/album/427551/card/0", out urls);

            // UserId is the number in the path after /album/ (427551 here), taken during Init with
            // no page requested.
            Assert.Equal("427551", site.UserId);
        }

        /// <summary>The album list itself is asked of the site's own host, which is not served here.</summary>
        [Theory]
        [InlineData("<html><body>closed</body></html>", null)]
        [InlineData("<div class=\"userinfo2\">\n<div class=\"tit\">我要相册（2）</div>\n<div class=\"operateBlock\"></div><div class=\"subFun\">店铺：<a href=\"shop.html\">Demo Shop</a><h1 class=\"switch\">", "我要相册_Demo Shop")]
        public void WoYaoProfilePageNamesTheSiteAfterItsShopAndAPageWithoutUserInfoListsNothing(string page, string name)
        {
            // In the first row the page has no userinfo2 block, so Name stays null. In the second
            // row the shop link text is appended to a fixed prefix to form the name.
            Idle();
            // Nothing here restores these config values, so they stay set for later tests in the
            // same process.
            Global.config.setValue("AUTO_SELECT_ALL", "1", false);
            Global.config.setValue("ShowPreviewImage", "0", false);
            using (var web = new LocalSite())
            {
                List<string> urls;
                Site site = Start("woyao_v1_a", "http://suruitu.woyao.com/album/427551/card/0", out urls);
                site.StartUrls = new List<string> { web.Page("album/427551/card/0", page) };

                Assert.True(site.QueryAlbums());

                Assert.Equal(name, site.Name);
                Assert.Empty(site.PreviewAlbums);
                // The request log holds only the profile path, which is why PreviewAlbums is empty
                // in both rows.
                Assert.Equal(new[] { "album/427551/card/0" }, web.Requests);
            }
        }

        [Fact]
        public void DouBanAlbumPageGivesOnePreview()
        {
            Idle();
            using (var web = new LocalSite())
            {
                List<string> urls;
                Site site = Start("029", "http://www.douban.com/photos/album/123456/", out urls);
                // The heading "Trip (2012)" is cut at the parenthesis, which leaves the trailing
                // space in the expected name. The count 40 comes from the digits inside the em
                // element.
                site.StartUrls = new List<string> { web.Page("album.html", "<h1>Trip (2012)</h1><ul><li class=\"count\">共<em>40张</em>照片</li></ul>") };

                Assert.True(site.QueryAlbums());

                PreviewAlbum album = Assert.Single(site.PreviewAlbums);
                // The Id 123456 matches the typed start address, because the served page carries
                // no id.
                Assert.Equal("123456", album.Id);
                Assert.Equal(40, album.PhotoCount);
                Assert.Equal("相册-Trip ", album.Name);
            }
        }

        [Fact]
        public void DuiTangProductListGivesOnePicturePerProduct()
        {
            Idle();
            List<string> urls;
            // Here the input is a full address with tid in the query. urls[0] ends in tid/678,
            // which shows the value is moved from the query into the path.
            Site site = Start("QQ014", "http://shop.merchant-photos.example/index.php?tid=678", out urls);
            // The album is built by hand with the site as Parent, so detachPhotos works only on
            // the JSON string and fetches nothing.
            var album = new DuiTangAlbum { Parent = site, Name = "shop" };
            // Two products share the title "<b>Coat</b>", and each still yields its own photo.
            // Names come from vid, not from the title.
            string json = "{\"content\":{\"prolist\":[{\"smallimg\":\"http://127.0.0.1/p/a.jpg\",\"title\":\"<b>Coat</b>\",\"vid\":\"v1\"},{\"smallimg\":\"http://127.0.0.1/p/b.jpg\",\"title\":\"<b>Coat</b>\",\"vid\":\"v2\"},{\"smallimg\":\"http://127.0.0.1/p/c.jpg\",\"title\":\"Hat\",\"vid\":\"v3\"}]}}";

            DuiTangPhoto.detachPhotos(album, json, 2, 24);

            Assert.EndsWith("tid/678", urls[0]);
            Assert.Equal(new[] { "http://127.0.0.1/p/a.jpg", "http://127.0.0.1/p/b.jpg", "http://127.0.0.1/p/c.jpg" }, album.Photos.Select(p => p.Url));
            Assert.Equal(new[] { "v1", "v2", "v3" }, album.Photos.Select(p => p.Name));
        }

        [Fact]
        public void TopitListingSavesTheBigPictureOfEachEntry()
        {
            Idle();
            using (var web = new LocalSite())
            {
                List<string> urls;
                Site site = Start("Other-001", "http://topit.me/apps/plugin_report?mod=plugin&album_id=77", out urls);
                // Each entry's img src is that entry's own detail page. The expected Urls show
                // TopitPhoto follows it and keeps the address of the img with id content and class
                // big.
                string entries = "";
                foreach (string n in new[] { "1", "2" })
                {
                    string picturePage = web.Page("item/" + n + ".html", "<div><img id=\"content\" class=\"big\" src=\"" + web.Picture("big/" + n + ".jpg") + "\" width=\"8\"></div>");
                    entries += "<a href=\"/item/" + n + "\"><img src=\"" + picturePage + "\" alt=\"Photo " + n + "\"></a><span>langres</span>";
                }
                var album = new TopitAlbum { Parent = site, Name = "topit" };

                // The entries are wrapped in the photo_clear_area div and followed by a div with
                // class ft, which together bound the markup that gets parsed.
                TopitPhoto.detachPhotos(album, "<div id=\"photo_clear_area\">" + entries + "</div><div class=\"ft\">", 1);

                Assert.Equal(new[] { web.Root + "big/1.jpg", web.Root + "big/2.jpg" }, album.Photos.Select(p => p.Url));
                // Names are the alt text of each entry's img, in page order.
                Assert.Equal(new[] { "Photo 1", "Photo 2" }, album.Photos.Select(p => p.Name));
                Assert.All(album.Photos, p => Assert.Equal(1, p.Download()));
            }
        }

        [Theory]
        [InlineData("https://shop.x.yupoo.com/albums/123?uid=1", "单相册采集模式")]
        [InlineData("https://shop.x.yupoo.com/albums/categories/5", "单分类采集模式")]
        public void YupooCommunityAddressChoosesTheModeAndAFolderSafeName(string input, string mode)
        {
            // Only Init is called, so neither a template nor a request is involved.
            var site = new YupooCommunitySite();

            Assert.True(site.Init(input));
            // The mode attribute depends on whether the path is a single album or a categories
            // path.
            Assert.Equal(mode, site.Attributes["采集模式"]);
            // Both rows give the same name: the scheme's colon and slashes are dropped and the
            // host is kept, with the path ignored.
            Assert.Equal("又拍社区-httpsshop.x.yupoo.com", site.Name);
        }

        [Fact]
        public void YupooCommunityCategoryPageGivesAlbumsWithIdAndFullAddress()
        {
            Idle();
            Global.config.setValue("AUTO_SELECT_ALL", "1", false);
            Global.config.setValue("ShowPreviewImage", "0", false);
            using (var web = new LocalSite())
            {
                List<string> urls;
                Site site = Start("YUPOOALBUM", "https://shop.x.yupoo.com/albums/categories/5", out urls);
                // The title link is relative and the count is written as "12P". The assertions
                // below expect the link resolved against web.Root and the count parsed as 12.
                site.StartUrls = new List<string> { web.Page("albums/categories/5", "<div class=\"cell\"><div class=\"showalbumheader__gallerytitle\"><a href=\"/albums/123?uid=1\" title=\"Spring\"><span>Spring</span></a></div><span class=\"showalbumheader__gallerycount\">12P</span><div class=\"clear\"></div></div>") };

                Assert.True(site.QueryAlbums());

                // SelectedAlbums is checked because AUTO_SELECT_ALL is on, so the previewed album
                // is selected without a prompt.
                PreviewAlbum album = Assert.Single(site.SelectedAlbums);
                // Id is the number after /albums/, with the uid query left out.
                Assert.Equal("123", album.Id);
                Assert.Equal(web.Root + "albums/123?uid=1", album.Url);
                Assert.Equal("Spring", album.Name);
                Assert.Equal(12, album.PhotoCount);
            }
        }
    }
}
