/*
 * A resizable window that hosts a WebBrowser and loads the page at Url. When the page finishes
 * loading, it reads the src of every image element, turns the src into an absolute address against
 * Url, and appends it to the public Photos list. Callers must set Url before the form loads, then
 * read Photos afterwards. Each DocumentCompleted event appends again, and nothing clears the list.
 */
namespace Obremex.Download.General
{
    using Obremex.CommonLib.Util;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class WebFormShow : Form
    {
        private IContainer components;
        private WebBrowser webBrowser1;
        private Button btnClose;
        private Button btnDetach;
        public List<string> Photos;
        private string url;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.btnClose = new Button();
            this.btnDetach = new Button();
            base.SuspendLayout();
            this.webBrowser1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.webBrowser1.Location = new Point(-1, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(0x28e, 0x139);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            this.btnClose.Anchor = AnchorStyles.Bottom;
            this.btnClose.Location = new Point(0x125, 0x13f);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(0x4b, 0x17);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnDetach.Anchor = AnchorStyles.Bottom;
            this.btnDetach.Location = new Point(0xc3, 0x13f);
            this.btnDetach.Name = "btnDetach";
            this.btnDetach.Size = new Size(0x4b, 0x17);
            this.btnDetach.TabIndex = 1;
            this.btnDetach.Text = "分离";
            this.btnDetach.UseVisualStyleBackColor = true;
            this.btnDetach.Click += new EventHandler(this.btnDetach_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x28d, 0x15a);
            base.Controls.Add(this.btnDetach);
            base.Controls.Add(this.btnClose);
            base.Controls.Add(this.webBrowser1);
            base.Name = "WebFormShow";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "UseAskForm";
            base.Load += new EventHandler(this.UseAskForm_Load);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Default size is 500×350. Photos is created before InitializeComponent, so the list
        /// already exists when browser events arrive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFormShow()
        {
            this.Photos = new List<string>();
            this.InitializeComponent();
            this.Width = 500;
            this.Height = 350;
            this.Size = new Size(this.Width, this.Height);
        }

        /// <summary>
        /// Same as the default constructor, but the caller chooses the window size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFormShow(int w, int h)
        {
            this.Photos = new List<string>();
            this.InitializeComponent();
            this.Width = w;
            this.Height = h;
            this.Size = new Size(this.Width, this.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnDetach_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UseAskForm_Load(object sender, EventArgs e)
        {
            // Navigates once, using whatever Url holds at load time.
            this.webBrowser1.Navigate(this.Url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            foreach (HtmlElement element in this.webBrowser1.Document.Images)
            {
                string input = this.Url;
                string s = element.OuterHtml;
                // Captures the text between src=' or src=" and the next quote.
                string newValue = RegexHelper.MatchOnce(s, @"(?<=\bsrc[\s]*=[\s]*['""])(?<src>[^'""]*)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string replacement = newValue;
                if (newValue.StartsWith("./"))
                {
                    int index = input.LastIndexOf("/");
                    input = input.Substring(0, index - 1);
                }
                if (newValue.StartsWith("../"))
                {
                    input = input.Substring(0, input.LastIndexOf("/"));
                }
                while (newValue.StartsWith("../"))
                {
                    newValue = newValue.Substring(3);
                    int num2 = input.LastIndexOf("/");
                    input = input.Substring(0, num2);
                    replacement = input + "/" + newValue;
                }
                // replacement keeps the raw src unless the loop rebuilt it. A "./" path therefore
                // stays relative here.
                if (!string.IsNullOrEmpty(replacement))
                {
                    newValue = replacement;
                }
                // Uri resolution passes absolute values through unchanged and combines relative
                // ones, such as "./x.jpg" or "img/x.jpg", with Url's directory.
                this.Photos.Add(new Uri(new Uri(this.Url), newValue).AbsoluteUri);
            }
        }

        public string Url
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.url;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.url = value;
            }
        }
    }
}
