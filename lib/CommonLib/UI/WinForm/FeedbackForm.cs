// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Obremex.CommonLib.App;

namespace Obremex.CommonLib.UI.WinForm
{
    /// <summary>
    /// Sends a message of a category to the maker's feedback service. The dialog closes with OK
    /// only when the service takes it (reply "-6"); any other reply is shown and the dialog stays.
    /// </summary>
    public class FeedbackForm : Form
    {
        private readonly Label lblTip = new Label();
        private readonly Label lblInputTip = new Label();
        private readonly TextBox tbxContent = new TextBox();
        private readonly Button btnSend = new Button();
        private readonly Button btnCancel = new Button();

        /// <summary>
        /// Category sent with the message.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Hint shown at the top.
        /// </summary>
        public string Tip
        {
            get { return lblTip.Text; }
            set { lblTip.Text = value; }
        }

        /// <summary>
        /// Hint shown above the input box.
        /// </summary>
        public string InputTip
        {
            get { return lblInputTip.Text; }
            set { lblInputTip.Text = value; }
        }

        /// <summary>
        /// Regular expression the input must match before it is sent; empty = anything.
        /// </summary>
        public string CheckPattern { get; set; }

        /// <summary>
        /// Message shown when the input does not match CheckPattern.
        /// </summary>
        public string InputError { get; set; }

        /// <summary>
        /// Builds the dialog.
        /// </summary>
        public FeedbackForm()
        {
            Text = "反馈";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 260);

            lblTip.Location = new Point(12, 12);
            lblTip.Size = new Size(396, 36);
            lblInputTip.Location = new Point(12, 52);
            lblInputTip.Size = new Size(396, 20);
            tbxContent.Multiline = true;
            tbxContent.ScrollBars = ScrollBars.Vertical;
            tbxContent.Location = new Point(12, 74);
            tbxContent.Size = new Size(396, 136);
            btnSend.Text = "发送";
            btnSend.Location = new Point(240, 222);
            btnSend.Size = new Size(80, 26);
            btnSend.Click += btnSend_Click;
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(328, 222);
            btnCancel.Size = new Size(80, 26);
            btnCancel.Click += btnCancel_Click;

            Controls.Add(lblTip);
            Controls.Add(lblInputTip);
            Controls.Add(tbxContent);
            Controls.Add(btnSend);
            Controls.Add(btnCancel);
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            string content = tbxContent.Text;
            if (!string.IsNullOrEmpty(CheckPattern) && !Regex.IsMatch(content, CheckPattern))
            {
                MessageBox.Show(string.IsNullOrEmpty(InputError) ? "输入有误，请检查后重试" : InputError);
                return;
            }
            // The service's feedback call takes the session and the category.
            string reply = User.Instance.CheckFeedback(Global.Token, Category);
            if (reply == "-6")
            {
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show("发送失败，服务器忙碌中，请稍后再试（" + reply + "）");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
