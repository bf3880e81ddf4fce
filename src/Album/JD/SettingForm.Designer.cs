namespace Obremex.Download.Album.JD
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
            this.lblTip = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbxDescriptionBottom = new System.Windows.Forms.CheckBox();
            this.cbxDescriptionTop = new System.Windows.Forms.CheckBox();
            this.cbxDescription = new System.Windows.Forms.CheckBox();
            this.cbxSKUSmall = new System.Windows.Forms.CheckBox();
            this.cbxSKU = new System.Windows.Forms.CheckBox();
            this.cbxMainPhotoSmall = new System.Windows.Forms.CheckBox();
            this.cbxMainPhoto = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.rbProductAsName = new System.Windows.Forms.RadioButton();
            this.rbCurrentAsName = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(248, 165);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(329, 165);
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
            this.lblTip.Location = new System.Drawing.Point(12, 80);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(318, 42);
            this.lblTip.TabIndex = 2;
            this.lblTip.Text = "提示：";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbxDescriptionBottom);
            this.groupBox1.Controls.Add(this.cbxDescriptionTop);
            this.groupBox1.Controls.Add(this.cbxDescription);
            this.groupBox1.Controls.Add(this.cbxSKUSmall);
            this.groupBox1.Controls.Add(this.cbxSKU);
            this.groupBox1.Controls.Add(this.cbxMainPhotoSmall);
            this.groupBox1.Controls.Add(this.cbxMainPhoto);
            this.groupBox1.Controls.Add(this.lblTip);
            this.groupBox1.Location = new System.Drawing.Point(12, 34);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(392, 125);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "采集图片类型";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // cbxDescriptionBottom
            // 
            this.cbxDescriptionBottom.AutoSize = true;
            this.cbxDescriptionBottom.Location = new System.Drawing.Point(184, 61);
            this.cbxDescriptionBottom.Name = "cbxDescriptionBottom";
            this.cbxDescriptionBottom.Size = new System.Drawing.Size(72, 16);
            this.cbxDescriptionBottom.TabIndex = 7;
            this.cbxDescriptionBottom.Text = "详情底图";
            this.cbxDescriptionBottom.UseVisualStyleBackColor = true;
            // 
            // cbxDescriptionTop
            // 
            this.cbxDescriptionTop.AutoSize = true;
            this.cbxDescriptionTop.Location = new System.Drawing.Point(103, 61);
            this.cbxDescriptionTop.Name = "cbxDescriptionTop";
            this.cbxDescriptionTop.Size = new System.Drawing.Size(72, 16);
            this.cbxDescriptionTop.TabIndex = 6;
            this.cbxDescriptionTop.Text = "详情顶图";
            this.cbxDescriptionTop.UseVisualStyleBackColor = true;
            // 
            // cbxDescription
            // 
            this.cbxDescription.AutoSize = true;
            this.cbxDescription.Location = new System.Drawing.Point(14, 61);
            this.cbxDescription.Name = "cbxDescription";
            this.cbxDescription.Size = new System.Drawing.Size(84, 16);
            this.cbxDescription.TabIndex = 3;
            this.cbxDescription.Text = "详情校验图";
            this.cbxDescription.UseVisualStyleBackColor = true;
            this.cbxDescription.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxSKUSmall
            // 
            this.cbxSKUSmall.AutoSize = true;
            this.cbxSKUSmall.Location = new System.Drawing.Point(184, 41);
            this.cbxSKUSmall.Name = "cbxSKUSmall";
            this.cbxSKUSmall.Size = new System.Drawing.Size(144, 16);
            this.cbxSKUSmall.TabIndex = 3;
            this.cbxSKUSmall.Text = "颜色小图";
            this.cbxSKUSmall.UseVisualStyleBackColor = true;
            this.cbxSKUSmall.CheckedChanged += new System.EventHandler(this.cbxSKU_CheckedChanged);
            // 
            // cbxSKU
            // 
            this.cbxSKU.AutoSize = true;
            this.cbxSKU.Location = new System.Drawing.Point(184, 21);
            this.cbxSKU.Name = "cbxSKU";
            this.cbxSKU.Size = new System.Drawing.Size(144, 16);
            this.cbxSKU.TabIndex = 3;
            this.cbxSKU.Text = "颜色原图";
            this.cbxSKU.UseVisualStyleBackColor = true;
            this.cbxSKU.CheckedChanged += new System.EventHandler(this.cbxSKU_CheckedChanged);
            // 
            // cbxMainPhotoSmall
            // 
            this.cbxMainPhotoSmall.AutoSize = true;
            this.cbxMainPhotoSmall.Location = new System.Drawing.Point(14, 41);
            this.cbxMainPhotoSmall.Name = "cbxMainPhotoSmall";
            this.cbxMainPhotoSmall.Size = new System.Drawing.Size(138, 16);
            this.cbxMainPhotoSmall.TabIndex = 3;
            this.cbxMainPhotoSmall.Text = "主图小图";
            this.cbxMainPhotoSmall.UseVisualStyleBackColor = true;
            this.cbxMainPhotoSmall.CheckedChanged += new System.EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // cbxMainPhoto
            // 
            this.cbxMainPhoto.AutoSize = true;
            this.cbxMainPhoto.Location = new System.Drawing.Point(14, 21);
            this.cbxMainPhoto.Name = "cbxMainPhoto";
            this.cbxMainPhoto.Size = new System.Drawing.Size(138, 16);
            this.cbxMainPhoto.TabIndex = 3;
            this.cbxMainPhoto.Text = "主图原图";
            this.cbxMainPhoto.UseVisualStyleBackColor = true;
            this.cbxMainPhoto.CheckedChanged += new System.EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(10, 170);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(53, 12);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "状态";
            // 
            // rbProductAsName
            // 
            this.rbProductAsName.AutoSize = true;
            this.rbProductAsName.Location = new System.Drawing.Point(13, 11);
            this.rbProductAsName.Name = "rbProductAsName";
            this.rbProductAsName.Size = new System.Drawing.Size(143, 16);
            this.rbProductAsName.TabIndex = 5;
            this.rbProductAsName.TabStop = true;
            this.rbProductAsName.Text = "以商品编号作为文件名";
            this.rbProductAsName.UseVisualStyleBackColor = true;
            // 
            // rbCurrentAsName
            // 
            this.rbCurrentAsName.AutoSize = true;
            this.rbCurrentAsName.Location = new System.Drawing.Point(196, 12);
            this.rbCurrentAsName.Name = "rbCurrentAsName";
            this.rbCurrentAsName.Size = new System.Drawing.Size(143, 16);
            this.rbCurrentAsName.TabIndex = 5;
            this.rbCurrentAsName.TabStop = true;
            this.rbCurrentAsName.Text = "以当前序号作为文件名";
            this.rbCurrentAsName.UseVisualStyleBackColor = true;
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 192);
            this.Controls.Add(this.rbCurrentAsName);
            this.Controls.Add(this.rbProductAsName);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "采集设置";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.CheckBox cbxDescription;
        private System.Windows.Forms.CheckBox cbxSKU;
        private System.Windows.Forms.CheckBox cbxMainPhoto;
        private System.Windows.Forms.CheckBox cbxMainPhotoSmall;
        private System.Windows.Forms.CheckBox cbxSKUSmall;
        private System.Windows.Forms.RadioButton rbProductAsName;
        private System.Windows.Forms.RadioButton rbCurrentAsName;
        private System.Windows.Forms.CheckBox cbxDescriptionBottom;
        private System.Windows.Forms.CheckBox cbxDescriptionTop;
    }
}
