// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Text;
using System.Windows.Forms;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Process-wide state of the application. Every member is static; the class is not sealed so
    /// that the program's own Global can derive from it.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// The settings store. Created with the class, because Program sets config.appType before
        /// Init() and reads and writes it afterwards.
        /// </summary>
        public static Config config = new Config();

        /// <summary>
        /// The licence store beside the exe; created by Init().
        /// </summary>
        public static LicenseStore license;

        /// <summary>
        /// Product id, set by Program.Main.
        /// </summary>
        public static string ProductCode = "";

        /// <summary>
        /// Host name of the maker's server, set by Program.Main.
        /// </summary>
        public static string OfficalDomain = "";

        /// <summary>
        /// Base address of the maker's web site, set by Program.Main.
        /// </summary>
        public static string OfficalWebsite = "";

        /// <summary>
        /// Trial flag: true until a licence check clears it.
        /// </summary>
        public static bool IsTrial = true;

        /// <summary>
        /// Session token of the maker's sign-in service; "" when not signed in.
        /// </summary>
        public static string Token = "";

        /// <summary>
        /// Fingerprint of this machine, computed by Init().
        /// </summary>
        public static string MachineCode = "";

        /// <summary>
        /// Current time used for licence days; see UpdateRealTime().
        /// </summary>
        public static DateTime RealTime = DateTime.Now;

        /// <summary>
        /// Remembered-login flag: setting "IsAutoLogin" equal to "true" or "1".
        /// </summary>
        public static bool IsAutoLogin
        {
            get
            {
                string value = config.getValue("IsAutoLogin");
                return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Remembered account name: setting "LoginName", "" when none.
        /// </summary>
        public static string LoginName
        {
            get { return config.getValue("LoginName"); }
        }

        /// <summary>
        /// Remembered password as MD5: setting "Password", "" when none.
        /// </summary>
        public static string Password
        {
            get { return config.getValue("Password"); }
        }

        /// <summary>
        /// Start-up: opens the licence store and computes the machine code.
        /// </summary>
        public static void Init()
        {
            license = new LicenseStore(System.IO.Path.Combine(Application.StartupPath, "license.xml"));
            MachineCode = ComputeMachineCode();
            RealTime = DateTime.Now;
        }

        /// <summary>
        /// Refreshes RealTime. The maker's time server does not exist here, so it takes the local
        /// clock.
        /// </summary>
        public static void UpdateRealTime()
        {
            RealTime = DateTime.Now;
        }

        /// <summary>
        /// MD5 (32 upper-case hex digits) of the machine name and the OS version.
        /// </summary>
        private static string ComputeMachineCode()
        {
            string text = Environment.MachineName + "|" + Environment.OSVersion.VersionString;
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
