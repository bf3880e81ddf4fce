/*
 * Settings dialog that restores six flags from Global.config when it loads and writes them back
 * when Save is clicked. SettingForm_Load turns each stored string into a checkbox or radio state.
 * btnSave_Click writes each state back as "True" or "False" and then closes the form. Three
 * checkboxes are hidden in the designer but are still restored and saved like the visible ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obremex.CommonLib.App;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.DHGate
{
    public class DHGateSettingForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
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

        /// <summary>
        /// Disposes the designer's component container, if one was created, before the base form
        /// releases its own resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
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
            this.btnSave.Location = new System.Drawing.Point(284, 131);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(365, 131);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbxDescriptionBottom);
            this.groupBox1.Controls.Add(this.cbxDescriptionTop);
            this.groupBox1.Controls.Add(this.cbxDescription);
            this.groupBox1.Controls.Add(this.cbxSKU);
            this.groupBox1.Controls.Add(this.cbxMainPhoto);
            this.groupBox1.Location = new System.Drawing.Point(12, 74);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(428, 51);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "原图设置";
            // 
            // cbxDescriptionBottom
            // 
            this.cbxDescriptionBottom.AutoSize = true;
            this.cbxDescriptionBottom.Location = new System.Drawing.Point(333, 20);
            this.cbxDescriptionBottom.Name = "cbxDescriptionBottom";
            this.cbxDescriptionBottom.Size = new System.Drawing.Size(72, 16);
            this.cbxDescriptionBottom.TabIndex = 3;
            this.cbxDescriptionBottom.Text = "描述底部";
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
            this.cbxDescriptionTop.Text = "描述顶部";
            this.cbxDescriptionTop.UseVisualStyleBackColor = true;
            this.cbxDescriptionTop.Visible = false;
            this.cbxDescriptionTop.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxDescription
            // 
            this.cbxDescription.AutoSize = true;
            this.cbxDescription.Location = new System.Drawing.Point(99, 20);
            this.cbxDescription.Name = "cbxDescription";
            this.cbxDescription.Size = new System.Drawing.Size(90, 16);
            this.cbxDescription.TabIndex = 3;
            this.cbxDescription.Text = "描述图原图";
            this.cbxDescription.UseVisualStyleBackColor = true;
            this.cbxDescription.CheckedChanged += new System.EventHandler(this.cbxDescription_CheckedChanged);
            // 
            // cbxSKU
            // 
            this.cbxSKU.AutoSize = true;
            this.cbxSKU.Location = new System.Drawing.Point(173, 20);
            this.cbxSKU.Name = "cbxSKU";
            this.cbxSKU.Size = new System.Drawing.Size(54, 16);
            this.cbxSKU.TabIndex = 3;
            this.cbxSKU.Text = "SKU图";
            this.cbxSKU.UseVisualStyleBackColor = true;
            this.cbxSKU.Visible = false;
            this.cbxSKU.CheckedChanged += new System.EventHandler(this.cbxSKU_CheckedChanged);
            // 
            // cbxMainPhoto
            // 
            this.cbxMainPhoto.AutoSize = true;
            this.cbxMainPhoto.Location = new System.Drawing.Point(14, 20);
            this.cbxMainPhoto.Name = "cbxMainPhoto";
            this.cbxMainPhoto.Size = new System.Drawing.Size(78, 16);
            this.cbxMainPhoto.TabIndex = 3;
            this.cbxMainPhoto.Text = "主图原图";
            this.cbxMainPhoto.UseVisualStyleBackColor = true;
            this.cbxMainPhoto.CheckedChanged += new System.EventHandler(this.cbxMainPhoto_CheckedChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 136);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(53, 12);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "状态";
            // 
            // rbTitleAsName
            // 
            this.rbTitleAsName.AutoSize = true;
            this.rbTitleAsName.Location = new System.Drawing.Point(14, 23);
            this.rbTitleAsName.Name = "rbTitleAsName";
            this.rbTitleAsName.Size = new System.Drawing.Size(137, 16);
            this.rbTitleAsName.TabIndex = 5;
            this.rbTitleAsName.TabStop = true;
            this.rbTitleAsName.Text = "以标题作为图片名称";
            this.rbTitleAsName.UseVisualStyleBackColor = true;
            // 
            // rbMaterialCodeAsName
            // 
            this.rbMaterialCodeAsName.AutoSize = true;
            this.rbMaterialCodeAsName.Location = new System.Drawing.Point(162, 23);
            this.rbMaterialCodeAsName.Name = "rbMaterialCodeAsName";
            this.rbMaterialCodeAsName.Size = new System.Drawing.Size(149, 16);
            this.rbMaterialCodeAsName.TabIndex = 5;
            this.rbMaterialCodeAsName.TabStop = true;
            this.rbMaterialCodeAsName.Text = "以商品编码作为图片名称";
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
            this.groupBox3.Text = "图片名称设置";
            // 
            // DHGateSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 160);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DHGateSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "敦煌网采集设置";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHGateSettingForm()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SettingForm_Load(object sender, EventArgs e)
        {
            lblStatus.Text = "";
            // Every key is read as a plain string, and each comparison below is exact and
            // case-sensitive, so "false" or an empty value does not count as "False".
            string isMainPhotoOrigin = Global.config.getValue("isMainPhotoOrigin");
            string isSKUOrigin = Global.config.getValue("isSKUOrigin");
            string isDescriptionOrigin = Global.config.getValue("isDescriptionOrigin");
            string isDescriptionTopOrigin = Global.config.getValue("isDescriptionTopOrigin");
            string isDescriptionBottomOrigin = Global.config.getValue("isDescriptionBottomOrigin");
            string isTitleAsNameOrigin = Global.config.getValue("isTitleAsNameOrigin");

            // Both radio buttons are set so that exactly one ends up checked; naming by title is
            // the default unless the stored value is exactly "False".
            rbTitleAsName.Checked = isTitleAsNameOrigin != "False";
            rbMaterialCodeAsName.Checked = isTitleAsNameOrigin == "False";

            // Main photo, SKU and description default to checked: any value other than "False",
            // including a missing one, turns them on.
            cbxMainPhoto.Checked = isMainPhotoOrigin == "False" ? false : true;
            cbxSKU.Checked = isSKUOrigin == "False" ? false : true;
            cbxDescription.Checked = isDescriptionOrigin == "False" ? false : true;
            // Top and bottom use the opposite default: only an exact "True" checks them, so a
            // fresh config leaves them off.
            cbxDescriptionTop.Checked = isDescriptionTopOrigin == "True" ? true : false;
            cbxDescriptionBottom.Checked = isDescriptionBottomOrigin == "True" ? true : false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Writes "True" or "False", the same strings that SettingForm_Load compares against,
            // so a save followed by a load keeps every state.
            Global.config.setValue("isMainPhotoOrigin", cbxMainPhoto.Checked ? "True" : "False", true);
            Global.config.setValue("isSKUOrigin", cbxSKU.Checked ? "True" : "False", true);
            Global.config.setValue("isDescriptionOrigin", cbxDescription.Checked ? "True" : "False", true);
            Global.config.setValue("isDescriptionTopOrigin", cbxDescriptionTop.Checked ? "True" : "False", true);
            Global.config.setValue("isDescriptionBottomOrigin", cbxDescriptionBottom.Checked ? "True" : "False", true);
            // Only the title radio is stored; the material-code choice is restored as its negation
            // when the value is "False".
            Global.config.setValue("isTitleAsNameOrigin", rbTitleAsName.Checked ? "True" : "False", true);
            lblStatus.Text = "保存设置完成！";
            this.Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
        {

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxSKU_CheckedChanged(object sender, EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxDescription_CheckedChanged(object sender, EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxDescriptionTop_CheckedChanged(object sender, EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxDescriptionBottom_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
