/*
 * These tests create sites from numbered templates the way the program does, give them inputs, and
 * check the site class, start URLs, album previews, photo URLs and the exact requests sent. Each
 * network test serves its pages from a LocalSite under "r/host/path" names, then calls Reroute.To
 * for the site's host prefixes so those requests go to the local server. Reroute, Global.config
 * and GatherManager are static, so each test sets what it needs first. Asked and Made only hold
 * requests made since the last To call. The finally block calls Reroute.Off and, where Settings
 * enabled running, cancels GatherManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Obremex.Download.Album;
using Obremex.Download.Album.Baidu;
using Obremex.Download.Album.RenRen;
using Obremex.Download.Gather;
using Xunit;

namespace Obremex.Download.Tests
{
    /// <summary>
    /// Baidu, RenRen, Poco, Searcher and PCOnline sites, joined as MainForm joins them. Their hosts
    /// are fixed in the code, so requests for them are answered by a LocalSite on 127.0.0.1.
    /// </summary>
    public class OtherSites2Tests
    {
        /// <summary>
        /// Answers every request for the registered outside hosts from a LocalSite page named
        /// "r/host/path" (plus the query when asked), and records what was asked for. With no
        /// LocalSite the requests go to a closed local port.
        /// </summary>
        private sealed class Reroute : IWebRequestCreate
        {
            /// <summary>
            /// One instance is registered for every prefix. Registrations are never removed, so a
            /// prefix registered by an earlier test still goes through Create after Off.
            /// </summary>
            private static readonly Reroute instance = new Reroute();
            /// <summary>
            /// Null after Off. Create then builds addresses on its fallback root instead of a
            /// LocalSite.
            /// </summary>
            private static LocalSite target;
            /// <summary>
            /// True where pages on one path differ only by query, as in the change.com listing and
            /// the merchant pages. False where one page must answer every query on its path.
            /// </summary>
            private static bool keepQuery;
            /// <summary>
            /// The addresses exactly as the site wrote them, in creation order, so tests can
            /// compare full URLs, their order and their count. The lock on Asked guards Made as
            /// well.
            /// </summary>
            public static readonly List<string> Asked = new List<string>();
            /// <summary>
            /// The rewritten request objects themselves, so headers the site sets after Create
            /// returns, such as Cookie and Referer, can be read here later.
            /// </summary>
            public static readonly List<HttpWebRequest> Made = new List<HttpWebRequest>();

            /// <summary>
            /// Clears both lists before registering, so counts such as Asked.Count == 2 only see
            /// the current test. RegisterPrefix returns false for a prefix that is already
            /// registered, and that is ignored. The existing entry is this same instance, so
            /// routing does not change.
            /// </summary>
            public static void To(LocalSite web, bool withQuery, params string[] prefixes)
            {
                target = web;
                keepQuery = withQuery;
                lock (Asked)
                {
                    Asked.Clear();
                    Made.Clear();
                }
                foreach (string prefix in prefixes)
                {
                    WebRequest.RegisterPrefix(prefix, instance);
                }
            }

            public static void Off()
            {
                target = null;
            }

            public WebRequest Create(Uri uri)
            {
                string root = target == null ? "http://127.0.0.1:9/" : target.Root;
                string path = "r/" + uri.Host + (keepQuery ? uri.PathAndQuery : uri.AbsolutePath);
                // CreateDefault skips the registered prefixes, so the rewritten address does not
                // come back into Create. The cast holds because both roots are http.
                HttpWebRequest request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(root + path));
                lock (Asked)
                {
                    // OriginalString keeps escapes such as %3a and %2c as the site wrote them,
                    // which the Google test compares character for character.
                    Asked.Add(uri.OriginalString);
                    Made.Add(request);
                }
                return request;
            }
        }

        /// <summary>
        /// Single throws when no usable template, or more than one, has the number, which fails the
        /// test.
        /// </summary>
        private static Template TemplateOf(string number)
        {
            // Only usable templates are searched.
            return Template.GetUsableTemplate(false).Single(x => x.Number == number);
        }

        /// <summary>
        /// Fails early if the template rejects the input. Otherwise the start URLs from getStartURL
        /// are stored on the site before the caller queries albums.
        /// </summary>
        private static Site Start(string number, string input)
        {
            Template t = TemplateOf(number);
            Site site = t.CreateSiteInstance(t.Number, null);
            Assert.True(site.Init(input));
            site.StartUrls = site.getStartURL(input);
            return site;
        }

        /// <summary>Save folder, automatic album selection and no preview pictures.</summary>
        private static void Settings(bool enableRun)
        {
            // A new folder name on each call keeps saved files of different tests apart. These
            // values stay in the global config for later tests.
            Global.config.setValue("savefolder", Path.Combine(Path.GetTempPath(), "other2-" + Guid.NewGuid().ToString("N")), false);
            Global.config.setValue("AUTO_SELECT_ALL", "1", false);
            Global.config.setValue("ShowPreviewImage", "0", false);
            // Tests that pass true cancel GatherManager in their finally block.
            GatherManager.Instance.EnableRun = enableRun;
        }

        /// <summary>
        /// A shared file path would make the distinct count smaller than count. For example, two
        /// photos with one path give 1, not 2.
        /// </summary>
        private static void AssertOwnFileNames(Album.Album album, int count)
        {
            Assert.Equal(count, album.Photos.Count);
            Assert.Equal(count, album.Photos.Select(p => p.Filepath).Distinct().Count());
        }

        /// <summary>
        /// Each row gives a template number, the input, the expected site class and the single
        /// start URL. The Poco act rows show the input with or without page_index reaching the same
        /// start URL.
        /// </summary>
        [Theory]
        [InlineData("BaiduPost", "TBUSER", typeof(TiebaSite), "http://tieba.baidu.com/home/main?un=TBUSER")]
        [InlineData("Tieba", "http://tieba.baidu.com/p/4567", typeof(TiebaPictureSite), "http://tieba.baidu.com/p/4567")]
        [InlineData("RenRenPage", "(UserInputText)", typeof(PublicPageSite), "http://photo.renren.com/GetAlbumListHandler.do?offset=1&count=18&owner=107045618")]
        [InlineData("3065", "7681", typeof(Obremex.Download.Album.RenRen.SpaceAlbumSite), "http://id.change.com/7681/album/")]
        [InlineData("PocoAct", "http://act.poco.cn/act/ActDetailAlbums.aspx?album_uid=123456&page_index=1", typeof(Obremex.Download.Album.Poco.ActSite), "http://act.poco.cn/act/ActDetailAlbums.aspx?album_uid=123456")]
        [InlineData("PocoAct", "http://act.poco.cn/act/ActDetailAlbums.aspx?album_uid=123456", typeof(Obremex.Download.Album.Poco.ActSite), "http://act.poco.cn/act/ActDetailAlbums.aspx?album_uid=123456")]
        [InlineData("TX-ARG-EXE-0001-V2.0.3", "http://my.poco.cn/id-123456.shtml", typeof(Obremex.Download.Album.Poco.SpaceAlbumSite), "http://my.poco.cn/album/album_list.htx&user_id=123456")]
        [InlineData("30", "cat dog", typeof(Obremex.Download.Album.Searcher.BingSearchSite), "cat dog")]
        [InlineData("Searcher-001", "cat", typeof(Obremex.Download.Album.Searcher.GoogleSearchSite), "cat")]
        [InlineData("PC086", "http://merchant.example/data?albumId=27131118", typeof(Obremex.Download.Album.PCOnline.dpSite), "http://merchant.example/data?albumId=27131118")]
        public void TemplateInputGivesItsSiteAndStartUrls(string number, string input, Type siteType, string startUrl)
        {
            Template t = TemplateOf(number);
            // "(UserInputText)" stands for the sample address the template shows.
            input = input == "(UserInputText)" ? t.UserInputText : input;

            // The site is created but not started. Only Init and getStartURL are exercised.
            Site site = t.CreateSiteInstance(t.Number, null);

            Assert.IsType(siteType, site);
            Assert.True(site.Init(input));
            // Compared as a sequence, so getStartURL must return exactly one URL.
            Assert.Equal(new[] { startUrl }, site.getStartURL(input));
        }

        [Fact]
        public void TiebaUserFromProfilePageGetsPostsWithTheirPictures()
        {
            // The profile page is local and holds the user name in PageData. The start URL is
            // built from that name, and the tieba pages answer the later requests.
            Settings(true);
            using (var web = new LocalSite())
            {
                string profile = web.Page("profile.html", "<script>var PageData = { un: 'TBUSER', };</script>");
                web.Page("r/tieba.baidu.com/home/main", "<ul id=\"photo-list\" class=\"clearfix\"><li><a class=\"theme-wid\" href=\"/p/123456\"><img src=\"c.jpg\" title=\"First post\"/></a><span class=\"thread-all\">2</span></li></ul>");
                // One ajax page answers any query, because this test routes without the query. Its
                // two items point at local pictures t1 and t2, which become the album's photos.
                web.Page("r/tieba.baidu.com/f/profile/ajax", "{\"no\":{\"list\":[{\"title\":\"111\",\"sum\":0,\"umg_url\":\"" + web.Root + "t1.jpg\"},{\"title\":\"222\",\"sum\":1,\"umg_url\":\"" + web.Root + "t2.jpg\"}]}}");
                // Only tieba.baidu.com is rerouted. The profile address is already on the
                // LocalSite.
                Reroute.To(web, false, "http://tieba.baidu.com/");
                try
                {
                    Site site = Start("BaiduPost", profile);
                    Assert.Equal(new[] { "http://tieba.baidu.com/home/main?un=TBUSER" }, site.StartUrls);

                    Assert.True(site.QueryAlbums());

                    Assert.Equal("123456", site.PreviewAlbums.Single().Id);
                    Assert.Equal(new[] { web.Root + "t1.jpg", web.Root + "t2.jpg" }, site.Albums.Single().Photos.Select(p => p.Url));
                    AssertOwnFileNames(site.Albums[0], 2);
                }
                finally
                {
                    Reroute.Off();
                    // Running was enabled by Settings(true), so queued gather work is cancelled
                    // before the next test.
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void TiebaUserListingGoesPastALaterPageThatGivesNothing()
        {
            Settings(true);
            using (var web = new LocalSite())
            {
                string profile = web.Page("profile.html", "<script>var PageData = { un: 'TBUSER', };</script>");
                // No ajax page is registered in this test. The assertions check that QueryAlbums
                // still succeeds, keeps the post from the home page and still asks for pn=2.
                web.Page("r/tieba.baidu.com/home/main", "<script>TB.user.m = 31</script><ul id=\"photo-list\" class=\"clearfix\"><li><a class=\"theme-wid\" href=\"/p/123456\"><img src=\"c.jpg\" title=\"First post\"/></a></li></ul>");
                Reroute.To(web, false, "http://tieba.baidu.com/");
                try
                {
                    Site site = Start("BaiduPost", profile);

                    Assert.True(site.QueryAlbums());

                    Assert.Equal("123456", site.PreviewAlbums.Single().Id);
                    // The whole address is pinned, including the empty problem and tbs values.
                    Assert.Contains("http://tieba.baidu.com/f/profile/ajax?un=TBUSER&pn=2&problem=&tbs=&action=my_post", Reroute.Asked);
                }
                finally
                {
                    Reroute.Off();
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void TiebaThreadUidReachesTheAlbumAndPhotoRequests()
        {
            Settings(true);
            using (var web = new LocalSite())
            {
                // The thread page gives the author uid 123, which the assertions then expect in
                // the site name and in the tid and kw parameters.
                web.Page("r/tieba.baidu.com/p/4567", "<a class=\"author\" uid=\"123\">x</a>");
                // This page reports the picture count, and the list requests are paged on it.
                web.Page("r/photo.tieba.baidu.com/photo/h", "<span>现在1/50张图片</span>");
                // Both list requests get this same reply, because the query is dropped when
                // routing.
                web.Page("r/photo.tieba.baidu.com/photo/bw/picture/list", "{\"has_more\":1,\"photo_list\":[{\"photo_url\":\"" + web.Root + "a.jpg\",\"title\":\"\",\"picture_id\":\"aaa\"},{\"photo_url\":\"" + web.Root + "b.jpg\",\"title\":\"\",\"picture_id\":\"bbb\"}]}");
                Reroute.To(web, false, "http://tieba.baidu.com/", "http://photo.tieba.baidu.com/");
                try
                {
                    // 模板设置: the dialog the template opens, with 只看楼主 turned off.
                    using (var form = new TiebaPictureSettingForm())
                    {
                        // Shown so the controls exist before Find. Find searches nested controls
                        // too, and the Save click writes the setting checked below.
                        form.Show();
                        ((CheckBox)form.Controls.Find("cbxSeeLZ", true)[0]).Checked = false;
                        ((Button)form.Controls.Find("btnSave", true)[0]).PerformClick();
                    }
                    Assert.Equal("0", Global.config.getValue("only_see_lz"));
                    Site site = Start("Tieba", "http://tieba.baidu.com/p/4567");

                    Assert.True(site.QueryAlbums());
                    // The preview Id 55 reaches the requests as un=55.
                    Album.Album album = TiebaPictureAlbum.createAlbum(site, new PreviewAlbum { Id = "55", Name = "a", Url = "" }, 1);

                    Assert.Equal("百度贴吧 [123] 的图片", site.Name);
                    // A predicate is used because only tid=123 is pinned on the photo/m address.
                    // Its other parameters can vary.
                    Assert.Contains(Reroute.Asked, u => u.StartsWith("http://tieba.baidu.com/photo/m?") && u.Contains("&tid=123&"));
                    Assert.Contains("http://photo.tieba.baidu.com/photo/h?kw=123&un=55&quality=sample", Reroute.Asked);
                    // 50 pictures at 48 a page: two list requests.
                    Assert.Equal(2, Reroute.Asked.Count(u => u.StartsWith("http://photo.tieba.baidu.com/photo/bw/picture/list?kw=123&un=55&picture_id=")));
                    AssertOwnFileNames(album, 2);
                }
                finally
                {
                    Reroute.Off();
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void RenRenPublicPageAlbumReadsTheWrappedPhotoList()
        {
            Settings(true);
            using (var web = new LocalSite())
            {
                // The photo list arrives wrapped in JavaScript, so the site has to pull the JSON
                // out of the function body.
                web.Page("r/photo.renren.com/ajaxapi/getalbumpage", "String.prototype.json=function(){return({\"json\":[{\"id\":\"11\",\"large\":\"" + web.Root + "l11.jpg\",\"page\":\"" + web.Root + "p11\"},{\"id\":\"12\",\"large\":\"" + web.Root + "l12.jpg\",\"page\":\"" + web.Root + "p12\"}]});}");
                // Only photo 11 has its own page. Its "large" address big11 replaces the list's
                // page address.
                web.Page("r/photo.renren.com/photo/107045618/photo-11", "var photo = {\"large\":\"" + web.Root + "big11.jpg\"};");
                Reroute.To(web, false, "http://photo.renren.com/");
                try
                {
                    Template t = TemplateOf("RenRenPage");
                    // The template's sample input gives the owner used in the album request below.
                    PublicPageSite site = (PublicPageSite)Start("RenRenPage", t.UserInputText);

                    Album.Album album = PublicPageAlbum.createAlbum(site, new PreviewAlbum { Id = "9", Name = "相册", PhotoCount = 2 }, "", 1);

                    // The owner comes from the sample input and albumId from preview Id 9. The
                    // paging starts at 0 with offset 40.
                    Assert.Contains("http://photo.renren.com/ajaxapi/getalbumpage?ownerId=107045618&albumId=9&start=0&offset=40&toId=0&queryCover=True", Reroute.Asked);
                    // The second photo has no page of its own, so its "page" address is kept.
                    Assert.Equal(new[] { web.Root + "big11.jpg", web.Root + "p12" }, album.Photos.Select(p => p.Url));
                    AssertOwnFileNames(album, 2);
                }
                finally
                {
                    Reroute.Off();
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void ChangeComSpaceAddressSendsItsCookiesAndAlbumTakesTheOriginalPicture()
        {
            Settings(true);
            using (var web = new LocalSite())
            {
                // Init reads this space page. The one request it makes is checked below for the
                // Cookie header.
                web.Page("r/id.change.com/7681/myqicb", "<script>curl(\"7681\", 1);</script>");
                web.Page("r/photo.renren.com/photo/7681/album-9/bypage/ajax/v7", "{\"photos\":[{\"id\":\"1\",\"photoUrl\":\"" + web.Root + "t1.jpg\",\"content\":\"\"},{\"id\":\"2\",\"photoUrl\":\"" + web.Root + "t2.jpg\"}]}");
                // Only photo 1 has a view page. Its original o1 becomes the Url and the thumbnail
                // t1 is kept in Url4Bak, while photo 2 keeps t2.
                web.Page("r/photo.renren.com/photo/7681/photo-1/view", "var sources={\"original\":\"" + web.Root + "o1.jpg\"};");
                Reroute.To(web, false, "http://id.change.com/", "http://photo.renren.com/");
                try
                {
                    string input = "http://id.change.com/7681/myqicb#vcf_001";
                    Template t = TemplateOf("3065");
                    var site = (Obremex.Download.Album.RenRen.SpaceAlbumSite)t.CreateSiteInstance(t.Number, null);
                    // Added before Init, because Init makes the request whose Cookie header is
                    // asserted.
                    site.cc.Add(new Cookie("SID", "7681", "/", "id.change.com"));
                    Assert.True(site.Init(input));

                    Assert.Equal(new[] { "http://id.change.com/7681/album/" }, site.getStartURL(input));
                    // Single also proves that Init and getStartURL together made exactly one
                    // request.
                    Assert.Equal("SID=7681;", Reroute.Made.Single().Headers["Cookie"]);

                    Album.Album album = Obremex.Download.Album.RenRen.SpaceAlbumAlbum.createAlbum(site, new PreviewAlbum { Id = "9", Name = "相册", PhotoCount = 2 }, "", 1);
                    Assert.Equal(new[] { web.Root + "o1.jpg", web.Root + "t2.jpg" }, album.Photos.Select(p => p.Url));
                    Assert.Equal(web.Root + "t1.jpg", album.Photos[0].Url4Bak);
                    AssertOwnFileNames(album, 2);
                }
                finally
                {
                    Reroute.Off();
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void ChangeComListingOfAnotherUsersSpaceStopsAtThePageWithoutAlbums()
        {
            Settings(true);
            using (var web = new LocalSite())
            {
                // Start 0 lists one album. The page at start 100 has none, which ends the listing.
                web.Page("r/app.change.com/api/photo/list/?site_member_id=7681&start=0&num=100", "{\"albums\":[{\"id\":5,\"photoCount\":2,\"title\":\"Trip\",\"cover\":\"c.jpg\"}]}");
                web.Page("r/app.change.com/api/photo/list/?site_member_id=7681&start=100&num=100", "{\"albums\":[]}");
                Reroute.To(web, true, "http://app.change.com/");
                try
                {
                    Site site = Start("3065", "7681");

                    site.QueryAlbumsBySilent();

                    Assert.Equal("5", site.PreviewAlbums.Single().Id);
                    // Two requests mean the listing stopped after the first empty page.
                    Assert.Equal(2, Reroute.Asked.Count);
                }
                finally
                {
                    Reroute.Off();
                }
            }
        }

        /// <summary>
        /// The two list items have different markup: one uses class_li with a cover image, the
        /// other is found by data-key and has no image, so its cover is empty. {0} is replaced by
        /// web.Root.
        /// </summary>
        [Theory]
        [InlineData("<li class=\"class_li\"><a href=\"ActDetailPhotos.aspx?class_id=7\"><img src=\"{0}c7.jpg\"/>风景</a></li>", "7", "风景", "{0}c7.jpg")]
        [InlineData("<li data-key=\"class_id\" class=\"other\"><a href=\"ActDetailPhotos.aspx?class_id=8\">人像</a></li>", "8", "人像", "")]
        public void PocoActivityAlbumsAndPhotosAreGathered(string listItem, string id, string name, string cover)
        {
            Settings(false);
            using (var web = new LocalSite())
            {
                web.Page("r/act.poco.cn/act/ActDetailAlbumsAjax.aspx", "<ul>" + string.Format(listItem, web.Root) + "</ul>");
                web.Page("r/act.poco.cn/act/ActDetailPhotosAjax.aspx", "<ul id=\"picList2\" class=\"temp_li\">"
                    + "<li class=\"temp l_list3\"><a class=\"d-pic\" href=\"" + web.Root + "p1.jpg\" target=\"_blank\"><img/></a></li>"
                    + "<li class=\"temp l_list3\"><a class=\"d-pic\" href=\"" + web.Root + "p2.jpg\" target=\"_blank\"><img/></a></li></ul>");
                Reroute.To(web, false, "http://act.poco.cn/");
                try
                {
                    // A plain id is given here. The theory above covers address inputs.
                    Site site = Start("PocoAct", "123456");

                    Assert.True(site.QueryAlbums());

                    PreviewAlbum preview = site.PreviewAlbums.Single();
                    Assert.Equal(new[] { id, name, string.Format(cover, web.Root) }, new[] { preview.Id, preview.Name, preview.PreviewUrl });
                    // The list page is asked for with itself as referer.
                    Assert.Equal(Reroute.Asked[0], Reroute.Made[0].Referer);
                    // actuid carries the class id read from the list item, 7 or 8 by row.
                    Assert.Contains("http://act.poco.cn/act/ActDetailPhotosAjax.aspx?AlbumUid=123456&actuid=" + id + "&ShowType=0&page_index=1", Reroute.Asked);
                    Assert.Equal(new[] { web.Root + "p1.jpg", web.Root + "p2.jpg" }, site.Albums.Single().Photos.Select(p => p.Url));
                    AssertOwnFileNames(site.Albums[0], 2);
                }
                finally
                {
                    Reroute.Off();
                }
            }
        }

        /// <summary>
        /// Row 1 is a digit id taken as is. Row 2 is a list address whose user_id is read. Row 3 is
        /// a page on another host, which is rejected and leaves UserId empty.
        /// </summary>
        [Theory]
        [InlineData("123456", true, "123456")]
        [InlineData("http://my.poco.cn/album/album_list.htx&user_id=654321", true, "654321")]
        [InlineData("http://other.example/id-123456.shtml", false, "")]
        public void PocoSpaceTakesADigitIdOrAnAddressOfTheSpace(string input, bool accepted, string userId)
        {
            Template t = TemplateOf("TX-ARG-EXE-0001-V2.0.3");
            var site = (Obremex.Download.Album.Poco.SpaceAlbumSite)t.CreateSiteInstance(t.Number, null);

            Assert.Equal(accepted, site.Init(input));
            Assert.Equal(userId, site.UserId);
        }

        [Fact]
        public void PocoSpaceAlbumsAreListedAndEveryPhotoPageIsRead()
        {
            Settings(false);
            using (var web = new LocalSite())
            {
                // Album 6 is marked encrypted, so its access is asked for first.
                web.Page("r/my.poco.cn/album/album_list.htx&user_id=123456", "<div class=\"album_name\"><a href=\"album_show.htx&album_id=5\">春游</a></div>"
                    + "<li class=\"album_item\" data-album-id=\"5\"><img src=\"" + web.Root + "c5.jpg\"/><span class=\"album_count\">25</span></li>"
                    + "<div class=\"album_name\"><a href=\"album_show.htx&album_id=6\">[加密]秘密</a></div>"
                    + "<li class=\"album_item\" data-album-id=\"6\"><img src=\"" + web.Root + "c6.jpg\"/><span class=\"album_count\">0</span></li>");
                // Registers pages p=1 and p=2 of album 5. Each has one photo whose file name f1 or
                // f2 leads to a photo_big page holding big1 or big2.
                for (int page = 1; page <= 2; page++)
                {
                    web.Page("r/my.poco.cn/album/album_show.htx&album_id=5&user_id=123456&p=" + page, "<li class=\"photo_item\" data-photo-id=\"" + page + "\" data-original=\"x.jpg\"></li>"
                        + "<div class=\"photo_info\" data-photo-id=\"" + page + "\"><a href=\"" + web.Root + "show" + page + "\">x</a><span class=\"photo_file\">f" + page + "</span></div>");
                    web.Page("r/my.poco.cn/album/photo_big.htx&file=f" + page, "<img id=\"big_photo\" src=\"" + web.Root + "big" + page + ".jpg\">");
                }
                Reroute.To(web, false, "http://my.poco.cn/");
                try
                {
                    Site site = Start("TX-ARG-EXE-0001-V2.0.3", "123456");
                    // Added after Start, so it is sent only with requests made during QueryAlbums.
                    site.cc.Add(new Cookie("sess", "1", "/", "poco.cn"));

                    Assert.True(site.QueryAlbums());

                    PreviewAlbum preview = site.PreviewAlbums[0];
                    Assert.Equal(new[] { "春游", web.Root + "c5.jpg" }, new[] { preview.Name, preview.PreviewUrl });
                    // The access check and the album pages send the poco.cn cookies.
                    Assert.All(Reroute.Made.Where(r => r.RequestUri.AbsolutePath.Contains("album_check_auth") || r.RequestUri.AbsolutePath.Contains("album_show")), r => Assert.Equal("sess=1;", r.Headers["Cookie"]));
                    Assert.Contains(Reroute.Asked, u => u.Contains("album_check_auth.htx&album_id=6&"));
                    // 25 photos at 20 a page: both pages are asked for.
                    Assert.Equal(new[] { web.Root + "big1.jpg", web.Root + "big2.jpg" }, site.Albums[0].Photos.Select(p => p.Url));
                }
                finally
                {
                    Reroute.Off();
                }
            }
        }

        [Fact]
        public void BingSearchUrlCarriesTheDialogSettingsAndPagesThroughTheResults()
        {
            Settings(true);
            // Empty style, format and face values leave those filters out. Only imagesize and
            // color are joined, as the qft check shows.
            Global.config.setValue("SpiderMaxPictureCount", "40", false);
            Global.config.setValue("Bing_imagesize", "imagesize:Large", false);
            Global.config.setValue("Bing_color", "color:Red", false);
            Global.config.setValue("Bing_style", "", false);
            Global.config.setValue("Bing_Format", "", false);
            Global.config.setValue("Bing_Face", "", false);
            using (var web = new LocalSite())
            {
                // One page answers both offsets, because the query is dropped. Its third result
                // links off-site and is kept unchanged.
                web.Page("r/cn.bing.com/images/async", "<ol><li class=\"b_algo\"><h2><a href=\"" + web.Root + "b1.jpg\">one</a></h2></li><li class=\"b_algo\"><h2><a href=\"" + web.Root + "b2.jpg\">two</a></h2></li>"
                    + "<li class=\"b_algo\"><h2><a href=\"https://img.example/b3.jpg\">three</a></h2></li></ol>");
                Reroute.To(web, false, "http://cn.bing.com/");
                try
                {
                    Site site = Start("30", "cat");

                    Assert.True(site.QueryAlbums());

                    // 40 pictures at 35 a page: offsets 0 and 35.
                    Assert.Equal(2, Reroute.Asked.Count);
                    Assert.All(Reroute.Asked, u => Assert.StartsWith("http://cn.bing.com/images/async?q=cat&first=", u));
                    // The indexes show that the offsets are asked for in order, 0 then 35.
                    Assert.Contains("&first=0&", Reroute.Asked[0]);
                    Assert.Contains("&first=35&", Reroute.Asked[1]);
                    Assert.Contains("&qft=imagesize%3aLarge%2bcolor%3aRed&", Reroute.Asked[0]);
                    Assert.Equal(new[] { web.Root + "b1.jpg", web.Root + "b2.jpg", "https://img.example/b3.jpg" }, site.Albums.Single().Photos.Select(p => p.Url));
                    AssertOwnFileNames(site.Albums[0], 3);
                }
                finally
                {
                    Reroute.Off();
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void GoogleSearchUrlCarriesTheDialogSettingsAndPagesThroughTheResults()
        {
            Settings(true);
            // 150 at 100 a page gives ijn 1 and 2 with start 0 and 100, as the two expected
            // addresses show.
            Global.config.setValue("SpiderMaxPictureCount", "150", false);
            Global.config.setValue("GoogleImageSize", "isz:l", false);
            Global.config.setValue("ImageColor", "ic:specific,isc:red", false);
            Global.config.setValue("ImageStyle", "", false);
            Global.config.setValue("ImageFormat", "", false);
            Global.config.setValue("GoogleFaceType", "", false);
            using (var web = new LocalSite())
            {
                // The result holds a thumbnail t1 and a link whose imgurl is g1, ended by &amp;.
                web.Page("r/www.google.com/search", "<div><img src=\"" + web.Root + "t1.jpg\"><a href=\"/imgres?imgurl=" + web.Root + "g1.jpg&amp;imgrefurl=http://ref.example/\"><span>1</span></a></div>");
                // The Google prefix is https, but Create still sends it to the http LocalSite.
                // Asked keeps the https form.
                Reroute.To(web, false, "https://www.google.com/");
                try
                {
                    Site site = Start("Searcher-001", "cat");

                    Assert.True(site.QueryAlbums());

                    // 150 pictures at 100 a page: two pages.
                    Assert.Equal(new[]
                    {
                        "https://www.google.com/search?tbs=isz%3al%2cic%3aspecific%2cisc%3ared&safe=off&q=cat&tbm=isch&ijn=1&start=0&asearch=ichunk&async=_id:rg_s,_pms:s,_fmt:pc",
                        "https://www.google.com/search?tbs=isz%3al%2cic%3aspecific%2cisc%3ared&safe=off&q=cat&tbm=isch&ijn=2&start=100&asearch=ichunk&async=_id:rg_s,_pms:s,_fmt:pc",
                    }, Reroute.Asked);
                    // The photo URL is taken from imgurl, not from the thumbnail's src.
                    Assert.Equal(web.Root + "g1.jpg", site.Albums.Single().Photos.Single().Url);
                }
                finally
                {
                    Reroute.Off();
                    GatherManager.Instance.Cancel(false);
                }
            }
        }

        [Fact]
        public void MerchantAlbumPageGivesUserAlbumsAndTitledPictures()
        {
            Settings(false);
            using (var web = new LocalSite())
            {
                // A byte-order mark makes the GBK reader take these UTF-8 pages as UTF-8.
                web.Page("r/merchant.example/data?albumId=27131118", "\uFEFF<!--个人信息--><div class=\"baseinfo_Nickname\">nick<span class=\"userid\">ID:42</span></div>"
                    + "<input type=\"text\" id=\"name\" value=\"42\" /><!-- 主要数据 -->"
                    + "<div>\n<div class=\"yongyou_dpsalbum_box yongyou_dpsalbum_border\">\n<div class=\"yongyou_dpsalbum_title\" id=\"sys_yongyou_dpsalbum_title_501\"></div>\n<div class=\"yongyou_dpsalbum_title\">Shoes</div>\n</div>\n</div>"
                    + "<input type=\"hidden\" id=\"sectotal\" value=\"1\" />");
                // The album id 501 comes from the title element's id on the first page. Each
                // picture sits between the 520 markers, with its title in the hidden input after
                // the image.
                web.Page("r/merchant.example/data?albumId=501", "\uFEFF"
                    + "<!-- 520图片 --><img src=\"http://imgshop.pcauto.com.cn/image/a1.jpg\"/><div class=\"title\"><input type=\"hidden\" value=\"Red shoe\" /></div><!-- 520图片[END] -->"
                    + "<!-- 520图片 --><img src=\"http://imgshop.pcauto.com.cn/image/a2.jpg\"/><div class=\"title\"><input type=\"hidden\" value=\"Blue shoe\" /></div><!-- 520图片[END] -->");
                // Both pages share the path /data and differ only by albumId, so the query has to
                // stay in the page name.
                Reroute.To(web, true, "http://merchant.example/");
                try
                {
                    Site site = Start("PC086", "http://merchant.example/data?albumId=27131118");

                    Assert.True(site.QueryAlbums());

                    // The nickname "nick" from the first page appears in the site name.
                    Assert.Equal("galdemex-nick", site.Name);
                    Assert.Equal("42", site.GetAttributeStringValue("user_id"));
                    Album.Album album = site.Albums.Single();
                    Assert.Equal(new[] { "http://imgshop.pcauto.com.cn/image/a1.jpg", "http://imgshop.pcauto.com.cn/image/a2.jpg" }, album.Photos.Select(p => p.Url));
                    // The names come from the hidden title inputs, in page order.
                    Assert.Equal(new[] { "Red shoe", "Blue shoe" }, album.Photos.Select(p => p.Name));
                }
                finally
                {
                    Reroute.Off();
                }
            }
        }
    }
}
