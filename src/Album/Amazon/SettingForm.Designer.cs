namespace Obremex.Download.Album.Amazon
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
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cbxDescription = new System.Windows.Forms.CheckBox();
            this.cbxSKU = new System.Windows.Forms.CheckBox();
            this.cbxMainPhoto = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(158, 62);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(239, 62);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cbxDescription
            // 
            this.cbxDescription.AutoSize = true;
            this.cbxDescription.Location = new System.Drawing.Point(102, 18);
            this.cbxDescription.Name = "cbxDescription";
            this.cbxDescription.Size = new System.Drawing.Size(126, 16);
            this.cbxDescription.TabIndex = 3;
            this.cbxDescription.Text = "下载描述图片";
            this.cbxDescription.UseVisualStyleBackColor = true;
            this.cbxDescription.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxSKU
            // 
            this.cbxSKU.AutoSize = true;
            this.cbxSKU.Location = new System.Drawing.Point(236, 18);
            this.cbxSKU.Name = "cbxSKU";
            this.cbxSKU.Size = new System.Drawing.Size(78, 16);
            this.cbxSKU.TabIndex = 3;
            this.cbxSKU.Text = "下载SKU";
            this.cbxSKU.UseVisualStyleBackColor = true;
            this.cbxSKU.Visible = false;
            this.cbxSKU.CheckedChanged += new System.EventHandler(this.cbxSKU_CheckedChanged);
            // 
            // cbxMainPhoto
            // 
            this.cbxMainPhoto.AutoSize = true;
            this.cbxMainPhoto.Location = new System.Drawing.Point(12, 18);
            this.cbxMainPhoto.Name = "cbxMainPhoto";
            this.cbxMainPhoto.Size = new System.Drawing.Size(84, 16);
            this.cbxMainPhoto.TabIndex = 3;
            this.cbxMainPhoto.Text = "下载主图";
            this.cbxMainPhoto.UseVisualStyleBackColor = true;
            this.cbxMainPhoto.CheckedChanged += new System.EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(335, 97);
            this.Controls.Add(this.cbxDescription);
            this.Controls.Add(this.cbxSKU);
            this.Controls.Add(this.cbxMainPhoto);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.CheckBox cbxDescription;
        private System.Windows.Forms.CheckBox cbxSKU;
        private System.Windows.Forms.CheckBox cbxMainPhoto;
    }
}
