/*
 * A dialog that loads image-search settings from Global.config into its controls on Load and
 * writes them back when Save is clicked. On load, each setting is read with getValue, and a
 * missing value is replaced by a default, some of which are written back at once with
 * setValue(..., true). Four drop-downs are bound to lists of Dictionary entries that show Name and
 * use Key as the selected value, so the config always holds Key strings. Picking the "z" size
 * entry shows the width and height panel, and Save stores those two boxes only in that case.
 */
using Obremex.CommonLib.App;
using Obremex.CommonLib.Helper;
using Obremex.CommonLib.Model;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obremex.Download.Album
{
    public class BaiduSearchSettingForm : Form
    {
        public BaiduSearchSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form is first shown. It must finish binding each drop-down before
        /// assigning its SelectedValue, because the lookup matches against ValueMember.
        /// </summary>
        private void BaiduSearchSettingForm_Load(object sender, EventArgs e)
        {
            // When the stored count is empty, "60" is shown and written back with true, whereas
            // Save writes with false. The text is not parsed here, and Save writes it back exactly
            // as typed.
            string val = Global.config.getValue(GlobalConfigKey.SpiderMaxPictureCount);
            if (string.IsNullOrEmpty(val))
            {
                val = "60";
                Global.config.setValue(GlobalConfigKey.SpiderMaxPictureCount, val, true);
            }
            this.tbxSpiderMaxPictureCount.Text = val;

            //图片尺寸
            List<Obremex.CommonLib.Model.Dictionary> dic_ImageSize = new List<Obremex.CommonLib.Model.Dictionary>();
            // The first entry in each list has an empty Key, which stands for no restriction (不限).
            dic_ImageSize.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "", Name = "不限", Value = "" });
            dic_ImageSize.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "qsmall", Name = "小图", Value = "qsmall" });
            dic_ImageSize.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "small", Name = "中图", Value = "small" });
            dic_ImageSize.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "middle", Name = "大图", Value = "middle" });
            dic_ImageSize.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "large", Name = "超大", Value = "large" });
            dic_ImageSize.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "z", Name = "自定义", Value = "z" });
          
            // DataSource is assigned before ValueMember, and binding can raise
            // SelectedIndexChanged, so the size handler may run before the Keys are in use. This
            // is one reason it checks for null.
            this.cbxImageSize.DataSource = dic_ImageSize;
            this.cbxImageSize.DisplayMember = "Name";
            this.cbxImageSize.ValueMember = "Key";
            string size = Global.config.getValue(GlobalConfigKey.BaiduSearchImageSize);
            if (string.IsNullOrEmpty(size))
            {
                //设置默认值
                Global.config.setValue(GlobalConfigKey.BaiduSearchImageSize, ImageSize.large.ToString(), true);
            }
            // Reads the key again instead of using size, because size is still empty when the
            // default has just been written. Selecting "large" hides panelSize through the
            // handler, while a stored "z" shows it.
            this.cbxImageSize.SelectedValue = Global.config.getValue(GlobalConfigKey.BaiduSearchImageSize);

            string width = Global.config.getValue(GlobalConfigKey.BaiduSearchImageSizeWidth);
            if (string.IsNullOrEmpty(width))
            {
                // Unlike the other settings, the "0" defaults for width and height only fill the
                // text boxes and are not written to the config.
                width = "0";
            }
            this.tbxWidth.Text = width;

            string height = Global.config.getValue(GlobalConfigKey.BaiduSearchImageSizeHeight);
            if (string.IsNullOrEmpty(height))
            {
                height = "0";
            }
            this.tbxHeight.Text = height;


            //颜色(纯色系)
            List<Obremex.CommonLib.Model.Dictionary> dic_Color = new List<Obremex.CommonLib.Model.Dictionary>();
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "", Name = "不限", Value = "" });
            // ValueMember is Key, so the config receives names such as "red", not the
            // comma-separated Value strings.
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "red", Name = "红色", Value = "212,44,54" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "orange", Name = "橙色", Value = "250,126,38" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "yellow", Name = "黄色", Value = "244,176,47" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "green", Name = "绿色", Value = "134,196,53" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "teal", Name = "青色", Value = "38,172,168" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "blue", Name = "蓝色", Value = "27,151,216" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "purple", Name = "紫色", Value = "146,107,183" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "pink", Name = "粉色", Value = "216,114,149" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "brown", Name = "褐色", Value = "180,132,85" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "white", Name = "白色", Value = "255,255,255" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "gray", Name = "灰色", Value = "186,183,183" });
            dic_Color.Add(new CommonLib.Model.Dictionary() { Key = "black", Name = "黑色", Value = "0,0,0" });
            
            this.cbxColor.DataSource = dic_Color;
            this.cbxColor.DisplayMember = "Name";
            this.cbxColor.ValueMember = "Key";
            // Color, style and format use literal key strings instead of GlobalConfigKey members.
            // These must match the strings in btnSave_Click exactly, or the saved value will never
            // be read back.
            string color = Global.config.getValue("AlbumBaiduSearchColor");
            if (string.IsNullOrEmpty(color))
            {
                // Writes an empty string, which is the Key of the 不限 entry, so the key exists
                // after the first load.
                Global.config.setValue("AlbumBaiduSearchColor", "", true);
            }
            this.cbxColor.SelectedValue = Global.config.getValue("AlbumBaiduSearchColor");

            //样式
            List<Obremex.CommonLib.Model.Dictionary> dic_Style = new List<Obremex.CommonLib.Model.Dictionary>();
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "", Name = "不限", Value = "" });
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "face", Name = "人脸", Value = "face" });
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "portrait", Name = "头像", Value = "portrait" });
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "photo", Name = "照片", Value = "photo" });
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "clipart", Name = "剪贴画", Value = "clipart" });
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "lineart", Name = "线际画", Value = "lineart" });
            dic_Style.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "animatedgif", Name = "动态图标", Value = "animatedgif" });

            this.cbxStyle.DataSource = dic_Style;
            this.cbxStyle.DisplayMember = "Name";
            this.cbxStyle.ValueMember = "Key";
            string style = Global.config.getValue("AlbumBaiduSearchStyle");
            if (string.IsNullOrEmpty(style))
            {
                Global.config.setValue("AlbumBaiduSearchStyle", "", true);
            }
            this.cbxStyle.SelectedValue = Global.config.getValue("AlbumBaiduSearchStyle");

            //格式
            List<Obremex.CommonLib.Model.Dictionary> dic_Format = new List<Obremex.CommonLib.Model.Dictionary>();
            dic_Format.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "", Name = "不限", Value = "" });
            dic_Format.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "jpg", Name = "JPG", Value = "jpg" });
            dic_Format.Add(new Obremex.CommonLib.Model.Dictionary() { Key = "gif", Name = "GIF", Value = "gif" });

            this.cbxFormat.DataSource = dic_Format;
            this.cbxFormat.DisplayMember = "Name";
            this.cbxFormat.ValueMember = "Key";
            string format = Global.config.getValue("AlbumBaiduSearchFormat");
            if (string.IsNullOrEmpty(format))
            {
                Global.config.setValue("AlbumBaiduSearchFormat", "", true);
            }
            this.cbxFormat.SelectedValue = Global.config.getValue("AlbumBaiduSearchFormat");

            // The help note is set in code rather than in InitializeComponent. It says that
            // choosing pink with no ratio limit returns macaron-toned images, not only pink ones.
            this.tbxHelp1.Text="选中粉色,不限比例,\r\n将搜索到马卡龙色的图,\r\n并非只粉色图片";
        }

        /// <summary>
        /// Writes every setting with false as the last argument and then closes the form. Each
        /// SelectedValue is a Key string, so ToString stores values such as "large" or "jpg".
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Global.config.setValue(GlobalConfigKey.SpiderMaxPictureCount, this.tbxSpiderMaxPictureCount.Text, false);
            Global.config.setValue(GlobalConfigKey.BaiduSearchImageSize, this.cbxImageSize.SelectedValue.ToString(), false);
            // Width and height are saved only for the custom size. Choosing a preset size leaves
            // any earlier stored dimensions unchanged.
            if (this.cbxImageSize.SelectedValue.ToString() == "z")
            {
               
                Global.config.setValue(GlobalConfigKey.BaiduSearchImageSizeWidth, this.tbxWidth.Text, false);
                Global.config.setValue(GlobalConfigKey.BaiduSearchImageSizeHeight, this.tbxHeight.Text, false);
            }
            Global.config.setValue("AlbumBaiduSearchColor", this.cbxColor.SelectedValue.ToString(), false);
            Global.config.setValue("AlbumBaiduSearchStyle", this.cbxStyle.SelectedValue.ToString(), false);
            Global.config.setValue("AlbumBaiduSearchFormat", this.cbxFormat.SelectedValue.ToString(), false);
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows panelSize only while the custom size entry is selected.
        /// </summary>
        private void cbxImageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is null whenever no item is selected, for example during binding or
            // when the stored value matches no Key. In that case the panel keeps its current
            // visibility.
            if(this.cbxImageSize.SelectedValue==null)
            {
                return;
            }
            if (this.cbxImageSize.SelectedValue.ToString() == "z")
            {
                this.panelSize.Visible = true;
            }
            else {
                this.panelSize.Visible = false;
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container is disposed only when disposing is true, and base.Dispose then
        /// releases the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions every control and wires the Load, Click and SelectedIndexChanged
        /// handlers. All four drop-downs use DropDownList, so only bound entries can be selected
        /// and SelectedValue is always a Key or null. Layout is suspended while the controls are
        /// added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbxSpiderMaxPictureCount = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbxImageSize = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panelSize = new System.Windows.Forms.Panel();
            this.tbxHeight = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxWidth = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cbxColor = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbxStyle = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cbxFormat = new System.Windows.Forms.ComboBox();
            this.tbxHelp1 = new System.Windows.Forms.TextBox();
            this.panelSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxSpiderMaxPictureCount
            // 
            this.tbxSpiderMaxPictureCount.Location = new System.Drawing.Point(102, 9);
            this.tbxSpiderMaxPictureCount.Name = "tbxSpiderMaxPictureCount";
            this.tbxSpiderMaxPictureCount.Size = new System.Drawing.Size(58, 21);
            this.tbxSpiderMaxPictureCount.TabIndex = 40;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(166, 14);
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
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 37;
            this.label4.Text = "最大图片数量：";
            // 
            // cbxImageSize
            // 
            this.cbxImageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxImageSize.FormattingEnabled = true;
            this.cbxImageSize.Location = new System.Drawing.Point(54, 37);
            this.cbxImageSize.Name = "cbxImageSize";
            this.cbxImageSize.Size = new System.Drawing.Size(121, 20);
            this.cbxImageSize.TabIndex = 41;
            this.cbxImageSize.SelectedIndexChanged += new System.EventHandler(this.cbxImageSize_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 37;
            this.label2.Text = "尺寸：";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(232, 120);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 42;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(313, 120);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 42;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panelSize
            // 
            this.panelSize.Controls.Add(this.tbxHeight);
            this.panelSize.Controls.Add(this.label7);
            this.panelSize.Controls.Add(this.label6);
            this.panelSize.Controls.Add(this.label3);
            this.panelSize.Controls.Add(this.tbxWidth);
            this.panelSize.Controls.Add(this.label8);
            this.panelSize.Location = new System.Drawing.Point(39, 62);
            this.panelSize.Name = "panelSize";
            this.panelSize.Size = new System.Drawing.Size(135, 47);
            this.panelSize.TabIndex = 43;
            // 
            // tbxHeight
            // 
            this.tbxHeight.Location = new System.Drawing.Point(44, 22);
            this.tbxHeight.Name = "tbxHeight";
            this.tbxHeight.Size = new System.Drawing.Size(47, 21);
            this.tbxHeight.TabIndex = 45;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(94, 6);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 44;
            this.label7.Text = "像素";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 27);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 44;
            this.label6.Text = "高度：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 44;
            this.label3.Text = "宽度：";
            // 
            // tbxWidth
            // 
            this.tbxWidth.Location = new System.Drawing.Point(44, 1);
            this.tbxWidth.Name = "tbxWidth";
            this.tbxWidth.Size = new System.Drawing.Size(47, 21);
            this.tbxWidth.TabIndex = 45;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(94, 27);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 44;
            this.label8.Text = "像素";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(226, 40);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 12);
            this.label9.TabIndex = 37;
            this.label9.Text = "颜色：";
            // 
            // cbxColor
            // 
            this.cbxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxColor.FormattingEnabled = true;
            this.cbxColor.Location = new System.Drawing.Point(267, 37);
            this.cbxColor.Name = "cbxColor";
            this.cbxColor.Size = new System.Drawing.Size(121, 20);
            this.cbxColor.TabIndex = 41;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(226, 66);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.TabIndex = 37;
            this.label10.Text = "样式：";
            // 
            // cbxStyle
            // 
            this.cbxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStyle.FormattingEnabled = true;
            this.cbxStyle.Location = new System.Drawing.Point(267, 63);
            this.cbxStyle.Name = "cbxStyle";
            this.cbxStyle.Size = new System.Drawing.Size(121, 20);
            this.cbxStyle.TabIndex = 41;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(226, 92);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(41, 12);
            this.label11.TabIndex = 37;
            this.label11.Text = "格式：";
            // 
            // cbxFormat
            // 
            this.cbxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFormat.FormattingEnabled = true;
            this.cbxFormat.Location = new System.Drawing.Point(267, 89);
            this.cbxFormat.Name = "cbxFormat";
            this.cbxFormat.Size = new System.Drawing.Size(121, 20);
            this.cbxFormat.TabIndex = 41;
            // 
            // tbxHelp1
            // 
            this.tbxHelp1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxHelp1.Enabled = false;
            this.tbxHelp1.Location = new System.Drawing.Point(186, 14);
            this.tbxHelp1.Multiline = true;
            this.tbxHelp1.Name = "tbxHelp1";
            this.tbxHelp1.ReadOnly = true;
            this.tbxHelp1.Size = new System.Drawing.Size(202, 17);
            this.tbxHelp1.TabIndex = 44;
            // 
            // BaiduSearchSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(402, 151);
            this.Controls.Add(this.tbxHelp1);
            this.Controls.Add(this.panelSize);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cbxFormat);
            this.Controls.Add(this.cbxStyle);
            this.Controls.Add(this.cbxColor);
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
            this.Name = "BaiduSearchSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "百度图片搜索设置";
            this.Load += new System.EventHandler(this.BaiduSearchSettingForm_Load);
            this.panelSize.ResumeLayout(false);
            this.panelSize.PerformLayout();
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
        /// <summary>
        /// Holds tbxWidth and tbxHeight with their labels, so hiding this panel hides the whole
        /// custom-size input.
        /// </summary>
        private System.Windows.Forms.Panel panelSize;
        private System.Windows.Forms.TextBox tbxHeight;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxWidth;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbxColor;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbxStyle;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbxFormat;
        private System.Windows.Forms.TextBox tbxHelp1;
    }
}
