namespace Obremex.Download
{
    partial class SettingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.trackBarGather = new System.Windows.Forms.TrackBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbxShowPreviewImage = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblThreadCount = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbxAllDown = new System.Windows.Forms.CheckBox();
            this.tabSetting = new System.Windows.Forms.TabControl();
            this.tpGather = new System.Windows.Forms.TabPage();
            this.tbxLimitPauseTime = new System.Windows.Forms.TextBox();
            this.tbxLimitDownloadPictureCount = new System.Windows.Forms.TextBox();
            this.tbxSpiderAlbumMaxCount = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.tpSave = new System.Windows.Forms.TabPage();
            this.cbxFillZero = new System.Windows.Forms.CheckBox();
            this.tbxFilenameFormat = new System.Windows.Forms.RichTextBox();
            this.tbxAlbumFormat = new System.Windows.Forms.RichTextBox();
            this.llFormatHelp = new System.Windows.Forms.LinkLabel();
            this.cbxAlbumFormat = new System.Windows.Forms.ComboBox();
            this.cbxFileFormat = new System.Windows.Forms.ComboBox();
            this.label27 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.tpFilter = new System.Windows.Forms.TabPage();
            this.cbxFixedDelete = new System.Windows.Forms.CheckBox();
            this.cbxFixExtName = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tbxFilterFileSize = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tbxFilterPixelHeight = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tbxFilterPixelWidth = new System.Windows.Forms.TextBox();
            this.tpView = new System.Windows.Forms.TabPage();
            this.cbxOnlyExportUrl = new System.Windows.Forms.CheckBox();
            this.cbxExportTxt = new System.Windows.Forms.CheckBox();
            this.tpFinish = new System.Windows.Forms.TabPage();
            this.cbxShowFailReason = new System.Windows.Forms.CheckBox();
            this.cbxFinishAutoShutDown = new System.Windows.Forms.CheckBox();
            this.cbxFinishPlayMedia = new System.Windows.Forms.CheckBox();
            this.cbxExportDescription = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGather)).BeginInit();
            this.tabSetting.SuspendLayout();
            this.tpGather.SuspendLayout();
            this.tpSave.SuspendLayout();
            this.tpFilter.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tpView.SuspendLayout();
            this.tpFinish.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(288, 229);
            this.btnSave.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2858);
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 22;
            this.btnSave.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2876);
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(370, 229);
            this.btnClose.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2884);
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 22;
            this.btnClose.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2904);
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(4, 16);
            this.label9.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2912);
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 31;
            this.label9.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2928);
            // 
            // trackBarGather
            // 
            this.trackBarGather.AutoSize = false;
            this.trackBarGather.Location = new System.Drawing.Point(64, 6);
            this.trackBarGather.Minimum = 1;
            this.trackBarGather.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2940);
            this.trackBarGather.Size = new System.Drawing.Size(139, 27);
            this.trackBarGather.TabIndex = 32;
            this.trackBarGather.Value = 1;
            this.trackBarGather.Scroll += new System.EventHandler(this.trackBarGather_Scroll);
            // 
            // cbxShowPreviewImage
            // 
            this.cbxShowPreviewImage.AutoSize = true;
            this.cbxShowPreviewImage.Location = new System.Drawing.Point(8, 9);
            this.cbxShowPreviewImage.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2972);
            this.cbxShowPreviewImage.Size = new System.Drawing.Size(108, 16);
            this.cbxShowPreviewImage.TabIndex = 33;
            this.cbxShowPreviewImage.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3014);
            this.cbxShowPreviewImage.UseVisualStyleBackColor = true;
            this.cbxShowPreviewImage.CheckedChanged += new System.EventHandler(this.cbxShowPreviewImage_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(24, 28);
            this.label1.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3032);
            this.label1.Size = new System.Drawing.Size(394, 14);
            this.label1.TabIndex = 34;
            this.label1.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3048);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Location = new System.Drawing.Point(25, 38);
            this.label2.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3116);
            this.label2.Size = new System.Drawing.Size(401, 23);
            this.label2.TabIndex = 34;
            this.label2.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3132);
            // 
            // lblThreadCount
            // 
            this.lblThreadCount.AutoSize = true;
            this.lblThreadCount.Location = new System.Drawing.Point(215, 16);
            this.lblThreadCount.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3202);
            this.lblThreadCount.Size = new System.Drawing.Size(11, 12);
            this.lblThreadCount.TabIndex = 35;
            this.lblThreadCount.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3234);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label3.Location = new System.Drawing.Point(25, 82);
            this.label3.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3240);
            this.label3.Size = new System.Drawing.Size(395, 17);
            this.label3.TabIndex = 34;
            this.label3.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3256);
            // 
            // cbxAllDown
            // 
            this.cbxAllDown.AutoSize = true;
            this.cbxAllDown.Location = new System.Drawing.Point(7, 64);
            this.cbxAllDown.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3322);
            this.cbxAllDown.Size = new System.Drawing.Size(120, 16);
            this.cbxAllDown.TabIndex = 33;
            this.cbxAllDown.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3346);
            this.cbxAllDown.UseVisualStyleBackColor = true;
            this.cbxAllDown.CheckedChanged += new System.EventHandler(this.cbxAllDown_CheckedChanged);
            // 
            // tabSetting
            // 
            this.tabSetting.Controls.Add(this.tpGather);
            this.tabSetting.Controls.Add(this.tpSave);
            this.tabSetting.Controls.Add(this.tpFilter);
            this.tabSetting.Controls.Add(this.tpView);
            this.tabSetting.Controls.Add(this.tpFinish);
            this.tabSetting.Location = new System.Drawing.Point(15, 8);
            this.tabSetting.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3366);
            this.tabSetting.SelectedIndex = 0;
            this.tabSetting.Size = new System.Drawing.Size(451, 215);
            this.tabSetting.TabIndex = 41;
            // 
            // tpGather
            // 
            this.tpGather.Controls.Add(this.tbxLimitPauseTime);
            this.tpGather.Controls.Add(this.tbxLimitDownloadPictureCount);
            this.tpGather.Controls.Add(this.tbxSpiderAlbumMaxCount);
            this.tpGather.Controls.Add(this.trackBarGather);
            this.tpGather.Controls.Add(this.label14);
            this.tpGather.Controls.Add(this.label3);
            this.tpGather.Controls.Add(this.label19);
            this.tpGather.Controls.Add(this.label18);
            this.tpGather.Controls.Add(this.label17);
            this.tpGather.Controls.Add(this.label16);
            this.tpGather.Controls.Add(this.label15);
            this.tpGather.Controls.Add(this.label9);
            this.tpGather.Controls.Add(this.cbxAllDown);
            this.tpGather.Controls.Add(this.lblThreadCount);
            this.tpGather.Controls.Add(this.label20);
            this.tpGather.Controls.Add(this.label2);
            this.tpGather.Location = new System.Drawing.Point(4, 22);
            this.tpGather.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3390);
            this.tpGather.Padding = new System.Windows.Forms.Padding(3);
            this.tpGather.Size = new System.Drawing.Size(443, 189);
            this.tpGather.TabIndex = 0;
            this.tpGather.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3410);
            this.tpGather.UseVisualStyleBackColor = true;
            // 
            // tbxLimitPauseTime
            // 
            this.tbxLimitPauseTime.Location = new System.Drawing.Point(174, 142);
            this.tbxLimitPauseTime.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3422);
            this.tbxLimitPauseTime.Size = new System.Drawing.Size(52, 21);
            this.tbxLimitPauseTime.TabIndex = 36;
            // 
            // tbxLimitDownloadPictureCount
            // 
            this.tbxLimitDownloadPictureCount.Location = new System.Drawing.Point(38, 142);
            this.tbxLimitDownloadPictureCount.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3460);
            this.tbxLimitDownloadPictureCount.Size = new System.Drawing.Size(52, 21);
            this.tbxLimitDownloadPictureCount.TabIndex = 36;
            // 
            // tbxSpiderAlbumMaxCount
            // 
            this.tbxSpiderAlbumMaxCount.Location = new System.Drawing.Point(75, 99);
            this.tbxSpiderAlbumMaxCount.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3520);
            this.tbxSpiderAlbumMaxCount.Size = new System.Drawing.Size(52, 21);
            this.tbxSpiderAlbumMaxCount.TabIndex = 36;
            // 
            // label14
            // 
            this.label14.AutoEllipsis = true;
            this.label14.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label14.Location = new System.Drawing.Point(25, 123);
            this.label14.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3568);
            this.label14.Size = new System.Drawing.Size(395, 17);
            this.label14.TabIndex = 34;
            this.label14.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3586);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(232, 147);
            this.label19.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3646);
            this.label19.Size = new System.Drawing.Size(17, 12);
            this.label19.TabIndex = 31;
            this.label19.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3664);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(95, 147);
            this.label18.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3670);
            this.label18.Size = new System.Drawing.Size(77, 12);
            this.label18.TabIndex = 31;
            this.label18.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3688);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 147);
            this.label17.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3704);
            this.label17.Size = new System.Drawing.Size(29, 12);
            this.label17.TabIndex = 31;
            this.label17.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3722);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(133, 104);
            this.label16.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3730);
            this.label16.Size = new System.Drawing.Size(167, 12);
            this.label16.TabIndex = 31;
            this.label16.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3748);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 104);
            this.label15.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3780);
            this.label15.Size = new System.Drawing.Size(65, 12);
            this.label15.TabIndex = 31;
            this.label15.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3798);
            // 
            // label20
            // 
            this.label20.AutoEllipsis = true;
            this.label20.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label20.Location = new System.Drawing.Point(23, 168);
            this.label20.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3812);
            this.label20.Size = new System.Drawing.Size(401, 23);
            this.label20.TabIndex = 34;
            this.label20.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3830);
            // 
            // tpSave
            // 
            this.tpSave.Controls.Add(this.cbxFillZero);
            this.tpSave.Controls.Add(this.tbxFilenameFormat);
            this.tpSave.Controls.Add(this.tbxAlbumFormat);
            this.tpSave.Controls.Add(this.llFormatHelp);
            this.tpSave.Controls.Add(this.cbxAlbumFormat);
            this.tpSave.Controls.Add(this.cbxFileFormat);
            this.tpSave.Controls.Add(this.label27);
            this.tpSave.Controls.Add(this.label26);
            this.tpSave.Controls.Add(this.label22);
            this.tpSave.Controls.Add(this.label25);
            this.tpSave.Controls.Add(this.label6);
            this.tpSave.Controls.Add(this.label8);
            this.tpSave.Controls.Add(this.label23);
            this.tpSave.Controls.Add(this.label7);
            this.tpSave.Controls.Add(this.label24);
            this.tpSave.Location = new System.Drawing.Point(4, 22);
            this.tpSave.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3878);
            this.tpSave.Padding = new System.Windows.Forms.Padding(3);
            this.tpSave.Size = new System.Drawing.Size(443, 189);
            this.tpSave.TabIndex = 1;
            this.tpSave.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3894);
            this.tpSave.UseVisualStyleBackColor = true;
            // 
            // cbxFillZero
            // 
            this.cbxFillZero.AutoSize = true;
            this.cbxFillZero.Location = new System.Drawing.Point(7, 170);
            this.cbxFillZero.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3906);
            this.cbxFillZero.Size = new System.Drawing.Size(90, 16);
            this.cbxFillZero.TabIndex = 47;
            this.cbxFillZero.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3932);
            this.cbxFillZero.UseVisualStyleBackColor = true;
            // 
            // tbxFilenameFormat
            // 
            this.tbxFilenameFormat.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFilenameFormat.Location = new System.Drawing.Point(96, 123);
            this.tbxFilenameFormat.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3948);
            this.tbxFilenameFormat.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbxFilenameFormat.Size = new System.Drawing.Size(341, 21);
            this.tbxFilenameFormat.TabIndex = 46;
            this.tbxFilenameFormat.Text = "";
            // 
            // tbxAlbumFormat
            // 
            this.tbxAlbumFormat.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxAlbumFormat.Location = new System.Drawing.Point(96, 31);
            this.tbxAlbumFormat.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(3986);
            this.tbxAlbumFormat.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbxAlbumFormat.Size = new System.Drawing.Size(341, 21);
            this.tbxAlbumFormat.TabIndex = 45;
            this.tbxAlbumFormat.Text = "";
            // 
            // llFormatHelp
            // 
            this.llFormatHelp.AutoSize = true;
            this.llFormatHelp.Location = new System.Drawing.Point(338, 171);
            this.llFormatHelp.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4018);
            this.llFormatHelp.Size = new System.Drawing.Size(101, 12);
            this.llFormatHelp.TabIndex = 44;
            this.llFormatHelp.TabStop = true;
            this.llFormatHelp.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4046);
            this.llFormatHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llFormatHelp_LinkClicked);
            // 
            // cbxAlbumFormat
            // 
            this.cbxAlbumFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxAlbumFormat.FormattingEnabled = true;
            this.cbxAlbumFormat.Location = new System.Drawing.Point(96, 6);
            this.cbxAlbumFormat.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4066);
            this.cbxAlbumFormat.Size = new System.Drawing.Size(145, 20);
            this.cbxAlbumFormat.TabIndex = 43;
            this.cbxAlbumFormat.SelectedIndexChanged += new System.EventHandler(this.cbxAlbumFormat_SelectedIndexChanged);
            // 
            // cbxFileFormat
            // 
            this.cbxFileFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFileFormat.FormattingEnabled = true;
            this.cbxFileFormat.Location = new System.Drawing.Point(96, 97);
            this.cbxFileFormat.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4098);
            this.cbxFileFormat.Size = new System.Drawing.Size(145, 20);
            this.cbxFileFormat.TabIndex = 43;
            this.cbxFileFormat.SelectedIndexChanged += new System.EventHandler(this.cbxFileFormat_SelectedIndexChanged);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(5, 100);
            this.label27.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4128);
            this.label27.Size = new System.Drawing.Size(89, 12);
            this.label27.TabIndex = 41;
            this.label27.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4146);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(5, 10);
            this.label26.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4164);
            this.label26.Size = new System.Drawing.Size(89, 12);
            this.label26.TabIndex = 41;
            this.label26.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4182);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(5, 32);
            this.label22.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4200);
            this.label22.Size = new System.Drawing.Size(89, 12);
            this.label22.TabIndex = 41;
            this.label22.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4218);
            // 
            // label25
            // 
            this.label25.AutoEllipsis = true;
            this.label25.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label25.Location = new System.Drawing.Point(242, 100);
            this.label25.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4236);
            this.label25.Size = new System.Drawing.Size(198, 18);
            this.label25.TabIndex = 34;
            this.label25.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4254);
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            this.label6.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label6.Location = new System.Drawing.Point(242, 10);
            this.label6.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4290);
            this.label6.Size = new System.Drawing.Size(202, 18);
            this.label6.TabIndex = 34;
            this.label6.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4306);
            // 
            // label8
            // 
            this.label8.AutoEllipsis = true;
            this.label8.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label8.Location = new System.Drawing.Point(9, 74);
            this.label8.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4342);
            this.label8.Size = new System.Drawing.Size(417, 18);
            this.label8.TabIndex = 34;
            this.label8.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4358);
            // 
            // label23
            // 
            this.label23.AutoEllipsis = true;
            this.label23.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label23.Location = new System.Drawing.Point(9, 56);
            this.label23.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4408);
            this.label23.Size = new System.Drawing.Size(417, 18);
            this.label23.TabIndex = 34;
            this.label23.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4426);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(5, 126);
            this.label7.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4524);
            this.label7.Size = new System.Drawing.Size(89, 12);
            this.label7.TabIndex = 41;
            this.label7.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4540);
            // 
            // label24
            // 
            this.label24.AutoEllipsis = true;
            this.label24.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label24.Location = new System.Drawing.Point(9, 149);
            this.label24.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4558);
            this.label24.Size = new System.Drawing.Size(389, 16);
            this.label24.TabIndex = 34;
            this.label24.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4576);
            // 
            // tpFilter
            // 
            this.tpFilter.Controls.Add(this.cbxFixedDelete);
            this.tpFilter.Controls.Add(this.cbxFixExtName);
            this.tpFilter.Controls.Add(this.groupBox1);
            this.tpFilter.Location = new System.Drawing.Point(4, 22);
            this.tpFilter.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4634);
            this.tpFilter.Padding = new System.Windows.Forms.Padding(3);
            this.tpFilter.Size = new System.Drawing.Size(443, 189);
            this.tpFilter.TabIndex = 3;
            this.tpFilter.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4654);
            this.tpFilter.UseVisualStyleBackColor = true;
            // 
            // cbxFixedDelete
            // 
            this.cbxFixedDelete.AutoSize = true;
            this.cbxFixedDelete.Location = new System.Drawing.Point(241, 104);
            this.cbxFixedDelete.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4672);
            this.cbxFixedDelete.Size = new System.Drawing.Size(120, 16);
            this.cbxFixedDelete.TabIndex = 45;
            this.cbxFixedDelete.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4704);
            this.cbxFixedDelete.UseVisualStyleBackColor = true;
            this.cbxFixedDelete.CheckedChanged += new System.EventHandler(this.cbxFixExtName_CheckedChanged);
            // 
            // cbxFixExtName
            // 
            this.cbxFixExtName.AutoSize = true;
            this.cbxFixExtName.Location = new System.Drawing.Point(7, 105);
            this.cbxFixExtName.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4724);
            this.cbxFixExtName.Size = new System.Drawing.Size(228, 16);
            this.cbxFixExtName.TabIndex = 45;
            this.cbxFixExtName.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4754);
            this.cbxFixExtName.UseVisualStyleBackColor = true;
            this.cbxFixExtName.CheckedChanged += new System.EventHandler(this.cbxFixExtName_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.tbxFilterFileSize);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.tbxFilterPixelHeight);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.tbxFilterPixelWidth);
            this.groupBox1.Location = new System.Drawing.Point(6, 11);
            this.groupBox1.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4792);
            this.groupBox1.Size = new System.Drawing.Size(414, 87);
            this.groupBox1.TabIndex = 44;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4814);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(101, 24);
            this.label4.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4866);
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 42;
            this.label4.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4882);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 24);
            this.label5.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4890);
            this.label5.Size = new System.Drawing.Size(35, 12);
            this.label5.TabIndex = 43;
            this.label5.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4906);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(150, 46);
            this.label13.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4916);
            this.label13.Size = new System.Drawing.Size(35, 12);
            this.label13.TabIndex = 43;
            this.label13.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4934);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(11, 46);
            this.label11.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4944);
            this.label11.Size = new System.Drawing.Size(35, 12);
            this.label11.TabIndex = 43;
            this.label11.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4962);
            // 
            // tbxFilterFileSize
            // 
            this.tbxFilterFileSize.Location = new System.Drawing.Point(53, 19);
            this.tbxFilterFileSize.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(4972);
            this.tbxFilterFileSize.Size = new System.Drawing.Size(42, 21);
            this.tbxFilterFileSize.TabIndex = 41;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(239, 48);
            this.label12.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5010);
            this.label12.Size = new System.Drawing.Size(29, 12);
            this.label12.TabIndex = 42;
            this.label12.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5028);
            // 
            // tbxFilterPixelHeight
            // 
            this.tbxFilterPixelHeight.Location = new System.Drawing.Point(191, 43);
            this.tbxFilterPixelHeight.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5036);
            this.tbxFilterPixelHeight.Size = new System.Drawing.Size(42, 21);
            this.tbxFilterPixelHeight.TabIndex = 41;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(100, 48);
            this.label10.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5080);
            this.label10.Size = new System.Drawing.Size(29, 12);
            this.label10.TabIndex = 42;
            this.label10.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5098);
            // 
            // tbxFilterPixelWidth
            // 
            this.tbxFilterPixelWidth.Location = new System.Drawing.Point(52, 43);
            this.tbxFilterPixelWidth.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5106);
            this.tbxFilterPixelWidth.Size = new System.Drawing.Size(42, 21);
            this.tbxFilterPixelWidth.TabIndex = 41;
            // 
            // tpView
            // 
            this.tpView.Controls.Add(this.label1);
            this.tpView.Controls.Add(this.cbxExportDescription);
            this.tpView.Controls.Add(this.cbxOnlyExportUrl);
            this.tpView.Controls.Add(this.cbxExportTxt);
            this.tpView.Controls.Add(this.cbxShowPreviewImage);
            this.tpView.Location = new System.Drawing.Point(4, 22);
            this.tpView.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5148);
            this.tpView.Padding = new System.Windows.Forms.Padding(3);
            this.tpView.Size = new System.Drawing.Size(443, 189);
            this.tpView.TabIndex = 2;
            this.tpView.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5164);
            this.tpView.UseVisualStyleBackColor = true;
            // 
            // cbxOnlyExportUrl
            // 
            this.cbxOnlyExportUrl.AutoSize = true;
            this.cbxOnlyExportUrl.Location = new System.Drawing.Point(164, 77);
            this.cbxOnlyExportUrl.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5182);
            this.cbxOnlyExportUrl.Size = new System.Drawing.Size(156, 16);
            this.cbxOnlyExportUrl.TabIndex = 33;
            this.cbxOnlyExportUrl.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5218);
            this.cbxOnlyExportUrl.UseVisualStyleBackColor = true;
            this.cbxOnlyExportUrl.CheckedChanged += new System.EventHandler(this.cbxShowPreviewImage_CheckedChanged);
            // 
            // cbxExportTxt
            // 
            this.cbxExportTxt.AutoSize = true;
            this.cbxExportTxt.Location = new System.Drawing.Point(8, 77);
            this.cbxExportTxt.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5244);
            this.cbxExportTxt.Size = new System.Drawing.Size(150, 16);
            this.cbxExportTxt.TabIndex = 33;
            this.cbxExportTxt.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5272);
            this.cbxExportTxt.UseVisualStyleBackColor = true;
            this.cbxExportTxt.CheckedChanged += new System.EventHandler(this.cbxShowPreviewImage_CheckedChanged);
            // 
            // tpFinish
            // 
            this.tpFinish.Controls.Add(this.cbxShowFailReason);
            this.tpFinish.Controls.Add(this.cbxFinishAutoShutDown);
            this.tpFinish.Controls.Add(this.cbxFinishPlayMedia);
            this.tpFinish.Location = new System.Drawing.Point(4, 22);
            this.tpFinish.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5300);
            this.tpFinish.Padding = new System.Windows.Forms.Padding(3);
            this.tpFinish.Size = new System.Drawing.Size(443, 189);
            this.tpFinish.TabIndex = 4;
            this.tpFinish.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5320);
            this.tpFinish.UseVisualStyleBackColor = true;
            // 
            // cbxShowFailReason
            // 
            this.cbxShowFailReason.AutoSize = true;
            this.cbxShowFailReason.Location = new System.Drawing.Point(6, 45);
            this.cbxShowFailReason.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5332);
            this.cbxShowFailReason.Size = new System.Drawing.Size(192, 16);
            this.cbxShowFailReason.TabIndex = 35;
            this.cbxShowFailReason.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5370);
            this.cbxShowFailReason.UseVisualStyleBackColor = true;
            // 
            // cbxFinishAutoShutDown
            // 
            this.cbxFinishAutoShutDown.AutoSize = true;
            this.cbxFinishAutoShutDown.Location = new System.Drawing.Point(144, 18);
            this.cbxFinishAutoShutDown.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5402);
            this.cbxFinishAutoShutDown.Size = new System.Drawing.Size(132, 16);
            this.cbxFinishAutoShutDown.TabIndex = 34;
            this.cbxFinishAutoShutDown.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5448);
            this.cbxFinishAutoShutDown.UseVisualStyleBackColor = true;
            // 
            // cbxFinishPlayMedia
            // 
            this.cbxFinishPlayMedia.AutoSize = true;
            this.cbxFinishPlayMedia.Location = new System.Drawing.Point(6, 18);
            this.cbxFinishPlayMedia.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5470);
            this.cbxFinishPlayMedia.Size = new System.Drawing.Size(132, 16);
            this.cbxFinishPlayMedia.TabIndex = 34;
            this.cbxFinishPlayMedia.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5510);
            this.cbxFinishPlayMedia.UseVisualStyleBackColor = true;
            // 
            // cbxExportDescription
            // 
            this.cbxExportDescription.AutoSize = true;
            this.cbxExportDescription.Location = new System.Drawing.Point(8, 99);
            this.cbxExportDescription.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5532);
            this.cbxExportDescription.Size = new System.Drawing.Size(150, 16);
            this.cbxExportDescription.TabIndex = 33;
            this.cbxExportDescription.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5576);
            this.cbxExportDescription.UseVisualStyleBackColor = true;
            this.cbxExportDescription.CheckedChanged += new System.EventHandler(this.cbxShowPreviewImage_CheckedChanged);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(478, 257);
            this.Controls.Add(this.tabSetting);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5604);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(5630);
            this.Load += new System.EventHandler(this.SettingForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGather)).EndInit();
            this.tabSetting.ResumeLayout(false);
            this.tpGather.ResumeLayout(false);
            this.tpGather.PerformLayout();
            this.tpSave.ResumeLayout(false);
            this.tpSave.PerformLayout();
            this.tpFilter.ResumeLayout(false);
            this.tpFilter.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tpView.ResumeLayout(false);
            this.tpView.PerformLayout();
            this.tpFinish.ResumeLayout(false);
            this.tpFinish.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TrackBar trackBarGather;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox cbxShowPreviewImage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblThreadCount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbxAllDown;
        private System.Windows.Forms.TabControl tabSetting;
        private System.Windows.Forms.TabPage tpGather;
        private System.Windows.Forms.TabPage tpSave;
        private System.Windows.Forms.TabPage tpView;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbxFileFormat;
        private System.Windows.Forms.TabPage tpFilter;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbxFilterFileSize;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox tbxFilterPixelHeight;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbxFilterPixelWidth;
        private System.Windows.Forms.TextBox tbxSpiderAlbumMaxCount;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox tbxLimitPauseTime;
        private System.Windows.Forms.TextBox tbxLimitDownloadPictureCount;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.ComboBox cbxAlbumFormat;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.LinkLabel llFormatHelp;
        private System.Windows.Forms.RichTextBox tbxFilenameFormat;
        private System.Windows.Forms.RichTextBox tbxAlbumFormat;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox cbxExportTxt;
        private System.Windows.Forms.CheckBox cbxOnlyExportUrl;
        private System.Windows.Forms.CheckBox cbxFillZero;
        private System.Windows.Forms.CheckBox cbxFixExtName;
        private System.Windows.Forms.CheckBox cbxFixedDelete;
        private System.Windows.Forms.TabPage tpFinish;
        private System.Windows.Forms.CheckBox cbxShowFailReason;
        private System.Windows.Forms.CheckBox cbxFinishAutoShutDown;
        private System.Windows.Forms.CheckBox cbxFinishPlayMedia;
        private System.Windows.Forms.CheckBox cbxExportDescription;
    }
}
