/*
 * Shows three checkboxes bound to the Amazon download options, which are kept in the shared
 * application config as "1" or "0" strings. Load copies the three keys into the boxes. Save writes
 * all three back and closes the form. Close shuts the form without writing anything, so unsaved
 * changes are dropped.
 */
using System;
using System.Windows.Forms;

namespace Obremex.Download.Album.Amazon
{
    public partial class SettingForm : Form
    {
        public SettingForm()
        {
            InitializeComponent();
        }

        private void SettingForm_Load(object sender, EventArgs e)
        {
            string mainPhoto = Obremex.CommonLib.App.Global.config.getValue("Amazon_DownloadMainPhoto");
            string sku = Obremex.CommonLib.App.Global.config.getValue("Amazon_DownloadSKU");
            string description = Obremex.CommonLib.App.Global.config.getValue("Amazon_DownloadDescription");
            // Any stored value other than exactly "0" checks the box, including a missing or empty
            // one, so each option defaults to on.
            cbxMainPhoto.Checked = mainPhoto != "0";
            cbxSKU.Checked = sku != "0";
            cbxDescription.Checked = description != "0";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // All three keys are written on every save, changed or not, and the form closes only
            // after the last write.
            Obremex.CommonLib.App.Global.config.setValue("Amazon_DownloadMainPhoto", cbxMainPhoto.Checked ? "1" : "0", true);
            Obremex.CommonLib.App.Global.config.setValue("Amazon_DownloadSKU", cbxSKU.Checked ? "1" : "0", true);
            Obremex.CommonLib.App.Global.config.setValue("Amazon_DownloadDescription", cbxDescription.Checked ? "1" : "0", true);
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cbxMainPhoto_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbxSKU_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbxDescription_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
