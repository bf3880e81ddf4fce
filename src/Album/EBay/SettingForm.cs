/*
 * Edits the three eBay download switches stored in Global.config. On load, each checkbox is
 * checked unless its stored value is "no", so missing or other values count as on. Save writes
 * "yes" or "no" for all three keys and closes; Close discards changes. The SKU box is hidden but
 * is still loaded and saved, so its stored value round-trips, normalized to yes or no.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obremex.CommonLib.App;

using Obremex.Framework;

namespace Obremex.Download.Album.EBay
{
    public class SettingForm : Form
    {
        private IContainer components;
        private Button btnSave;
        private Button btnClose;
        private CheckBox cbxMainPhoto;
        private CheckBox cbxDescription;
        private CheckBox cbxSKU;

        public SettingForm()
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
            this.cbxMainPhoto = new CheckBox();
            this.cbxDescription = new CheckBox();
            this.cbxSKU = new CheckBox();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(170, 46);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(251, 46);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // cbxMainPhoto
            // 
            this.cbxMainPhoto.AutoSize = true;
            this.cbxMainPhoto.Location = new Point(12, 12);
            this.cbxMainPhoto.Name = "cbxMainPhoto";
            this.cbxMainPhoto.Size = new Size(84, 16);
            this.cbxMainPhoto.TabIndex = 3;
            this.cbxMainPhoto.Text = "下载主图";
            this.cbxMainPhoto.UseVisualStyleBackColor = true;
            this.cbxMainPhoto.CheckedChanged += new EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // cbxDescription
            // 
            this.cbxDescription.AutoSize = true;
            this.cbxDescription.Location = new Point(102, 12);
            this.cbxDescription.Name = "cbxDescription";
            this.cbxDescription.Size = new Size(126, 16);
            this.cbxDescription.TabIndex = 3;
            this.cbxDescription.Text = "下载描述图";
            this.cbxDescription.UseVisualStyleBackColor = true;
            this.cbxDescription.CheckedChanged += new EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxSKU
            // 
            this.cbxSKU.AutoSize = true;
            this.cbxSKU.Location = new Point(234, 12);
            this.cbxSKU.Name = "cbxSKU";
            this.cbxSKU.Size = new Size(78, 16);
            this.cbxSKU.TabIndex = 5;
            this.cbxSKU.Text = "下载SKU图";
            this.cbxSKU.UseVisualStyleBackColor = true;
            this.cbxSKU.Visible = false;
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(338, 81);
            this.Controls.Add(this.cbxSKU);
            this.Controls.Add(this.cbxDescription);
            this.Controls.Add(this.cbxMainPhoto);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设置";
            this.Load += new EventHandler(this.SettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SettingForm_Load(object sender, EventArgs e)
        {
            String switchMainPhoto = Global.config.getValue("EBayMainPhoto");
            String switchSKU = Global.config.getValue("EBaySKU");
            String switchDescription = Global.config.getValue("EBayDescription");

            // Only the exact string "no" unchecks a box.
            cbxMainPhoto.Checked = (switchMainPhoto == "no" ? false : true);
            cbxSKU.Checked = (switchSKU == "no" ? false : true);
            cbxDescription.Checked = (switchDescription == "no" ? false : true);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // All three keys are written even if unchanged.
            Global.config.setValue("EBayMainPhoto", (cbxMainPhoto.Checked ? "yes" : "no"), true);
            Global.config.setValue("EBaySKU", (cbxSKU.Checked ? "yes" : "no"), true);
            Global.config.setValue("EBayDescription", (cbxDescription.Checked ? "yes" : "no"), true);

            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbxSKU_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbxDescription_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
