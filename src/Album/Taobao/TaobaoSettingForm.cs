/*
 * Shows the Taobao download options in a dialog and saves them to Global.config. On Load,
 * SettingForm_Load reads each key into the checkboxes, the radio pair and the delay text box.
 * btnSave_Click writes every control back as a string and closes the form; btnClose_Click closes
 * without saving. Yes/no flags are stored as "1" or "0", and the photo name is stored as
 * "MaterialCode" or "Title". The CheckedChanged handlers only change the hint text in lblTip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.Taobao
{
	public class TaobaoSettingForm : Form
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

		private TextBox tbxDelay;

		private Label label2;

		private Label label1;

		private CheckBox cbxForceLogin;

		private CheckBox cbxOnlyMainPage;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TaobaoSettingForm()
		{

			// 该呼叫是设计器所必需的。
			InitializeComponent();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SettingForm_Load(object sender, EventArgs e)
		{
			string settingValue = "";
			// Clears the status label so the dialog never opens with the saved message showing.
			lblStatus.Text = "";
			settingValue = Global.config.getValue("Taobao.Setting.DownloadMainPhoto");
			string str = Global.config.getValue("Taobao.Setting.DownloadSKUPhoto");
			string str2 = Global.config.getValue("Taobao.Setting.DownloadDescriptionPhoto");
			string str3 = Global.config.getValue("Taobao.Setting.DownloadDescriptionPhotoTop");
			string str4 = Global.config.getValue("Taobao.Setting.DownloadDescriptionPhotoBottom");
			string str5 = Global.config.getValue("Taobao.Setting.PhotoName");
			// Any value except exactly "MaterialCode", including a missing or empty one, selects
			// the title option, so exactly one radio button is always checked.
			rbTitleAsName.Checked = str5 != "MaterialCode";
			rbMaterialCodeAsName.Checked = str5 == "MaterialCode";
			// These three boxes default to checked: only "0" unchecks them, so an unset key shows
			// as on. The top and bottom boxes below work the other way and are checked only by
			// "1".
			cbxMainPhoto.Checked = (settingValue == "0") ? false : true;
			cbxSKU.Checked = (str == "0") ? false : true;
			cbxDescription.Checked = (str2 == "0") ? false : true;
			cbxDescriptionTop.Checked = (str3 == "1") ? true : false;
			cbxDescriptionBottom.Checked = (str4 == "1") ? true : false;
			string str6 = Global.config.getValue("Taobao.Setting.DownloadDescriptionPhoto.Delay");
			// A missing or empty delay is shown as "0" rather than a blank box.
			if (string.IsNullOrEmpty(str6))
			{
				str6 = "0";
			}
			tbxDelay.Text = str6;
			string str7 = Global.config.getValue("Taobao.Setting.OnlyMainPage");
			// Only "1" checks the box. Any other value leaves the unchecked state set by
			// InitializeComponent.
			if (str7=="1")
            {
				cbxOnlyMainPage.Checked = true;
			}

			string str8 = Global.config.getValue("Taobao.Setting.ForceLogin");
			if (str8 == "1")
			{
				cbxForceLogin.Checked = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnSave_Click(object sender, EventArgs e)
		{
			Global.config.setValue("Taobao.Setting.DownloadMainPhoto", cbxMainPhoto.Checked ? "1" : "0", true);
			Global.config.setValue("Taobao.Setting.DownloadSKUPhoto", cbxSKU.Checked ? "1" : "0", true);
			Global.config.setValue("Taobao.Setting.DownloadDescriptionPhoto", cbxDescription.Checked ? "1" : "0", true);
			Global.config.setValue("Taobao.Setting.DownloadDescriptionPhotoTop", cbxDescriptionTop.Checked ? "1" : "0", true);
			Global.config.setValue("Taobao.Setting.DownloadDescriptionPhotoBottom", cbxDescriptionBottom.Checked ? "1" : "0", true);
			Global.config.setValue("Taobao.Setting.PhotoName", rbMaterialCodeAsName.Checked ? "MaterialCode" : "Title", true);
			// The delay is saved exactly as typed, with no numeric check, so a value Load showed
			// as "0" is written back as "0".
			Global.config.setValue("Taobao.Setting.DownloadDescriptionPhoto.Delay", tbxDelay.Text, false);
			Global.config.setValue("Taobao.Setting.ForceLogin", cbxForceLogin.Checked ? "1" : "0", false);
			Global.config.setValue("Taobao.Setting.OnlyMainPage", cbxOnlyMainPage.Checked ? "1" : "0", false);
			lblStatus.Text = "设置已保存。";
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
		{
			// Setting Checked in code also raises these events whenever the value actually
			// changes. So after Load, lblTip can already show the hint for the last box that was
			// switched on.
			lblTip.Text = "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cbxSKU_CheckedChanged(object sender, EventArgs e)
		{
			lblTip.Text = "温馨提醒：颜色分类图暂不支持长图！";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cbxDescription_CheckedChanged(object sender, EventArgs e)
		{
			lblTip.Text = "温馨提醒：详情图之间的是中转大小不规则图片，您可以根据需求增加或者删减！";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cbxDescriptionTop_CheckedChanged(object sender, EventArgs e)
		{
			lblTip.Text = "温馨提醒：1200x300上分隔图应对应详情图最前面的头图，该图为固定一等分图片，可根据需求进行增加或者删减！";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cbxDescriptionBottom_CheckedChanged(object sender, EventArgs e)
		{
			lblTip.Text = "温馨提醒：1200x300下分隔图应对应详情图的最后，建议设置为中转大小不规则图片，可根据需求进行增加或者删减！";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and positions the controls and wires the button, checkbox and Load handlers. Most
		/// control texts are set to empty strings here.
		/// </summary>
		private void InitializeComponent()
		{
			btnSave = new Button();
			btnClose = new Button();
			lblTip = new Label();
			groupBox1 = new GroupBox();
			cbxDescriptionBottom = new CheckBox();
			cbxDescriptionTop = new CheckBox();
			cbxDescription = new CheckBox();
			cbxSKU = new CheckBox();
			cbxMainPhoto = new CheckBox();
			lblStatus = new Label();
			rbTitleAsName = new RadioButton();
			rbMaterialCodeAsName = new RadioButton();
			groupBox3 = new GroupBox();
			tbxDelay = new TextBox();
			label2 = new Label();
			label1 = new Label();
			cbxForceLogin = new CheckBox();
			cbxOnlyMainPage = new CheckBox();
			groupBox1.SuspendLayout();
			groupBox3.SuspendLayout();
			SuspendLayout();
			// btnSave
			btnSave.Location = new Point(284, 222);
			btnSave.Name = "btnSave";
			btnSave.Size = new Size(75, 23);
			btnSave.TabIndex = 0;
			btnSave.Text = "";
			btnSave.UseVisualStyleBackColor = true;
			btnSave.Click += new EventHandler(btnSave_Click);
			// btnClose
			btnClose.Location = new Point(365, 222);
			btnClose.Name = "btnClose";
			btnClose.Size = new Size(75, 23);
			btnClose.TabIndex = 0;
			btnClose.Text = "";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new EventHandler(btnClose_Click);
			// lblTip
			lblTip.AutoEllipsis = true;
			lblTip.Location = new Point(12, 49);
			lblTip.Name = "lblTip";
			lblTip.Size = new Size(410, 49);
			lblTip.TabIndex = 2;
			lblTip.Text = "";
			// groupBox1
			groupBox1.Controls.Add(cbxDescriptionBottom);
			groupBox1.Controls.Add(cbxDescriptionTop);
			groupBox1.Controls.Add(cbxDescription);
			groupBox1.Controls.Add(cbxSKU);
			groupBox1.Controls.Add(cbxMainPhoto);
			groupBox1.Controls.Add(lblTip);
			groupBox1.Location = new Point(12, 102);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(428, 106);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = "";
			// cbxDescriptionBottom
			cbxDescriptionBottom.AutoSize = true;
			cbxDescriptionBottom.Location = new Point(333, 20);
			cbxDescriptionBottom.Name = "cbxDescriptionBottom";
			cbxDescriptionBottom.Size = new Size(72, 16);
			cbxDescriptionBottom.TabIndex = 3;
			cbxDescriptionBottom.Text = "";
			cbxDescriptionBottom.UseVisualStyleBackColor = true;
			cbxDescriptionBottom.CheckedChanged += new EventHandler(cbxDescriptionBottom_CheckedChanged);
			// cbxDescriptionTop
			cbxDescriptionTop.AutoSize = true;
			cbxDescriptionTop.Location = new Point(252, 20);
			cbxDescriptionTop.Name = "cbxDescriptionTop";
			cbxDescriptionTop.Size = new Size(72, 16);
			cbxDescriptionTop.TabIndex = 3;
			cbxDescriptionTop.Text = "";
			cbxDescriptionTop.UseVisualStyleBackColor = true;
			cbxDescriptionTop.CheckedChanged += new EventHandler(cbxDescriptionTop_CheckedChanged);
			// cbxDescription
			cbxDescription.AutoSize = true;
			cbxDescription.Location = new Point(170, 20);
			cbxDescription.Name = "cbxDescription";
			cbxDescription.Size = new Size(60, 16);
			cbxDescription.TabIndex = 3;
			cbxDescription.Text = "";
			cbxDescription.UseVisualStyleBackColor = true;
			cbxDescription.CheckedChanged += new EventHandler(cbxDescription_CheckedChanged);
			// cbxSKU
			cbxSKU.AutoSize = true;
			cbxSKU.Location = new Point(89, 20);
			cbxSKU.Name = "cbxSKU";
			cbxSKU.Size = new Size(54, 16);
			cbxSKU.TabIndex = 3;
			cbxSKU.Text = "";
			cbxSKU.UseVisualStyleBackColor = true;
			cbxSKU.CheckedChanged += new EventHandler(cbxSKU_CheckedChanged);
			// cbxMainPhoto
			cbxMainPhoto.AutoSize = true;
			cbxMainPhoto.Location = new Point(14, 20);
			cbxMainPhoto.Name = "cbxMainPhoto";
			cbxMainPhoto.Size = new Size(48, 16);
			cbxMainPhoto.TabIndex = 3;
			cbxMainPhoto.Text = "";
			cbxMainPhoto.UseVisualStyleBackColor = true;
			cbxMainPhoto.CheckedChanged += new EventHandler(cbxMainPhoto_CheckedChanged);
			// lblStatus
			lblStatus.AutoSize = true;
			lblStatus.Location = new Point(12, 227);
			lblStatus.Name = "lblStatus";
			lblStatus.Size = new Size(53, 12);
			lblStatus.TabIndex = 4;
			lblStatus.Text = "";
			// rbTitleAsName
			rbTitleAsName.AutoSize = true;
			rbTitleAsName.Location = new Point(14, 23);
			rbTitleAsName.Name = "rbTitleAsName";
			rbTitleAsName.Size = new Size(107, 16);
			rbTitleAsName.TabIndex = 5;
			rbTitleAsName.TabStop = true;
			rbTitleAsName.Text = "";
			rbTitleAsName.UseVisualStyleBackColor = true;
			// rbMaterialCodeAsName
			rbMaterialCodeAsName.AutoSize = true;
			rbMaterialCodeAsName.Location = new Point(142, 23);
			rbMaterialCodeAsName.Name = "rbMaterialCodeAsName";
			rbMaterialCodeAsName.Size = new Size(143, 16);
			rbMaterialCodeAsName.TabIndex = 5;
			rbMaterialCodeAsName.TabStop = true;
			rbMaterialCodeAsName.Text = "";
			rbMaterialCodeAsName.UseVisualStyleBackColor = true;
			// groupBox3
			groupBox3.Controls.Add(rbMaterialCodeAsName);
			groupBox3.Controls.Add(rbTitleAsName);
			groupBox3.Location = new Point(12, 41);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new Size(428, 49);
			groupBox3.TabIndex = 7;
			groupBox3.TabStop = false;
			groupBox3.Text = "";
			// tbxDelay
			tbxDelay.Location = new Point(186, 8);
			tbxDelay.Name = "tbxDelay";
			tbxDelay.Size = new Size(35, 21);
			tbxDelay.TabIndex = 10;
			tbxDelay.TextAlign = HorizontalAlignment.Center;
			// label2
			label2.AutoSize = true;
			label2.Location = new Point(225, 14);
			label2.Name = "label2";
			label2.Size = new Size(17, 12);
			label2.TabIndex = 9;
			label2.Text = "";
			// label1
			label1.AutoSize = true;
			label1.Location = new Point(12, 13);
			label1.Name = "label1";
			label1.Size = new Size(173, 12);
			label1.TabIndex = 8;
			label1.Text = "";
			// cbxForceLogin
			cbxForceLogin.AutoSize = true;
			cbxForceLogin.Location = new Point(362, 11);
			cbxForceLogin.Name = "cbxForceLogin";
			cbxForceLogin.Size = new Size(72, 16);
			cbxForceLogin.TabIndex = 11;
			cbxForceLogin.Text = "";
			cbxForceLogin.UseVisualStyleBackColor = true;
			// cbxOnlyMainPage
			cbxOnlyMainPage.AutoSize = true;
			cbxOnlyMainPage.Location = new Point(270, 11);
			cbxOnlyMainPage.Name = "cbxOnlyMainPage";
			cbxOnlyMainPage.Size = new Size(84, 16);
			cbxOnlyMainPage.TabIndex = 11;
			cbxOnlyMainPage.Text = "";
			cbxOnlyMainPage.UseVisualStyleBackColor = true;
			// TaobaoSettingForm
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(452, 250);
			Controls.Add(cbxOnlyMainPage);
			Controls.Add(cbxForceLogin);
			Controls.Add(tbxDelay);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(lblStatus);
			Controls.Add(groupBox1);
			Controls.Add(btnClose);
			Controls.Add(btnSave);
			Controls.Add(groupBox3);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			Name = "TaobaoSettingForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "";
			Load += new EventHandler(SettingForm_Load);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
