// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.Framework.UI.WinForm
{
    /// <summary>
    /// Sign-in to the maker's account service. 登录 closes with OK and LoginReturn "登陆成功！"
    /// only when the service returns a session token; otherwise its reply is shown. 继续试用
    /// closes with Ignore and LoginReturn "继续试用"; closing the window gives Cancel.
    /// </summary>
    public class LoginFormV1 : Form
    {
        private readonly Label lblTip = new Label();
        private readonly Label lblLoginName = new Label();
        private readonly TextBox tbxLoginName = new TextBox();
        private readonly Label lblPassword = new Label();
        private readonly TextBox tbxPassword = new TextBox();
        private readonly LinkLabel llForgetPassword = new LinkLabel();
        private readonly Button btnLogin = new Button();
        private readonly Button btnTrial = new Button();

        /// <summary>
        /// Page opened by 忘记密码.
        /// </summary>
        public string ForgetPasswordUrl { get; set; }

        /// <summary>
        /// Text shown at the top of the dialog.
        /// </summary>
        public string LoginTipText
        {
            get { return lblTip.Text; }
            set { lblTip.Text = value; }
        }

        /// <summary>
        /// Outcome: "登陆成功！", "继续试用", or the service's refusal.
        /// </summary>
        public string LoginReturn { get; private set; }

        /// <summary>
        /// Builds the dialog.
        /// </summary>
        public LoginFormV1()
        {
            LoginReturn = "";
            Text = "登录";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 230);

            lblTip.Location = new Point(12, 12);
            lblTip.Size = new Size(336, 48);
            lblLoginName.Text = "账号：";
            lblLoginName.Location = new Point(12, 73);
            lblLoginName.Size = new Size(56, 20);
            tbxLoginName.Location = new Point(70, 70);
            tbxLoginName.Size = new Size(278, 21);
            lblPassword.Text = "密码：";
            lblPassword.Location = new Point(12, 105);
            lblPassword.Size = new Size(56, 20);
            tbxPassword.Location = new Point(70, 102);
            tbxPassword.Size = new Size(278, 21);
            tbxPassword.PasswordChar = '*';
            llForgetPassword.Text = "忘记密码";
            llForgetPassword.Location = new Point(70, 134);
            llForgetPassword.Size = new Size(100, 20);
            llForgetPassword.LinkClicked += llForgetPassword_LinkClicked;
            btnLogin.Text = "登录";
            btnLogin.Location = new Point(176, 190);
            btnLogin.Size = new Size(80, 26);
            btnLogin.Click += btnLogin_Click;
            btnTrial.Text = "继续试用";
            btnTrial.Location = new Point(268, 190);
            btnTrial.Size = new Size(80, 26);
            btnTrial.Click += btnTrial_Click;
            AcceptButton = btnLogin;

            Controls.Add(lblTip);
            Controls.Add(lblLoginName);
            Controls.Add(tbxLoginName);
            Controls.Add(lblPassword);
            Controls.Add(tbxPassword);
            Controls.Add(llForgetPassword);
            Controls.Add(btnLogin);
            Controls.Add(btnTrial);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            string loginName = tbxLoginName.Text.Trim();
            if (loginName.Length == 0 || tbxPassword.Text.Length == 0)
            {
                MessageBox.Show("请输入账号和密码！");
                return;
            }
            string reply = User.Instance.Login(loginName, Md5(tbxPassword.Text), Global.ProductCode) ?? "";
            // A 36-character reply is a session token; anything else is the service's message.
            if (reply.Length == 36)
            {
                Global.Token = reply;
                LoginReturn = "登陆成功！";
                DialogResult = DialogResult.OK;
                return;
            }
            LoginReturn = reply;
            MessageBox.Show(reply.Length == 0 ? "登录失败！" : reply);
        }

        private void btnTrial_Click(object sender, EventArgs e)
        {
            LoginReturn = "继续试用";
            DialogResult = DialogResult.Ignore;
        }

        private void llForgetPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (string.IsNullOrEmpty(ForgetPasswordUrl))
            {
                return;
            }
            try
            {
                Process.Start(ForgetPasswordUrl);
            }
            catch (Exception ex)
            {
                Log.OutputException(ex);
            }
        }

        /// <summary>
        /// MD5 of text as 32 lower-case hex digits.
        /// </summary>
        private static string Md5(string text)
        {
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
