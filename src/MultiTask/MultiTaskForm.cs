/*
 * Collects download tasks and shows one grid row per task, then polls a shared gather manager to
 * show overall and per-task progress. Tasks enter through the single-URL add (template plus URL)
 * or the batch dialog; both go through InsertDGV, which files each task in listItems under its URL
 * hash and the group "未完成". Starting queues that group on GatherManager.Instance and calls Begin.
 * Form Load starts timerMonitor, whose tick reads the manager status for the progress bar and
 * label, then refreshes each task's row cells from its site counters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obremex.CommonLib.App.Cryptography;
using Obremex.CommonLib.App;
using Obremex.CommonLib.MultiMedia;
using Obremex.CommonLib.Model;
using Obremex.Download.Album;
using Obremex.Download.Gather;
using System.Diagnostics;
using Obremex.ThirdPart.WinForm.Control;


namespace Obremex.Download.MultiTask
{
    public partial class MultiTaskForm : Form
    {
        public MultiTaskForm()
        {
            // listItems is assigned before InitializeComponent so it exists before any
            // designer-wired handler, such as Load or a timer tick, reads it.
            listItems = new SmartList<MultiTaskItem>();
            InitializeComponent();
        }

        private void New()
        {
            NewTaskForm ntf = new NewTaskForm();
            // The dialog's items are added only on OK; each passes through InsertDGV, so a task
            // whose md5 is already listed is dropped without notice.
            if (ntf.ShowDialog() == DialogResult.OK)
            {
                foreach (MultiTaskItem item in ntf.items)
                {
                    InsertDGV(dgvTask, item);
                }
            }
        }

        private void cbxTemplate_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Every entry gets a fixed 20-pixel row; DrawItem places the text 3 pixels below the
            // row top to sit inside it.
            e.ItemHeight = 20;
        }

        private void cbxTemplate_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A negative index means there is no item to paint.
            if (e.Index < 0) { return; }
            e.DrawBackground();
            e.DrawFocusRectangle();

            Brush brush = new SolidBrush(e.ForeColor);
            Template template = cbxTemplate.Items[e.Index] as Template;
            if (template == null) { return; }
            // The grey colour (160,160,160) only marks a template without a license; nothing here
            // prevents selecting or using it.
            if (!template.HasLicense())
            {
                brush = new SolidBrush(Color.FromArgb(160, 160, 160));
            }

            e.Graphics.DrawString(template.Name, e.Font, brush, e.Bounds.X, e.Bounds.Y + 3);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            string url = tbxUrl.Text;
            // Checks run in order: an empty URL shows a message and returns focus to the box, then
            // a missing template returns silently.
            if (string.IsNullOrEmpty(url))
            {
                MessageBox.Show("请输入采集网址");
                tbxUrl.Focus();
                return;
            }
            Template template = cbxTemplate.SelectedItem as Template;
            if (template == null) { return; }
            // SelectedValue is the template Number because ValueMember is "Number".
            Site n1site = template.CreateSiteInstance(cbxTemplate.SelectedValue.ToString(), null);
            MultiTaskItem item = new MultiTaskItem();
            item.site = n1site;
            // Init decides whether the chosen template's site accepts this URL; on failure the
            // item is discarded before it reaches the grid or list.
            if (!n1site.Init(url))
            {
                MessageBox.Show("网址不支持，请确认该网站是否有效除网");
                return;
            }

            item.site.StartUrls = n1site.getStartURL(url);
            item.url = url;
            // The 16-character MD5 of the URL is the key in listItems, so adding the same URL
            // again adds no row, whatever template is chosen.
            item.md5 = MD5.Encrypt16(url);

            InsertDGV(dgvTask, item);

            // The template number is saved only after a successful add, so Load reselects it next
            // time.
            Global.config.setValue("cbxTemplate", cbxTemplate.SelectedValue.ToString(), true);
        }

        /// <summary>
        /// Keyed by URL hash and grouped by status text; every add, start, delete and refresh in
        /// this form uses the group "未完成".
        /// </summary>
        SmartList<MultiTaskItem> listItems = null;
        private void InsertDGV(DataGridView dgv, MultiTaskItem item)
        {
            // A duplicate hash returns before any row is built.
            if(listItems.IsIn(item.md5)) {return;}
            DataGridViewRow dgvr = new DataGridViewRow();
            dgvr.CreateCells(dgv);

            listItems.Add(item.md5, item, "未完成");

            // The item keeps its row so the timer can write progress into its cells and btnDelete
            // can map a selected row back to its item.
            item.dgvr = dgvr;

            // The serial number is taken before the row is added: an empty grid gives 1, a grid
            // with 2 rows gives 3.
            dgvr.Cells[0].Value = dgv.Rows.Count + 1;
            dgvr.Cells[1].Value = item.url;
            dgv.Rows.Add(dgvr);
        }

        protected void Update2DGV(DataGridView dgv, MultiTaskItem item)
        {
            listItems.IsIn(item.md5);
        }

        /// <summary>
        /// 开始时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBegin_Click(object sender, EventArgs e)
        {
            // All tasks in the group are queued on the shared manager before Begin; the Begin
            // button stays disabled until the timer sees a task reach Success.
            List<MultiTaskItem> ids = listItems.GetValueByGroup("未完成");
            foreach (MultiTaskItem id in ids)
            {
                GatherManager.Instance.AddTask(id);
            }

            btnBegin.Enabled = false;
            GatherManager.Instance.Begin();
        }

        /// <summary>
        /// 暂停按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPause_Click(object sender, EventArgs e)
        {
        }

        private void timerMonitor_Tick(object sender, EventArgs e)
        {
            
            
            // timerMonitor has no Interval set, so it ticks at the WinForms default of 100 ms.
            switch (GatherManager.Instance.Status)
            {
                case GatherStatus.Prepare:
                    break;
                
                case GatherStatus.Spider:
                    break;
                case GatherStatus.Download:
                    int workingCount = GatherManager.Instance.WorkingCount;
                    int finishedCount = GatherManager.Instance.FinishedCount;
                    int failedCount = GatherManager.Instance.FailedCount;
                    int planedCount = GatherManager.Instance.PlanCount;

                    int totalCount = planedCount;
                    // Failed downloads count as done: plan 40, finished 9, failed 1 gives "进度: 25%
                    // 10/40".
                    int doneCount = finishedCount + failedCount;
                    if (planedCount > 0 || workingCount > 0 || finishedCount > 0 || failedCount > 0)
                    {
                        // Maximum and the percentage are set only when the total is positive,
                        // which avoids dividing by zero.
                        if (totalCount > 0)
                        {
                            this.tSmartProgressBar1.Maximum = totalCount;
                            this.tSmartProgressBar1.Value = doneCount;

                            this.lblProgress.Text = string.Format("进度: {0}% {1}/{2}", Math.Round((doneCount * 1.00 / totalCount) * 100, 2), doneCount, totalCount);
                        }
                    }
                    break;
                case GatherStatus.Over:
                    int workCount = GatherManager.Instance.WorkingCount;
                    // While workers remain, the method returns, which also skips the row refresh
                    // below for this tick.
                    if (workCount > 0) { return; }
                    int successCount = GatherManager.Instance.FinishedCount;
                    int failureCount = GatherManager.Instance.FailedCount;
                    int planCount = GatherManager.Instance.PlanCount;

                    int tlCount = planCount;
                    int deCount = GatherManager.Instance.FilterCount;

                    this.tSmartProgressBar1.Maximum = tlCount;
                    // On completion the bar is filled to its maximum whatever the failure count.
                    this.tSmartProgressBar1.Value = tlCount;

                    btnPause.Enabled = false;
                    btnBegin.Text = "开始";
                    string hint = Global.config.getValue("completedHintCondition");
                    // A missing setting defaults to "2", which plays no sound; only "1" plays
                    // sound_welldone.mp3 from the startup folder.
                    if (string.IsNullOrEmpty(hint))
                    {
                        hint = "2";
                    }
                    if (hint == "1")
                    {
                        string mp3Path = string.Format("{0}\\sound_welldone.mp3", Application.StartupPath);
                        MCI music = new MCI();
                        music.FileName = mp3Path;
                        music.play(false);
                    }
                    string isshutdownsystem = Global.config.getValue("isshutdownsystem");
                    if (string.IsNullOrEmpty(isshutdownsystem))
                    {
                        isshutdownsystem = "0";
                    }
                    // Only the value "1" starts a hidden cmd.exe and writes a forced, immediate
                    // shutdown command to its standard input.
                    if (isshutdownsystem == "1")
                    {
                        Process process = new Process();
                        process.StartInfo.FileName = "cmd.exe";
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardInput = true;
                        process.StartInfo.RedirectStandardOutput = true;
                        process.StartInfo.RedirectStandardError = true;
                        process.StartInfo.CreateNoWindow = true;
                        process.Start();
                        process.StandardInput.WriteLine("shutdown -s -f -t 0");
                    }

                    // Resetting to Prepare makes the completion work (sound, shutdown, summary)
                    // run once; later ticks fall into the Prepare case.
                    GatherManager.Instance.Status = GatherStatus.Prepare;

                    this.lblProgress.Text = string.Format("完成: {0} 个, 失败: {1} 个, 过滤: {2} 个", successCount, failureCount, deCount);
                    break;
                case GatherStatus.Abort:
                    bool i = GatherManager.Instance.AbortCauseTrial;

                    btnPause.Enabled = false;
                    btnBegin.Text = "开始";

                    // Abort also returns to Prepare, leaving the progress label as it was.
                    GatherManager.Instance.Status = GatherStatus.Prepare;
                    break;
                default:
                    break;
            }

            List<MultiTaskItem> items = listItems.GetValueByGroup("未完成");
            foreach (MultiTaskItem item in items)
            {
                // 更新状态
                string status = "";
                // Only rows with showTip set are refreshed; Success clears it, so a finished
                // task's row text is written once and then left alone.
                if (item.showTip)
                {
                    int ops_wCount = item.site.WorkingCount;
                    int ops_fCount = item.site.FinishedCount;
                    int ops_feCount = item.site.FailedCount;
                    int ops_fiCount = item.site.FilterCount;
                    int ops_plCount = item.site.PlanCount;

                    int ops_tlCount = ops_plCount;
                    // Per task: 3 finished and 1 failed of 8 planned gives "50% 4/8".
                    int ops_deCount = ops_fCount + ops_feCount;

                    string state = "";

                    switch (item.site.Status)
                    {
                        case DownloadStatus.Downloading:
                            if (ops_plCount > 0 || ops_wCount > 0 || ops_fCount > 0 || ops_feCount > 0)
                            {
                                if (ops_tlCount > 0)
                                {
                                    status = string.Format("{0}% {1}/{2}", Math.Round((ops_deCount * 1.00 / ops_tlCount) * 100, 2), ops_deCount, ops_tlCount);
                                }
                            }
                            else
                            {
                                string stateHint = "";
                                // With the button text set in the designer, this comparison never
                                // matches "下载", so the parsing hint is shown while counts are
                                // still zero.
                                if (btnPause.Text != "下载")
                                {
                                    stateHint = "解析图片连接...";
                                }
                                status = string.Format("{0}/{1}  {2}", ops_fCount + ops_wCount, ops_plCount, stateHint);
                            }
                            break;
                        case DownloadStatus.Success:
                            status = string.Format("成功: {0}, 下载: {1}, 失败: {2}, 过滤: {3}", ops_plCount, ops_fCount, ops_feCount, ops_fiCount);

                            state = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            item.site.LastMessage = "采集完成";

                            item.showTip = false;

                            // Begin is re-enabled as soon as any one task succeeds.
                            btnBegin.Enabled = true;
                            break;
                        case DownloadStatus.None:
                            break;
                        case DownloadStatus.Plan:
                            break;
                        case DownloadStatus.Failed:
                            break;
                        case DownloadStatus.Abort:
                            break;
                        default:
                            break;
                    }
                    // Progress and time cells are rewritten on every tick; for statuses other than
                    // Downloading and Success they become empty.
                    item.dgvr.Cells[2].Value = status;
                    item.dgvr.Cells[3].Value = state;
                    item.dgvr.Cells[4].Value = item.site.LastMessage;
                }
            }
        }

        private void MultiTaskForm_Load(object sender, EventArgs e)
        {
            // The timer starts before templates load and even when none are found, so ticks run
            // regardless.
            timerMonitor.Start();
            List<Template> list = Template.GetUsableTemplate(true, true);
            if (list.Count == 0)
            {
                MessageBox.Show("没有找到采集规则");
                return;
            }
            cbxTemplate.DataSource = list;
            cbxTemplate.DisplayMember = "Name";
            cbxTemplate.ValueMember = "Number";
            // If the stored Number matches no template, SelectedItem stays null and the first template
            // is used.
            cbxTemplate.SelectedValue = Global.config.getValue("cbxTemplate");
            if (cbxTemplate.SelectedItem == null)
            {
                cbxTemplate.SelectedIndex = 0;
            }
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // The configured save folder is turned into a physical path; an empty result returns
            // silently, and Process.Start on an existing directory opens it in the shell.
            string path = Obremex.CommonLib.IO.Path.getPhysicalPath(Global.config.getValue("savefolder"));
            if (string.IsNullOrEmpty(path)) { return; }

            if (Directory.Exists(path))
            {
                Process.Start(path);
            }
            else
            {
                MessageBox.Show(path + "目录不存在");
            }
        }

        private void btnBatch_Click(object sender, EventArgs e)
        {
            New();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvTask.SelectedRows)
            {
                // The item is matched by its row reference; a row with no matching item is still
                // removed from the grid.
                MultiTaskItem item = listItems.GetValueByGroup("未完成").Find(i => i.dgvr == row);
                if (item != null)
                {
                    listItems.Remove(item.md5);
                }
                dgvTask.Rows.Remove(row);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Only the grid and listItems are cleared; GatherManager is not called, so tasks
            // already queued there are left as they are.
            dgvTask.Rows.Clear();
            listItems.Clear();
        }

        private void tbxUrl_MouseEnter(object sender, EventArgs e)
        {
            // Hovering focuses the box and selects its text, so a pasted URL replaces the old one.
            tbxUrl.Focus();
            tbxUrl.SelectAll();
        }
    }
}
