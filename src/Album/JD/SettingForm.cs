/*
 * Loads JD download options from the shared Global.config store into check boxes and radio buttons
 * when the form opens, and writes them back as flag strings when Save is clicked. Load and save
 * use the same config keys, so a key renamed on only one side would stop the form from showing
 * what was saved. The check-changed handlers only change the hint text in lblTip.
 */
using System;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.JD
{
    public partial class SettingForm : Form
    {
        public SettingForm()
        {
            InitializeComponent();
        }

        private void SettingForm_Load(object sender, EventArgs e)
        {
            lblStatus.Text = "";
            string mainPhoto = Global.config.getValue("JD主图原图");

            string mainPhotoSmall = Global.config.getValue("JD主图小图");
            string sku = Global.config.getValue("JD颜色原图");
            string skuSmall = Global.config.getValue("JD颜色小图");
            string description = Global.config.getValue("JD详情校验小图");
            string descriptionTop = Global.config.getValue("JD详情顶图原图");
            string descriptionBottom = Global.config.getValue("JD详情底图原图");
            string fileNameType = Global.config.getValue("文件名格式");

            // These five boxes are checked for any stored value other than "0". The top and bottom
            // boxes are checked only when the value is exactly "1".
            cbxMainPhoto.Checked = (mainPhoto != "0");
            cbxMainPhotoSmall.Checked = (mainPhotoSmall != "0");
            cbxSKU.Checked = (sku != "0");
            cbxSKUSmall.Checked = (skuSmall != "0");
            cbxDescription.Checked = (description != "0");
            cbxDescriptionTop.Checked = (descriptionTop == "1");
            cbxDescriptionBottom.Checked = (descriptionBottom == "1");
            // The value "2" selects the sequence-number option, and any other value selects the
            // product-number option, so exactly one radio button ends up checked.
            rbProductAsName.Checked = (fileNameType != "2");
            rbCurrentAsName.Checked = (fileNameType == "2");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Global.config.setValue("JD主图原图", cbxMainPhoto.Checked ? "1" : "0", true);
            Global.config.setValue("JD主图小图", cbxMainPhotoSmall.Checked ? "1" : "0", true);
            Global.config.setValue("JD颜色原图", cbxSKU.Checked ? "1" : "0", true);
            Global.config.setValue("JD颜色小图", cbxSKUSmall.Checked ? "1" : "0", true);
            Global.config.setValue("JD详情校验小图", cbxDescription.Checked ? "1" : "0", true);
            Global.config.setValue("JD详情顶图原图", cbxDescriptionTop.Checked ? "1" : "0", true);
            Global.config.setValue("JD详情底图原图", cbxDescriptionBottom.Checked ? "1" : "0", true);
            // Writes "1" or "2", which matches the "2" test made on load.
            Global.config.setValue("文件名格式", rbProductAsName.Checked ? "1" : "2", true);
            lblStatus.Text = "保存成功";
            this.Close();
        }
        
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //主图原图、主图小图
        private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
        {
            // Both main-photo check boxes share this handler, and it clears the hint whenever
            // either one changes.
            lblTip.Text = "";
        }

        //颜色原图、颜色小图
        private void cbxSKU_CheckedChanged(object sender, EventArgs e)
        {
            // Both colour check boxes share this handler, and it runs on uncheck as well as on
            // check.
            lblTip.Text = "提示：选择该选项时，默认采集：详情顶图原图";
        }

        //详情校验小图
        private void cbxDescription_CheckedChanged(object sender, EventArgs e)
        {
            lblTip.Text = "提示：选择该选项时，默认采集：详情顶图原图、详情底图原图";
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }
    }
}
