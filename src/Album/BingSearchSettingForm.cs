/*
 * Edits the Bing image-search filters and the maximum picture count, all kept in Global.config. On
 * load, each setting that is missing or empty is first written back with a default. Each of the
 * five combo boxes is then bound to a fixed list whose Value strings are filter tokens, and the
 * stored token is selected. Saving copies the count text and each selected token back to config
 * and closes the form. Cancel only closes, but any defaults written during load stay in config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Model;

namespace Obremex.Download.Album
{
    public class BingSearchSettingForm : Form
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;

        private TextBox tbxSpiderMaxPictureCount;

        private Label label5;

        private Label label4;

        private ComboBox cbxImageSize;

        private Label label2;

        private Button btnSave;

        private Button btnClose;

        private Label label9;

        private ComboBox cbxColor;

        private Label label10;

        private ComboBox cbxStyle;

        private Label label11;

        private ComboBox cbxFormat;

        private TextBox tbxHelp1;

        private Label label1;

        private ComboBox cbxFace;

        public BingSearchSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each filter block follows the same order: bind DataSource, set DisplayMember and
        /// ValueMember, then assign SelectedValue. Without ValueMember, SelectedValue would compare
        /// against whole Dictionary objects instead of their Value strings.
        /// </summary>
        private void BingSearchSettingForm_Load(object sender, EventArgs e)
        {
            string max = Global.config.getValue("SpiderMaxPictureCount");
            // A missing or empty count is replaced by "100" and persisted before it is shown, so
            // later reads of SpiderMaxPictureCount find a value.
            if (string.IsNullOrEmpty(max))
            {
                max = "100";
                Global.config.setValue("SpiderMaxPictureCount", max, true);
            }

            tbxSpiderMaxPictureCount.Text = max;

            #region ImageSize
            // Name is the text shown to the user and Value is the string stored in config. The
            // first entry's empty Value stands for applying no size filter.
            List<Dictionary> dataSource = new List<Dictionary>();
            dataSource.Add(new Dictionary { Key = "", Name = "不筛选大小", Value = "" });
            dataSource.Add(new Dictionary { Key = "SizeSmall", Name = "小尺寸", Value = "imagesize:Small" });
            dataSource.Add(new Dictionary { Key = "SizeMedium", Name = "中等尺寸", Value = "imagesize:Medium" });
            dataSource.Add(new Dictionary { Key = "SizeLarge", Name = "大尺寸", Value = "imagesize:Large" });
            dataSource.Add(new Dictionary { Key = "SizeWallpaper", Name = "壁纸尺寸", Value = "imagesize:Wallpaper" });

            //设置数据源
            this.cbxImageSize.DataSource = dataSource;
            //设置显示的Text内容
            this.cbxImageSize.DisplayMember = "Name";
            //设置显示的Value内容
            this.cbxImageSize.ValueMember = "Value";

            // The stored value is read again after the default is written. An empty setting
            // therefore selects the first, no-filter entry, whose Value is "".
            string tmp = Global.config.getValue("Bing_imagesize");
            if (string.IsNullOrEmpty(tmp)) //设置默认状态为不限定尺寸
            {
                Global.config.setValue("Bing_imagesize", "", true);
            }
            this.cbxImageSize.SelectedValue = Global.config.getValue("Bing_imagesize");
            #endregion

            #region Color
            List<Dictionary> dataSource2 = new List<Dictionary>();
            dataSource2.Add(new Dictionary { Key = "", Name = "不筛选颜色", Value = "" });
            dataSource2.Add(new Dictionary { Key = "ColorMonochrome", Name = "黑白", Value = "color:Monochrome" });
            dataSource2.Add(new Dictionary { Key = "ColorRed", Name = "红", Value = "color:Red" });
            dataSource2.Add(new Dictionary { Key = "ColorOrange", Name = "橙", Value = "color:Orange" });
            dataSource2.Add(new Dictionary { Key = "ColorYellow", Name = "黄", Value = "color:Yellow" });
            dataSource2.Add(new Dictionary { Key = "ColorGreen", Name = "绿", Value = "color:Green" });
            dataSource2.Add(new Dictionary { Key = "ColorTeal", Name = "青", Value = "color:Teal" });
            dataSource2.Add(new Dictionary { Key = "ColorBlue", Name = "蓝", Value = "color:Blue" });
            dataSource2.Add(new Dictionary { Key = "ColorPurple", Name = "紫", Value = "color:Purple" });
            dataSource2.Add(new Dictionary { Key = "ColorPink", Name = "粉", Value = "color:Pink" });
            dataSource2.Add(new Dictionary { Key = "ColorBrown", Name = "棕", Value = "color:Brown" });

            //设置数据源
            this.cbxColor.DataSource = dataSource2;
            //设置显示的Text内容
            this.cbxColor.DisplayMember = "Name";
            //设置显示的Value内容
            this.cbxColor.ValueMember = "Value";

            // Same read-default-select pattern as the size block, using the key Bing_color.
            tmp = Global.config.getValue("Bing_color");
            if (string.IsNullOrEmpty(tmp)) //设置默认状态为不限定尺寸
            {
                Global.config.setValue("Bing_color", "", true);
            }
            this.cbxColor.SelectedValue = Global.config.getValue("Bing_color");
            #endregion

            #region Style
            List<Dictionary> dataSource3 = new List<Dictionary>();
            dataSource3.Add(new Dictionary { Key = "", Name = "不筛选样式", Value = "" });
            dataSource3.Add(new Dictionary { Key = "StyleClipart", Name = "剪贴画", Value = "style:Clipart" });
            dataSource3.Add(new Dictionary { Key = "StyleGif", Name = "动图", Value = "style:Gif" });
            // The stored token is "style:Line", not the Key's wording, so configs hold the Value
            // text.
            dataSource3.Add(new Dictionary { Key = "StyleLineArt", Name = "线性", Value = "style:Line" });
            dataSource3.Add(new Dictionary { Key = "StylePhoto", Name = "摄影", Value = "style:Photo" });

            //设置数据源
            this.cbxStyle.DataSource = dataSource3;
            //设置显示的Text内容
            this.cbxStyle.DisplayMember = "Name";
            //设置显示的Value内容
            this.cbxStyle.ValueMember = "Value";

            // Same pattern for Bing_style.
            tmp = Global.config.getValue("Bing_style");
            if (string.IsNullOrEmpty(tmp)) //设置默认状态为不限定尺寸
            {
                Global.config.setValue("Bing_style", "", true);
            }
            this.cbxStyle.SelectedValue = Global.config.getValue("Bing_style");
            #endregion

            #region Format
            List<Dictionary> dataSource4 = new List<Dictionary>();
            dataSource4.Add(new Dictionary { Key = "", Name = "不筛选格式", Value = "" });
            dataSource4.Add(new Dictionary { Key = "FormatJpg", Name = "jpg格式", Value = "filetype:jpg" });
            dataSource4.Add(new Dictionary { Key = "FormatPng", Name = "png格式", Value = "filetype:png" });
            dataSource4.Add(new Dictionary { Key = "FormatBmp", Name = "bmp格式", Value = "filetype:bmp" });

            //设置数据源
            this.cbxFormat.DataSource = dataSource4;
            //设置显示的Text内容
            this.cbxFormat.DisplayMember = "Name";
            //设置显示的Value内容
            this.cbxFormat.ValueMember = "Value";

            // Same pattern for Bing_Format, which has its own capitalization in the key name.
            tmp = Global.config.getValue("Bing_Format");
            if (string.IsNullOrEmpty(tmp)) //设置默认状态为不限定尺寸
            {
                Global.config.setValue("Bing_Format", "", true);
            }
            this.cbxFormat.SelectedValue = Global.config.getValue("Bing_Format");
            #endregion

            #region Face
            List<Dictionary> dataSource5 = new List<Dictionary>();
            dataSource5.Add(new Dictionary { Key = "", Name = "不筛选面部", Value = "" });
            // FaceTight maps to "face:Face"; config holds only the Value, so the Key is never
            // saved.
            dataSource5.Add(new Dictionary { Key = "FaceTight", Name = "只有面部", Value = "face:Face" });
            dataSource5.Add(new Dictionary { Key = "FaceHead", Name = "头部及上半身", Value = "face:Head" });

            //设置数据源
            this.cbxFace.DataSource = dataSource5;
            //设置显示的Text内容
            this.cbxFace.DisplayMember = "Name";
            //设置显示的Value内容
            this.cbxFace.ValueMember = "Value";

            // Same pattern for Bing_Face.
            tmp = Global.config.getValue("Bing_Face");
            if (string.IsNullOrEmpty(tmp)) //设置默认状态为不限定尺寸
            {
                Global.config.setValue("Bing_Face", "", true);
            }
            this.cbxFace.SelectedValue = Global.config.getValue("Bing_Face");
            #endregion

            // Only sets the hint text in the read-only box; nothing here parses or checks the
            // count.
            tbxHelp1.Text = "0为不限制，数量不限于100张";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The count is saved as the raw text box string, with no numeric parsing. This call
            // passes two arguments, unlike the three-argument calls made during load.
            Global.config.setValue("SpiderMaxPictureCount", tbxSpiderMaxPictureCount.Text);

            // SelectedValue is the Value of the chosen entry. For example, picking 红 in the colour
            // list stores "color:Red", and the no-filter entry stores "".
            Global.config.setValue("Bing_imagesize", this.cbxImageSize.SelectedValue.ToString());
            Global.config.setValue("Bing_color", this.cbxColor.SelectedValue.ToString());
            Global.config.setValue("Bing_style", this.cbxStyle.SelectedValue.ToString());
            Global.config.setValue("Bing_Format", this.cbxFormat.SelectedValue.ToString());
            Global.config.setValue("Bing_Face", this.cbxFace.SelectedValue.ToString());

            // The form closes only after all six settings have been written.
            this.Close();
        }


        /// <summary>
        /// Discards edits made in the dialog; the config keeps whatever it held after Load.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Wired to cbxImageSize in InitializeComponent but has no body, so changing the size
        /// selection has no immediate effect.
        /// </summary>
        private void cbxImageSize_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the component container, when one exists, before the base Form releases the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the controls between SuspendLayout and ResumeLayout, so the layout
        /// runs once at the end. It also hooks up Load and both button handlers.
        /// </summary>
        private void InitializeComponent()
        {
            tbxSpiderMaxPictureCount = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            cbxImageSize = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            btnSave = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            label9 = new System.Windows.Forms.Label();
            cbxColor = new System.Windows.Forms.ComboBox();
            label10 = new System.Windows.Forms.Label();
            cbxStyle = new System.Windows.Forms.ComboBox();
            label11 = new System.Windows.Forms.Label();
            cbxFormat = new System.Windows.Forms.ComboBox();
            tbxHelp1 = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            cbxFace = new System.Windows.Forms.ComboBox();
            SuspendLayout();
            tbxSpiderMaxPictureCount.Location = new System.Drawing.Point(74, 9);
            tbxSpiderMaxPictureCount.Name = "tbxSpiderMaxPictureCount";
            tbxSpiderMaxPictureCount.Size = new System.Drawing.Size(58, 21);
            tbxSpiderMaxPictureCount.TabIndex = 40;
            label5.AutoEllipsis = true;
            label5.ForeColor = System.Drawing.SystemColors.ControlText;
            label5.Location = new System.Drawing.Point(135, 14);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(23, 13);
            label5.TabIndex = 39;
            label5.Text = "张";
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(12, 13);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(65, 12);
            label4.TabIndex = 37;
            label4.Text = "最大抓取数";
            cbxImageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbxImageSize.FormattingEnabled = true;
            cbxImageSize.Location = new System.Drawing.Point(65, 43);
            cbxImageSize.Name = "cbxImageSize";
            cbxImageSize.Size = new System.Drawing.Size(121, 20);
            cbxImageSize.TabIndex = 41;
            cbxImageSize.SelectedIndexChanged += new System.EventHandler(cbxImageSize_SelectedIndexChanged);
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 46);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(41, 12);
            label2.TabIndex = 37;
            label2.Text = "大小：";
            btnSave.Location = new System.Drawing.Point(205, 126);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 42;
            btnSave.Text = "确定";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new System.EventHandler(btnSave_Click);
            btnClose.Location = new System.Drawing.Point(286, 126);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 42;
            btnClose.Text = "取消";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new System.EventHandler(btnClose_Click);
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(193, 47);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(41, 12);
            label9.TabIndex = 37;
            label9.Text = "颜色：";
            cbxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbxColor.FormattingEnabled = true;
            cbxColor.Location = new System.Drawing.Point(240, 44);
            cbxColor.Name = "cbxColor";
            cbxColor.Size = new System.Drawing.Size(121, 20);
            cbxColor.TabIndex = 41;

            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(12, 72);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(41, 12);
            label10.TabIndex = 37;
            label10.Text = "样式：";

            cbxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbxStyle.FormattingEnabled = true;
            cbxStyle.Location = new System.Drawing.Point(65, 68);
            cbxStyle.Name = "cbxStyle";
            cbxStyle.Size = new System.Drawing.Size(121, 20);
            cbxStyle.TabIndex = 41;

            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(193, 76);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(41, 12);
            label11.TabIndex = 37;
            label11.Text = "格式：";

            cbxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbxFormat.FormattingEnabled = true;
            cbxFormat.Location = new System.Drawing.Point(240, 73);
            cbxFormat.Name = "cbxFormat";
            cbxFormat.Size = new System.Drawing.Size(121, 20);
            cbxFormat.TabIndex = 41;

            tbxHelp1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbxHelp1.Enabled = false;
            tbxHelp1.Location = new System.Drawing.Point(156, 15);
            tbxHelp1.Multiline = true;
            tbxHelp1.Name = "tbxHelp1";
            tbxHelp1.ReadOnly = true;
            tbxHelp1.Size = new System.Drawing.Size(205, 14);
            tbxHelp1.TabIndex = 44;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 98);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(41, 12);
            label1.TabIndex = 37;
            label1.Text = "面部：";

            cbxFace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbxFace.FormattingEnabled = true;
            cbxFace.Location = new System.Drawing.Point(65, 93);
            cbxFace.Name = "cbxFace";
            cbxFace.Size = new System.Drawing.Size(121, 20);
            cbxFace.TabIndex = 41;

            AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(375, 154);
            Controls.Add(tbxHelp1);
            Controls.Add(btnClose);
            Controls.Add(btnSave);
            Controls.Add(cbxFace);
            Controls.Add(cbxFormat);
            Controls.Add(cbxStyle);
            Controls.Add(cbxColor);
            Controls.Add(label1);
            Controls.Add(cbxImageSize);
            Controls.Add(label11);
            Controls.Add(tbxSpiderMaxPictureCount);
            Controls.Add(label10);
            Controls.Add(label5);
            Controls.Add(label9);
            Controls.Add(label2);
            Controls.Add(label4);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "BingSearchSettingForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "设置必应搜索设置";
            Load += new System.EventHandler(BingSearchSettingForm_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
