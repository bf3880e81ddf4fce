/*
 * Shows a fixed-size dialog asking for an encrypted album's password. The caller sets AlbumName
 * before ShowDialog and reads Password after an OK result. Both buttons close the dialog through
 * their DialogResult values, and Enter and Escape trigger them through AcceptButton and
 * CancelButton.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obremex.Download.Album.Yupoo
{
    /// <summary>
    /// 输入加密相册密码的窗口。确定返回 OK，取消返回 Cancel
    /// </summary>
    public class YupooPasswordForm : Form
    {
        private Label lblAlbum;
        private Label lblAlbumName;
        private Label lblPassword;
        private TextBox tbxPassword;
        private Button btnOK;
        private Button btnCancel;

        public YupooPasswordForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 相册名称
        /// </summary>
        public string AlbumName
        {
            // The label has a fixed 230-pixel width with AutoEllipsis, so long names are cut with
            // "...".
            get { return lblAlbumName.Text; }
            set { lblAlbumName.Text = value; }
        }

        /// <summary>
        /// 输入的密码
        /// </summary>
        public string Password
        {
            // The '*' mask hides the characters only on screen; this returns the typed text as
            // entered.
            get { return tbxPassword.Text; }
        }

        private void InitializeComponent()
        {
            this.lblAlbum = new Label();
            this.lblAlbumName = new Label();
            this.lblPassword = new Label();
            this.tbxPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblAlbum
            // 
            this.lblAlbum.AutoSize = true;
            this.lblAlbum.Location = new Point(12, 15);
            this.lblAlbum.Name = "lblAlbum";
            this.lblAlbum.Text = "相册：";
            // 
            // lblAlbumName
            // 
            this.lblAlbumName.AutoEllipsis = true;
            this.lblAlbumName.Location = new Point(60, 15);
            this.lblAlbumName.Name = "lblAlbumName";
            this.lblAlbumName.Size = new Size(230, 12);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(12, 42);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "密码：";
            // 
            // tbxPassword
            // 
            this.tbxPassword.Location = new Point(60, 39);
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.Size = new Size(230, 21);
            this.tbxPassword.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(134, 72);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(215, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // YupooPasswordForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(302, 107);
            this.Controls.Add(this.lblAlbum);
            this.Controls.Add(this.lblAlbumName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbxPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "YupooPasswordForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "请输入相册密码";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
