/*
 * Dialog that turns a site choice and several lines of input into MultiTaskItems. On load it fills
 * the owner-drawn combo with usable templates and reselects the one saved in config. On OK, each
 * non-empty line gets a site from the chosen template, is checked with Init, has its start URLs
 * built and is added to items. Sites that need login are logged in once per Number after every
 * line passes. The template number is then saved and the dialog closes with OK, so the caller
 * reads items after that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using Obremex.CommonLib.App.Cryptography;

namespace Obremex.Download.MultiTask
{
    public class NewTaskForm : Form
    {
        /// <summary>
        /// Filled by btnSave_Click and emptied when any line fails Init.
        /// </summary>
        public List<MultiTaskItem> items;
        private System.ComponentModel.IContainer components = null;
        private Button btnSave;
        private Button btnClose;
        private ComboBox cbxTemplate;
        private Label label1;
        private TextBox tbxUserInput;
        private Label lblUserInputTip;
        private Label label2;
        private Label label3;
        private Button btnAuthorize;

        public NewTaskForm()
        {
            this.items = new List<MultiTaskItem>();
            InitializeComponent();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string url = this.tbxUserInput.Text;
            if (string.IsNullOrEmpty(url))
            {
                MessageBox.Show("请输入采集地址");
                return;
            }

            // Dropping \r lets Windows line breaks split cleanly on \n; the empty line left after
            // the newline that tbxUserInput_TextChanged keeps at the end is skipped below.
            url = url.Replace("\r", "");
            string[] userInputLines = url.Split('\n');
            List<Album.Site> needLoginList = new List<Album.Site>();
            foreach (string line in userInputLines)
            {
                if (string.IsNullOrEmpty(line))
                    continue;
                Album.Template template = this.cbxTemplate.SelectedItem as Album.Template;
                // No template is chosen when none is installed.
                if (template == null)
                    return;
                Album.Site site = template.CreateSiteInstance(this.cbxTemplate.SelectedValue.ToString(), null);
                MultiTaskItem item = new MultiTaskItem();
                item.site = site;
                // A line that fails Init drops the items already added and leaves the dialog
                // open, so the input can be corrected.
                if (!site.Init(line))
                {
                    MessageBox.Show("采集地址错误，请检查！");
                    items.Clear();
                    return;
                }

                if (site.IsNeedLogin)
                {
                    // Sites are matched by Number, so ten lines for one site lead to a single
                    // login.
                    bool exists = false;
                    foreach (Album.Site lites in needLoginList)
                    {
                        if (lites.Number == site.Number)
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        needLoginList.Add(site);
                    }
                }

                item.site.StartUrls = site.getStartURL(line);
                item.url = line;
                item.md5 = MD5.Encrypt16(line);
                items.Add(item);
            }

            // Logins run only after every line has passed Init, so bad input triggers none.
            foreach (Album.Site site in needLoginList)
            {
                site.Login("");
            }

            // Saved so that NewTaskForm_Load can preselect this template next time.
            Global.config.setValue("lastTemplateNumber", this.cbxTemplate.SelectedValue.ToString(), true);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void NewTaskForm_Load(object sender, EventArgs e)
        {
            List<Album.Template> ts = Album.Template.GetUsableTemplate(true, false);
            // With no templates the combo stays empty, and btnSave_Click returns on the null
            // selection without closing.
            if (ts.Count == 0)
            {
                MessageBox.Show("您可以正确安装采集站点!");
                return;
            }

            this.cbxTemplate.DataSource = ts;
            this.cbxTemplate.DisplayMember = "Name";
            this.cbxTemplate.ValueMember = "Number";
            this.cbxTemplate.SelectedValue = Global.config.getValue("lastTemplateNumber");
            // A saved number that matches no template leaves nothing selected, so the first
            // template is chosen.
            if (this.cbxTemplate.SelectedItem == null)
            {
                this.cbxTemplate.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 设置Item高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxTemplate_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Called because the combo draws its own items with variable height; every item gets
            // 20 pixels.
            e.ItemHeight = 20;
        }

        /// <summary>
        /// 绘制下拉列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxTemplate_DrawItem(object sender, DrawItemEventArgs e)
        {
            //使用此事件节点时判断当前即将绘制的索引是否有效,列表行当前扫描的索引
            if (e.Index < 0)
            {
                return;
            }

            e.DrawBackground();
            e.DrawFocusRectangle();
            Brush brush = new SolidBrush(e.ForeColor);
            Album.Template item = this.cbxTemplate.Items[e.Index] as Album.Template;
            if (item == null)
            {
                return;
            }

            // Templates without a license are drawn grey but can still be selected.
            if (!item.HasLicense())
            {
                brush = new SolidBrush(Color.FromArgb(160, 160, 160));
            }

            // The 3-pixel offset places the text lower within the 20-pixel row set in MeasureItem.
            e.Graphics.DrawString(item.Name, e.Font, brush, e.Bounds.X, e.Bounds.Y + 3);
        }

        /// <summary>
        /// 结尾处追加回车换行符
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbxUserInput_TextChanged(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged again, but the text then ends with \n, so it stops
            // after one round; empty text becomes a single newline.
            if (!this.tbxUserInput.Text.EndsWith("\n"))
            {
                this.tbxUserInput.Text += "\n";
                // Setting Text moves the caret to the start, so it is put back before the added
                // newline, where the typing goes on.
                this.tbxUserInput.SelectionStart = this.tbxUserInput.Text.Length - 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The owner-draw mode on the combo is what makes MeasureItem and DrawItem
        /// run, and the multi-line box takes one address per line.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cbxTemplate = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxUserInput = new System.Windows.Forms.TextBox();
            this.lblUserInputTip = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnAuthorize = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(409, 232);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "确定";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(490, 232);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cbxTemplate
            // 
            this.cbxTemplate.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cbxTemplate.DropDownHeight = 280;
            this.cbxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTemplate.FormattingEnabled = true;
            this.cbxTemplate.IntegralHeight = false;
            this.cbxTemplate.Location = new System.Drawing.Point(50, 12);
            this.cbxTemplate.Name = "cbxTemplate";
            this.cbxTemplate.Size = new System.Drawing.Size(176, 22);
            this.cbxTemplate.TabIndex = 5;
            this.cbxTemplate.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxTemplate_DrawItem);
            this.cbxTemplate.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.cbxTemplate_MeasureItem);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "站点：";
            // 
            // tbxUserInput
            // 
            this.tbxUserInput.Location = new System.Drawing.Point(14, 67);
            this.tbxUserInput.Multiline = true;
            this.tbxUserInput.Name = "tbxUserInput";
            this.tbxUserInput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbxUserInput.Size = new System.Drawing.Size(551, 154);
            this.tbxUserInput.TabIndex = 21;
            this.tbxUserInput.TextChanged += new System.EventHandler(this.tbxUserInput_TextChanged);
            // 
            // lblUserInputTip
            // 
            this.lblUserInputTip.AutoSize = true;
            this.lblUserInputTip.Location = new System.Drawing.Point(11, 43);
            this.lblUserInputTip.Name = "lblUserInputTip";
            this.lblUserInputTip.Size = new System.Drawing.Size(41, 12);
            this.lblUserInputTip.TabIndex = 22;
            this.lblUserInputTip.Text = "地址：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 224);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "每行输入一个地址";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(236, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(329, 12);
            this.label3.TabIndex = 22;
            this.label3.Text = "可输入主页地址或用户名";
            // 
            // btnAuthorize
            // 
            this.btnAuthorize.Location = new System.Drawing.Point(232, 12);
            this.btnAuthorize.Name = "btnAuthorize";
            this.btnAuthorize.Size = new System.Drawing.Size(75, 23);
            this.btnAuthorize.TabIndex = 23;
            this.btnAuthorize.Text = "授权";
            this.btnAuthorize.UseVisualStyleBackColor = true;
            // 
            // NewTaskForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 262);
            this.Controls.Add(this.btnAuthorize);
            this.Controls.Add(this.tbxUserInput);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblUserInputTip);
            this.Controls.Add(this.cbxTemplate);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Name = "NewTaskForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新建任务";
            this.Load += new System.EventHandler(this.NewTaskForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
