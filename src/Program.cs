/*
 * Starts the WinForms application. It sets product identity and config, initialises the account
 * service, then decides between trial and licensed mode before running MainForm. If the service
 * cannot be initialised, the app runs as a trial with no login. With auto-login, the stored
 * credentials are tried without a dialog; otherwise a login form decides. Licensed mode needs a
 * successful login and a successful UpdateLicenseCode; every other outcome leaves Global.IsTrial
 * true.
 */
using System;
using System.Windows.Forms;
using Obremex.CommonLib.App;
using Obremex.Download.Album.Netease;
using Obremex.Framework.UI.WinForm;

namespace Obremex.Download
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // What Mono cannot do from a menu or button (opening a folder or a web page) is logged, not fatal.
            Application.ThreadException += (sender, e) => Log.OutputException(e.Exception);
            Global.ProductCode = "DL-ppDownload-40005044"; //产品编码
            Global.OfficalDomain = "www.vendor.example"; //产品对应的服务器域名
            Global.OfficalWebsite = "http://" + Global.OfficalDomain; //产品官方网站
            Global.config.appType = AppType.WinForm;
            Global.Init();
            MultiLanguage.Instance.Init(Obremex.CommonLib.App.Language.CN);
            Global.config.loadConfig();
            // The official domain is added to the host list before User.Instance.Init is called.
            User.Instance.listHost.Add(Global.OfficalDomain);
            var officalSiteIsOK = true;
            if (!User.Instance.Init())
            {
                Global.IsTrial = true;
                Global.Instance.OfficalSiteIsOK = false;
                MessageBox.Show("网络不可用，仅能使用试用版！");

                officalSiteIsOK = false;
            }

            var mainForm = new MainForm();
            if (!officalSiteIsOK)
            {
                Application.Run(mainForm);
                return;
            }

            // Trial is the default from here on; only a successful license update below clears it.
            Global.IsTrial = true;
            if (Global.IsAutoLogin)
            {
                var token = User.Instance.Login(Global.LoginName, Global.Password, Global.ProductCode);
                // A 36-character return value is treated as a token. Any other value is treated as
                // a message and is shown only if it matches one of the four known texts.
                if (token.Length == 36)
                {
                    if (User.Instance.UpdateLicenseCode(Global.ProductCode, "DL-Company-996"))
                        Global.IsTrial = false;
                    else
                    {
                        MessageBox.Show("已经是有效的企业版，但授权失败！");
                        // A failed license update also clears the token, so the session is not
                        // kept.
                        Global.Token = "";
                        Global.IsTrial = true;
                    }
                }
                else
                {
                    switch (token)
                    {
                        case "账户名或密码错误！":
                            MessageBox.Show("账户名或密码错误！");
                            break;
                        case "账户锁定，请联系管理员！":
                            MessageBox.Show("账户锁定，请联系管理员！");
                            break;
                        case "登陆成功，但产品未授权！":
                            MessageBox.Show("登陆成功，但产品未授权！");
                            break;
                        case "登陆成功，但授权已过期！":
                            MessageBox.Show("登陆成功，但授权已过期！");
                            break;
                    }
                }

                Application.Run(mainForm);
                return;
            }
            var form = new LoginFormV1();
            form.ForgetPasswordUrl = "http://if.vendor.example/identity/retrievePassword?productCode=" + Global.ProductCode;
            form.LoginTipText = "欢迎您使用本采集器\r\n请登陆后获得服务，未登陆情况可试用，但不能获得后续更新升级服务。";
            var myResult = form.ShowDialog();
            // Any result other than OK or Ignore falls through the switch, and Main returns
            // without ever showing MainForm.
            switch (myResult)
            {
                case DialogResult.OK:
                    // A LoginReturn other than the two known texts still runs MainForm, with
                    // IsTrial left true.
                    if (form.LoginReturn == "登陆成功！")
                    {
                        if (User.Instance.UpdateLicenseCode(Global.ProductCode, "DL-Company-996"))
                            Global.IsTrial = false;
                        else
                        {
                            Global.Token = "";
                            Global.IsTrial = true;
                            MessageBox.Show("已经是有效的企业版，但授权失败！");
                        }
                    }
                    else if (form.LoginReturn == "继续试用")
                        Global.IsTrial = true;
                    Application.Run(mainForm);
                    break;
                case DialogResult.Ignore:
                    Global.IsTrial = true;
                    Application.Run(mainForm);
                    break;
            }
        }
    }
}
