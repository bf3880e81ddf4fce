/*
 * Checks the offline start: with the licence service unreachable, the program runs as a trial, the
 * templates are marked unlicensed and the main window lists no bought licence. The first test
 * repeats the start in order: product settings, Global.Init, loading config and registering the
 * host, then User.Init.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using Obremex.Download.Album;
using Xunit;

namespace Obremex.Download.Tests
{
    public class TrialStartTests
    {
        [Fact]
        public void OfflineStartRunsAsTrialWithEveryTemplateUnlicensed()
        {
            // The start as Program.Main joins it, up to the main window.
            Global.ProductCode = "DL-ppDownload-40005044";
            Global.OfficalDomain = "www.vendor.example";
            Global.Init();
            Global.config.loadConfig();
            User.Instance.listHost.Add(Global.OfficalDomain);
            // Init returns false, and that failure is why trial mode is set next.
            Assert.False(User.Instance.Init());
            Global.IsTrial = true;

            // Passes !IsTrial, here false, the same flag the other tests pass.
            var templates = Template.GetUsableTemplate(!Global.IsTrial);

            // The expected number of registered templates.
            Assert.Equal(34, templates.Count);
            Assert.All(templates, t => Assert.EndsWith("(未授权)", t.Name));
            Assert.All(templates, t => Assert.False(t.HasLicense()));
            Assert.All(templates, t => Assert.Equal(DateTime.MinValue, t.GetExpireDate()));
        }

        [Fact]
        public void EveryRegisteredTemplateHasItsOwnKeyAndCreatesASite()
        {
            var templates = Template.GetUsableTemplate(false);

            // As many distinct numbers as templates means no two templates share a number.
            Assert.Equal(templates.Count, templates.Select(t => t.Number).Distinct().Count());
            foreach (Template template in templates)
            {
                Assert.NotNull(template.CreateSiteInstance(template.Number, null));
            }
        }
        [Fact]
        public void MainWindowOpensAsTrialWithEveryLicenceUnbought()
        {
            Global.IsTrial = true;
            using (var form = new MainForm())
            {
                form.Show();
                Application.DoEvents();

                Assert.EndsWith("试用版本", form.Text);
                var licences = (ListView)form.Controls.Find("lvBuyTemplate", true).Single();
                // One licence row for each usable template.
                Assert.Equal(Template.GetUsableTemplate(false).Count, licences.Items.Count);
                Assert.All(licences.Items.Cast<ListViewItem>(), item => Assert.Equal("尚未购买", item.SubItems[1].Text));
                form.Hide();
            }
        }
    }
}
