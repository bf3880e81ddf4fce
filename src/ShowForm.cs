/*
 * Shows a small white panel with a centered loading message. Setting IsOver to true hides it.
 * Setting IsOver to false only stores the flag and does not show the panel again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obremex.Download
{
    /// <summary>
    /// 加载模板时在主窗体上显示的提示层（由 MainForm 以 TopLevel=false 嵌入）
    /// </summary>
    public class ShowForm : Form
    {
        private Label lblTip;
        private bool _isOver;

        public ShowForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载是否结束，置为 true 时隐藏提示层
        /// </summary>
        public bool IsOver
        {
            get { return _isOver; }
            set
            {
                _isOver = value;
                if (_isOver)
                {
                    // Hide runs on every true assignment, even when the flag was already true.
                    Hide();
                }
            }
        }

        private void InitializeComponent()
        {
            this.lblTip = new Label();
            this.SuspendLayout();
            // 
            // lblTip
            // 
            this.lblTip.Dock = DockStyle.Fill;
            this.lblTip.Name = "lblTip";
            this.lblTip.TabIndex = 0;
            this.lblTip.Text = "正在加载模板，请稍候……";
            this.lblTip.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ShowForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(240, 60);
            this.Controls.Add(this.lblTip);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowForm";
            this.ShowInTaskbar = false;
            // 标题为空且无控制框时不显示标题栏，只留边框
            this.Text = "";
            this.ResumeLayout(false);
        }
    }
}
