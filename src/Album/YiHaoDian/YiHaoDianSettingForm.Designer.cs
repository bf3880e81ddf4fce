namespace Obremex.Download.Album.YiHaoDian
{
    partial class YiHaoDianSettingForm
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
            this.cbxSKU = new System.Windows.Forms.CheckBox();
            this.cbxMainPhoto = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.rbTitleAsName = new System.Windows.Forms.RadioButton();
            this.rbMaterialCodeAsName = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(284, 186);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(365, 186);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblTip
            // 
            this.lblTip.AutoEllipsis = true;
            this.lblTip.Location = new System.Drawing.Point(12, 49);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(410, 49);
            this.lblTip.TabIndex = 2;
            this.lblTip.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbxDescriptionBottom);
            this.groupBox1.Controls.Add(this.cbxDescriptionTop);
            this.groupBox1.Controls.Add(this.cbxDescription);
            this.groupBox1.Controls.Add(this.cbxSKU);
            this.groupBox1.Controls.Add(this.cbxMainPhoto);
            this.groupBox1.Controls.Add(this.lblTip);
            this.groupBox1.Location = new System.Drawing.Point(12, 74);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(428, 106);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "";
            // 
            // cbxDescriptionBottom
            // 
            this.cbxDescriptionBottom.AutoSize = true;
            this.cbxDescriptionBottom.Location = new System.Drawing.Point(333, 20);
            this.cbxDescriptionBottom.Name = "cbxDescriptionBottom";
            this.cbxDescriptionBottom.Size = new System.Drawing.Size(72, 16);
            this.cbxDescriptionBottom.TabIndex = 3;
            this.cbxDescriptionBottom.Text = "";
            this.cbxDescriptionBottom.UseVisualStyleBackColor = true;
            this.cbxDescriptionBottom.Visible = false;
            this.cbxDescriptionBottom.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxDescriptionTop
            // 
            this.cbxDescriptionTop.AutoSize = true;
            this.cbxDescriptionTop.Location = new System.Drawing.Point(252, 20);
            this.cbxDescriptionTop.Name = "cbxDescriptionTop";
            this.cbxDescriptionTop.Size = new System.Drawing.Size(72, 16);
            this.cbxDescriptionTop.TabIndex = 3;
            this.cbxDescriptionTop.Text = "";
            this.cbxDescriptionTop.UseVisualStyleBackColor = true;
            this.cbxDescriptionTop.Visible = false;
            this.cbxDescriptionTop.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxDescription
            // 
            this.cbxDescription.AutoSize = true;
            this.cbxDescription.Location = new System.Drawing.Point(170, 20);
            this.cbxDescription.Name = "cbxDescription";
            this.cbxDescription.Size = new System.Drawing.Size(60, 16);
            this.cbxDescription.TabIndex = 3;
            this.cbxDescription.Text = "";
            this.cbxDescription.UseVisualStyleBackColor = true;
            this.cbxDescription.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxSKU
            // 
            this.cbxSKU.AutoSize = true;
            this.cbxSKU.Location = new System.Drawing.Point(89, 20);
            this.cbxSKU.Name = "cbxSKU";
            this.cbxSKU.Size = new System.Drawing.Size(54, 16);
            this.cbxSKU.TabIndex = 3;
            this.cbxSKU.Text = "";
            this.cbxSKU.UseVisualStyleBackColor = true;
            this.cbxSKU.CheckedChanged += new System.EventHandler(this.cbxSKU_CheckedChanged);
            // 
            // cbxMainPhoto
            // 
            this.cbxMainPhoto.AutoSize = true;
            this.cbxMainPhoto.Location = new System.Drawing.Point(14, 20);
            this.cbxMainPhoto.Name = "cbxMainPhoto";
            this.cbxMainPhoto.Size = new System.Drawing.Size(48, 16);
            this.cbxMainPhoto.TabIndex = 3;
            this.cbxMainPhoto.Text = "";
            this.cbxMainPhoto.UseVisualStyleBackColor = true;
            this.cbxMainPhoto.CheckedChanged += new System.EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 191);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(53, 12);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "";
            // 
            // rbTitleAsName
            // 
            this.rbTitleAsName.AutoSize = true;
            this.rbTitleAsName.Location = new System.Drawing.Point(14, 23);
            this.rbTitleAsName.Name = "rbTitleAsName";
            this.rbTitleAsName.Size = new System.Drawing.Size(107, 16);
            this.rbTitleAsName.TabIndex = 5;
            this.rbTitleAsName.TabStop = true;
            this.rbTitleAsName.Text = "";
            this.rbTitleAsName.UseVisualStyleBackColor = true;
            // 
            // rbMaterialCodeAsName
            // 
            this.rbMaterialCodeAsName.AutoSize = true;
            this.rbMaterialCodeAsName.Location = new System.Drawing.Point(142, 23);
            this.rbMaterialCodeAsName.Name = "rbMaterialCodeAsName";
            this.rbMaterialCodeAsName.Size = new System.Drawing.Size(167, 16);
            this.rbMaterialCodeAsName.TabIndex = 5;
            this.rbMaterialCodeAsName.TabStop = true;
            this.rbMaterialCodeAsName.Text = "";
            this.rbMaterialCodeAsName.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbMaterialCodeAsName);
            this.groupBox3.Controls.Add(this.rbTitleAsName);
            this.groupBox3.Location = new System.Drawing.Point(12, 13);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(428, 49);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "";
            // 
            // YiHaoDianSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 213);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "YiHaoDianSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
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
        private System.Windows.Forms.RadioButton rbTitleAsName;
        private System.Windows.Forms.RadioButton rbMaterialCodeAsName;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox cbxDescriptionBottom;
        private System.Windows.Forms.CheckBox cbxDescriptionTop;
    }
}
