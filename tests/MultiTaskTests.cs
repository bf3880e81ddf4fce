/*
 * Drives the multi-task screen and its new-task dialog through their real controls. BatchAdd opens
 * the dialog from the screen's button and fills it from a timer tick. Rows reads the task grid.
 * The tests check three things: batch-added addresses are gathered in one run, a dialog with an
 * unusable line keeps nothing and stays open, and deleting a row lets its address be added again.
 * Pages and pictures come from the LocalSite helper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obremex.Download.Album;
using Obremex.Download.MultiTask;
using Xunit;

namespace Obremex.Download.Tests
{
    public class MultiTaskTests
    {
        /// <summary>
        /// Single throws unless exactly one control in the form's whole tree has this name, so a
        /// renamed or duplicated control fails the test here.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static string AlbumPage(LocalSite web, string name)
        {
            // Each album page carries two pictures, a.jpg and b.jpg under the page's name, so two
            // pages give the four files the first test expects.
            string images = string.Concat(new[] { "a", "b" }.Select(n => "<img src=\"" + web.Picture(name + "/" + n + ".jpg") + "\">"));
            return web.Page(name + ".html", "<html><head><title>" + name + "</title></head><body>" + images + "</body></html>");
        }

        /// <summary>批量添加 on the screen opens NewTaskForm; a timer on the same thread fills it in and saves.</summary>
        private static bool BatchAdd(MultiTaskForm screen, string lines)
        {
            // The flag is read once PerformClick returns, so it is only true if a tick found the
            // dialog before then.
            bool listedEveryTemplate = false;
            var timer = new Timer { Interval = 100 };
            // The tick polls every 100 ms on the UI thread. The first tick that finds an open
            // NewTaskForm stops the timer, so the dialog is filled exactly once.
            timer.Tick += (sender, e) =>
            {
                NewTaskForm dialog = Application.OpenForms.OfType<NewTaskForm>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                ComboBox templates = Find<ComboBox>(dialog, "cbxTemplate");
                // The dialog must offer as many templates as GetUsableTemplate(false) returns.
                listedEveryTemplate = templates.Items.Count == Template.GetUsableTemplate(false).Count;
                templates.SelectedValue = "1.01";
                Find<TextBox>(dialog, "tbxUserInput").Text = lines;
                Find<Button>(dialog, "btnSave").PerformClick();
            };
            timer.Start();
            Find<Button>(screen, "btnBatch").PerformClick();
            return listedEveryTemplate;
        }

        private static DataGridViewRow[] Rows(MultiTaskForm screen)
        {
            // The grid's placeholder row for new input is not a task, so it is left out.
            return Find<DataGridView>(screen, "dgvTask").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToArray();
        }

        [Fact]
        public void BatchAddedAddressesAreGatheredInOneRun()
        {
            string folder = CustomRuleDownloadTests.NewSaveFolder();
            using (var web = new LocalSite())
            using (var screen = new MultiTaskForm())
            {
                string first = AlbumPage(web, "One"), second = AlbumPage(web, "Two");
                screen.Show();
                Application.DoEvents();
                // Every template the screen offers must allow multi-task.
                Assert.All(Find<ComboBox>(screen, "cbxTemplate").Items.Cast<Template>(), t => Assert.True(t.EnabelMultiTask));

                Assert.True(BatchAdd(screen, first + "\r\n" + second));
                // Cell 1 holds the address, and rows appear in the order the lines were typed.
                Assert.Equal(new[] { first, second }, Rows(screen).Select(r => (string)r.Cells[1].Value));

                Find<Button>(screen, "btnBegin").PerformClick();
                Label progress = Find<Label>(screen, "lblProgress");
                var clock = Stopwatch.StartNew();
                // Waits until the label starts with 完成 and every row's cell 3 is filled, or 60
                // seconds pass; on a timeout the assertions below fail.
                while (!(progress.Text.StartsWith("完成") && Rows(screen).All(r => !string.IsNullOrEmpty((string)r.Cells[3].Value))) && clock.Elapsed.TotalSeconds < 60)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                // Two pages with two pictures each give 4 completed and nothing failed or
                // filtered.
                Assert.Equal("完成: 4 个, 失败: 0 个, 过滤: 0 个", progress.Text);
                Assert.All(Rows(screen), r => Assert.StartsWith("成功: 2, 下载: 2", (string)r.Cells[2].Value));
                Assert.Equal(4, Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories).Length);
                screen.Hide();
            }
        }

        [Fact]
        public void NewTaskDialogAddsNothingAndStaysOpenWhileALineCannotBeGathered()
        {
            using (var dialog = new NewTaskForm())
            {
                // btnSave_Click is private, so it is called by reflection with the dialog as
                // sender.
                var save = typeof(NewTaskForm).GetMethod("btnSave_Click", BindingFlags.Instance | BindingFlags.NonPublic);
                // Before Load binds the list, as when no usable template is installed, no template is chosen.
                Find<TextBox>(dialog, "tbxUserInput").Text = "http://127.0.0.1/one.html";
                save.Invoke(dialog, new object[] { dialog, EventArgs.Empty });
                // With no template chosen, the valid address is not added.
                Assert.Empty(dialog.items);

                dialog.Show();
                Find<ComboBox>(dialog, "cbxTemplate").SelectedValue = "1.01";
                Find<TextBox>(dialog, "tbxUserInput").Text = "http://127.0.0.1/one.html\nnot an address";
                var timer = new Timer { Interval = 100 };
                // Any message box the save raises is closed by its type name on a later tick, so
                // the synchronous Invoke can return.
                timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                timer.Start();
                save.Invoke(dialog, new object[] { dialog, EventArgs.Empty });
                timer.Stop();

                // One unusable line keeps the valid first line out as well.
                Assert.Empty(dialog.items);
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
                Assert.True(dialog.Visible);
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedRowSoItsAddressCanBeAddedAgain()
        {
            using (var web = new LocalSite())
            using (var screen = new MultiTaskForm())
            {
                string first = web.Root + "one.html", second = web.Root + "two.html";
                screen.Show();
                Application.DoEvents();
                BatchAdd(screen, first + "\n" + second);
                DataGridView grid = Find<DataGridView>(screen, "dgvTask");
                grid.ClearSelection();
                // Only the first row is selected, so Delete removes that one alone.
                Rows(screen)[0].Selected = true;

                Find<Button>(screen, "btnDelete").PerformClick();
                Assert.Equal(new[] { second }, Rows(screen).Select(r => (string)r.Cells[1].Value));

                // The second address is still listed, so adding both again appends only the first,
                // giving the order second, first.
                BatchAdd(screen, first + "\n" + second);
                Assert.Equal(new[] { second, first }, Rows(screen).Select(r => (string)r.Cells[1].Value));
                screen.Hide();
            }
        }
    }
}
