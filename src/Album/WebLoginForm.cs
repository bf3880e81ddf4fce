/*
 * Shows a login page in an embedded browser and, once the user is logged in, copies the browser's
 * cookies for chosen domains into cc for later requests. Login counts as done when a loaded page's
 * text contains LoginSuccessFlag or when the user presses the continue button; either path calls
 * saveCookie and closes with OK, while the close button returns Cancel. Callers set cookie_domains
 * and LoginSuccessFlag, optionally Headers and LoginTip, before showing the form, then read cc
 * afterwards.
 */
using Obremex.CommonLib.App;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace Obremex.Download.Album
{
    public class WebLoginForm : Form
    {
        private IContainer components;
        private WebBrowser webBrowser1;
        private Button btnClose;
        private Button btnContinue;
        private Label lblLoginTip;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebLoginForm(string login_url)
        {
            StartPosition = FormStartPosition.CenterScreen;
            InitializeComponent();
            // cc and cookie_domains start empty; if no domains are added, saveCookie adds nothing
            // and cc stays empty even after an OK result.
            cc = new CookieContainer();
            LoginUrl = login_url;
            cookie_domains = new List<string>();
        }

        /// <summary>
        /// Compared against the body text on every completed page; if left null or empty, the form
        /// never closes by itself and only the buttons end it.
        /// </summary>
        public string LoginSuccessFlag { get; set; }

        public CookieContainer cc { get; set; }
        string LoginUrl { get; set; }

        //我们添加了这个属性，因为登录一个web主站站点比如百度网盘时会跳到登录的二级域名，取cookie时取不到
        public List<string> cookie_domains { get; set; }

        //纯手工登录时不需要这些
        public string Headers { get; set; }
        public string LoginTip { get; set; }

        //窗体加载时，根据所传入的登录页面地址
        //到WebBrowser控件中打开登录页面
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WebLoginForm_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(LoginTip))
            {
                lblLoginTip.Text = LoginTip;
            }
            // Headers go into the first navigation only; script errors on the login page are
            // hidden instead of shown as dialogs.
            webBrowser1.ScriptErrorsSuppressed = true;
            webBrowser1.Navigate(LoginUrl, "", null, Headers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Retargeting links and forms to _self, together with cancelling NewWindow, keeps
            // every navigation inside this control where the success check can see it.
            foreach (HtmlElement item in webBrowser1.Document.Links)
            {
                item.SetAttribute("target", "_self");
            }

            foreach (HtmlElement item in webBrowser1.Document.Forms)
            {
                item.SetAttribute("target", "_self");
            }

            //此处判断当前是否登录成功，这个只能自己定义了，比如当前登录百度网盘在一个分享页在输入密码页面，则可以判断当前页面内容中是否有包含什么内容来判断是否是登录成功的。
            if (!string.IsNullOrEmpty(LoginSuccessFlag) && webBrowser1.Document.Body.InnerText.Contains(LoginSuccessFlag))
            {
                saveCookie();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InternetGetCookieEx(
            string pchURL,
            string pchCookieName,
            StringBuilder pchCookieData,
            ref uint pcchCookieData,
            int dwFlags,
            IntPtr lpReserved);

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetCookies(string url)
        {
            uint datasize = 256;
            StringBuilder cookieData = new StringBuilder((int)datasize);
            // The first call uses a 256-character buffer; if it fails, datasize holds the size
            // reported as needed, the buffer is rebuilt at that size and the call is retried once,
            // returning null if the retry also fails.
            if (!InternetGetCookieEx(url,
                     null,
                     cookieData,
                     ref datasize,
                     0x00002000,
                     IntPtr.Zero))
            {
                if (datasize < 0) return null;

                cookieData = new StringBuilder((int)datasize);
                if (!InternetGetCookieEx(url,
                      null,
                      cookieData,
                      ref datasize,
                      0x00002000,
                      IntPtr.Zero))
                    return null;
            }

            return cookieData.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void saveCookie()
        {
            //遍历主站域名集合，取得主站cookie，因为登录网盘时实际上跳到一个二级域名yun.baidu.com上，所以这里的cookie域名只能是yun.baidu.com
            //如果这里的cookie域名是baidu.com的话，因为cc.Add(c)不能添加同名的cookie，所以会产生冲突，而使得无法添加cookie
            //所以这里一定要添加二级域名的cookie：yun.baidu.com
            foreach (string domain in cookie_domains)
            {
                string c = GetCookies("http://" + domain);
                if (!string.IsNullOrEmpty(c))
                {
                    // The cookie string is name=value pairs separated by ';'; a piece without '=',
                    // such as an empty trailing piece, is skipped.
                    string[] arr = c.Split(';');
                    foreach (string s in arr)
                    {
                        string[] arr2 = s.Split('=');
                        string cookie_name = "";
                        string cookie_value = "";

                        if (arr2.Length == 1)
                        {
                            continue;
                        }
                        else if (arr2.Length == 2)
                        {
                            cookie_name = arr2[0].Trim();
                            cookie_value = arr2[1].Trim();
                        }
                        else if (arr2.Length > 2)
                        {
                            // A value that itself contains '=' keeps everything after the first
                            // '=', so "t=a=b" gives name t and value a=b.
                            cookie_name = arr2[0].Trim();
                            int eq = s.IndexOf('=');
                            cookie_value = s.Substring(eq + 1, s.Length - eq - 1);
                        }


                        // URL-encoding turns separator characters into escapes before the Cookie
                        // is built; for example a=b is stored as a%3db, so readers of cc get the
                        // encoded form.
                        cookie_value = HttpUtility.UrlEncode(cookie_value);

                        Cookie cookie = new Cookie(cookie_name, cookie_value);
                        cookie.Domain = domain;

                        try
                        {
                            // A cookie that cc rejects is logged and skipped, so the remaining
                            // cookies and domains are still copied.
                            cc.Add(cookie);
                        }
                        catch (Exception ex)
                        {
                            Obremex.CommonLib.App.Log.OutputException(ex);
                        }
                    }
                }

                
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Unlike the automatic path, this saves whatever cookies are stored now, even if the
            // success text never appeared.
            saveCookie();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void webBrowser1_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Pop-up windows are refused outright, so a login step that opens one cannot continue
            // outside this form.
            e.Cancel = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the browser's DocumentCompleted and NewWindow handlers, the two button clicks and
        /// the form's Load, which starts the first navigation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.btnClose = new Button();
            this.btnContinue = new Button();
            this.lblLoginTip = new Label();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.webBrowser1.Location = new Point(2, 2);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "";
            this.webBrowser1.Size = new Size(1002, 518);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            this.webBrowser1.NewWindow += new CancelEventHandler(this.webBrowser1_NewWindow);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(941, 541);
            this.btnClose.Name = "";
            this.btnClose.Size = new Size(55, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnContinue.Location = new Point(832, 541);
            this.btnContinue.Name = "";
            this.btnContinue.Size = new Size(103, 23);
            this.btnContinue.TabIndex = 1;
            this.btnContinue.Text = "";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new EventHandler(this.btnContinue_Click);
            // 
            // lblLoginTip
            // 
            this.lblLoginTip.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblLoginTip.AutoSize = true;
            this.lblLoginTip.Location = new Point(20, 547);
            this.lblLoginTip.Name = "";
            this.lblLoginTip.Size = new Size(329, 12);
            this.lblLoginTip.TabIndex = 2;
            this.lblLoginTip.Text = "";
            // 
            // WebLoginForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1008, 571);
            this.Controls.Add(this.lblLoginTip);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.webBrowser1);
            this.Name = "";
            this.Text = "";
            this.Load += new EventHandler(this.WebLoginForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
