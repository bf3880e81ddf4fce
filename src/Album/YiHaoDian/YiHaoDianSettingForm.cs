/*
 * Lets the user choose which image groups a download fetches and how the saved album is named,
 * kept in the shared Global.config store. Load copies each stored string into a checkbox or radio
 * button; Save writes every control back as a string and closes the form. Checking a box only
 * changes the hint in lblTip.
 */
using System;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.YiHaoDian
{
    public partial class YiHaoDianSettingForm : Form
    {
        public YiHaoDianSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Missing or unknown values fall back per key: main photo, SKU and description stay
        /// checked unless stored as "0", while top and bottom stay unchecked unless stored as "1".
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            lblStatus.Text = "";
            string cfgDownMainPhoto = Global.config.getValue("DownMainPhoto");
            string cfgDownSKU = Global.config.getValue("DownSKU");
            string cfgDownDescription = Global.config.getValue("DownDescription");
            string cfgDownDescriptionTop = Global.config.getValue("DownDescriptionTop");
            string cfgDownDescriptionBottom = Global.config.getValue("DownDescriptionBottom");
            string cfgRecordNameType = Global.config.getValue("RecordNameType");

            // Only "2" selects material-code naming; any other value, even a missing one, selects
            // title naming, so exactly one button is checked.
            rbTitleAsName.Checked = cfgRecordNameType != "2";
            rbMaterialCodeAsName.Checked = cfgRecordNameType == "2";

            cbxMainPhoto.Checked = cfgDownMainPhoto == "0" ? false : true;
            cbxSKU.Checked = cfgDownSKU == "0" ? false : true;
            cbxDescription.Checked = cfgDownDescription == "0" ? false : true;
            cbxDescriptionTop.Checked = cfgDownDescriptionTop == "1" ? true : false;
            cbxDescriptionBottom.Checked = cfgDownDescriptionBottom == "1" ? true : false;

        }

        /// <summary>
        /// All six keys are written on each save, so a missing value becomes explicit; an absent
        /// RecordNameType, for example, is saved as "1".
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Global.config.setValue("DownMainPhoto", cbxMainPhoto.Checked ? "1" : "0", true);
            Global.config.setValue("DownSKU", cbxSKU.Checked ? "1" : "0", true);
            Global.config.setValue("DownDescription", cbxDescription.Checked ? "1" : "0", true);
            Global.config.setValue("DownDescriptionTop", cbxDescriptionTop.Checked ? "1" : "0", true);
            Global.config.setValue("DownDescriptionBottom", cbxDescriptionBottom.Checked ? "1" : "0", true);
            Global.config.setValue("RecordNameType", rbMaterialCodeAsName.Checked ? "2" : "1", true);

            lblStatus.Text = "保存成功";

            this.Close();

        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();

        }

        private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
        {
            lblTip.Text = "";
        }

        private void cbxSKU_CheckedChanged(object sender, EventArgs e)
        {
            lblTip.Text = "若SKU型号图片下载后找不到请自行检查网站是否存在该系列型号图片";
        }

        /// <summary>
        /// The designer also wires the hidden top and bottom checkboxes to this handler, so
        /// toggling either shows this hint.
        /// </summary>
        private void cbxDescription_CheckedChanged(object sender, EventArgs e)
        {
            lblTip.Text = "该图片可能部分在详细描述中，运用此功能可以将其完整的抓取下来";
        }

        private void cbxDescriptionTop_CheckedChanged(object sender, EventArgs e)
        {
            lblTip.Text = "选中该项后，只保存产品详情描述中的上部产品描述图（次顶部）";
        }

        private void cbxDescriptionBottom_CheckedChanged(object sender, EventArgs e)
        {
            lblTip.Text = "选中该项后，只保存产品详情描述中的底部详细描述图（次顶部）";
        }



    }
}
