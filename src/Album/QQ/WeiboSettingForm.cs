/*
 * Dialog that loads and stores a single setting, the file naming mode under the DownloadMethod
 * config key. Loading sets the two radio buttons from the stored value. Save writes the selected
 * mode and closes, while Close leaves the stored value as it was.
 */
using System;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.QQ
{
    public class WeiboSettingForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnSave;
        private Button btnClose;
        private Label lblTip;
        private Label lblStatus;
        private CheckBox cbxRawPhoto;
        private TextBox tbxDelay;
        private Label label2;
        private Label label1;
        private GroupBox groupBox3;
        private RadioButton rbDownloadByAlbum;
        private RadioButton rbDownloadByIndex;

        public WeiboSettingForm() {
            InitializeComponent();
        }

        private void SettingForm_Load(object sender, EventArgs e) {
            lblStatus.Text = "";

            string method = Global.config.getValue("DownloadMethod");
            // Any stored value other than "downloadbyalbum", including none, selects download by
            // index.
            rbDownloadByIndex.Checked = method != "downloadbyalbum";
            rbDownloadByAlbum.Checked = method=="downloadbyalbum";
        }

        private void btnSave_Click(object sender, EventArgs e) {
            // Anything other than the album choice is stored as "downloadbyindex", so the two
            // values read back in SettingForm_Load stay consistent.
            Global.config.setValue("DownloadMethod", rbDownloadByAlbum.Checked ? "downloadbyalbum" : "downloadbyindex", true);
            lblStatus.Text = "保存成功";
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Toggling the box only clears the tip label; its state is not saved.
        /// </summary>
        private void cbxRawPhoto_CheckedChanged(object sender, EventArgs e) {
            lblTip.Text = "";
        }

        private void groupBox3_Enter(object sender, EventArgs e) {

        }

        private void rbMaterialCodeAsName_CheckedChanged(object sender, EventArgs e) {

        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both radio buttons sit inside groupBox3, which makes them exclusive. The Load handler,
        /// the button clicks and the change events are wired here.
        /// </summary>
        private void InitializeComponent() {
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblTip = new System.Windows.Forms.Label();
            this.cbxRawPhoto = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.tbxDelay = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbDownloadByAlbum = new System.Windows.Forms.RadioButton();
            this.rbDownloadByIndex = new System.Windows.Forms.RadioButton();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(284, 145);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(365, 145);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblTip
            // 
            this.lblTip.AutoEllipsis = true;
            this.lblTip.Location = new System.Drawing.Point(92, 78);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(348, 30);
            this.lblTip.TabIndex = 2;
            this.lblTip.Text = "用MD5处理后的文件名若与原来的文件名一样，则直接替换原来的文件，如不一样，则删除原来的文件";
            // 
            // cbxRawPhoto
            // 
            this.cbxRawPhoto.AutoSize = true;
            this.cbxRawPhoto.Location = new System.Drawing.Point(14, 77);
            this.cbxRawPhoto.Name = "cbxRawPhoto";
            this.cbxRawPhoto.Size = new System.Drawing.Size(72, 16);
            this.cbxRawPhoto.TabIndex = 3;
            this.cbxRawPhoto.Text = "数字防伪";
            this.cbxRawPhoto.UseVisualStyleBackColor = true;
            this.cbxRawPhoto.CheckedChanged += new System.EventHandler(this.cbxRawPhoto_CheckedChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 150);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(53, 12);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "保存提示";
            // 
            // tbxDelay
            // 
            this.tbxDelay.Location = new System.Drawing.Point(246, 111);
            this.tbxDelay.Name = "tbxDelay";
            this.tbxDelay.Size = new System.Drawing.Size(35, 21);
            this.tbxDelay.TabIndex = 8;
            this.tbxDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(285, 117);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "秒";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 116);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "执行FlashDownloadCommand期间的延迟时间";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbDownloadByAlbum);
            this.groupBox3.Controls.Add(this.rbDownloadByIndex);
            this.groupBox3.Location = new System.Drawing.Point(12, 11);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(428, 49);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "下载时的文件命名方式";
            this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
            // 
            // rbDownloadByAlbum
            // 
            this.rbDownloadByAlbum.AutoSize = true;
            this.rbDownloadByAlbum.Location = new System.Drawing.Point(160, 23);
            this.rbDownloadByAlbum.Name = "rbDownloadByAlbum";
            this.rbDownloadByAlbum.Size = new System.Drawing.Size(257, 16);
            this.rbDownloadByAlbum.TabIndex = 5;
            this.rbDownloadByAlbum.TabStop = true;
            this.rbDownloadByAlbum.Text = "按素材编号（编号存放在照片的Title属性中）";
            this.rbDownloadByAlbum.UseVisualStyleBackColor = true;
            this.rbDownloadByAlbum.CheckedChanged += new System.EventHandler(this.rbMaterialCodeAsName_CheckedChanged);
            // 
            // rbDownloadByIndex
            // 
            this.rbDownloadByIndex.AutoSize = true;
            this.rbDownloadByIndex.Location = new System.Drawing.Point(14, 23);
            this.rbDownloadByIndex.Name = "rbDownloadByIndex";
            this.rbDownloadByIndex.Size = new System.Drawing.Size(83, 16);
            this.rbDownloadByIndex.TabIndex = 5;
            this.rbDownloadByIndex.TabStop = true;
            this.rbDownloadByIndex.Text = "按序号顺序";
            this.rbDownloadByIndex.UseVisualStyleBackColor = true;
            // 
            // WeiboSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 175);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.tbxDelay);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.cbxRawPhoto);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "WeiboSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "微博高级设置";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
