namespace Obremex.Download.Album
{
    partial class GoogleSearchSettingForm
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
            this.tbxSpiderMaxPictureCount = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbxImageSize = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.cbxColor = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbxStyle = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cbxFormat = new System.Windows.Forms.ComboBox();
            this.tbxHelp1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxFace = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // tbxSpiderMaxPictureCount
            // 
            this.tbxSpiderMaxPictureCount.Location = new System.Drawing.Point(74, 9);
            this.tbxSpiderMaxPictureCount.Name = "tbxSpiderMaxPictureCount";
            this.tbxSpiderMaxPictureCount.Size = new System.Drawing.Size(58, 21);
            this.tbxSpiderMaxPictureCount.TabIndex = 40;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(135, 14);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(23, 13);
            this.label5.TabIndex = 39;
            this.label5.Text = "张";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 37;
            this.label4.Text = "采集数量：";
            // 
            // cbxImageSize
            // 
            this.cbxImageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxImageSize.FormattingEnabled = true;
            this.cbxImageSize.Location = new System.Drawing.Point(65, 43);
            this.cbxImageSize.Name = "cbxImageSize";
            this.cbxImageSize.Size = new System.Drawing.Size(121, 20);
            this.cbxImageSize.TabIndex = 41;
            this.cbxImageSize.Visible = false;
            this.cbxImageSize.SelectedIndexChanged += new System.EventHandler(this.cbxImageSize_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 37;
            this.label2.Text = "大小：";
            this.label2.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(207, 99);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 42;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(288, 99);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 42;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(193, 47);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 12);
            this.label9.TabIndex = 37;
            this.label9.Text = "颜色：";
            this.label9.Visible = false;
            // 
            // cbxColor
            // 
            this.cbxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxColor.FormattingEnabled = true;
            this.cbxColor.Location = new System.Drawing.Point(240, 44);
            this.cbxColor.Name = "cbxColor";
            this.cbxColor.Size = new System.Drawing.Size(121, 20);
            this.cbxColor.TabIndex = 41;
            this.cbxColor.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(12, 72);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.TabIndex = 37;
            this.label10.Text = "类型：";
            this.label10.Visible = false;
            // 
            // cbxStyle
            // 
            this.cbxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStyle.FormattingEnabled = true;
            this.cbxStyle.Location = new System.Drawing.Point(65, 68);
            this.cbxStyle.Name = "cbxStyle";
            this.cbxStyle.Size = new System.Drawing.Size(121, 20);
            this.cbxStyle.TabIndex = 41;
            this.cbxStyle.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(193, 76);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(41, 12);
            this.label11.TabIndex = 37;
            this.label11.Text = "格式：";
            this.label11.Visible = false;
            // 
            // cbxFormat
            // 
            this.cbxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFormat.FormattingEnabled = true;
            this.cbxFormat.Location = new System.Drawing.Point(240, 73);
            this.cbxFormat.Name = "cbxFormat";
            this.cbxFormat.Size = new System.Drawing.Size(121, 20);
            this.cbxFormat.TabIndex = 41;
            this.cbxFormat.Visible = false;
            // 
            // tbxHelp1
            // 
            this.tbxHelp1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxHelp1.Enabled = false;
            this.tbxHelp1.Location = new System.Drawing.Point(156, 15);
            this.tbxHelp1.Multiline = true;
            this.tbxHelp1.Name = "tbxHelp1";
            this.tbxHelp1.ReadOnly = true;
            this.tbxHelp1.Size = new System.Drawing.Size(205, 14);
            this.tbxHelp1.TabIndex = 44;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 98);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 37;
            this.label1.Text = "人脸：";
            this.label1.Visible = false;
            // 
            // cbxFace
            // 
            this.cbxFace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFace.FormattingEnabled = true;
            this.cbxFace.Location = new System.Drawing.Point(65, 93);
            this.cbxFace.Name = "cbxFace";
            this.cbxFace.Size = new System.Drawing.Size(121, 20);
            this.cbxFace.TabIndex = 41;
            this.cbxFace.Visible = false;
            // 
            // GoogleSearchSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(375, 129);
            this.Controls.Add(this.tbxHelp1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cbxFace);
            this.Controls.Add(this.cbxFormat);
            this.Controls.Add(this.cbxStyle);
            this.Controls.Add(this.cbxColor);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxImageSize);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.tbxSpiderMaxPictureCount);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "GoogleSearchSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图片搜索设置";
            this.Load += new System.EventHandler(this.GoogleSearchSettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox tbxSpiderMaxPictureCount;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbxImageSize;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbxColor;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbxStyle;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbxFormat;
        private System.Windows.Forms.TextBox tbxHelp1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxFace;
    }
}
