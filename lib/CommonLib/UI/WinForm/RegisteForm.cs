// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Drawing;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using Obremex.CommonLib.App.Cryptography;

namespace Obremex.CommonLib.UI.WinForm
{
    /// <summary>
    /// Manual licence entry. The typed code is checked with RSA.IsRegisterV1 against the product
    /// and this machine; only a valid code closes the dialog with OK.
    /// </summary>
    public class RegisteForm : Form
    {
        private readonly Label lblProduct = new Label();
        private readonly Label lblMachine = new Label();
        private readonly Label lblCode = new Label();
        private readonly TextBox tbxCode = new TextBox();
        private readonly Button btnRegister = new Button();
        private readonly Button btnCancel = new Button();

        /// <summary>
        /// Licence code shown when the dialog opens; holds the accepted code after OK.
        /// </summary>
        public string LicenseCode { get; set; }

        /// <summary>
        /// Product the code must license.
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Builds the dialog.
        /// </summary>
        public RegisteForm()
        {
            Text = "注册";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 230);

            lblProduct.Location = new Point(12, 12);
            lblProduct.Size = new Size(396, 20);
            lblMachine.Location = new Point(12, 36);
            lblMachine.Size = new Size(396, 20);
            lblCode.Text = "注册码：";
            lblCode.Location = new Point(12, 62);
            lblCode.Size = new Size(396, 20);
            tbxCode.Multiline = true;
            tbxCode.ScrollBars = ScrollBars.Vertical;
            tbxCode.Location = new Point(12, 84);
            tbxCode.Size = new Size(396, 96);
            btnRegister.Text = "注册";
            btnRegister.Location = new Point(240, 192);
            btnRegister.Size = new Size(80, 26);
            btnRegister.Click += btnRegister_Click;
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(328, 192);
            btnCancel.Size = new Size(80, 26);
            btnCancel.Click += btnCancel_Click;

            Controls.Add(lblProduct);
            Controls.Add(lblMachine);
            Controls.Add(lblCode);
            Controls.Add(tbxCode);
            Controls.Add(btnRegister);
            Controls.Add(btnCancel);
        }

        /// <summary>
        /// Shows the product, the machine code and the current licence code.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lblProduct.Text = "产品编号：" + ProductCode;
            lblMachine.Text = "机器码：" + Global.MachineCode;
            tbxCode.Text = LicenseCode;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            string code = tbxCode.Text.Trim();
            if (code.Length == 0)
            {
                MessageBox.Show("请输入注册码！");
                return;
            }
            if (!RSA.IsRegisterV1(ProductCode, Global.MachineCode, "ALL", code))
            {
                MessageBox.Show("注册码无效！");
                return;
            }
            LicenseCode = code;
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
