/*
 * A WinForms main window for an image download tool: the user picks a download template, enters an
 * input such as an address, and starts a gather job run by the GatherManager singleton.
 * MainForm_Load fills the template combo box through LoadLocalTemplate and starts the timers.
 * buttonStart_Click builds a Site from the selected Template, hands it to GatherManager and keeps
 * it in CurrentSite. timerCheck_Tick polls the manager's status and counters each second to update
 * the progress label, bar and buttons. Login, logout and license handlers change Global.Token and
 * Global.IsTrial, then reload the template list. Closing saves the config, logs out and cancels
 * work, and can start an updater download on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.MultiMedia;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.UI.WinForm;
using Obremex.CommonLib.Util;
using Obremex.Download.Album;
using Obremex.Download.Album.Others;
using Obremex.Download.Gather;
using Obremex.Download.MultiTask;
using Obremex.Framework.UI.WinForm;
using Obremex.CommonLib.Hardware;
using System.Linq;
using Obremex.Download.General;
namespace Obremex.Download
{
    /// <summary>
    /// Most state that handlers share goes through CurrentSite, showResult, isLaunchUpdate and the
    /// captions of buttonStart and buttonPause. The start handler and the status tick compare those
    /// captions to fixed strings to decide what to do next.
    /// </summary>
    public class MainForm : Form
    {
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        static extern int ExitWindowsEx( int uFlags, int dwReserved);
        private SingleThreadManager _stTemplate=new SingleThreadManager();
        #region 线程状态变量
        protected Object eventLock = new Object();
        protected Int32 _countDeal = 0;
        protected bool _IsNeedReloadTemplate = false;
        private object _spiderRegexLock = new object();
        /// <summary>
        /// The Site of the most recent start; it stays null until the first download starts, and
        /// while it is null timerCheck_Tick does nothing. It is also the source of the cc value and
        /// request headers that the next start reuses.
        /// </summary>
        private Obremex.Download.Album.Site CurrentSite;       
        /// <summary>
        /// A child form shown in this window's client area by TemplateEventCallbackFunction;
        /// MainForm_Load turns it into a non-top-level control parented to this form.
        /// </summary>
        private ShowForm _showForm = new ShowForm();
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container owns the timers and the tooltip, so disposing it stops the
            // timers along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Obremex.Download.MainForm));
            this.label1 = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonPause = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.timerCheckStatus = new System.Windows.Forms.Timer(this.components);
            this.cbxTemplate = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbxSaveFolder = new System.Windows.Forms.TextBox();
            this.btnOpenFolder = new System.Windows.Forms.Button();
            this.panelFile = new System.Windows.Forms.Panel();
            this.btnSelectSaveFolder = new System.Windows.Forms.Button();
            this.lblUserInputTip = new System.Windows.Forms.Label();
            this.tbxUserInput = new System.Windows.Forms.TextBox();
            this.llUpdateLicense = new System.Windows.Forms.LinkLabel();
            this.lblFreeDiskSpace = new System.Windows.Forms.Label();
            this.llSoftwareUpdate = new System.Windows.Forms.LinkLabel();
            this.lblProgressInfo = new System.Windows.Forms.Label();
            this.tSmartProgressBar1 = new Obremex.ThirdPart.WinForm.Control.TSmartProgressBar();
            this.lvBuyTemplate = new System.Windows.Forms.ListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chExpireDate = new System.Windows.Forms.ColumnHeader();
            this.chRemark = new System.Windows.Forms.ColumnHeader();
            this.chRemainDays = new System.Windows.Forms.ColumnHeader();
            this.timerCheckOther = new System.Windows.Forms.Timer(this.components);
            this.llLogin = new System.Windows.Forms.LinkLabel();
            this.wbAD = new System.Windows.Forms.WebBrowser();
            this.toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.会员功能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFeedback = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiModifyPassword = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.更多功能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOpenAppFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiViewLog = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLiveUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiWebSite = new System.Windows.Forms.ToolStripMenuItem();
            this.llHelp = new System.Windows.Forms.LinkLabel();
            this.llPrivateSetting = new System.Windows.Forms.LinkLabel();
            this.tsmiBuy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMultiTask = new System.Windows.Forms.ToolStripMenuItem();
            this.panelFile.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(41, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "下载模板";
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(302, 145);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(70, 23);
            this.buttonStart.TabIndex = 3;
            this.buttonStart.Text = "开始下载";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonPause
            // 
            this.buttonPause.Enabled = false;
            this.buttonPause.Location = new System.Drawing.Point(378, 145);
            this.buttonPause.Name = "buttonPause";
            this.buttonPause.Size = new System.Drawing.Size(70, 23);
            this.buttonPause.TabIndex = 4;
            this.buttonPause.Text = "暂  停";
            this.buttonPause.UseVisualStyleBackColor = true;
            this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click_1);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timerCheckStatus
            // 
            this.timerCheckStatus.Interval = 1000;
            this.timerCheckStatus.Tick += new System.EventHandler(this.timerCheck_Tick);
            // 
            // cbxTemplate
            // 
            this.cbxTemplate.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cbxTemplate.DropDownHeight = 280;
            this.cbxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTemplate.FormattingEnabled = true;
            this.cbxTemplate.IntegralHeight = false;
            this.cbxTemplate.Location = new System.Drawing.Point(100, 32);
            this.cbxTemplate.Name = "cbxTemplate";
            this.cbxTemplate.Size = new System.Drawing.Size(176, 22);
            this.cbxTemplate.TabIndex = 1;
            this.cbxTemplate.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxTemplate_DrawItem);
            this.cbxTemplate.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.cbxTemplate_MeasureItem);
            this.cbxTemplate.SelectedIndexChanged += new System.EventHandler(this.cbxTemplate_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(4, 7);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 18;
            this.label7.Text = "保存目录";
            // 
            // tbxSaveFolder
            // 
            this.tbxSaveFolder.BackColor = System.Drawing.SystemColors.Window;
            this.tbxSaveFolder.Location = new System.Drawing.Point(63, 4);
            this.tbxSaveFolder.Name = "tbxSaveFolder";
            this.tbxSaveFolder.ReadOnly = true;
            this.tbxSaveFolder.Size = new System.Drawing.Size(348, 21);
            this.tbxSaveFolder.TabIndex = 19;
            this.tbxSaveFolder.TextChanged += new System.EventHandler(this.tbxSaveFolder_TextChanged);
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Location = new System.Drawing.Point(454, 145);
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new System.Drawing.Size(70, 23);
            this.btnOpenFolder.TabIndex = 5;
            this.btnOpenFolder.Text = "打开目录";
            this.btnOpenFolder.UseVisualStyleBackColor = true;
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // panelFile
            // 
            this.panelFile.Controls.Add(this.tbxSaveFolder);
            this.panelFile.Controls.Add(this.label7);
            this.panelFile.Controls.Add(this.btnSelectSaveFolder);
            this.panelFile.Location = new System.Drawing.Point(37, 82);
            this.panelFile.Name = "panelFile";
            this.panelFile.Size = new System.Drawing.Size(493, 29);
            this.panelFile.TabIndex = 20;
            // 
            // btnSelectSaveFolder
            // 
            this.btnSelectSaveFolder.Location = new System.Drawing.Point(417, 2);
            this.btnSelectSaveFolder.Name = "btnSelectSaveFolder";
            this.btnSelectSaveFolder.Size = new System.Drawing.Size(70, 23);
            this.btnSelectSaveFolder.TabIndex = 2;
            this.btnSelectSaveFolder.Text = "更改目录";
            this.btnSelectSaveFolder.UseVisualStyleBackColor = true;
            this.btnSelectSaveFolder.Click += new System.EventHandler(this.btnSelectSaveFolder_Click);
            // 
            // lblUserInputTip
            // 
            this.lblUserInputTip.AutoSize = true;
            this.lblUserInputTip.Location = new System.Drawing.Point(41, 61);
            this.lblUserInputTip.Name = "lblUserInputTip";
            this.lblUserInputTip.Size = new System.Drawing.Size(53, 12);
            this.lblUserInputTip.TabIndex = 18;
            this.lblUserInputTip.Text = "下载地址";
            this.lblUserInputTip.MouseEnter += new System.EventHandler(this.lblUserInputTip_MouseEnter);
            this.lblUserInputTip.MouseLeave += new System.EventHandler(this.lblUserInputTip_MouseLeave);
            // 
            // tbxUserInput
            // 
            this.tbxUserInput.Location = new System.Drawing.Point(100, 58);
            this.tbxUserInput.Name = "tbxUserInput";
            this.tbxUserInput.Size = new System.Drawing.Size(424, 21);
            this.tbxUserInput.TabIndex = 0;
            this.tbxUserInput.MouseEnter += new System.EventHandler(this.tbxStartURL_MouseEnter);
            // 
            // llUpdateLicense
            // 
            this.llUpdateLicense.BackColor = System.Drawing.Color.FromArgb(123,158,189);
            this.llUpdateLicense.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llUpdateLicense.LinkColor = System.Drawing.Color.White;
            this.llUpdateLicense.Location = new System.Drawing.Point(523, 251);
            this.llUpdateLicense.Name = "llUpdateLicense";
            this.llUpdateLicense.Padding = new System.Windows.Forms.Padding(0, 3, 1, 1);
            this.llUpdateLicense.Size = new System.Drawing.Size(16, 56);
            this.llUpdateLicense.TabIndex = 23;
            this.llUpdateLicense.TabStop = true;
            this.llUpdateLicense.Text = "更新证书";
            this.llUpdateLicense.Visible = false;
            this.llUpdateLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llUpdateLicense_LinkClicked);
            // 
            // lblFreeDiskSpace
            // 
            this.lblFreeDiskSpace.ForeColor = System.Drawing.Color.FromArgb(98,98,98);
            this.lblFreeDiskSpace.Location = new System.Drawing.Point(37, 109);
            this.lblFreeDiskSpace.Name = "lblFreeDiskSpace";
            this.lblFreeDiskSpace.Size = new System.Drawing.Size(487, 21);
            this.lblFreeDiskSpace.TabIndex = 6;
            this.lblFreeDiskSpace.Text = "当前空间";
            this.lblFreeDiskSpace.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // llSoftwareUpdate
            // 
            this.llSoftwareUpdate.AutoSize = true;
            this.llSoftwareUpdate.ForeColor = System.Drawing.SystemColors.GrayText;
            this.llSoftwareUpdate.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llSoftwareUpdate.LinkColor = System.Drawing.Color.FromArgb(98, 98, 98);
            this.llSoftwareUpdate.Location = new System.Drawing.Point(41, 328);
            this.llSoftwareUpdate.Name = "llSoftwareUpdate";
            this.llSoftwareUpdate.Size = new System.Drawing.Size(53, 12);
            this.llSoftwareUpdate.TabIndex = 25;
            this.llSoftwareUpdate.TabStop = true;
            this.llSoftwareUpdate.Text = "软件更新";
            this.llSoftwareUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSoftwareUpdate_LinkClicked);
            // 
            // lblProgressInfo
            // 
            this.lblProgressInfo.AutoSize = true;
            this.lblProgressInfo.ForeColor = System.Drawing.Color.FromArgb(98,98,98);
            this.lblProgressInfo.Location = new System.Drawing.Point(43, 132);
            this.lblProgressInfo.Name = "lblProgressInfo";
            this.lblProgressInfo.Size = new System.Drawing.Size(53, 12);
            this.lblProgressInfo.TabIndex = 14;
            this.lblProgressInfo.Text = "进度信息";
            // 
            // tSmartProgressBar1
            // 
            this.tSmartProgressBar1.Location = new System.Drawing.Point(43, 150);
            this.tSmartProgressBar1.Name = "tSmartProgressBar1";
            this.tSmartProgressBar1.ProgressBarBoderStyle = Obremex.ThirdPart.WinForm.Control.TProgressBarBorderStyle.None;
            this.tSmartProgressBar1.ProgressBarFillColor = System.Drawing.Color.FromArgb(49, 105, 198);
            this.tSmartProgressBar1.ProgressBarPercent = false;
            this.tSmartProgressBar1.Size = new System.Drawing.Size(250, 10);
            this.tSmartProgressBar1.TabIndex = 29;
            // 
            // lvBuyTemplate
            // 
            this.lvBuyTemplate.BackColor = SystemColors.Window;
            this.lvBuyTemplate.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chExpireDate,
            this.chRemainDays,
            this.chRemark});
            this.lvBuyTemplate.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lvBuyTemplate.FullRowSelect = true;
            this.lvBuyTemplate.GridLines = true;
            this.lvBuyTemplate.Location = new System.Drawing.Point(43, 171);
            this.lvBuyTemplate.Name = "lvBuyTemplate";
            this.lvBuyTemplate.Size = new System.Drawing.Size(481, 146);
            this.lvBuyTemplate.TabIndex = 22;
            this.lvBuyTemplate.UseCompatibleStateImageBehavior = false;
            this.lvBuyTemplate.View = System.Windows.Forms.View.Details;
            this.lvBuyTemplate.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lvBuyTemplate_DrawColumnHeader);
            this.lvBuyTemplate.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lvBuyTemplate_DrawItem);
            this.lvBuyTemplate.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lvBuyTemplate_DrawSubItem);
            // 
            // chName
            // 
            this.chName.Text = "模板名称";
            this.chName.Width = 100;
            // 
            // chExpireDate
            // 
            this.chExpireDate.Text = "有效期截止";
            this.chExpireDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chExpireDate.Width = 65;
            // 
            // chRemainDays
            // 
            this.chRemainDays.Text = "剩余天数";
            this.chRemainDays.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chRemainDays.Width = 65;
            // 
            // chRemark
            // 
            this.chRemark.Text = "说明";
            this.chRemark.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chRemark.Width = 230;
            // 
            // timerCheckOther
            // 
            this.timerCheckOther.Interval = 60000;
            this.timerCheckOther.Tick += new System.EventHandler(this.timerCheckOther_Tick);
            // 
            // llLogin
            // 
            this.llLogin.AutoSize = true;
            this.llLogin.ForeColor = System.Drawing.SystemColors.GrayText;
            this.llLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llLogin.LinkColor = System.Drawing.Color.FromArgb(0, 117, 232);
            this.llLogin.Location = new System.Drawing.Point(495, 38);
            this.llLogin.Name = "llLogin";
            this.llLogin.Size = new System.Drawing.Size(29, 12);
            this.llLogin.TabIndex = 25;
            this.llLogin.TabStop = true;
            this.llLogin.Text = "登录";
            this.llLogin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.llLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLogin_LinkClicked);
            // 
            // wbAD
            // 
            this.wbAD.IsWebBrowserContextMenuEnabled = false;
            this.wbAD.Location = new System.Drawing.Point(338, 326);
            this.wbAD.Margin = new System.Windows.Forms.Padding(0);
            this.wbAD.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbAD.Name = "wbAD";
            this.wbAD.ScrollBarsEnabled = false;
            this.wbAD.Size = new System.Drawing.Size(186, 20);
            this.wbAD.TabIndex = 30;
            this.wbAD.TabStop = false;
            this.wbAD.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.wbAD_DocumentCompleted);
            // 
            // toolTipHelp
            // 
            this.toolTipHelp.AutomaticDelay = 9999999;
            this.toolTipHelp.AutoPopDelay = 9999999;
            this.toolTipHelp.InitialDelay = 500;
            this.toolTipHelp.ReshowDelay = 100;
            this.toolTipHelp.ShowAlways = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.会员功能ToolStripMenuItem,
            this.tsmiSetting,
            this.tsmiMultiTask,
            this.tsmiBuy,
            this.更多功能ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(577, 25);
            this.menuStrip1.TabIndex = 31;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 会员功能ToolStripMenuItem
            // 
            this.会员功能ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFeedback,
            this.tsmiModifyPassword});
            this.会员功能ToolStripMenuItem.Name = "会员功能ToolStripMenuItem";
            this.会员功能ToolStripMenuItem.Size = new System.Drawing.Size(68, 21);
            this.会员功能ToolStripMenuItem.Text = "会员功能";
            // 
            // tsmiFeedback
            // 
            this.tsmiFeedback.Name = "tsmiFeedback";
            this.tsmiFeedback.Size = new System.Drawing.Size(124, 22);
            this.tsmiFeedback.Text = "反馈意见";
            this.tsmiFeedback.Click += new System.EventHandler(this.tsmiFeedback_Click);
            // 
            // tsmiModifyPassword
            // 
            this.tsmiModifyPassword.Name = "tsmiModifyPassword";
            this.tsmiModifyPassword.Size = new System.Drawing.Size(124, 22);
            this.tsmiModifyPassword.Text = "修改密码";
            this.tsmiModifyPassword.Click += new System.EventHandler(this.tsmiModifyPassword_Click);
            // 
            // tsmiSetting
            // 
            this.tsmiSetting.Name = "tsmiSetting";
            this.tsmiSetting.Size = new System.Drawing.Size(44, 21);
            this.tsmiSetting.Text = "设置";
            this.tsmiSetting.Click += new System.EventHandler(this.tsmiSetting_Click);
            // 
            // 更多功能ToolStripMenuItem
            // 
            this.更多功能ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiOpenAppFolder,
            this.tsmiViewLog,
            this.tsmiLiveUpdate,
            this.tsmiWebSite});
            this.更多功能ToolStripMenuItem.Name = "更多功能ToolStripMenuItem";
            this.更多功能ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.更多功能ToolStripMenuItem.Text = "帮助";
            // 
            // tsmiOpenAppFolder
            // 
            this.tsmiOpenAppFolder.Name = "tsmiOpenAppFolder";
            this.tsmiOpenAppFolder.Size = new System.Drawing.Size(148, 22);
            this.tsmiOpenAppFolder.Text = "打开程序目录";
            this.tsmiOpenAppFolder.Click += new System.EventHandler(this.tsmiOpenAppFolder_Click);
            // 
            // tsmiViewLog
            // 
            this.tsmiViewLog.Name = "tsmiViewLog";
            this.tsmiViewLog.Size = new System.Drawing.Size(148, 22);
            this.tsmiViewLog.Text = "查看操作日志";
            this.tsmiViewLog.Click += new System.EventHandler(this.tsmiViewLog_Click);
            // 
            // tsmiLiveUpdate
            // 
            this.tsmiLiveUpdate.Name = "tsmiLiveUpdate";
            this.tsmiLiveUpdate.Size = new System.Drawing.Size(148, 22);
            this.tsmiLiveUpdate.Text = "在线升级程序";
            this.tsmiLiveUpdate.Click += new System.EventHandler(this.tsmiLiveUpdate_Click);
            // 
            // tsmiWebSite
            // 
            this.tsmiWebSite.Name = "tsmiWebSite";
            this.tsmiWebSite.Size = new System.Drawing.Size(148, 22);
            this.tsmiWebSite.Text = "访问官方网站";
            this.tsmiWebSite.Click += new System.EventHandler(this.tsmiWebSite_Click);
            // 
            // llHelp
            // 
            this.llHelp.AutoSize = true;
            this.llHelp.ForeColor = System.Drawing.SystemColors.GrayText;
            this.llHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llHelp.LinkColor = System.Drawing.Color.FromArgb(0, 117, 232);
            this.llHelp.Location = new System.Drawing.Point(280, 38);
            this.llHelp.Name = "llHelp";
            this.llHelp.Size = new System.Drawing.Size(29, 12);
            this.llHelp.TabIndex = 25;
            this.llHelp.TabStop = true;
            this.llHelp.Text = "帮助";
            this.llHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llHelp_LinkClicked);
            // 
            // llPrivateSetting
            // 
            this.llPrivateSetting.AutoSize = true;
            this.llPrivateSetting.ForeColor = System.Drawing.SystemColors.GrayText;
            this.llPrivateSetting.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llPrivateSetting.LinkColor = System.Drawing.Color.FromArgb(0, 117, 232);
            this.llPrivateSetting.Location = new System.Drawing.Point(315, 38);
            this.llPrivateSetting.Name = "llPrivateSetting";
            this.llPrivateSetting.Size = new System.Drawing.Size(53, 12);
            this.llPrivateSetting.TabIndex = 25;
            this.llPrivateSetting.TabStop = true;
            this.llPrivateSetting.Text = "模板设置";
            this.llPrivateSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llPrivateSetting_LinkClicked);
            // 
            // tsmiBuy
            // 
            this.tsmiBuy.Name = "tsmiBuy";
            this.tsmiBuy.Size = new System.Drawing.Size(44, 21);
            this.tsmiBuy.Text = "购买";
            this.tsmiBuy.Click += new System.EventHandler(this.tsmiBuy_Click);
            // 
            // tsmiMultiTask
            // 
            this.tsmiMultiTask.Name = "tsmiMultiTask";
            this.tsmiMultiTask.Size = new System.Drawing.Size(80, 21);
            this.tsmiMultiTask.Text = "多任务下载";
            this.tsmiMultiTask.Click += new System.EventHandler(this.tsmiMultiTask_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(577, 352);
            this.Controls.Add(this.wbAD);
            this.Controls.Add(this.lvBuyTemplate);
            this.Controls.Add(this.llUpdateLicense);
            this.Controls.Add(this.tSmartProgressBar1);
            this.Controls.Add(this.llPrivateSetting);
            this.Controls.Add(this.llHelp);
            this.Controls.Add(this.llLogin);
            this.Controls.Add(this.llSoftwareUpdate);
            this.Controls.Add(this.tbxUserInput);
            this.Controls.Add(this.btnOpenFolder);
            this.Controls.Add(this.lblUserInputTip);
            this.Controls.Add(this.cbxTemplate);
            this.Controls.Add(this.lblProgressInfo);
            this.Controls.Add(this.lblFreeDiskSpace);
            this.Controls.Add(this.buttonPause);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelFile);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "天喜商家图片采集助手";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.panelFile.ResumeLayout(false);
            this.panelFile.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonPause;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// Ticks every 1000 ms and drives timerCheck_Tick, which reflects GatherManager progress on
        /// screen.
        /// </summary>
        private System.Windows.Forms.Timer timerCheckStatus;
        /// <summary>
        /// Uses OwnerDrawVariable, so each row's height comes from cbxTemplate_MeasureItem and its
        /// text from cbxTemplate_DrawItem.
        /// </summary>
        private System.Windows.Forms.ComboBox cbxTemplate;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbxSaveFolder;
        private System.Windows.Forms.Button btnOpenFolder;
        private System.Windows.Forms.Panel panelFile;
        private System.Windows.Forms.Button btnSelectSaveFolder;
        private System.Windows.Forms.Label lblUserInputTip;
        private System.Windows.Forms.TextBox tbxUserInput;
        private System.Windows.Forms.LinkLabel llUpdateLicense;
        private System.Windows.Forms.Label lblFreeDiskSpace;
        private System.Windows.Forms.LinkLabel llSoftwareUpdate;
        private System.Windows.Forms.Label lblProgressInfo;
        private Obremex.ThirdPart.WinForm.Control.TSmartProgressBar tSmartProgressBar1;
        private System.Windows.Forms.ListView lvBuyTemplate;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.ColumnHeader chExpireDate;
        private System.Windows.Forms.ColumnHeader chRemark;
        private System.Windows.Forms.ColumnHeader chRemainDays;
        /// <summary>
        /// Ticks every 60000 ms for the free-space refresh and the offline check in
        /// timerCheckOther_Tick.
        /// </summary>
        private System.Windows.Forms.Timer timerCheckOther;
        private System.Windows.Forms.LinkLabel llLogin;
        /// <summary>
        /// Shows a small remote page; its DocumentCompleted event also triggers the software
        /// version check.
        /// </summary>
        private System.Windows.Forms.WebBrowser wbAD;
        /// <summary>
        /// The designer sets very long delays on this tooltip, so the balloon hints shown after a
        /// download stay up until another Show or Hide replaces them.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipHelp;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetting;
        private System.Windows.Forms.LinkLabel llHelp;
        private System.Windows.Forms.LinkLabel llPrivateSetting;
        private System.Windows.Forms.ToolStripMenuItem 更多功能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenAppFolder;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewLog;
        private System.Windows.Forms.ToolStripMenuItem 会员功能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiFeedback;
        private System.Windows.Forms.ToolStripMenuItem tsmiModifyPassword;
        private System.Windows.Forms.ToolStripMenuItem tsmiLiveUpdate;
        private System.Windows.Forms.ToolStripMenuItem tsmiWebSite;
        private System.Windows.Forms.ToolStripMenuItem tsmiBuy;
        private System.Windows.Forms.ToolStripMenuItem tsmiMultiTask;

        public MainForm()
        { 
            // Windows 窗体设计器支持所必需的
            InitializeComponent();
        }
        #region 帮助子程序
        private void MainForm_Load(object sender, System.EventArgs e)
        {

            // A Form must stop being top-level before it can take a Parent; otherwise WinForms
            // rejects the assignment.
            _showForm.TopLevel = false;
            _showForm.Parent = this;

            timer1.Start();
            timerCheckStatus.Start();
            setTitle();
            Global.config.getValue("TemplateTypeName");
            // Licenses are checked only in the full version; a trial session lists templates
            // without the license check.
            LoadLocalTemplate(!Global.IsTrial);
            if(!Global.IsTrial)
            if (!string.IsNullOrEmpty(Global.Token) && !Global.IsTrial)
            {
                // The caption only reflects the login state; llLogin_LinkClicked decides between
                // login and logout from Global.Token and Global.IsTrial, not from this text.
                llLogin.Text = "账号管理";
            }
            // Restores the last input saved by SaveConfig.
            tbxUserInput.Text = Global.config.getValue("userInput");
            timerCheckOther.Start();

            // When this page finishes loading, wbAD_DocumentCompleted runs and starts the version
            // check.
            wbAD.Navigate("http://www.vendor.example/ThirdPart/Ad/ImageDownload.htm");

            // The RequestHelper task started here is stopped again in MainForm_FormClosing.
            RequestHelper.Instance.LaunchTask();
        }

        private void setTitle()
        {
            string authorTip = "";
            if (Global.IsTrial)
            {
                authorTip = "试用版本";
            }
            else
            {
                authorTip = "正式版本";
            }
            this.Text = string.Format("{0}V{1} {2}", Application.ProductName, Application.ProductVersion, authorTip);

        }
        private void LoadLocalTemplate(bool isCheckLicense)
        {
            
            // On an empty result the method returns before touching the combo box, so the previous
            // binding and list rows stay as they were.
            var templates = Template.GetUsableTemplate(isCheckLicense, false);
            if (templates.Count == 0)
            {
                MessageBox.Show("未找到程序模板，请重新安装！");
                return;
            }
            // Changing DataSource can fire SelectedIndexChanged, which runs
            // cbxTemplate_SelectedIndexChanged and updates the help link, input label and button
            // caption.
            cbxTemplate.DataSource = templates;
            cbxTemplate.DisplayMember = "Name";
            cbxTemplate.ValueMember = "Number";
            // Matches against ValueMember, the template Number saved by buttonStart_Click or the
            // login handlers. When no item matches, the null check below falls back to the first
            // template.
            cbxTemplate.SelectedValue = Global.config.getValue("TemplateTypeName"); ;

            panelFile.Visible = false;
            if (cbxTemplate.SelectedItem == null)
            {
                cbxTemplate.SelectedIndex = 0;
            }
            Template tempTemplate = cbxTemplate.SelectedItem as Template;
            string tempSaveType = tempTemplate.ResourceSaveType;
            // The null, empty and default cases share one body, so only the exact value "File"
            // takes the other branch. That branch leaves panelFile hidden and shows a notice
            // instead.
            switch (tempSaveType)
            {
                case null:
                case "":
                default:
                    {
                        panelFile.Visible = true;
                        if (string.IsNullOrEmpty(Global.config.getValue("savefolder")))
                        {
                            // When no folder is configured, a relative default folder name is
                            // stored first so the text box gets a value.
                            Global.config.setValue("savefolder", "图片下载", false);
                        }
                        // Assigning Text fires tbxSaveFolder_TextChanged, which refreshes the
                        // free-space label.
                        tbxSaveFolder.Text = Global.config.getValue("savefolder");
                        break;
                    }
                case "File":
                    {
                        MessageBox.Show("暂未开通该功能");
                        break;
                    }
            }
            checkReg();

            // Rebuilds the rows in the column order name, expiry date, remaining days, remark,
            // which matches the AddRange order in InitializeComponent.
            lvBuyTemplate.Items.Clear();
            foreach (Template template in templates)
            {
                ListViewItem item = null;
                if (template.HasLicense() && isCheckLicense)
                {
                    item = lvBuyTemplate.Items.Add(template.Name);
                    DateTime expireDate = template.GetExpireDate();
                    item.SubItems.Add(expireDate.ToString("yyyy-MM-dd"));
                    // TimeSpan.Days truncates toward zero. Expiry 10 days and 3 hours after
                    // RealTime shows "10天". An expiry 3 hours in the past gives Days 0, so it
                    // still shows "0天" rather than the expired text.
                    int remainDays = (expireDate - Global.RealTime).Days;
                    string remainDaysTemp = remainDays >= 0 ? remainDays + "天" : "已过期";
                    item.SubItems.Add(remainDaysTemp);
                }
                else
                {
                    // For templates without a license the asterisk is removed from the name, and
                    // both the date and days cells get the "not purchased" text.
                    item = lvBuyTemplate.Items.Add(template.Name.Replace("*", ""));
                    item.SubItems.Add("尚未购买");
                    item.SubItems.Add("尚未购买");
                }
                item.SubItems.Add(template.Remark);
            }
        }
        /// <summary>
        /// 检查是否已经注册
        /// </summary>
        public bool IsReg()
        {
            // No site exists before the first start, so nothing counts as registered until then.
            if (CurrentSite == null)
            {
                return false;
            }
            return Global.Instance.IsReg(CurrentSite.CurrentTemplate.Name);
        }

        public void checkReg()
        {
            IsReg();
        }
        #endregion
        #region 界面操作子程序
        private void buttonStart_Click(object sender, System.EventArgs e)
        {
            // The same button starts and stops. It acts as a stop button only while its caption
            // equals this exact string, which the end of this method sets; a template caption from
            // cbxTemplate_SelectedIndexChanged or the Abort branch's caption leave it in start
            // mode.
            if (buttonStart.Text == "停止下载")
            {

                if (MessageBox.Show("确定要停止下载吗？", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    this.Stop(true);
                }
                return;
            }
            {
                Template template = cbxTemplate.SelectedItem as Template;
                if (template == null)
                {
                    MessageBox.Show("请选择下载模板！");
                    return;
                }
                // A missing license does not block the start: the notice about the trial limit
                // appears and the run continues.
                if (!template.HasLicense())
                {
                    MessageBox.Show(string.Format("抱歉，当前帐号试用期内（{0}天）每次仅下载5张图片，如需更多内容请购买授权", Global.Instance.TrialCount));
                }
                // Remembers the chosen template Number so LoadLocalTemplate can select it again
                // next time.
                Global.config.setValue("TemplateTypeName", template.Number,true);

                Site site = null;
                // The first start creates a fresh site. Later starts pass the previous site's cc
                // and copy its request headers into the new one.
                if (CurrentSite == null)
                {
                    site =template.CreateSiteInstance(template.Number, null);
                }
                else
                {
                    site = template.CreateSiteInstance(template.Number, CurrentSite.cc);
                    site.webRequest.Headers = CurrentSite.webRequest.Headers;
                }
                // Init receives the raw user input; a false result stops the start before anything
                // is queued.
                if (!site.Init(tbxUserInput.Text))
                {
                    MessageBox.Show("操作失败，请尝试重启或重装程序！");
                    tbxUserInput.Focus();
                    return;
                }
                // A failed login returns without a message of its own.
                if (site.IsNeedLogin)
                    if (!site.Login(""))
                    {
                        return;
                    }
                // The full list is stored on the site, but only the first URL goes into the queued
                // task item.
                List<string> startUrls = site.getStartURL(tbxUserInput.Text);
                if (startUrls.Count == 0)
                {
                    MessageBox.Show("操作失败，请尝试重启或重装程序！");
                    return;
                }

                String N = Global.config.getValue("IntervalSelect");
                if (!String.IsNullOrEmpty(N)) int.Parse(N);

                // Clearing showResult lets the Over branch of timerCheck_Tick show its end-of-run
                // dialog once for this run.
                showResult = false;
                site.StartUrls = startUrls;
                // Setting CurrentSite before Begin lets the status timer start reporting on this
                // site from its next tick.
                CurrentSite = site;
                MultiTaskItem item = new MultiTaskItem();
                item.site = site;
                item.url= startUrls[0];
                // The task is queued before Begin is called, so the manager starts with this item
                // already in its list.
                GatherManager.Instance.AddTask(item);
                GatherManager.Instance.Begin();
                String lastTime = Global.config.getValue("DownCompleteSelect"); // 完成后
                if (!String.IsNullOrEmpty(lastTime))
                {
                    int t = int.Parse(lastTime);
                }

                // Saves the input so it is restored on the next launch.
                SaveConfig();
                buttonPause.Enabled = true;
                // This caption is the one compared at the top of the method to switch the button
                // into stop mode.
                buttonStart.Text = "停止下载";

            }
        }
        /// <summary>
        /// Set once the Over branch of timerCheck_Tick has shown its result dialog, so the dialog
        /// does not appear again on later ticks of the same run.
        /// </summary>
        bool showResult = false;
        /// <summary>
        /// Cancels the gather job in both cases. A manual stop disables the start button, which the
        /// Abort branch of timerCheck_Tick enables again. The other path writes the trial-limit
        /// text that includes Global.Instance.TrialCount.
        /// </summary>
        private void Stop(bool isManualStop)
        {
            GatherManager.Instance.Cancel(false);
            if (isManualStop)
            {
                lblProgressInfo.Text = "用户停止了下载";
                buttonStart.Enabled = false;
                return;
            }
            lblProgressInfo.Text = string.Format("共 试用期数量达到{0}份，停止下载 ", Global.Instance.TrialCount);

        }

        private void buttonPause_Click(object sender, System.EventArgs e)
        {
            GatherManager.Instance.Pause();
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {

        }
        #endregion

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // isLaunchUpdate is set by LiveUpdate and cleared again if the user cancels the close,
            // so this runs only after a confirmed update close.
            if (isLaunchUpdate)
            {
                stmUpdate.EnableRun = true;
                // ExecuteCallbackFunction runs on stmUpdate's thread rather than the closing UI
                // thread.
                stmUpdate.CreateThread(null, ExecuteCallbackFunction, this, null);
                stmUpdate.Start();
            }
        }

        private bool ExecuteCallbackFunction(object param)
        {
            // Downloads the updater from a fixed address with the product code to updateTemp.exe
            // in the startup folder, then launches it. A failed download shows a message telling
            // the user to fetch the program manually.
            String url = "https://auth.vendor.example/ThirdPart/TestDownExe.aspx?ProductCode=" + Global.ProductCode;
            string destFilePath = string.Format("{0}\\updateTemp.exe", Application.StartupPath);

            PIWebRequest request = new PIWebRequest();
            if (request.Download2File(url, destFilePath, 2))
            {
                System.Diagnostics.Process.Start(destFilePath);
            }
            else
            {
                MessageBox.Show("下载失败，请访问官方网站重新下载！");
            }

            return false;
        }
        SingleThreadManager stmUpdate = new SingleThreadManager();
        /// <summary>
        /// Set by LiveUpdate. It changes the closing prompt, is read by MainForm_FormClosed, and is
        /// cleared when the user cancels the close.
        /// </summary>
        bool isLaunchUpdate = false;
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves first, so the input is stored even if the user then cancels the close.
            SaveConfig();

            String title = "";
            if (isLaunchUpdate)
            {
                title = "确定要立即更新IMG吗？";
            }
            else
            {
                title = "确定要退出吗？";
            }

            // Answering No cancels the close and drops any pending update, so a later ordinary
            // close will not start the updater.
            if (MessageBox.Show(title, "", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                isLaunchUpdate = false;
                e.Cancel = true;
                return;
            }
            // Logs out, cancels the gather job and stops the RequestHelper task started in
            // MainForm_Load, in that order.
            User.Instance.Logout(Global.Token);
            GatherManager.Instance.Cancel(false);
            RequestHelper.Instance.stop();
        }


        protected void AddMessage(string msg)
        {
        }

        private void cbxDealType_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void cbxPlugIn_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Only the user input is set here; other values changed through setValue elsewhere are
        /// written by the same save call.
        /// </summary>
        private void SaveConfig()
        {
            Global.config.setValue("userInput", tbxUserInput.Text,false);
            Global.config.save(false);
        }

        private void llTaoBao_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://shop.vendor.example");
        }

        private void btnRegister_Click(object sender, System.EventArgs e)
        {
        }

        private void btnCallSetting_Click(object sender, System.EventArgs e)
        {
        }

        private void cbxPlugIn_SelectedIndexChanged_1(object sender, System.EventArgs e)
        {
        }
       
        private void btnPreDownload_Click(object sender, EventArgs e)
        {
        }

        private void cbxTemplate_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The template Number "HelpAsk" acts as a menu entry: choosing it opens the help page
            // on the official site, and no other control changes.
            Template template= cbxTemplate.SelectedItem as Template;
            if (template == null) return;
            if (template.Number == "HelpAsk")
            {
                String url = string.Format("{0}/help", Global.OfficalWebsite);
                Process.Start(url);
                return;
            }
            // The help link is shown only when the template has a HelpUrl; llHelp_LinkClicked
            // opens that address.
            if(string.IsNullOrEmpty(template.HelpUrl))
            {
                llHelp.Visible = false;
            }else
            {
                llHelp.Visible = true;
            }
            // The template settings link is shown only when the template names one, and that name
            // becomes its caption.
            llPrivateSetting.Visible = !string.IsNullOrEmpty(template.SettingShowName);
            llPrivateSetting.Text = template.SettingShowName;
            var userInputText = template.UserInputText;
            // The label keeps its previous text when the template supplies none. It turns blue
            // when the template has a tip, which lblUserInputTip_MouseEnter shows on hover.
            if (!string.IsNullOrEmpty(userInputText))
            {
                lblUserInputTip.Text = userInputText;
                if (!string.IsNullOrEmpty(template.UserInputTip))
                {
                    lblUserInputTip.ForeColor = Color.FromArgb(0, 117, 232);
                }
                else
                {
                    lblUserInputTip.ForeColor = SystemColors.ControlText;
                }
            }

            var buttonShowName = template.ButtonShowName;
            // A template caption replaces the start button text; buttonStart_Click then treats the
            // button as a start button because the caption differs from the stop caption.
            if (!string.IsNullOrEmpty(buttonShowName))
            {
                buttonStart.Text = buttonShowName;
            }
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
        }

        private void btnOpenFolder_Click(object sender, System.EventArgs e)
        {
            String savepath = "";
            // A leading ":" marks a path relative to the program, which getPhysicalPath resolves.
            // Other text, such as the relative default name, is used as it is and so resolves
            // against the process's current directory.
            if (tbxSaveFolder.Text.StartsWith(":"))
            {
                savepath =  Obremex.CommonLib.IO.Path.getPhysicalPath(tbxSaveFolder.Text);
            }
            else
            {
                savepath = tbxSaveFolder.Text;
            }
            // Once a site has run, its Name is added as a subfolder. For example "D:\pics" with
            // site name "X" opens "D:\pics\X".
            if (CurrentSite != null)
                if (!string.IsNullOrEmpty(CurrentSite.Name))
                {
                    savepath = savepath + "\\" + CurrentSite.Name;
                }
            if (string.IsNullOrEmpty(savepath)) return;
            if (System.IO.Directory.Exists(savepath))
            {
                System.Diagnostics.Process.Start(savepath);
            }
            else
            {
                MessageBox.Show(savepath + "目录不存在！");
            }
        }

        private void btnSelectSaveFolder_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new FolderBrowserDialog();
            String cutPath = Global.config.getValue("savefolder");

            // A path relative to the program is joined to the startup folder so the dialog opens
            // at the real location.
            if (cutPath.StartsWith(@":"))
            {
                fbd.SelectedPath = Application.StartupPath + cutPath;
            }
            else
            {
                fbd.SelectedPath = cutPath;
            }
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                // Setting Text refreshes the free-space label through TextChanged; the new folder
                // is written to disk on the next SaveConfig.
                tbxSaveFolder.Text = fbd.SelectedPath;
                Global.config.setValue("savefolder", tbxSaveFolder.Text,false);
            }
        }

        private void tbxStartURL_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void llAdvanceSetting_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
        }
        private void llRegister_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
        }

        private void buttonPause_Click_1(object sender, EventArgs e)
        {
            // The caption holds the pause state: pause while it reads the pause text, resume
            // otherwise, then flip it. timerCheck_Tick reads the same caption to add its paused
            // suffix.
            if (buttonPause.Text == "暂  停")
            {
                GatherManager.Instance.Pause();
            }
            else
            {
                GatherManager.Instance.Resume();
            }
            buttonPause.Text = buttonPause.Text == "暂  停" ? "继续下载" : "暂  停";
        }

        private void TemplateEventCallbackFunction(ThreadEvent threadEvent, object param)
        {
            // On Create the embedded form is placed 50 pixels right of and below the template
            // list's corner and shown on top. On Over only its IsOver flag is set.
            switch (threadEvent)
            {
                case ThreadEvent.Create:
                    {
                        #region new

                        _showForm.StartPosition = FormStartPosition.CenterScreen;
                        _showForm.Left = lvBuyTemplate.Left + 50;
                        _showForm.Top = lvBuyTemplate.Top + 50;
                        _showForm.BringToFront();
                        _showForm.Show();
                        #endregion
                        break;
                    }
                case ThreadEvent.Over:
                    {
                        _showForm.IsOver = true;
                        break;
                    }
            }
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
        }

        private void tbxSaveFolder_TextChanged(object sender, EventArgs e)
        {
            // Keeps the free-space label in step with the folder box, including assignments made
            // in code.
            CheckDiskFreeSpace();
        }

        private void lvBuyTemplate_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Headers get only their text drawn; items and subitems below fall back to default
            // drawing.
            e.DrawText();
        }

        private void lvBuyTemplate_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void lvBuyTemplate_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void llSoftwareUpdate_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Without a reachable official site the check is skipped; otherwise CheckVersion runs
            // with the prompt enabled, so a newer version can lead to LiveUpdate.
            if (!Global.Instance.OfficalSiteIsOK)
            {
                MessageBox.Show("链接官方网站失败，请访问官方网站检查新版本！");
                return;
            }
            CheckVersion(true);
        }

        private void llMachineCode_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
        }

        /// <summary>
        /// Runs every second. The first switch turns GatherManager.Instance.Status into album
        /// analysis text, or handles the Over and Abort end states and returns. The second switch
        /// turns the site's status into download progress. The final line joins both texts. Nothing
        /// happens until CurrentSite exists.
        /// </summary>
        private void timerCheck_Tick(object sender, EventArgs e)
        {
            if (CurrentSite == null)
            {
                return;
            }
            String albumInfo = "";
            String imageInfo = "";
            switch (GatherManager.Instance.Status)
            {
                // Prepare is also the state the Over and Abort branches reset to, so the label
                // they wrote stays until a new run changes the status.
                case GatherStatus.Prepare:
                    {
                        return;
                    }
                case GatherStatus.Spider:
                    {
                        if (CurrentSite != null)
                        {
                            if (CurrentSite.SelectedAlbums.Count > 0)
                            {
                                
                                // Analysis progress compares analysed albums with selected ones.
                                // With 3 of 8 done, 3*1.0/8*100 is 37.5, giving "分析进度37.5% 3/8".
                                int finishAlbumCount = CurrentSite.Albums.Count;
                                int albumCount = CurrentSite.SelectedAlbums.Count;
                                albumInfo = string.Format("分析进度{0}% {1}/{2}",
                                    Math.Round((finishAlbumCount * 1.0 / albumCount * 100), 2),
                                    finishAlbumCount, albumCount);
                            }
                            else
                            {
                                // Before any album is selected, only the preview count from the
                                // site is shown.
                                albumInfo = string.Format("分析中{0}个", CurrentSite.GetPreviewAlbumCount());
                            }
                        }

                        break;
                    }
                case GatherStatus.Download:
                    {

                        if (CurrentSite != null) albumInfo = string.Format("共分析{0}组图片，已勾选{1}组", CurrentSite.Albums.Count, CurrentSite.SelectedAlbums.Count);
                        break;

                    }

                case GatherStatus.Over:
                    {
                        // The end state is handled only after every worker has stopped; until then
                        // the tick returns and tries again a second later.
                        int workingCount = GatherManager.Instance.WorkingCount;
                        if (workingCount > 0)
                        {
                            return;
                        }
                         int finishCount = GatherManager.Instance.FinishedCount;
                        int failCount = GatherManager.Instance.FailedCount;
                        int filterCount = GatherManager.Instance.FilterCount;
                        tSmartProgressBar1.Maximum = 100;
                        tSmartProgressBar1.Value = 100;
                        lblProgressInfo.Text = string.Format(" 下载{0}个，失败{1}个，忽略{2}个", finishCount, failCount, filterCount);
                        buttonPause.Enabled = false;
                        buttonStart.Text = "开始下载";

                        // An empty setting counts as "Yes", so the finish sound plays unless the
                        // setting is explicitly changed. It also needs at least one planned item.
                        var tempSoundType = Global.config.getValue("IsSoundMusic");
                        if (string.IsNullOrEmpty(tempSoundType))
                        {
                            tempSoundType = "Yes";
                        }
                        if (tempSoundType == "Yes" && GatherManager.Instance.PlanCount > 0)
                        {
                            string mp3Path = string.Format("{0}\\done.mp3", Application.StartupPath);
                            MCI mci = new MCI();
                            mci.FileName = mp3Path;
                            mci.play(false);
                        }
                        
                        // Off unless the setting is "Yes". When on, it runs taskkill with no
                        // window to force-end an external process by image name. WaitForExit
                        // blocks the UI thread until taskkill returns.
                        var t = Global.config.getValue("AutoClosePdfEditSwitch");
                        if (string.IsNullOrEmpty(t))
                        {
                            t = "No";
                        }
                        if (t == "Yes")
                        {
                            Process p = new System.Diagnostics.Process();
                            p.StartInfo.FileName = "taskkill.exe";
                            p.StartInfo.Arguments = "/f /im PDFeditQuick.exe";
                            p.StartInfo.UseShellExecute = false;
                            p.StartInfo.RedirectStandardInput = true;
                            p.StartInfo.RedirectStandardOutput = true;
                            p.StartInfo.RedirectStandardError = true;
                            p.StartInfo.CreateNoWindow = true;
                            p.Start();
                            p.WaitForExit();
                            p.Dispose();
                        }
                        // workingCount is 0 here, so this tests whether fewer items finished than
                        // were planned. With plan 20 and 5 finished, an unlicensed template shows
                        // the trial-limit dialog. With 20 of 20 finished no dialog appears.
                        if (!this.showResult && (finishCount + workingCount) < GatherManager.Instance.PlanCount)
                            {
                                this.showResult = true;
                            if (!CurrentSite.CurrentTemplate.HasLicense() && finishCount == 5)
                            {
                                MessageBox.Show("下载结束，但本帐号鉴权结束（5份），如需更多内容请更新授权");
                            }
                            else
                            {
                                // With a licensed template, the notes page appears only when this
                                // setting is "Yes". A template-specific page named with the
                                // template Number replaces the generic one when that file exists.
                                string a = Global.config.getValue("ShowReFormAfterDownSwitch");

                                if (a == "Yes")
                                {
                                    string path = string.Format("{0}\\Help\\老师重要提示.htm", Application.StartupPath);
                                    string tempPath = string.Format("{0}\\Help\\老师重要提示_{1}.htm", Application.StartupPath, CurrentSite.CurrentTemplate.Number);
                                    if (System.IO.File.Exists(tempPath))
                                    {
                                        path = tempPath;
                                    }
                                    WebFormShow helpWeb = new WebFormShow(550, 400);
                                    helpWeb.Text = "使用前说明";
                                    helpWeb.Url = path;
                                    helpWeb.ShowDialog();
                                }
                            }
                        }
                        // The balloon appears only if at least one file was downloaded; the empty
                        // Show call comes before the one with text, as elsewhere in this form.
                        if (finishCount > 0)
                        {
                            toolTipHelp.IsBalloon = true;
                            toolTipHelp.Show("", this.btnOpenFolder);
                            toolTipHelp.Show("请查看空间图片中的图片分类是否正确\r\n点击\"GD_01\"可以修改图片分类", this.btnOpenFolder);
                        }
                        // Resetting both statuses makes later ticks return at the Prepare case, so
                        // this end-of-run block runs once per run.
                        GatherManager.Instance.Status = GatherStatus.Prepare;
                        CurrentSite.Status = DownloadStatus.Plan;
                        return;
                    }
                case GatherStatus.Abort:
                    {
                        int workingCount = GatherManager.Instance.WorkingCount;
                        if (workingCount > 0)
                        {
                            return;
                        }
                        // AbortCauseTrial separates a stop at the trial limit from an ordinary
                        // failure: the first fills the bar and shows a buy hint, the second
                        // empties it.
                        if(GatherManager.Instance.AbortCauseTrial)
                        {
                            tSmartProgressBar1.Maximum = 100;
                            tSmartProgressBar1.Value = 100;
                            lblProgressInfo.Text = " 已下载5份，预览版只支持5次";
                            
                            toolTipHelp.IsBalloon = true;
                            toolTipHelp.Show("", this.btnOpenFolder);
                            toolTipHelp.Show("请购买授权信息，解锁下载功能", this.btnOpenFolder);
                        }else
                        {
                    
                        lblProgressInfo.Text = string.Format(" 下载失败");
                        tSmartProgressBar1.Maximum = 100;
                        tSmartProgressBar1.Value = 0;
                        }
                        buttonPause.Enabled = false;
                        // The re-download caption differs from the stop caption, so the next click
                        // on buttonStart starts a new run. Enabling it also undoes the disable
                        // done by Stop(true).
                        buttonStart.Text = "重新下载";
                        buttonStart.Enabled = true;
                        //工作状态的重置需要发生在按钮状态的重置后，保证不会触发两次结束
                        GatherManager.Instance.Status = GatherStatus.Prepare;
                        return;
                    }
            }
            if (CurrentSite != null)
            {


                switch (CurrentSite.Status)
                {
                    case DownloadStatus.None: break;
                    case DownloadStatus.Abort: break;
                    case DownloadStatus.Downloading:
                    case DownloadStatus.Success:
                    case DownloadStatus.Failed:
                        {

                            // Download progress is (finished + failed) / plan. With plan 40, 9
                            // finished and 1 failed, value is 10, giving "下载进度25% 10/40" and a bar
                            // at 10 of 40.
                            int downloading = GatherManager.Instance.WorkingCount;
                            int finishCount = GatherManager.Instance.FinishedCount;
                            int failed = GatherManager.Instance.FailedCount;
                            int filter = GatherManager.Instance.FilterCount;
                            int plan = GatherManager.Instance.PlanCount;
                            
                            
                            int maximum = plan;
                            int value = finishCount + failed;
                            if (plan > 0 || downloading > 0 || finishCount > 0 || failed > 0)
                            {
                                // Some activity with no plan yet leaves imageInfo empty, so the
                                // label shows only the album text this tick.
                                if (maximum <= 0)
                                {
                                    break;
                                }
                                tSmartProgressBar1.Maximum = maximum;
                                tSmartProgressBar1.Value = finishCount + failed;
                                imageInfo = string.Format("下载进度{0}% {1}/{2}",
                                    Math.Round((value * 1.0 / maximum * 100), 2),
                                    value, maximum);

                            }
                            else
                            {
                                // With all counters at zero the bar animates instead: it gains 10
                                // each tick and wraps to 0 once past 100. While paused it stops
                                // moving and the text gets the paused suffix.
                                String extra = "";
                                if (buttonPause.Text == "暂  停")
                                {
                                    tSmartProgressBar1.Value += 10;
                                    if (tSmartProgressBar1.Value > 100)
                                    {
                                        tSmartProgressBar1.Value = 0;
                                    }
                                }
                                else
                                {
                                    extra = "(暂停中)";
                                }
                                tSmartProgressBar1.Maximum = 100;
                                imageInfo = string.Format("正在下载{0}/{1} {2}",
                                    finishCount + downloading, maximum,
                                    extra);
                            }
                            break;
                        }

                }
            }

            // Each part gets a leading space only when present, so an empty part adds nothing. The
            // Over and Abort branches return before this line, so their summary text is not
            // overwritten.
            lblProgressInfo.Text = string.Format("{0} {1}", string.IsNullOrEmpty(albumInfo) ? "" : " " + albumInfo,
                string.IsNullOrEmpty(imageInfo) ? "" : " " + imageInfo);
        }


        private void CheckDiskFreeSpace()
        {
            if (string.IsNullOrEmpty(tbxSaveFolder.Text))
            {
                return;
            }
            String drvierPath = tbxSaveFolder.Text;
            // A path relative to the program is joined to the startup folder before the drive is
            // taken from it.
            if (drvierPath.StartsWith(@":"))
            {
                drvierPath = Application.StartupPath + drvierPath;
            }
            string driver = Obremex.CommonLib.IO.Path.getDriver(drvierPath);
            // No drive could be found, so the label keeps its previous text.
            if (string.IsNullOrEmpty(driver))
            {
                return;
            }
            string t = driver.ToUpper() + @"盘";
            ulong freeSpace = AtapiDevice.GetFreeSpace(driver);
            // Three bands with distinct colours: over 1 GiB in GB with two decimals in grey, over
            // 1 MiB in whole MB in blue, otherwise in KB in red. For example 5368709120 bytes
            // shows 5GB and 734003200 bytes shows 700MB in blue.
            if (freeSpace > 1024 * 1024 * 1024)
            {
                t += (Math.Round(freeSpace * 1.0 / (1024 * 1024 * 1024), 2)).ToString() + "GB";
                lblFreeDiskSpace.ForeColor = Color.FromArgb(98, 98, 98);
            }
            else if (freeSpace > 1024 * 1024)
            {
                t += (Math.Round(freeSpace * 1.0 / (1024 * 1024))).ToString() + "MB";
                lblFreeDiskSpace.ForeColor = Color.Blue;
            }
            else
            {
                t += (Math.Round(freeSpace * 1.0 / (1024))).ToString() + "KB";
                lblFreeDiskSpace.ForeColor = Color.Red;
            }
            lblFreeDiskSpace.Text = t;
        }

        private void timerCheckOther_Tick(object sender, EventArgs e)
        {
            // The free-space label is refreshed once a minute as well as on folder changes.
            CheckDiskFreeSpace();
            // IsOffLine is a nullable flag; resetting it to null right after reading it means one
            // offline report is handled once.
            if(Global.Instance.IsOffLine!=null && Global.Instance.IsOffLine.Value)
            {
                // Stops the running job and switches the form to a logged-out trial state: empty
                // token, login caption and a license-checked template reload. Stop(true) also
                // disables the start button until an Abort end state enables it again.
                Stop(true);
                Global.Instance.IsOffLine = null;
                Global.Token = "";
                llLogin.Text ="点击登录";
                Global.IsTrial = true;
                LoadLocalTemplate(true);
                MessageBox.Show("网络开小差了~~~~\r\n登录状态已失效，您已执行系统自动退出操作");
            }
        }

        private void tbxStartURL_MouseEnter(object sender, EventArgs e)
        {
            // Focusing and selecting on hover means a paste replaces the whole previous input.
            this.tbxUserInput.Focus();
            this.tbxUserInput.SelectAll();
        }

        private void tbxStartURL_MouseHover(object sender, EventArgs e)
        {
            this.tbxUserInput.SelectAll();
        }

        private void llBuyNow_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
        }
        private void CheckVersion(bool isTip = false)
        {
            // Sends a blocking POST with a 2000 ms timeout on the UI thread and takes the text
            // between the V tags as the server version. A missing tag, a part count other than
            // four on either side, or any part that is not an integer ends the check without
            // changing the link.
            string url = "https://auth.vendor.example/ThirdPart/GetUpdateInfo4Software.aspx?productCode=" + Global.ProductCode;

            PIWebRequest request = new PIWebRequest();
            request.Timeout = 2000;
            string result = request.getStringData(url, null, "Post", 1);
            string serverVersionStr = StringHelper.getBlockContent(result, "<V>", "</V>");


            string currentVersionStr = Application.ProductVersion;
            if (string.IsNullOrEmpty(serverVersionStr))
            {
                return;
            }
            var serverVersions = serverVersionStr.Split('.');
            var currentVersions = currentVersionStr.Split('.');

            if (serverVersions.Length == 4 && currentVersions.Length == 4)
            {
                int versionV = 0;
                if (!int.TryParse(currentVersions[0], out versionV))
                {
                    return;
                }
                int versionW = 0;
                if (!int.TryParse(currentVersions[1], out versionW))
                {
                    return;
                }
                int versionX = 0;
                if (!int.TryParse(currentVersions[2], out versionX))
                {
                    return;
                }
                int versionY = 0;
                if (!int.TryParse(currentVersions[3], out versionY))
                {
                    return;
                }

                int sversionV = 0;
                if (!int.TryParse(serverVersions[0], out sversionV))
                {
                    return;
                }
                int sversionW = 0;
                if (!int.TryParse(serverVersions[1], out sversionW))
                {
                    return;
                }
                int sversionX = 0;
                if (!int.TryParse(serverVersions[2], out sversionX))
                {
                    return;
                }
                int sversionY = 0;
                if (!int.TryParse(serverVersions[3], out sversionY))
                {
                    return;
                }

                bool haveNewVersion = false;
                if (sversionV > versionV)
                {
                    haveNewVersion = true;
                }
                else if (sversionV == versionV)
                {
                    if (sversionW > versionW)
                    {
                        haveNewVersion = true;
                    }
                    else if (sversionW == versionW)
                    {
                        if (sversionX > versionX)
                        {
                            haveNewVersion = true;
                        }
                        else if (sversionX == versionX)
                        {
                            if (sversionY > versionY)
                            {
                                haveNewVersion = true;
                            }
                        }
                    }
                }

                if (haveNewVersion)
                {
                    llSoftwareUpdate.LinkColor = System.Drawing.Color.Red;
                    llSoftwareUpdate.Text = "发现新的软件版本";
                    // Only the manual check asks the user. Accepting calls LiveUpdate, which
                    // closes the window and leads to the updater download in MainForm_FormClosed.
                    if (isTip)
                    {
                        if (MessageBox.Show("发现新的软件版本，是否要加入更新队列？", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            LiveUpdate();
                        }
                    }
                }
                else
                {
                    llSoftwareUpdate.Text = "当前已经是最新版本";
                }
            }
        }
        private void wbAD_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

            // Paints the loaded page's body in the form's own background colour so the ad area
            // blends in.
            string styleStr = string.Format("background-color:rgb({0},{1},{2});",
                this.BackColor.R, this.BackColor.G, this.BackColor.B);
            this.wbAD.Document.Body.Style = styleStr;
            {
                // Because this runs on every DocumentCompleted, and that event can fire more than
                // once for pages with frames, the version check can also run more than once.
                if (Global.Instance.OfficalSiteIsOK)
                {
                    CheckVersion();
                }
                else
                {
                    llSoftwareUpdate.Text = "链接官方失败";
                }
            }
        }

        private void lblUserInputTip_MouseEnter(object sender, EventArgs e)
        {
            Template template = cbxTemplate.SelectedItem as Template;
            if (template == null) { return; }
            // Shows the selected template's input tip as a plain tooltip on the label;
            // lblUserInputTip_MouseLeave hides it again.
            toolTipHelp.IsBalloon = false;
            toolTipHelp.Show("", this.lblUserInputTip);
            toolTipHelp.Show(template.UserInputTip, this.lblUserInputTip);
        }

        private void lblUserInputTip_MouseLeave(object sender, EventArgs e)
        {

            toolTipHelp.Hide(this.lblUserInputTip);
        }

        private void cbxTemplate_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // With OwnerDrawVariable each row is 20 pixels high; cbxTemplate_DrawItem offsets the
            // text by 3 pixels within that height.
            e.ItemHeight = 20;
        }

        private void cbxTemplate_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 comes for the edit area when nothing is selected, so there is nothing
            // to draw.
            if (e.Index < 0)
            {
                return;
            }
            e.DrawBackground();
            e.DrawFocusRectangle();
            Brush brush =new SolidBrush(e.ForeColor);
            var item = (cbxTemplate.Items[e.Index] as Template);
            if (item == null) { return; }

            // Templates without a license are drawn in grey but can still be selected.
            if (!item.HasLicense())
            {
                brush = new SolidBrush(Color.FromArgb(160, 160, 160));
            }
            e.Graphics.DrawString(item.Name, e.Font, brush, e.Bounds.X, e.Bounds.Y+3);
        }

        private void tsmiUseAsk_Click(object sender, EventArgs e)
        {
            WebFormShow helpWeb = new WebFormShow(350, 200);
            helpWeb.Text = "使用前说明";
            // Opens the local notes page from the Help folder under the startup path in a modal
            // browser window.
            helpWeb.Url = string.Format(@"file:///{0}\Help\老师重要提示.htm", Application.StartupPath);
            helpWeb.ShowDialog();
        }

        private void tsmiSetting_Click(object sender, EventArgs e)
        {
            new SettingForm().ShowDialog();
        }

        private void tsmiWebSite_Click(object sender, EventArgs e)
        {
            String url = Global.OfficalWebsite;
            Process.Start(url);
        }

        private void tsmiTaobao_Click(object sender, EventArgs e)
        {
        }

        private void llHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (cbxTemplate.SelectedItem != null)
            {
                Template template = cbxTemplate.SelectedItem as Template ;
                // Opens the selected template's help address; templates without one also hide
                // llHelp in cbxTemplate_SelectedIndexChanged.
                if (!string.IsNullOrEmpty(template.HelpUrl))
                {
                    Process.Start(template.HelpUrl);
                }
            }
        }

        private void tsmiReDownload_Click(object sender, EventArgs e)
        {
        }

        private void llPrivateSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           if(cbxTemplate.SelectedItem!=null)
           {
               Template template = cbxTemplate.SelectedItem as Template;
               // The template opens its own settings dialog. Only a CustomTemplate confirmed with
               // OK reloads the list, so its changed name and settings show in the combo box and
               // the list view.
               var flag = template.CallSetting();
               if (flag == DialogResult.OK)
               {
                   CustomTemplate customTemplate = template as CustomTemplate;
                   if (customTemplate != null)
                   {
                       LoadLocalTemplate(true);
                   }
               }
           }
        }

        private void tsmiOpenAppFolder_Click(object sender, EventArgs e)
        {
            Process.Start(Application.StartupPath);
        }

        private void tsmiViewLog_Click(object sender, EventArgs e)
        {
            // The log file name uses today's local date in yyyyMMdd form; when no file exists for
            // today nothing opens.
            string savePath = string.Format(@"{0}\Log\LogFile_{1}.log", Application.StartupPath, DateTime.Now.ToString(@"yyyyMMdd"));
            if (System.IO.File.Exists(savePath))
            {
                Process.Start(savePath);
            }
        }

        private void tsmiHelp_Click(object sender, EventArgs e)
        {
          
        }

        private void tsmiStartWMIService_Click(object sender, EventArgs e)
        {
            // Runs a helper tool from the Tools folder only when the file exists.
            string path = string.Format(@"{0}\Tools\StartWMIService.exe", Application.StartupPath);
            if (System.IO.File.Exists(path))
            {
                Process.Start(path);
            }
        }

        private void tsmiHelpLocal_Click(object sender, EventArgs e)
        {
            string savePath =string.Format(@"{0}\Help\Help.docx", Application.StartupPath, DateTime.Now.ToString(@"yyyyMMdd"));
            if (System.IO.File.Exists(savePath))
            {
                Process.Start(savePath);
            }
        }

        private void tsmiHelpOnline_Click(object sender, EventArgs e)
        {
          
        }

        private void llModifyPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void Login()
        {
            // The forgot-password link is built from a fixed registration address and the product
            // code.
            LoginFormV1 loginForm = new LoginFormV1();
            loginForm.ForgetPasswordUrl = "https://auth.vendor.example/user/register.aspx?ProductCode=" + Global.ProductCode;
            var flag = loginForm.ShowDialog();
            if (flag == DialogResult.OK)
            {
                //调用更新证书方法
                if (User.Instance.UpdateLicenseCode(Global.ProductCode, Global.Token))
                {
                    var templates = Template.GetUsableTemplate(true, false);
                    foreach(var t in templates)
                    {
                        Global.config.setValue("TemplateTypeName", t.Number, true);
                        break;
                    }
                    Global.IsTrial = false;
                    llLogin.Text = "注销登录";
                }
                else
                {
                    // A login without a license falls back to trial mode and drops the token.
                    Global.Token = "";
                    Global.IsTrial = true;
                    MessageBox.Show("抱歉，该帐号没有使用IMG的权限\r\n如果您已经购买，请检查帐号是否已生效");
                }
                // Both OK outcomes reload with the license check, so list rows and grey combo
                // entries match the new state.
                LoadLocalTemplate(true);
                //更新控件状态
            }
            else if (flag == DialogResult.Ignore)
            {
                // Ignore continues as a trial and reloads without the license check, as
                // MainForm_Load does in trial mode.
                Global.IsTrial = true;
                LoadLocalTemplate(false);
            }
            // The title is refreshed whatever the dialog result, including a cancel that changed
            // nothing.
            setTitle();
        }

        private void llLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Logged in means a token together with full mode. In that state the link offers
            // logout; in any other state it opens the login dialog.
            if (!string.IsNullOrEmpty(Global.Token) && !Global.IsTrial)
            {
                if (MessageBox.Show("确定要退出登录吗？\r\n退出登录后功能将不可用", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The code treats the server reply "0" as a successful logout; any other reply
                    // keeps the session and shows a failure message.
                    string ret=User.Instance.Logout(Global.Token);
                    //清空本地登录密文信息
                    if (ret == "0")
                    {
                        llLogin.Text = "点击登录";
                        Global.IsTrial = true;
                        Global.Token = "";
                        LoadLocalTemplate(true);
                        setTitle();
                    }
                    else
                    {
                        MessageBox.Show("退出登录失败，请稍后再操作");
                    }
                }
            }
            else if (string.IsNullOrEmpty(Global.Token) || Global.IsTrial)
            {
                Login();
            }
        }

        private void llUpdateLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void tsmiViewLicense_Click(object sender, EventArgs e)
        {
            // A registration needs a login name, and the stored password value is passed to the
            // dialog as PasswordMd5.
            if (string.IsNullOrEmpty(Global.LoginName))
            {
                MessageBox.Show("请先选择登录");
                return;
            }
            if (!string.IsNullOrEmpty(Global.LoginName))
            {
                RegisteFormV1 from = new RegisteFormV1();
                from.ProductCode = Global.ProductCode;
                from.LoginName = Global.LoginName;
                from.PasswordMd5 = Global.Password;
                // On OK the first usable template becomes the saved selection and the list reloads
                // with the license check. Global.IsTrial is left unchanged here, unlike
                // tsmiManual_Click.
                if (from.ShowDialog() == DialogResult.OK)
                {
                    var templates = Template.GetUsableTemplate(true, false);
                    foreach (var t in templates)
                    {
                        Global.config.setValue("TemplateTypeName", t.Number, true);
                        break;
                    }
                    LoadLocalTemplate(true);
                }

            }
        }

        private void tsmiManual_Click(object sender, EventArgs e)
        {
            // Registers with the current license code and product code; on OK the form leaves
            // trial mode, picks the first usable template, reloads and refreshes the title.
            RegisteForm from = new RegisteForm();
            from.LicenseCode = Global.Instance.LicenseCode;
            from.ProductCode = Global.ProductCode;
            if (from.ShowDialog() == DialogResult.OK)
            {
                Global.IsTrial = false;
                var templates = Template.GetUsableTemplate(true, false);
                foreach (var t in templates)
                {
                    Global.config.setValue("TemplateTypeName", t.Number, true);
                    break;
                }
                LoadLocalTemplate(true);
                //更新控件状态
                setTitle();
            }
        }

        private void tsmiAppraise_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Global.Token))
            {
                MessageBox.Show("请先登录");
                return;
            }
            string query = "软件反馈";
            // The server check must return "-6" before the feedback form opens. The other listed
            // codes show their own message, and any unlisted reply shows a busy message.
            string code = User.Instance.CheckFeedback(Global.Token, query);
            switch (code)
            {
                case "-2":
                    {
                        MessageBox.Show("参数错误，请稍后再试");
                        return;
                    }
                    case "-3":
                    {
                        MessageBox.Show("抱歉您的权限不足，请更换帐号");
                        return;
                    }
                    case "-4":
                    {
                        MessageBox.Show("其他异常，请稍后再试");
                        return;
                    }
                    case "-5":
                    {
                        MessageBox.Show("您今天的反馈机会已用完，请联系客服");
                        return;
                    }
                case "-6":
                    {
                        break;
                    }
                default:
                    {
                        MessageBox.Show("服务器忙碌中，请稍后再试");
                        return;
                    }
            }
            FeedbackForm from = new FeedbackForm();
            from.Category = query;
            from.Tip = @"反馈截图可放在附件, 压缩后发送";
            from.Text = "IMG软件反馈";
            from.InputTip = "输入反馈信息";
            if (from.ShowDialog() == DialogResult.OK)
            {
                MessageBox.Show("感谢您的反馈，我们会尽力让每一个IMG用户满意");
            }
        }

        private void tsmiFeedback_Click(object sender, EventArgs e)
        {
            // Opens the feedback form directly, without the server check that tsmiAppraise_Click
            // does first.
            string query = "软件反馈";
            FeedbackForm from = new FeedbackForm();
            from.Category = query;
            from.Tip = @"反馈截图可放在附件, 压缩后发送";
            from.Text = "IMG软件反馈";
            from.InputTip = "输入反馈信息";
            if (from.ShowDialog() == DialogResult.OK)
            {
                MessageBox.Show("感谢您的反馈，我们会尽力让每一个IMG用户满意");
            }
        }

        private void tsmiModifyPassword_Click(object sender, EventArgs e)
        {
            UserModifyPasswordFormV1 from = new UserModifyPasswordFormV1();
            from.ShowDialog();
        }

        private void tsmiBuy_Click(object sender, EventArgs e)
        {
             // Opens the official domain over http in the default browser.
             string url = string.Format("http://{0}", Global.OfficalDomain);
            Process.Start(url);
        }

        private void tsmiShare_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Global.Token))
            {
                MessageBox.Show("请先登录");
                return;
            }
            string query = "分享免费";
            // Follows the same code rules as tsmiAppraise_Click, with "-6" the only code that
            // continues, under the share category.
            string code = User.Instance.CheckFeedback(Global.Token, query);
            switch (code)
            {
                case "-2":
                    {
                        MessageBox.Show("参数错误，请稍后再试");
                        return;
                    }
                case "-3":
                    {
                        MessageBox.Show("抱歉您的权限不足，请更换帐号");
                        return;
                    }
                case "-4":
                    {
                        MessageBox.Show("其他异常，请稍后再试");
                        return;
                    }
                case "-5":
                    {
                        MessageBox.Show("您今天的分享机会已用完，请联系客服");
                        return;
                    }
                case "-6":
                    {
                        break;
                    }
                default:
                    {
                        MessageBox.Show("服务器忙碌中，请稍后再试");
                        return;
                    }
            }
            FeedbackForm from = new FeedbackForm();
            from.Category = query;
            from.Tip = @"截图发送至客服，你和好友们都可以再多领5个季卡";
            from.InputTip = "请放上微信号";
            from.Text = "分享给朋友";
            // The pattern requires at least one non-whitespace character; input without one shows
            // the InputError text.
            from.CheckPattern = @"\S{1}";
            from.InputError = "请输入微信号后重试";
            if (from.ShowDialog() == DialogResult.OK)
            {
                MessageBox.Show("你提供的微信号已收到，如果你及朋友们加入了我们的商家群，客服就会尽快处理，请耐心等待");
            }
        }
        /// <summary>
        /// 在线升级
        /// </summary>
        private void LiveUpdate()
        {
            // The flag has to be set before Close: MainForm_FormClosing reads it to choose the
            // update prompt, and MainForm_FormClosed reads it to start the updater download.
            this.isLaunchUpdate = true;
            //执行主界面的关闭代码
            this.Close();
        }


        private void tsmiLiveUpdate_Click(object sender, EventArgs e)
        {
            LiveUpdate();
        }

        private void tsmiMultiTask_Click(object sender, EventArgs e)
        {
            // The multi-task window opens modally, so this form waits until it is closed.
            MultiTaskForm from = new MultiTaskForm();
            from.ShowDialog();
        }
    }
}
