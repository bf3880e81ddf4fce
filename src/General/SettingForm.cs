/*
 * Edits a CustomTemplate's fields in a dialog and saves it as an XML file named after its version,
 * in the Rules folder under the startup directory. The caller sets template before showing the
 * form, and Load copies its fields into the boxes. OK has no DialogResult of its own; btnOK_Click
 * sets it only after validation and saving succeed, so on failure the dialog stays open. Cancel
 * and Escape close the dialog without writing to the template.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obremex.Download.Album.Others;

namespace Obremex.Download.General
{
    /// <summary>
    /// 自定义规则模板的设置窗口：编辑名称、版本、备注、字符集与类名，
    /// 确定后保存到 程序目录/Rules/版本.xml（Template.getRules 从这里加载）
    /// </summary>
    public class SettingForm : Form
    {
        /// <summary>
        /// 正在编辑的模板，由 CustomTemplate.CallSetting 在 ShowDialog 之前设置
        /// </summary>
        public CustomTemplate template;

        private Label lblName;
        private Label lblVersion;
        private Label lblRemark;
        private Label lblCharSet;
        private Label lblClassName;
        private TextBox tbxName;
        private TextBox tbxVersion;
        private TextBox tbxRemark;
        private TextBox tbxCharSet;
        private TextBox tbxClassName;
        private Button btnOK;
        private Button btnCancel;

        public SettingForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.lblRemark = new Label();
            this.lblCharSet = new Label();
            this.lblClassName = new Label();
            this.tbxName = new TextBox();
            this.tbxVersion = new TextBox();
            this.tbxRemark = new TextBox();
            this.tbxCharSet = new TextBox();
            this.tbxClassName = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // 标签
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Text = "模板名称：";
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(12, 42);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Text = "版本号：";
            this.lblRemark.AutoSize = true;
            this.lblRemark.Location = new Point(12, 69);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Text = "备注：";
            this.lblCharSet.AutoSize = true;
            this.lblCharSet.Location = new Point(12, 96);
            this.lblCharSet.Name = "lblCharSet";
            this.lblCharSet.Text = "字符集：";
            this.lblClassName.AutoSize = true;
            this.lblClassName.Location = new Point(12, 123);
            this.lblClassName.Name = "lblClassName";
            this.lblClassName.Text = "类名：";
            // 
            // 输入框
            // 
            this.tbxName.Location = new Point(90, 12);
            this.tbxName.Name = "tbxName";
            this.tbxName.Size = new Size(260, 21);
            this.tbxName.TabIndex = 0;
            this.tbxVersion.Location = new Point(90, 39);
            this.tbxVersion.Name = "tbxVersion";
            this.tbxVersion.Size = new Size(260, 21);
            this.tbxVersion.TabIndex = 1;
            this.tbxRemark.Location = new Point(90, 66);
            this.tbxRemark.Name = "tbxRemark";
            this.tbxRemark.Size = new Size(260, 21);
            this.tbxRemark.TabIndex = 2;
            this.tbxCharSet.Location = new Point(90, 93);
            this.tbxCharSet.Name = "tbxCharSet";
            this.tbxCharSet.Size = new Size(260, 21);
            this.tbxCharSet.TabIndex = 3;
            this.tbxClassName.Location = new Point(90, 120);
            this.tbxClassName.Name = "tbxClassName";
            this.tbxClassName.Size = new Size(260, 21);
            this.tbxClassName.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(194, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(275, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SettingForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(362, 187);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.lblCharSet);
            this.Controls.Add(this.lblClassName);
            this.Controls.Add(this.tbxName);
            this.Controls.Add(this.tbxVersion);
            this.Controls.Add(this.tbxRemark);
            this.Controls.Add(this.tbxCharSet);
            this.Controls.Add(this.tbxClassName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "自定义模板设置";
            this.Load += new EventHandler(this.SettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SettingForm_Load(object sender, EventArgs e)
        {
            // If template is null when Load fires, reading its fields throws
            // NullReferenceException.
            tbxName.Text = template.Name;
            tbxVersion.Text = template.Number;
            tbxRemark.Text = template.Remark;
            tbxCharSet.Text = template.CharSet;
            tbxClassName.Text = template.ClassName;
        }

        /// <summary>
        /// 版本号是规则文件名，不能为空。保存失败时提示并保持窗口打开
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string version = tbxVersion.Text.Trim();
            if (string.IsNullOrEmpty(version))
            {
                MessageBox.Show("请输入版本号！");
                return;
            }
            // The template's fields are assigned before saving, so they keep the new values even
            // when SaveToXml returns false.
            template.Name = tbxName.Text.Trim();
            template.Number = version;
            template.Remark = tbxRemark.Text.Trim();
            template.CharSet = tbxCharSet.Text.Trim();
            template.ClassName = tbxClassName.Text.Trim();

            // Directory.CreateDirectory does nothing when the folder exists. Example: version " v1
            // " is trimmed to "v1", and the file is StartupPath/Rules/v1.xml.
            string rulePath = Application.StartupPath + "/Rules";
            Directory.CreateDirectory(rulePath);
            if (!template.SaveToXml(rulePath + "/" + version + ".xml"))
            {
                MessageBox.Show("保存失败！");
                return;
            }
            // Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}
