using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
            Assert.True(site.Init(address));
            site.StartUrls = site.getStartURL(address);
            GatherManager.Instance.AddTask(new MultiTaskItem { site = site, url = site.StartUrls[0] });
            GatherManager.Instance.Begin();
            var clock = Stopwatch.StartNew();
            while (GatherManager.Instance.Status != GatherStatus.Over && GatherManager.Instance.Status != GatherStatus.Abort && clock.Elapsed.TotalSeconds < 60)
            {
                Thread.Sleep(100);
            }
            return site;
        }

        internal static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "download-tests-" + Guid.NewGuid().ToString("N"));
            Global.config.setValue("savefolder", folder, false);
            return folder;
        }

        [Fact]
        public void BuiltInCustomTemplateSavesEveryPictureOfThePageInTheSaveFolder()
        {
            string folder = NewSaveFolder();
            using (var web = new LocalSite())
            {
                string images = string.Concat(new[] { "a.jpg", "b.jpg", "c.jpg" }.Select(n => "<img src=\"" + web.Picture("pics/" + n) + "\">"));
                string page = web.Page("album.html", "<html><head><title>Local Album</title></head><body>" + images + "</body></html>");
                Template template = Template.GetUsableTemplate(false).Single(t => t.Number == "1.01");

                Site site = Gather(template, page);

                Assert.Equal(GatherStatus.Over, GatherManager.Instance.Status);
                Assert.Equal(3, GatherManager.Instance.FinishedCount);
                string[] files = Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories);
                Assert.Equal(new[] { "a.jpg", "b.jpg", "c.jpg" }, files.Select(Path.GetFileName).OrderBy(n => n));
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
                GatherManager.Instance.AddTask(new MultiTaskItem { site = site, url = web.Root });
                GatherManager.Instance.Begin();
                Thread.Sleep(2000);

                Assert.Equal(GatherStatus.Abort, GatherManager.Instance.Status);
                Assert.Equal(DownloadStatus.Abort, site.Status);
                GatherManager.Instance.Cancel(false);
            }
        }
    }
}
