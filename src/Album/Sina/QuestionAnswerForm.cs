/*
 * Modal dialog that shows an album name and a read-only question and collects the typed answer.
 * The caller sets AlbumName and Question, shows the dialog, and reads Answer when the result is
 * OK. Enter and Esc act as the two buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obremex.Download.Album.Sina
{
    /// <summary>
    /// 回答相册访问问题的窗口（新浪博客/微博相册与 QQ 群相册共用）。确定返回 OK，取消返回 Cancel 表示放弃
    /// </summary>
    public class QuestionAnswerForm : Form
    {
        private Label lblAlbum;
        private Label lblAlbumName;
        private Label lblQuestion;
        private TextBox tbxQuestion;
        private Label lblAnswer;
        private TextBox tbxAnswer;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Holds the question so the getter returns the value exactly as set, rather than the text
        /// box contents.
        /// </summary>
        private string _question;

        public QuestionAnswerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 问题（只显示，不可编辑，读回的就是设置的原值）
        /// </summary>
        public string Question
        {
            get { return _question; }
            set
            {
                _question = value;
                tbxQuestion.Text = value;
            }
        }

        /// <summary>
        /// 相册名称
        /// </summary>
        public string AlbumName
        {
            get { return lblAlbumName.Text; }
            set { lblAlbumName.Text = value; }
        }

        /// <summary>
        /// 输入的答案
        /// </summary>
        public string Answer
        {
            // Read straight from the text box, without trimming.
            get { return tbxAnswer.Text; }
        }

        private void InitializeComponent()
        {
            this.lblAlbum = new Label();
            this.lblAlbumName = new Label();
            this.lblQuestion = new Label();
            this.tbxQuestion = new TextBox();
            this.lblAnswer = new Label();
            this.tbxAnswer = new TextBox();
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
            this.lblAlbumName.Size = new Size(260, 12);
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.lblQuestion.Location = new Point(12, 42);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Text = "问题：";
            // 
            // tbxQuestion
            // 
            this.tbxQuestion.Location = new Point(60, 39);
            this.tbxQuestion.Name = "tbxQuestion";
            this.tbxQuestion.ReadOnly = true;
            this.tbxQuestion.Size = new Size(260, 21);
            this.tbxQuestion.TabStop = false;
            // 
            // lblAnswer
            // 
            this.lblAnswer.AutoSize = true;
            this.lblAnswer.Location = new Point(12, 69);
            this.lblAnswer.Name = "lblAnswer";
            this.lblAnswer.Text = "答案：";
            // 
            // tbxAnswer
            // 
            this.tbxAnswer.Location = new Point(60, 66);
            this.tbxAnswer.Name = "tbxAnswer";
            this.tbxAnswer.Size = new Size(260, 21);
            this.tbxAnswer.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(164, 99);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(245, 99);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "放弃";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // QuestionAnswerForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(332, 134);
            this.Controls.Add(this.lblAlbum);
            this.Controls.Add(this.lblAlbumName);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.tbxQuestion);
            this.Controls.Add(this.lblAnswer);
            this.Controls.Add(this.tbxAnswer);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuestionAnswerForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "请回答相册问题";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
