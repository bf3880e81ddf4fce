/*
 * A modal settings dialog for the Moko download options. When it loads, it reads six keys from
 * Global.config and maps them onto five check boxes and a pair of radio buttons. Save writes the
 * same six keys back as "1" or "0" and closes the dialog. Each change to a download check box
 * clears the tip label in the options group.
 */
namespace Obremex.Download.Album.Moko
{
    using Obremex.CommonLib.App;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class MokoSettingForm : Form
    {
        private IContainer components;
        private Button btnSave;
        private Button btnClose;
        private Label lblTip;
        private GroupBox groupBox1;
        private Label lblStatus;
        private CheckBox cbxDescription;
        private CheckBox cbxSKU;
        private CheckBox cbxMainPhoto;
        private RadioButton rbTitleAsName;
        private RadioButton rbMaterialCodeAsName;
        private GroupBox groupBox3;
        private CheckBox cbxDescriptionBottom;
        private CheckBox cbxDescriptionTop;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MokoSettingForm()
        {
            this.InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Every option is written as "1" when checked and "0" otherwise, which is the form
            // SettingForm_Load tests for.
            Global.config.setValue("MokoMainPhoto", this.cbxMainPhoto.Checked ? "1" : "0", true);
            Global.config.setValue("MokoSKU", this.cbxSKU.Checked ? "1" : "0", true);
            Global.config.setValue("MokoDescription", this.cbxDescription.Checked ? "1" : "0", true);
            Global.config.setValue("MokoDescriptionTop", this.cbxDescriptionTop.Checked ? "1" : "0", true);
            Global.config.setValue("MokoDescriptionBottom", this.cbxDescriptionBottom.Checked ? "1" : "0", true);
            // Only the material-code radio button is stored. The title option is implied by "0",
            // because both buttons sit in groupBox3 and load leaves exactly one of them checked.
            Global.config.setValue("MokoFolderName", this.rbMaterialCodeAsName.Checked ? "1" : "0", true);
            this.lblStatus.Text = "保存成功.";
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxDescription_CheckedChanged(object sender, EventArgs e)
        {
            // Any change to a download option clears the explanatory tip above the check boxes.
            this.lblTip.Text = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxDescriptionBottom_CheckedChanged(object sender, EventArgs e)
        {
            this.lblTip.Text = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxDescriptionTop_CheckedChanged(object sender, EventArgs e)
        {
            this.lblTip.Text = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
        {
            this.lblTip.Text = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbxSKU_CheckedChanged(object sender, EventArgs e)
        {
            this.lblTip.Text = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container's components before the base form disposes itself
            // and its child controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires the event handlers. The Load subscription near
        /// the end is what fills the controls from config when the dialog opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.lblTip = new Label();
            this.groupBox1 = new GroupBox();
            this.cbxDescriptionBottom = new CheckBox();
            this.cbxDescriptionTop = new CheckBox();
            this.cbxDescription = new CheckBox();
            this.cbxSKU = new CheckBox();
            this.cbxMainPhoto = new CheckBox();
            this.lblStatus = new Label();
            this.rbTitleAsName = new RadioButton();
            this.rbMaterialCodeAsName = new RadioButton();
            this.groupBox3 = new GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            base.SuspendLayout();
            this.btnSave.Location = new System.Drawing.Point(0x11c, 0xba);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(0x4b, 0x17);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存并关闭";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnClose.Location = new System.Drawing.Point(0x16d, 0xba);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(0x4b, 0x17);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.lblTip.AutoEllipsis = true;
            this.lblTip.Location = new System.Drawing.Point(12, 0x31);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new Size(0x19a, 0x31);
            this.lblTip.TabIndex = 2;
            this.lblTip.Text = "采集Enlarged Photos的图片。";
            this.groupBox1.Controls.Add(this.cbxDescriptionBottom);
            this.groupBox1.Controls.Add(this.cbxDescriptionTop);
            this.groupBox1.Controls.Add(this.cbxDescription);
            this.groupBox1.Controls.Add(this.cbxSKU);
            this.groupBox1.Controls.Add(this.cbxMainPhoto);
            this.groupBox1.Controls.Add(this.lblTip);
            this.groupBox1.Location = new System.Drawing.Point(12, 0x4a);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x1ac, 0x6a);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "下载模块";
            this.cbxDescriptionBottom.AutoSize = true;
            this.cbxDescriptionBottom.Location = new System.Drawing.Point(0x14d, 0x14);
            this.cbxDescriptionBottom.Name = "cbxDescriptionBottom";
            this.cbxDescriptionBottom.Size = new Size(0x48, 0x10);
            this.cbxDescriptionBottom.TabIndex = 3;
            this.cbxDescriptionBottom.Text = "Bottom";
            this.cbxDescriptionBottom.UseVisualStyleBackColor = true;
            this.cbxDescriptionBottom.CheckedChanged += new EventHandler(this.cbxDescription_CheckedChanged);
            this.cbxDescriptionTop.AutoSize = true;
            this.cbxDescriptionTop.Location = new System.Drawing.Point(0xfc, 0x14);
            this.cbxDescriptionTop.Name = "cbxDescriptionTop";
            this.cbxDescriptionTop.Size = new Size(0x48, 0x10);
            this.cbxDescriptionTop.TabIndex = 3;
            this.cbxDescriptionTop.Text = "Top";
            this.cbxDescriptionTop.UseVisualStyleBackColor = true;
            this.cbxDescriptionTop.CheckedChanged += new EventHandler(this.cbxDescription_CheckedChanged);
            this.cbxDescription.AutoSize = true;
            this.cbxDescription.Location = new System.Drawing.Point(170, 0x14);
            this.cbxDescription.Name = "cbxDescription";
            this.cbxDescription.Size = new Size(60, 0x10);
            this.cbxDescription.TabIndex = 3;
            this.cbxDescription.Text = "描述";
            this.cbxDescription.UseVisualStyleBackColor = true;
            this.cbxDescription.CheckedChanged += new EventHandler(this.cbxDescription_CheckedChanged);
            this.cbxSKU.AutoSize = true;
            this.cbxSKU.Location = new System.Drawing.Point(0x59, 0x14);
            this.cbxSKU.Name = "cbxSKU";
            this.cbxSKU.Size = new Size(0x36, 0x10);
            this.cbxSKU.TabIndex = 3;
            this.cbxSKU.Text = "SKU";
            this.cbxSKU.UseVisualStyleBackColor = true;
            this.cbxSKU.CheckedChanged += new EventHandler(this.cbxSKU_CheckedChanged);
            this.cbxMainPhoto.AutoSize = true;
            this.cbxMainPhoto.Location = new System.Drawing.Point(14, 20);
            this.cbxMainPhoto.Name = "cbxMainPhoto";
            this.cbxMainPhoto.Size = new Size(0x30, 0x10);
            this.cbxMainPhoto.TabIndex = 3;
            this.cbxMainPhoto.Text = "首图";
            this.cbxMainPhoto.UseVisualStyleBackColor = true;
            this.cbxMainPhoto.CheckedChanged += new EventHandler(this.cbxMainPhoto_CheckedChanged);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 0xbf);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(0x35, 12);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "        ";
            this.rbTitleAsName.AutoSize = true;
            this.rbTitleAsName.Location = new System.Drawing.Point(14, 0x17);
            this.rbTitleAsName.Name = "rbTitleAsName";
            this.rbTitleAsName.Size = new Size(0x6b, 0x10);
            this.rbTitleAsName.TabIndex = 5;
            this.rbTitleAsName.TabStop = true;
            this.rbTitleAsName.Text = "以产品标题命名";
            this.rbTitleAsName.UseVisualStyleBackColor = true;
            this.rbMaterialCodeAsName.AutoSize = true;
            this.rbMaterialCodeAsName.Location = new System.Drawing.Point(0x8e, 0x17);
            this.rbMaterialCodeAsName.Name = "rbMaterialCodeAsName";
            this.rbMaterialCodeAsName.Size = new Size(0x8f, 0x10);
            this.rbMaterialCodeAsName.TabIndex = 5;
            this.rbMaterialCodeAsName.TabStop = true;
            this.rbMaterialCodeAsName.Text = "以物料编码（型号）命名";
            this.rbMaterialCodeAsName.UseVisualStyleBackColor = true;
            this.groupBox3.Controls.Add(this.rbMaterialCodeAsName);
            this.groupBox3.Controls.Add(this.rbTitleAsName);
            this.groupBox3.Location = new System.Drawing.Point(12, 13);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(0x1ac, 0x31);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "文件夹命名";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1c4, 0xd5);
            base.Controls.Add(this.lblStatus);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.btnClose);
            base.Controls.Add(this.btnSave);
            base.Controls.Add(this.groupBox3);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.Name = "MokoSettingForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设置";
            base.Load += new EventHandler(this.SettingForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // Blanks the status label so that text from an earlier save does not show.
            this.lblStatus.Text = "";
            string str = Global.config.getValue("MokoMainPhoto");
            string str2 = Global.config.getValue("MokoSKU");
            string str3 = Global.config.getValue("MokoDescription");
            string str4 = Global.config.getValue("MokoDescriptionTop");
            string str5 = Global.config.getValue("MokoDescriptionBottom");
            string str6 = Global.config.getValue("MokoFolderName");
            // Folder naming defaults to product title: any stored value other than "1" selects the
            // title option.
            this.rbTitleAsName.Checked = str6 != "1";
            this.rbMaterialCodeAsName.Checked = str6 == "1";
            // Main photo, SKU and description are opt-out: each stays checked unless its stored
            // value is exactly "0".
            this.cbxMainPhoto.Checked = str != "0";
            this.cbxSKU.Checked = str2 != "0";
            this.cbxDescription.Checked = str3 != "0";
            // Top and bottom placement are opt-in: each is checked only when its stored value is
            // exactly "1".
            this.cbxDescriptionTop.Checked = str4 == "1";
            this.cbxDescriptionBottom.Checked = str5 == "1";
        }
    }
}
