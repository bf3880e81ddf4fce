/*
 * Application-wide state on top of the library Global: a lazily created shared instance, trial and
 * connectivity flags, and a registration check built on the library's license store and RSA
 * helper.
 */
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;

namespace Obremex.Download
{
    public class Global : Obremex.CommonLib.App.Global
    {
        private static Global _Instance = null;
        private int baseNumber = 1001;

        public int TrialCount = 1;
        
        
        /// <summary>
        /// Stays null until something sets it, so an unchecked state can be told apart from true or
        /// false.
        /// </summary>
        public bool? IsOffLine = null;

        /// <summary>
        /// 官方网站是否可以正常访问(用于解决控制台问题)
        /// </summary>
        public bool OfficalSiteIsOK = true;

        /// <summary>
        /// 获取本类唯一实例
        /// </summary>
        public static Global Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new Global();
                }
                return _Instance;
            }
        }

        public Global()
        {
            ///初始化默认选项
            this.TrialCount = (this.baseNumber - 1) / 200;
        }

        public string LicenseCode
        {
            get
            {
                return Obremex.CommonLib.App.Global.license.getValue("DeviceCode");
            }
        }

        /// <summary>
        /// 检查是否已注册
        /// </summary>
        /// <returns></returns>
        public bool IsReg(string templateNumber)
        {
            // Trial mode reports unregistered without consulting the license; otherwise the
            // product code, machine code, template number and stored DeviceCode decide.
            if (Obremex.CommonLib.App.Global.IsTrial) return false;
            return Obremex.CommonLib.App.Cryptography.RSA.IsRegisterV1(Obremex.CommonLib.App.Global.ProductCode, Obremex.CommonLib.App.Global.MachineCode, templateNumber, LicenseCode);
        }
    }
}
