/*
 * A small fixed-size dialog that edits one stored setting, "only_see_lz", through a single
 * checkbox. On Load the stored value is read into the checkbox; Save writes it back and closes,
 * while the second button closes without writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaPictureSettingForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.CheckBox cbxSeeLZ;

        public TiebaPictureSettingForm()
        {
            InitializeComponent();
        }

        private void SettingForm_Load(object sender, EventArgs e)
        {

            string c1 = Obremex.CommonLib.App.Global.config.getValue("only_see_lz");
            // Anything other than "0", including a value that was never stored, shows the box as
            // checked.
            this.cbxSeeLZ.Checked = c1 == "0" ? false : true;

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Writes the same "1"/"0" encoding that SettingForm_Load reads back.
            Obremex.CommonLib.App.Global.config.setValue("only_see_lz", cbxSeeLZ.Checked ? "1" : "0", true);
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes without touching the config, so a changed checkbox is discarded.
            this.Close();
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
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cbxSeeLZ = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(178, 62);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(259, 62);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cbxSeeLZ
            // 
            this.cbxSeeLZ.AutoSize = true;
            this.cbxSeeLZ.Location = new System.Drawing.Point(12, 12);
            this.cbxSeeLZ.Name = "cbxSeeLZ";
            this.cbxSeeLZ.Size = new System.Drawing.Size(72, 16);
            this.cbxSeeLZ.TabIndex = 3;
            this.cbxSeeLZ.Text = "只看楼主";
            this.cbxSeeLZ.UseVisualStyleBackColor = true;
            this.cbxSeeLZ.CheckedChanged += new System.EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // TiebaPictureSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 96);
            this.Controls.Add(this.cbxSeeLZ);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "TiebaPictureSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "贴吧图片采集设置";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
