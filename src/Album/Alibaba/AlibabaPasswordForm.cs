/*
 * Shows a fixed-size dialog that displays an album name and asks for its password. The caller sets
 * AlbumName before showing the form, and the Load handler copies it into the centered label. OK
 * stores the typed text in Password and closes with DialogResult.OK. Cancel closes with
 * DialogResult.Cancel and leaves Password as it was, so the caller should read Password only after
 * an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obremex.Download.Album.Alibaba
{
    public class AlibabaPasswordForm : Form
    {
        private IContainer components;
        private Button btnClose;
        private Button btnOK;
        private TextBox tbxPassword;
        private Label lblTip;
        private Label lblAlbumName;

        private string albumName;
        public string AlbumName
        {
            get { return albumName; }
            set { albumName = value; }
        }
        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public AlibabaPasswordForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tbxPassword = new TextBox();
            this.btnOK = new Button();
            this.btnClose = new Button();
            this.lblTip = new Label();
            this.lblAlbumName = new Label();
            this.SuspendLayout();
            // 
            // tbxPassword
            // 
            this.tbxPassword.Location = new Point(25, 38);
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.Size = new Size(283, 21);
            this.tbxPassword.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(161, 93);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(242, 93);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "取消";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new Point(25, 66);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new Size(53, 12);
            this.lblTip.TabIndex = 2;
            this.lblTip.Text = "输入密码";
            // 
            // lblAlbumName
            // 
            this.lblAlbumName.AutoSize = true;
            this.lblAlbumName.Location = new Point(129, 11);
            this.lblAlbumName.Name = "lblAlbumName";
            this.lblAlbumName.Size = new Size(53, 12);
            this.lblAlbumName.TabIndex = 1;
            this.lblAlbumName.Text = "专辑名称";
            this.lblAlbumName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // AlibabaPasswordForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(329, 128);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.lblAlbumName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbxPassword);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "AlibabaPasswordForm";
            this.Text = "专辑密码";
            this.Load += new EventHandler(this.AlibabaPasswordForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AlibabaPasswordForm_Load(object sender, EventArgs e)
        {
            // AlbumName is read only once, when the form loads, so setting it after the dialog is
            // shown does not change the label.
            lblAlbumName.Text = AlbumName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Password is set only on this path, before the dialog result is set.
            Password = tbxPassword.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
