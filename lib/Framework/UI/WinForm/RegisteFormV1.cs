// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Drawing;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Framework.UI.WinForm
{
    /// <summary>
    /// Shows the account's licence and asks the maker's service to update it. Closes with OK
    /// only when the service reports the licence updated; otherwise a refusal is shown.
    /// </summary>
    public class RegisteFormV1 : Form
    {
        private readonly Label lblLoginName = new Label();
        private readonly Label lblProduct = new Label();
        private readonly Button btnUpdate = new Button();
        private readonly Button btnClose = new Button();

        /// <summary>
        /// Product whose licence is asked for.
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Account name.
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// Account password as MD5.
        /// </summary>
        public string PasswordMd5 { get; set; }

        /// <summary>
        /// Builds the dialog.
        /// </summary>
        public RegisteFormV1()
        {
            Text = "授权信息";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 130);

            lblLoginName.Location = new Point(12, 16);
            lblLoginName.Size = new Size(336, 20);
            lblProduct.Location = new Point(12, 44);
            lblProduct.Size = new Size(336, 20);
            btnUpdate.Text = "更新授权";
            btnUpdate.Location = new Point(176, 90);
            btnUpdate.Size = new Size(80, 26);
            btnUpdate.Click += btnUpdate_Click;
            btnClose.Text = "关闭";
            btnClose.Location = new Point(268, 90);
            btnClose.Size = new Size(80, 26);
            btnClose.Click += btnClose_Click;

            Controls.Add(lblLoginName);
            Controls.Add(lblProduct);
            Controls.Add(btnUpdate);
            Controls.Add(btnClose);
        }

        /// <summary>
        /// Shows the account and product.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lblLoginName.Text = "账号：" + LoginName;
            lblProduct.Text = "产品编号：" + ProductCode;
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (User.Instance.UpdateLicenseCode(ProductCode, Global.Token))
            {
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show("更新授权失败，未能获得该账号的授权，请稍后再试");
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
