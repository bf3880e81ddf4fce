/*
 * Drives whole gathering runs through the shared GatherManager singleton against pages and
 * pictures served by LocalSite, then checks the run's final status and the files left in a fresh
 * save folder. Gather builds a Site from a template, initialises it with the address, queues one
 * task for its first start URL, starts the manager and polls until the run ends. NewSaveFolder has
 * to run before a gather, because the run reads its save path from the global config. The manager
 * and the config are process-wide, so their state carries from one test to the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obremex.Download.Album.Others;
using Obremex.Download.Album;
using Obremex.Download.Gather;
using Obremex.Download.MultiTask;
using Xunit;

namespace Obremex.Download.Tests
{
    public class CustomRuleDownloadTests
    {
        /// <summary>Starts a run the way MainForm.buttonStart_Click does and waits for its end.</summary>
        internal static Site Gather(Template template, string address)
        {
            Site site = template.CreateSiteInstance(template.Number, null);
            // Init has to accept the address; a refused address fails the test here instead of
            // leaving the wait below to time out.
            Assert.True(site.Init(address));
            // The queued task takes the first entry, so an empty start list would throw at the
            // index.
            site.StartUrls = site.getStartURL(address);
            GatherManager.Instance.AddTask(new MultiTaskItem { site = site, url = site.StartUrls[0] });
            GatherManager.Instance.Begin();
            var clock = Stopwatch.StartNew();
            // The loop polls every 100 ms and ends on Over, on Abort or after 60 seconds; on
            // timeout the method still returns, and the caller's status assertion reports the
            // failure.
            while (GatherManager.Instance.Status != GatherStatus.Over && GatherManager.Instance.Status != GatherStatus.Abort && clock.Elapsed.TotalSeconds < 60)
            {
                Thread.Sleep(100);
            }
            return site;
        }

        internal static string NewSaveFolder()
        {
            // A new GUID per call gives each test its own folder, such as download-tests- followed
            // by 32 hex digits under the temp path, so file counts see only this run's pictures.
            string folder = Path.Combine(Path.GetTempPath(), "download-tests-" + Guid.NewGuid().ToString("N"));
            // The folder is only recorded in the config here; it is not created.
            Global.config.setValue("savefolder", folder, false);
            return folder;
        }

        [Fact]
        public void BuiltInCustomTemplateSavesEveryPictureOfThePageInTheSaveFolder()
        {
            string folder = NewSaveFolder();
            using (var web = new LocalSite())
            {
                // One img tag per name, each pointing at a JPEG the local site now serves.
                string images = string.Concat(new[] { "a.jpg", "b.jpg", "c.jpg" }.Select(n => "<img src=\"" + web.Picture("pics/" + n) + "\">"));
                string page = web.Page("album.html", "<html><head><title>Local Album</title></head><body>" + images + "</body></html>");
                // Single fails the test if no template, or more than one, has this number.
                Template template = Template.GetUsableTemplate(false).Single(t => t.Number == "1.01");

                Site site = Gather(template, page);

                Assert.Equal(GatherStatus.Over, GatherManager.Instance.Status);
                // Three finished items, one for each picture on the page.
                Assert.Equal(3, GatherManager.Instance.FinishedCount);
                string[] files = Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories);
                // File names are sorted so the check does not depend on download order.
                Assert.Equal(new[] { "a.jpg", "b.jpg", "c.jpg" }, files.Select(Path.GetFileName).OrderBy(n => n));
                // The pictures land in a subfolder whose name contains the page title.
                Assert.Contains("Local Album", Path.GetFileName(Path.GetDirectoryName(files[0])));
            }
        }

        [Fact]
        public void FailedQueryEndsTheRunAsAbort()
        {
            NewSaveFolder();
            using (var web = new LocalSite())
            {
                Template template = Template.GetUsableTemplate(false).Single(t => t.Number == "1.01");
                Site site = template.CreateSiteInstance(template.Number, null);
                Assert.True(site.Init(web.Root + "album.html"));
                // No start address: CustomSite.QueryAlbums fails.
                site.StartUrls = new System.Collections.Generic.List<string>();
                // The task URL is the root, because there is no start URL to take it from.
                GatherManager.Instance.AddTask(new MultiTaskItem { site = site, url = web.Root });
                GatherManager.Instance.Begin();
                // A fixed two-second wait stands in for the polling loop; the abort has to come
                // within it.
                Thread.Sleep(2000);

                Assert.Equal(GatherStatus.Abort, GatherManager.Instance.Status);
                Assert.Equal(DownloadStatus.Abort, site.Status);
                // The aborted run is cancelled on the shared manager before the local site is
                // disposed.
                GatherManager.Instance.Cancel(false);
            }
        }
        [Fact]
        public void RuleTemplateSavedInRulesRunsTheScriptClassItNames()
        {
            string folder = NewSaveFolder();
            // Rules and module/local1 are placed under the application's start folder, where
            // template listing has to find the rule file and its script for this test to pass.
            string rules = Path.Combine(Application.StartupPath, "Rules");
            string module = Path.Combine(Application.StartupPath, "module", "local1");
            Directory.CreateDirectory(rules);
            Directory.CreateDirectory(module);
            // Two classes with the same methods: only the one the rule names gives pictures.
            File.WriteAllText(Path.Combine(module, "run.cs"),
                "using System.Collections.Generic; using System.Text.RegularExpressions;\n" +
                "public class Other { public static List<List<string>> getPhotoList(string h, int n) { return new List<List<string>>(); } public static string getNextUrl(string h) { return \"\"; } }\n" +
                "public class LocalRule { public static List<List<string>> getPhotoList(string h, int n) { var l = new List<List<string>>(); foreach (Match m in Regex.Matches(h, \"src=\\\"([^\\\"]+)\")) l.Add(new List<string> { m.Groups[1].Value, m.Groups[1].Value, m.Groups[1].Value }); return l; } public static string getNextUrl(string h) { return \"\"; } }\n");
            // Number local1 ties the XML file, the module folder and the template looked up below
            // together; ClassName picks LocalRule out of the script.
            var rule = new CustomTemplate { Name = "本地测试", Number = "local1", CharSet = "utf-8", ClassName = "LocalRule" };
            Assert.True(rule.SaveToXml(Path.Combine(rules, "local1.xml")));
            try
            {
                using (var web = new LocalSite())
                {
                    string page = web.Page("rule.html", "<title>Rule</title><img src=\"" + web.Picture("r/x.jpg") + "\"><img src=\"" + web.Picture("r/y.jpg") + "\">");
                    // Found only if the XML saved above is read when templates are listed.
                    Template template = Template.GetUsableTemplate(false).Single(t => t.Number == "local1");

                    Gather(template, page);

                    // Two files show that LocalRule ran, since Other returns an empty list.
                    Assert.Equal(2, Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories).Length);
                }
            }
            finally
            {
                // Removed even on failure, so later template lists do not include local1.
                File.Delete(Path.Combine(rules, "local1.xml"));
                Directory.Delete(module, true);
            }
        }
    }
}
