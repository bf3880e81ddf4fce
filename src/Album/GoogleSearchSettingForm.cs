/*
 * Shows a small settings dialog for picture collection, loading each setting from Global.config
 * when the form opens and writing it back when the user clicks Save. On load, each setting missing
 * from the config is first stored with a default value, then re-read and shown in its control. The
 * five combo boxes are bound to lists of Dictionary entries whose Key strings are what gets
 * stored. The designer hides every combo box and its label, so only the count box, help text and
 * buttons are visible. The Close button and the title-bar close discard edits, because only
 * btnSave_Click writes anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obremex.CommonLib.Model;
using Obremex.CommonLib.App;
using System.Web;


namespace Obremex.Download.Album
{
    public partial class GoogleSearchSettingForm : Form
    {
        /// <summary>
        /// InitializeComponent must run first; it creates every control and wires the Load and
        /// Click handlers that the rest of this class relies on.
        /// </summary>
        public GoogleSearchSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form is first shown, after the designer has built the controls, so
        /// every control field is ready to fill.
        /// </summary>
        private void GoogleSearchSettingForm_Load(object sender, EventArgs e)
        {
            String SpiderMaxPictureCount = Global.config.getValue("SpiderMaxPictureCount");
            // A missing or empty count becomes "30", which is also written to the config, so the
            // text box and the stored value agree from the start.
            if (string.IsNullOrEmpty(SpiderMaxPictureCount))
            {
                SpiderMaxPictureCount = "30";
                Global.config.setValue("SpiderMaxPictureCount", SpiderMaxPictureCount, true);
            }

            tbxSpiderMaxPictureCount.Text = SpiderMaxPictureCount;


            // Option lists for the size box: the first entry has an empty Key, which stands for no
            // filter and matches the default stored below.
            List<Dictionary> GoogleImageSize = new List<Dictionary>();
            GoogleImageSize.Add(new Dictionary() { Key = "", Name = "大小(不限)", Value = "" });
            GoogleImageSize.Add(new Dictionary() { Key = "isz:l", Name = "大", Value = "isz:l" });
            GoogleImageSize.Add(new Dictionary() { Key = "isz:m", Name = "中", Value = "isz:m" });
            GoogleImageSize.Add(new Dictionary() { Key = "isz:i", Name = "小", Value = "isz:i" });
            GoogleImageSize.Add(new Dictionary() { Key = "isz:lt,islt:qsvga", Name = "尺寸限制(640x480)", Value = "isz:lt,islt:qsvga" });


            cbxImageSize.DataSource = GoogleImageSize;
            cbxImageSize.DisplayMember = "Name";
            // With ValueMember set to Key, SelectedValue both reads and selects by the Key field;
            // Name is only the shown text and Value is not used by this form.
            cbxImageSize.ValueMember = "Key";
            string value = Global.config.getValue("GoogleImageSize");
            if (string.IsNullOrEmpty(value))
            {
                // An empty stored value is written back as "", so the key exists in the config;
                // the value is then re-read and used to select the matching entry.
                Global.config.setValue("GoogleImageSize", "", true);
            }
            // Example: a stored "isz:m" selects the third entry, whose Key is "isz:m", so the box
            // shows its Name.
            cbxImageSize.SelectedValue = Global.config.getValue("GoogleImageSize");

            List<Dictionary> ImageColors = new List<Dictionary>();
            ImageColors.Add(new Dictionary() { Key = "", Name = "全部", Value = "" });
            ImageColors.Add(new Dictionary() { Key = "ic:full", Name = "黑白", Value = "ic:full" });
            ImageColors.Add(new Dictionary() { Key = "ic:mono", Name = "单色", Value = "ic:mono" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:red", Name = "红", Value = "ic:specific,isc:red" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:orange", Name = "橙", Value = "ic:specific,isc:orange" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:yellow", Name = "黄", Value = "ic:specific,isc:yellow" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:green", Name = "绿", Value = "ic:specific,isc:green" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:teal", Name = "青", Value = "ic:specific,isc:teal" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:blue", Name = "蓝", Value = "ic:specific,isc:blue" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:purple", Name = "紫", Value = "ic:specific,isc:purple" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:pink", Name = "粉", Value = "ic:specific,isc:pink" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:white", Name = "白", Value = "ic:specific,isc:white" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:gray", Name = "灰", Value = "ic:specific,isc:gray" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:black", Name = "黑", Value = "ic:specific,isc:black" });
            ImageColors.Add(new Dictionary() { Key = "ic:specific,isc:brown", Name = "褐", Value = "ic:specific,isc:brown" });

            // The same bind, default and select steps repeat for colour, style, format and face,
            // each with its own config key.
            cbxColor.DataSource = ImageColors;
            cbxColor.DisplayMember = "Name";
            cbxColor.ValueMember = "Key";
            String ImageColor = Global.config.getValue("ImageColor");
            if (string.IsNullOrEmpty(ImageColor))
            {

                Global.config.setValue("ImageColor", "", true);
            }
            cbxColor.SelectedValue = Global.config.getValue("ImageColor");

            List<Dictionary> ImageStyles = new List<Dictionary>();
            ImageStyles.Add(new Dictionary() { Key = "", Name = "类型(不限)", Value = "" });
            ImageStyles.Add(new Dictionary() { Key = "itp:face", Name = "人脸", Value = "itp:face" });
            ImageStyles.Add(new Dictionary() { Key = "itp:photo", Name = "照片", Value = "itp:photo" });
            ImageStyles.Add(new Dictionary() { Key = "itp:clipart", Name = "剪贴画", Value = "itp:clipart" });

            cbxStyle.DataSource = ImageStyles;
            cbxStyle.DisplayMember = "Name";
            cbxStyle.ValueMember = "Key";
            string ImageStyle = Global.config.getValue("ImageStyle");
            if (string.IsNullOrEmpty(ImageStyle))
            {

                Global.config.setValue("ImageStyle", "", true);
            }
            cbxStyle.SelectedValue = Global.config.getValue("ImageStyle");


            List<Dictionary> ImageFormats = new List<Dictionary>();
            ImageFormats.Add(new Dictionary() { Key = "", Name = "格式(不限)", Value = "" });
            ImageFormats.Add(new Dictionary() { Key = "if:jpg", Name = "jpg", Value = "jpg" });
            ImageFormats.Add(new Dictionary() { Key = "if:gif", Name = "gif", Value = "gif" });
            ImageFormats.Add(new Dictionary() { Key = "if:png", Name = "png", Value = "png" });

            cbxFormat.DataSource = ImageFormats;
            cbxFormat.DisplayMember = "Name";
            cbxFormat.ValueMember = "Key";
            string ImageFormat = Global.config.getValue("ImageFormat");
            if (string.IsNullOrEmpty(ImageFormat))
            {

                Global.config.setValue("ImageFormat", "", true);
            }
            cbxFormat.SelectedValue = Global.config.getValue("ImageFormat");



            List<Dictionary> GoogleFaceTypes = new List<Dictionary>();
            GoogleFaceTypes.Add(new Dictionary() { Key = "", Name = "人脸类型(不限)", Value = "" });
            GoogleFaceTypes.Add(new Dictionary() { Key = "ift:jpg", Name = "人脸", Value = " Key = \"\", Name = \"人脸类型(不限)\", Value = \"\"" });
            GoogleFaceTypes.Add(new Dictionary() { Key = "itp:lineart,ift:jpg", Name = "户外", Value = "itp:lineart,ift:jpg" });

            cbxFace.DataSource = GoogleFaceTypes;
            cbxFace.DisplayMember = "Name";
            cbxFace.ValueMember = "Key";
            // The local value is reused here, so the face setting overwrites the size setting read
            // earlier.
            value = Global.config.getValue("GoogleFaceType");



            if (string.IsNullOrEmpty(value))
            {

                Global.config.setValue("GoogleFaceType", "", true);
            }

            cbxFace.SelectedValue = Global.config.getValue("GoogleFaceType");


            // Fixed help text, placed next to the count box in the read-only, borderless tbxHelp1.
            tbxHelp1.Text = "设置下载图片的大小、颜色、类型和格式筛选条件";
        }


        /// <summary>
        /// Writes all six settings in turn, then closes the form; the combo values come from
        /// SelectedValue, so each is the chosen entry's Key.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {

            // The count is stored exactly as typed; no number check is made here.
            Global.config.setValue("SpiderMaxPictureCount", tbxSpiderMaxPictureCount.Text, false);

            // SelectedValue.ToString() needs each combo box to hold a selection when Save is
            // clicked.
            Global.config.setValue("GoogleImageSize", cbxImageSize.SelectedValue.ToString(), false);

            Global.config.setValue("ImageColor", cbxColor.SelectedValue.ToString(), false);

            Global.config.setValue("ImageStyle", cbxStyle.SelectedValue.ToString(), false);

            Global.config.setValue("ImageFormat", cbxFormat.SelectedValue.ToString(), false);

            Global.config.setValue("GoogleFaceType", cbxFace.SelectedValue.ToString(), false);

            // Closing only after the writes means the config already holds the new values when the
            // dialog goes away.
            this.Close();
        }

        /// <summary>
        /// Closes without writing, so any edits made in the dialog are dropped.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {

            this.Close();
        }

        /// <summary>
        /// Wired to the size box in the designer; its body is empty, so changing the size selection
        /// triggers nothing until Save.
        /// </summary>
        private void cbxImageSize_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
