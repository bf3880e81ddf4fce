using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obremex.Download.Album.Alibaba
{
    /// <summary>
    /// 阿里巴巴（1688）采集设置，由 AlibabaTemplate.CallSetting 打开。
    /// 保存的两个设置由 AlibabaSite 读取：最多读取的搜索结果页数、未知图片数时每个商品读取的详情页数
    /// </summary>
    public class AlibabaSettingForm : Form
    {
        private IContainer components;
        private Button btnSave;
        private Button btnClose;
        private Label lblMaxSearchPage;
        private Label lblDefaultPhotoCount;
        private NumericUpDown nudMaxSearchPage;
        private NumericUpDown nudDefaultPhotoCount;

        public AlibabaSettingForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.lblMaxSearchPage = new Label();
            this.lblDefaultPhotoCount = new Label();
            this.nudMaxSearchPage = new NumericUpDown();
            this.nudDefaultPhotoCount = new NumericUpDown();
            ((ISupportInitialize)(this.nudMaxSearchPage)).BeginInit();
            ((ISupportInitialize)(this.nudDefaultPhotoCount)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMaxSearchPage
            // 
            this.lblMaxSearchPage.AutoSize = true;
            this.lblMaxSearchPage.Location = new Point(12, 16);
            this.lblMaxSearchPage.Name = "lblMaxSearchPage";
            this.lblMaxSearchPage.Size = new Size(161, 12);
            this.lblMaxSearchPage.TabIndex = 0;
            this.lblMaxSearchPage.Text = "最多读取的搜索结果页数：";
            // 
            // nudMaxSearchPage
            // 
            this.nudMaxSearchPage.Location = new Point(230, 12);
            this.nudMaxSearchPage.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudMaxSearchPage.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudMaxSearchPage.Name = "nudMaxSearchPage";
            this.nudMaxSearchPage.Size = new Size(80, 21);
            this.nudMaxSearchPage.TabIndex = 1;
            this.nudMaxSearchPage.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblDefaultPhotoCount
            // 
            this.lblDefaultPhotoCount.AutoSize = true;
            this.lblDefaultPhotoCount.Location = new Point(12, 46);
            this.lblDefaultPhotoCount.Name = "lblDefaultPhotoCount";
            this.lblDefaultPhotoCount.Size = new Size(209, 12);
            this.lblDefaultPhotoCount.TabIndex = 2;
            this.lblDefaultPhotoCount.Text = "图片数未知时每个商品读取的图片数：";
            // 
            // nudDefaultPhotoCount
            // 
            this.nudDefaultPhotoCount.Location = new Point(230, 42);
            this.nudDefaultPhotoCount.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.nudDefaultPhotoCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDefaultPhotoCount.Name = "nudDefaultPhotoCount";
            this.nudDefaultPhotoCount.Size = new Size(80, 21);
            this.nudDefaultPhotoCount.TabIndex = 3;
            this.nudDefaultPhotoCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(154, 78);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(235, 78);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // AlibabaSettingForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(322, 113);
            this.Controls.Add(this.lblMaxSearchPage);
            this.Controls.Add(this.nudMaxSearchPage);
            this.Controls.Add(this.lblDefaultPhotoCount);
            this.Controls.Add(this.nudDefaultPhotoCount);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlibabaSettingForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "阿里巴巴设置";
            this.Load += new EventHandler(this.AlibabaSettingForm_Load);
            ((ISupportInitialize)(this.nudMaxSearchPage)).EndInit();
            ((ISupportInitialize)(this.nudDefaultPhotoCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// 显示已保存的设置；未设置或无效时显示 AlibabaSite 使用的默认值
        /// </summary>
        private void AlibabaSettingForm_Load(object sender, EventArgs e)
        {
            nudMaxSearchPage.Value = readSetting(AlibabaSite.SettingMaxSearchPage, AlibabaSite.DefaultMaxSearchPage, nudMaxSearchPage);
            nudDefaultPhotoCount.Value = readSetting(AlibabaSite.SettingDefaultPhotoCount, AlibabaSite.DefaultPhotoCount, nudDefaultPhotoCount);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Obremex.CommonLib.App.Global.config.setValue(AlibabaSite.SettingMaxSearchPage, ((int)nudMaxSearchPage.Value).ToString(), true);
            Obremex.CommonLib.App.Global.config.setValue(AlibabaSite.SettingDefaultPhotoCount, ((int)nudDefaultPhotoCount.Value).ToString(), true);
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 关闭时不保存，修改被丢弃
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 读取整数设置并限制在输入框的范围内
        /// </summary>
        private static decimal readSetting(string key, int defaultValue, NumericUpDown box)
        {
            int value;
            if (!int.TryParse(Obremex.CommonLib.App.Global.config.getValue(key), out value) || value <= 0)
            {
                value = defaultValue;
            }
            return Math.Max(box.Minimum, Math.Min(box.Maximum, value));
        }
    }
}
