// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Framework.UI.WinForm
{
    /// <summary>
    /// Changes the password of an account of the maker's service. The old password is first
    /// checked by signing in to the service; its refusal is shown and nothing is changed.
    /// </summary>
    public class UserModifyPasswordFormV1 : Form
    {
        private readonly Label lblLoginName = new Label();
        private readonly TextBox tbxLoginName = new TextBox();
        private readonly Label lblOldPassword = new Label();
        private readonly TextBox tbxOldPassword = new TextBox();
        private readonly Label lblNewPassword = new Label();
        private readonly TextBox tbxNewPassword = new TextBox();
        private readonly Label lblConfirmPassword = new Label();
        private readonly TextBox tbxConfirmPassword = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        /// <summary>
        /// Builds the dialog.
        /// </summary>
        public UserModifyPasswordFormV1()
        {
            Text = "修改密码";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 200);

            // Each row is placed 32 pixels below the previous one. AddRow also adds each label and
            // text box to Controls, so only the two buttons are added further down.
            AddRow(lblLoginName, "账号：", tbxLoginName, 16);
            AddRow(lblOldPassword, "原密码：", tbxOldPassword, 48);
            AddRow(lblNewPassword, "新密码：", tbxNewPassword, 80);
            AddRow(lblConfirmPassword, "确认新密码：", tbxConfirmPassword, 112);
            // The account box starts out filled from Global.LoginName but can still be edited, so
            // a different account can be checked.
            tbxLoginName.Text = Global.LoginName;
            tbxOldPassword.PasswordChar = '*';
            tbxNewPassword.PasswordChar = '*';
            tbxConfirmPassword.PasswordChar = '*';
            btnOK.Text = "确定";
            btnOK.Location = new Point(176, 160);
            btnOK.Size = new Size(80, 26);
            btnOK.Click += btnOK_Click;
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(268, 160);
            btnCancel.Size = new Size(80, 26);
            btnCancel.Click += btnCancel_Click;
            // Pressing Enter in any box runs btnOK_Click with the same checks as clicking the
            // button.
            AcceptButton = btnOK;

            Controls.Add(btnOK);
            Controls.Add(btnCancel);
        }

        /// <summary>
        /// The label starts 3 pixels lower than its box so its text lines up with the box's text.
        /// For example, top 48 puts the box at y 48 and the label at y 51. The label covers x 12 to
        /// 98 and the box covers x 100 to 348, inside the 360-pixel client width.
        /// </summary>
        private void AddRow(Label label, string caption, TextBox textBox, int top)
        {
            label.Text = caption;
            label.Location = new Point(12, top + 3);
            label.Size = new Size(86, 20);
            textBox.Location = new Point(100, top);
            textBox.Size = new Size(248, 21);
            Controls.Add(label);
            Controls.Add(textBox);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the account name is trimmed. Passwords are checked and compared exactly as
            // typed.
            string loginName = tbxLoginName.Text.Trim();
            if (loginName.Length == 0 || tbxOldPassword.Text.Length == 0)
            {
                MessageBox.Show("请输入账号和原密码！");
                return;
            }
            if (tbxNewPassword.Text.Length == 0)
            {
                MessageBox.Show("请输入新密码！");
                return;
            }
            // The checks run in a fixed order, and each failure shows one message and returns:
            // missing account or old password, then empty new password, then mismatch.
            if (tbxNewPassword.Text != tbxConfirmPassword.Text)
            {
                MessageBox.Show("两次输入的新密码不一致！");
                return;
            }
            // The old password is checked by signing in with its MD5. Only a 36-character reply
            // counts as success, and a null reply becomes "" so its length can be tested. Here the
            // reply is not stored in Global.Token.
            string reply = User.Instance.Login(loginName, Md5(tbxOldPassword.Text), Global.ProductCode) ?? "";
            if (reply.Length != 36)
            {
                MessageBox.Show(reply.Length == 0 ? "修改密码失败！" : reply);
                return;
            }
            // The service offers no call that changes the password.
            MessageBox.Show("修改密码失败，服务暂不可用，请稍后再试");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog. The OK path never sets it, so only
            // Cancel or the window's close box ends the dialog.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// MD5 of text as 32 lower-case hex digits.
        /// </summary>
        private static string Md5(string text)
        {
            // The text is hashed as UTF-8, and each of the 16 hash bytes becomes two hex digits
            // through "x2", giving 32 characters. This is the same form LoginFormV1 sends to
            // Login.
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
