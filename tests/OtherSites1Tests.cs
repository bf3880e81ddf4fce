/*
 * Runs the QQ, Sina, Netease and Lofter templates end to end. CreateSite finds a template by its
 * number and builds its site. Run starts that site as a gather task and waits for GatherManager to
 * finish. SavedFiles lists the pictures written under the save folder. LocalWeb serves canned
 * pages and small JPEGs as an HTTP proxy and records every request, so tests assert both what was
 * saved and which addresses were asked. Gtk recomputes the QQ token hash, so request URLs and the
 * shipped scripts can be checked against it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Obremex.Download.Album;
using Obremex.Download.Album.QQ;
using Obremex.Download.Gather;
using Obremex.Download.MultiTask;
using Xunit;

namespace Obremex.Download.Tests
{
    /// <summary>
    /// QQ, Sina and Netease templates, joined as MainForm joins them. Their sites name fixed hosts,
    /// so the pages are served by a proxy on 127.0.0.1 (LocalWeb) that answers under the real
    /// addresses.
    /// </summary>
    public class OtherSites1Tests
    {
        /// <summary>
        /// Each row gives a template number, the user's input, the expected site class, the start
        /// URLs joined by spaces, and the site's Name after Init, with null where Name is expected
        /// to stay null.
        /// </summary>
        [Theory]
        [InlineData("QQ", "123456", "QQGroupSite", "123456 http://w.qq.com/cgi-bin/friend_info?act=uin2qq&fruins=123456", null)]
        [InlineData("v1.0.7", "http://user.qzone.qq.com/123456", "QQSpaceExSite", "http://user.qzone.qq.com/123456", null)]
        [InlineData("QQWEIBO_DOWNLOAD", "http://t.qq.com/someone", "QQWeiboSite", "http://t.qq.com/someone", null)]
        [InlineData("ZH0003", "http://photo.weibo.com/albums/get_all?uid=1234567890", "WeiboSite", "http://photo.weibo.com/albums/get_all?uid=1234567890&page=1&count=21&albumType=3", "新浪相册-Tester")]
        [InlineData("8009002002", "32427", "BlogAlbumSite", "http://album.tweetblog.example/index.php?d=albumapi&m=albumlist&userid=32427&time=-1", "【32427")]
        [InlineData("4", "http://blog.sina.com.cn/s/blog_0000000000000000.html", "BlogPhotoSite", "http://photo.weibo.com/record/getPhotoAlbumList?uid=1234567890&pageSize=0&type=0", "博客图片_1234567890")]
        [InlineData("3", "http://you.ps.netease.com/#abc123/12345", "ppSite", "https://you.ps.netease.com/sapi.do/getPhotoAlbum?end=1000&_windvane=1.0.7.1&start=0", "cobubnen")]
        [InlineData("Lofter", "http://someone.lofter.com", "LofterSite", "http://someone.lofter.com", "lofter_My Blog")]
        public void TemplateCreatesItsSiteAndStartUrls(string number, string input, string siteType, string startUrls, string siteName)
        {
            using (var web = new LocalWeb())
            {
                // The pages that Init reads for every row are registered on one proxy; each row
                // only requests its own.
                web.Page("http://w.qq.com/cgi-bin/get_badge_cs?bd_index=123456", Badge);
                web.Page("http://photo.weibo.com/albums/get_all?uid=1234567890", "<title>Tester的相册</title><script>{\"ouid\":\"1234567890\"}</script>");
                web.Page("http://blog.sina.com.cn/s/blog_0000000000000000.html", "<div data-uid=\"1234567890\"></div>");
                web.Page("http://you.ps.netease.com/", "<script>var GS_encruid=\"abc123\"; var GS_netease_no = \"nen\";</script>");
                web.Page("http://someone.lofter.com/", "<title>My Blog</title>");
                Site site = CreateSite(number);

                Assert.Equal(siteType, site.GetType().Name);
                Assert.True(site.Init(input));
                // The QQ row expects two start URLs, the number itself and a friend-info address,
                // split on the space.
                Assert.Equal(startUrls.Split(' '), site.getStartURL(input));
                Assert.Equal(siteName, site.Name);
            }
        }

        [Theory]
        [InlineData("Obremex/CommonLib/Download/Album/QQ/deepdownload.js", "getGTK")]
        [InlineData("js/qzone.js", "getCSRFToken")]
        [InlineData("CD/名品相册-天喜版/ission.js", "get_gtk")]
        public void ShippedScriptComputesTheQQTokenHash(string file, string function)
        {
            // Each shipped script file is run as JavaScript in the MSScriptControl COM engine. Its
            // named function must return the same hash as Gtk.
            var script = new MSScriptControl.ScriptControlClass { Language = "javascript" };
            script.AddCode(File.ReadAllText(Path.Combine(Application.StartupPath, file)));

            // The inputs are the empty string (hash 5381), a uin-style cookie value, and a string
            // of over 200 characters that drives the 32-bit wrap in the hash many times.
            foreach (string text in new[] { "", "o0123456", "Ab-9*x@" + new string('z', 200) })
            {
                object[] args = { text };
                // The script's numeric result is normalised with Convert.ToInt64 before comparing.
                Assert.Equal(Gtk(text), Convert.ToInt64(script.Run(function, ref args)));
            }
        }

        [Fact]
        public void QQGroupSavesTheListedAlbumUnderAPathSafeSiteName()
        {
            using (var web = new LocalWeb())
            {
                string folder = CustomRuleDownloadTests.NewSaveFolder();
                web.Page("http://w.qq.com/cgi-bin/get_badge_cs?bd_index=123456", Badge);
                web.Page("http://p.photo.qq.com/fcgi-bin/mobile/qlondon/p_qzone_cgi.fcg", "{\"data\":{\"albumClassId\":7}}");
                // The album list holds a single album, Trip, with a total of 2.
                web.Page("http://photo.qq.com/fcgi-bin/java/g_cgi_qq_V2_xml.fcg", "{\"data\":{\"albumList\":[{\"id\":\"a1\",\"name\":\"Trip\",\"pre\":\"\",\"total\":2}],\"albumsInUser\":1}}");
                web.Page("http://h5.qzone.qq.com/h5app/photolist?uin=123456&albumid=a1", "{\"data\":{\"photoList\":["
                    + "{\"lloc\":\"l1\",\"name\":\"IMG\",\"raw\":\"" + web.Picture("http://a1.photo.store.qq.com/1.jpg") + "\"},"
                    + "{\"lloc\":\"l2\",\"name\":\"IMG\",\"raw\":\"" + web.Picture("http://a1.photo.store.qq.com/2.jpg") + "\"}]}}");

                // The login callback supplies the uin cookie that a login would leave. The hash of
                // its value must appear as g_tk in the photo-list request checked below.
                Run("QQ", "123456", site => site.cc.Add(new Cookie("uin", "o0123456", "/", "photo.qq.com")));

                // Files land under the site name, then the album name, with numbered IMG names,
                // listed in ordinal order.
                Assert.Equal(new[] { "QQ_123456/Trip/IMG_00001.jpg", "QQ_123456/Trip/IMG_00002.jpg" }, SavedFiles(folder));
                Assert.True(web.Asked("http://h5.qzone.qq.com/h5app/photolist?uin=123456&albumid=a1&t=1&g_tk=" + Gtk("o0123456") + "&"));
            }
        }

        [Fact]
        public void QQSpaceExListsAlbumsWithTheTokenOfItsScriptAndStopsAtTheHiddenAlbumStrings()
        {
            using (var web = new LocalWeb())
            {
                CustomRuleDownloadTests.NewSaveFolder();
                // Two albums are listed. Beach is in class 1 (Travel). Locked has no classId and
                // viewType 0, and the assertion below expects it as 默认相册, without rights and with
                // QA authorisation.
                web.Page("http://h5.qzone.qq.com/proxy/domain/photo.qzone.qq.com/fcgi-bin/fcg_list_album_v3", "shine0_Callback({\"code\":0,\"data\":{"
                    + "\"data\":{\"albumListModeClass\":[{\"classId\":1,\"className\":\"Travel\"}]},\"albumList\":["
                    + "{\"albumType\":1,\"id\":\"V1\",\"name\":\"Beach\",\"classId\":1,\"viewType\":1,\"total\":3},"
                    + "{\"albumType\":5,\"id\":\"V2\",\"name\":\"Locked\",\"viewType\":0,\"total\":2}]}});//");
                web.Page("http://user.qzone.qq.com/123456/infocenter", "<html><head><title>N</title><script>N head</script></head><body>"
                    + "<div id=\"pageHead\"><ul><li/><li/><li/><li><a>tag</a></li></ul></div><script>N body</script></body></html>");

                // What the login window would have left: its token and the p_skey cookie.
                Site site = Run("v1.0.7", "http://user.qzone.qq.com/123456", s =>
                {
                    // These are the token attribute and the p_skey cookie that the login window
                    // would have left.
                    s.SetAttributeStringValue("token", "t");
                    s.cc.Add(new Cookie("p_skey", "Ab-9*x", "/", "qzone.qq.com"));
                });

                // g_tk here is the hash of the p_skey value, not of the token attribute.
                Assert.True(web.Asked("http://h5.qzone.qq.com/proxy/domain/photo.qzone.qq.com/fcgi-bin/fcg_list_album_v3?g_tk=" + Gtk("Ab-9*x") + "&hostUin=123456&"));
                Assert.Equal(new[] { "Beach Travel True Public", "Locked 默认相册 False QA" },
                    site.PreviewAlbums.Select(a => string.Join(" ", a.Name, a.ClassName, a.HasRight, a.AuthMode)));
                Assert.Equal("QQ_123456", site.Name);
                // QQSpaceExAlbum.createAlbum reads attributes whose names are hidden, so no album is built.
                Assert.Empty(site.Albums);
            }
        }

        /// <summary>
        /// Each row picks a radio button in the settings dialog, then gives an address that must be
        /// requested, one that must not, the number of pictures saved, and the input. The first two
        /// rows show that the bare name and the full t.qq.com address lead to the same requests.
        /// </summary>
        [Theory]
        [InlineData("rbDownloadByIndex", "http://someone.v.t.qq.com/asyn/getalbumlist.php?fopageid=-&pageindex=1&fansuin=someone&", "http://weibo.com/", 2, "someone")]
        [InlineData("rbDownloadByIndex", "http://someone.v.t.qq.com/asyn/getalbumlist.php?fopageid=-&pageindex=1&fansuin=someone&", "http://weibo.com/", 2, "http://t.qq.com/someone")]
        [InlineData("rbDownloadByAlbum", "http://weibo.com/someone/photos", "http://someone.v.t.qq.com/", 0, "someone")]
        public void QQWeiboGathersTheWayItsSettingsDialogSays(string choice, string asked, string notAsked, int pictures, string input)
        {
            using (var web = new LocalWeb())
            using (var dialog = new WeiboSettingForm())
            {
                string folder = CustomRuleDownloadTests.NewSaveFolder();
                // The dialog is shown so its controls are live before the choice is checked and
                // saved.
                dialog.Show();
                ((RadioButton)dialog.Controls.Find(choice, true)[0]).Checked = true;
                ((Button)dialog.Controls.Find("btnSave", true)[0]).PerformClick();
                // One photo, without a name, on each of two pages.
                foreach (string n in new[] { "1", "2" })
                {
                    // Page 1 reports has_more 1 and page 2 reports 0, so index mode requests
                    // exactly two pages.
                    web.Page("http://someone.v.t.qq.com/asyn/getalbumlist.php?fopageid=-&pageindex=" + n + "&fansuin=someone&", "{\"data\":{\"photos\":[{\"name\":\"\",\"url\":\"caption\","
                        + "\"uploaded_time\":0,\"sizes\":[{\"url\":\"http://t1.qpic.cn/p/" + n + "/\",\"id\":1}]}],\"has_more\":" + (n == "1" ? 1 : 0) + "}}");
                    // Each picture is served at its size address with x500.jpg appended.
                    web.Picture("http://t1.qpic.cn/p/" + n + "/x500.jpg");
                }

                Run("QQWEIBO_DOWNLOAD", input);

                Assert.True(web.Asked(asked));
                Assert.False(web.Asked(notAsked));
                // Album mode asks weibo.com, which has no page here, so nothing is saved and
                // SavedFiles returns an empty array.
                Assert.Equal(pictures, SavedFiles(folder).Length);
            }
        }

        [Fact]
        public void SinaWeiboSavesUntitledPhotosUnderTheirIndex()
        {
            using (var web = new LocalWeb())
            {
                string folder = CustomRuleDownloadTests.NewSaveFolder();
                // This is one photo with an empty title; {0} is replaced by the photo id.
                string photo = "{\"pic_host\":\"http://ww1.sinaimg.cn/\",\"title\":\"\",\"photo_id\":\"{0}\"}";
                web.Page("http://photo.weibo.com/albums/get_all?uid=1234567890", "<title>Tester的相册</title><script>{\"ouid\":\"1234567890\"}</script>");
                // The start URL ends in &page=1&count=21&albumType=3. This key and the bare uid
                // key are both prefixes of it, and LocalWeb picks the longer, so the album list is
                // served rather than the HTML page.
                web.Page("http://photo.weibo.com/albums/get_all?uid=1234567890&page=1", "{\"code\":\"A00006\",\"data\":{\"album_list\":[{\"iscomplete\":true,\"album_id\":\"555\",\"album_name\":\"Trip\",\"cover_pic\":\"\",\"album_desc\":\"\",\"count\":{\"photos\":2}}]}}");
                web.Page("http://photo.weibo.com/photos/get_all?uid=1234567890&album_id=555", "{\"code\":\"A00006\",\"data\":{\"photo_list\":[" + photo.Replace("{0}", "p1") + "," + photo.Replace("{0}", "p2") + "]}}");
                // Pictures are served at pic_host plus large/ plus the photo id.
                web.Picture("http://ww1.sinaimg.cn/large/p1");
                web.Picture("http://ww1.sinaimg.cn/large/p2");

                Run("ZH0003", "http://photo.weibo.com/albums/get_all?uid=1234567890");

                // Empty titles give index names, 1.jpg and 2.jpg.
                Assert.Equal(new[] { "新浪相册-Tester/Trip/1.jpg", "新浪相册-Tester/Trip/2.jpg" }, SavedFiles(folder));
            }
        }

        [Fact]
        public void SinaBlogAlbumSavesThePicturesItsThumbnailsLinkTo()
        {
            using (var web = new LocalWeb())
            {
                string folder = CustomRuleDownloadTests.NewSaveFolder();
                // Each thumbnail links to the full picture on the picture host; the thumbnail's
                // own src is never served.
                string thumb = "<div id=\"album_thumb\"><a href=\"http://pic.tweetblog.example/{0}.jpg\"><img title=\"t\" src=\"t{0}.jpg\"></a></div>";
                web.Page("http://album.tweetblog.example/index.php?d=albumapi&m=albumlist&userid=32427", "function album_parm(){  return{\"content\":{\"list\":[{\"more_access_ok\":true,\"id\":\"1394530\",\"counts\":\"2\",\"name\":\"Trip\",\"adpic\":\"\",\"describe\":\"\"}]}};}");
                web.Page("http://album.tweetblog.example/index.php?d=albumapi&m=albumview&userid=32427&id=1394530&p=1", thumb.Replace("{0}", "1") + thumb.Replace("{0}", "2"));
                web.Picture("http://pic.tweetblog.example/1.jpg");
                web.Picture("http://pic.tweetblog.example/2.jpg");

                Run("8009002002", "32427");

                // The site folder starts with 【 and the user id, as in the template row above.
                Assert.Equal(new[] { "【32427/Trip/1.jpg", "【32427/Trip/2.jpg" }, SavedFiles(folder));
            }
        }

        /// <summary>
        /// 点击 on a closed album's permission cell: the question form opens with the album's
        /// question, and the typed answer is posted; the site's reply decides.
        /// </summary>
        [Theory]
        [InlineData("8009002002", "32427", "http://album.tweetblog.example/index.php?d=albumapi&m=albumlist&userid=32427",
            "function album_parm(){  return{\"content\":{\"list\":[{\"more_access_ok\":false,\"id\":\"1394530\",\"counts\":\"2\",\"name\":\"Trip\",\"adpic\":\"\",\"describe\":\"\"}]}};}",
            "http://album.tweetblog.example/include/checkvisit.php member_id=32427&wid=1394530&rpwd=%e5%8c%97%e4%ba%ac", "var msg=\"ok\";var isok=1;")]
        [InlineData("ZH0003", "http://photo.weibo.com/albums/get_all?uid=1234567890", "http://photo.weibo.com/albums/get_all?uid=1234567890&page=1",
            "{\"code\":\"A00006\",\"data\":{\"album_list\":[{\"iscomplete\":false,\"album_id\":\"555\",\"album_name\":\"Trip\",\"cover_pic\":\"\",\"album_desc\":\"\",\"count\":{\"photos\":2}}]}}",
            "http://photo.weibo.com/password/pass_cert uid=1234567890&photo_aid=555&password=%e5%8c%97%e4%ba%ac", "{\"result\":true,\"msg\":\"ok\"}")]
        public void ClosedSinaAlbumAsksItsQuestionAndPostsTheAnswer(string number, string input, string listUrl, string list, string posted, string accepted)
        {
            // posted holds the answer address, a space and the expected form body, which is how
            // LocalWeb.Answer records a POST, so Asked(posted) checks both.
            using (var web = new LocalWeb())
            {
                web.Page("http://photo.weibo.com/albums/get_all?uid=1234567890", "<title>Tester的相册</title><script>{\"ouid\":\"1234567890\"}</script>");
                web.Page(listUrl, list);
                // Only the address part of posted is registered as a page.
                web.Page(posted.Split(' ')[0], accepted);
                Site site = CreateSite(number);
                Assert.True(site.Init(input));
                site.StartUrls = site.getStartURL(input);
                // Lists the albums, leaving the single closed album in PreviewAlbums.
                site.QueryAlbumsBySilent();
                PreviewAlbum closed = site.PreviewAlbums.Single();
                string question = null;
                // The timer ticks on the UI thread, so it can only find the question form while
                // AuthAlbum keeps a message loop running. It records the question, types the
                // answer and clicks OK.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    var dialog = Application.OpenForms.OfType<Album.Sina.QuestionAnswerForm>().FirstOrDefault();
                    if (dialog == null) return;
                    timer.Stop();
                    question = dialog.Question;
                    ((TextBox)dialog.Controls.Find("tbxAnswer", true)[0]).Text = "北京";
                    ((Button)dialog.Controls.Find("btnOK", true)[0]).PerformClick();
                };
                timer.Start();

                string msg;
                Assert.Equal(AuthMode.QA, closed.AuthMode);
                Assert.True(site.AuthAlbum(closed, out msg));
                // The question read from the form is expected to be empty for both sites.
                Assert.Equal("", question);
                // posted is passed as the failure message, so a mismatch shows which request was
                // expected.
                Assert.True(web.Asked(posted), posted);
            }
        }

        [Fact]
        public void SinaBlogPhotoSavesTheImagesOfTheBloggersAlbum()
        {
            using (var web = new LocalWeb())
            {
                string folder = CustomRuleDownloadTests.NewSaveFolder();
                web.Page("http://blog.sina.com.cn/s/blog_0000000000000000.html", "<div data-uid=\"1234567890\"></div>");
                // The album list reports a count of 1, with one album link titled " Trip".
                web.Page("http://photo.weibo.com/record/getPhotoAlbumList?uid=1234567890", "<span class=\"count\" node-type=\"albumCount\">1</span><ul>"
                    + "<li class=\"PCD_albumpic\"><a href=\"http://photo.weibo.com/1234567890/albums/detail?album_id=1234567890123456\" title=\" Trip\"><img src=\"c.jpg\"></a></li></ul>");
                // The alt texts A and B become the saved file names.
                web.Page("http://photo.weibo.com/record/getPhotoListAsync?album_id=1234567890123456", "<ul class=\"list\">"
                    + "<li><img src=\"" + web.Picture("http://ww1.sinaimg.cn/a.jpg") + "\" alt=\"A\"></li>"
                    + "<li><img src=\"" + web.Picture("http://ww1.sinaimg.cn/b.jpg") + "\" alt=\"B\"></li></ul>");

                Run("4", "http://blog.sina.com.cn/s/blog_0000000000000000.html");

                Assert.Equal(new[] { "博客图片_1234567890/Trip/A.jpg", "博客图片_1234567890/Trip/B.jpg" }, SavedFiles(folder));
            }
        }

        [Fact]
        public void LofterSavesTheImagesOfEveryPostUnderTheirOwnNames()
        {
            using (var web = new LocalWeb())
            {
                string folder = CustomRuleDownloadTests.NewSaveFolder();
                // This is a post with a user id and a post address; {0} gives posts 1 and 2.
                string post = " <div class=\"m-post m-post-2020 m-post14\" data-user-id=\"someone\" href=\"http://someone.lofter.com/post/{0}\"></div>";
                web.Page("http://someone.lofter.com/", "<title>My Blog</title>" + post.Replace("{0}", "1") + post.Replace("{0}", "2"));
                foreach (string n in new[] { "1", "2" })
                {
                    // The image is given through data-original rather than src.
                    web.Page("http://someone.lofter.com/post/" + n, " <div class=\"content\"><p> <img data-original=\"" + web.Picture("http://imglf.lofter.com/a" + n + ".jpg") + "\"></p></div>");
                }

                Run("Lofter", "http://someone.lofter.com");

                // Names are the user id, a dash and the post number.
                Assert.Equal(new[] { "lofter_My Blog/someone-1.jpg", "lofter_My Blog/someone-2.jpg" }, SavedFiles(folder));
            }
        }

        /// <summary>
        /// This is the badge XML returned for QQ number 123456, shared by the QQ tests.
        /// </summary>
        private const string Badge = "<root><userInfo><userId>123456</userId><item><UE>123456</UE><T>Nick</T><E>1</E><L>0</L></item></userInfo></root>";

        private static Site CreateSite(string number)
        {
            // Single fails the test unless exactly one usable template has this number.
            Template template = Template.GetUsableTemplate(false).Single(t => t.Number == number);
            return template.CreateSiteInstance(template.Number, null);
        }

        /// <summary>
        /// Runs a template's job as MainForm.buttonStart_Click does, with every album selected;
        /// login stands in for the login window, which needs a browser engine.
        /// </summary>
        private static Site Run(string number, string input, Action<Site> login = null)
        {
            // These settings are written before the site is created and started, so every run
            // starts from the same selection and format values.
            Global.config.setValue("AUTO_SELECT_ALL", "1", false);
            Global.config.setValue("path_format", "", false);
            Global.config.setValue("DownloadFormat", "", false);
            Site site = CreateSite(number);
            Assert.True(site.Init(input));
            // login runs after Init and before getStartURL, so its cookies and attributes are
            // present when the start URLs and later requests are built.
            login?.Invoke(site);
            site.StartUrls = site.getStartURL(input);
            // The site is added as one task with only its first start URL.
            GatherManager.Instance.AddTask(new MultiTaskItem { site = site, url = site.StartUrls[0] });
            GatherManager.Instance.Begin();
            var clock = Stopwatch.StartNew();
            // Polls every 100 ms until the manager reports Over or Abort, for at most 60 seconds.
            while (GatherManager.Instance.Status != GatherStatus.Over && GatherManager.Instance.Status != GatherStatus.Abort && clock.Elapsed.TotalSeconds < 60)
            {
                Thread.Sleep(100);
            }
            // An abort, or a run still busy after 60 seconds, fails here.
            Assert.Equal(GatherStatus.Over, GatherManager.Instance.Status);
            return site;
        }

        private static string[] SavedFiles(string folder)
        {
            // A missing folder yields an empty array; the album-mode QQWeibo row relies on this
            // when nothing was saved.
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            // Substring(folder.Length + 1) drops the folder and its separator. The ordinal sort
            // keeps the order independent of culture and of disk enumeration.
            return Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories)
                .Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The public QQ g_tk hash, computed here independently of the shipped scripts.
        /// </summary>
        private static long Gtk(string text)
        {
            // Worked example for "a" (97): 5381 + (5381 << 5) + 97 = 5381 + 172192 + 97 = 177670,
            // which the final mask leaves unchanged.
            long hash = 5381;
            foreach (char c in text)
            {
                // The shift is done on the low 32 bits, so it wraps as JavaScript's << does, while
                // the sum accumulates in a long.
                hash += unchecked((int)hash << 5) + c;
            }
            // Only the low 32 bits are kept and the sign bit is cleared, so the result always lies
            // in 0 to 2147483647.
            return unchecked((int)hash) & 0x7fffffff;
        }

        /// <summary>
        /// An HTTP proxy on 127.0.0.1 that answers every request from the pages given to it (the
        /// longest matching address prefix wins, 404 otherwise) and records the addresses asked
        /// for. While it lives it is WebRequest.DefaultWebProxy, so the sites' requests reach it
        /// under their real addresses and none leaves the machine.
        /// </summary>
        private sealed class LocalWeb : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which the constructor reads back for the
            /// proxy.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Keys are address prefixes. The Serve and Answer threads read this map while tests
            /// write it, so every access locks it.
            /// </summary>
            private readonly Dictionary<string, byte[]> pages = new Dictionary<string, byte[]>();
            private readonly List<string> requests = new List<string>();
            /// <summary>
            /// The proxy in force at construction is kept and restored by Dispose.
            /// </summary>
            private readonly IWebProxy savedProxy = WebRequest.DefaultWebProxy;

            public LocalWeb()
            {
                listener.Start();
                // From here on, requests that use the default proxy go to this listener.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                // A background thread does not keep the test process alive after the tests end.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public void Page(string url, string html)
            {
                lock (pages)
                {
                    // Registering the same address again replaces the earlier body.
                    pages[url] = Encoding.UTF8.GetBytes(html);
                }
            }

            public string Picture(string url)
            {
                // An 8 by 6 JPEG is enough to be a valid picture. Its bytes start with FF D8,
                // which Answer uses to pick the content type.
                using (var bitmap = new Bitmap(8, 6))
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    lock (pages)
                    {
                        pages[url] = stream.ToArray();
                    }
                }
                // The address is returned so it can be written straight into page markup.
                return url;
            }

            public bool Asked(string prefix)
            {
                lock (requests)
                {
                    // Matching is by ordinal prefix, so a form body recorded after the address
                    // does not stop a match on the address alone.
                    return requests.Any(r => r.StartsWith(prefix, StringComparison.Ordinal));
                }
            }

            private void Serve()
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        // AcceptTcpClient throws once Dispose stops the listener, which ends this
                        // thread.
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // Each connection is answered on a pool thread, so a slow client does not
                    // block the next accept.
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }

            private void Answer(TcpClient client)
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    // The body is read through this same reader, because it may already have
                    // buffered bytes past the headers.
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // The request line splits into method, address and protocol. A connection that
                    // closes without a line gives an empty array element.
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    string host = "";
                    int length = 0;
                    // Headers are read until the blank line that ends them, keeping only Host and
                    // Content-Length.
                    for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                    {
                        if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                        {
                            host = line.Substring(5).Trim();
                        }
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        {
                            length = int.Parse(line.Substring(15).Trim());
                        }
                    }
                    // A posted form is recorded after the address, behind a space.
                    char[] form = new char[length];
                    // Read may return fewer characters than asked, so it loops until length
                    // characters are in the form.
                    for (int read = 0; read < length; read += reader.Read(form, read, length - read)) { }
                    // A proxy request names the whole address; a direct one (127.0.0.1 may bypass
                    // the proxy) names the path.
                    string url = request.Length < 2 ? "" : request[1].StartsWith("/") ? "http://" + host + request[1] : request[1];
                    byte[] body;
                    lock (requests)
                    {
                        // A POST is recorded as the address, a space and the body; a GET as the
                        // address alone.
                        requests.Add(length == 0 ? url : url + " " + new string(form));
                    }
                    lock (pages)
                    {
                        // Ordering by key length and taking the last entry picks the longest
                        // matching prefix, or null when none matches.
                        body = pages.Where(p => url.StartsWith(p.Key, StringComparison.Ordinal)).OrderBy(p => p.Key.Length).Select(p => p.Value).LastOrDefault();
                    }
                    // The two-byte JPEG start marker decides between image/jpeg and UTF-8 HTML.
                    bool jpeg = body != null && body.Length > 1 && body[0] == 0xFF && body[1] == 0xD8;
                    // An unknown address gets 404 with an empty body. Connection: close lets each
                    // request use its own connection.
                    byte[] head = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0}\r\nContent-Type: {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                        body == null ? "404 Not Found" : "200 OK", jpeg ? "image/jpeg" : "text/html; charset=utf-8", body == null ? 0 : body.Length));
                    stream.Write(head, 0, head.Length);
                    if (body != null)
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
            }

            public void Dispose()
            {
                // The default proxy is restored before the listener stops, so later requests never
                // go to a closed port.
                WebRequest.DefaultWebProxy = savedProxy;
                listener.Stop();
            }
        }
    }
}
