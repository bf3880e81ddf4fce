/*
 * Describes a download template and builds the list of templates the program offers. Each template
 * carries display text, a site code in Number and a string-keyed attribute bag. Number drives both
 * the license lookup and CreateSiteInstance, which turns a template into its matching Site object.
 * GetUsableTemplate gathers the built-in templates, the XML rules from the Rules folder and one
 * blank CustomTemplate, then puts licensed ones first. Each instance caches its license answer in
 * _hasLicense until CheckLicense refreshes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Obremex.CommonLib.App.Cryptography;
using Obremex.Download.Album.Others;

namespace Obremex.Download.Album
{
    /// <summary>
    /// 下载模板基类
    /// </summary>
    public class Template
    {
        /// <summary>
        /// Cached result of the registration check for Number. Null means not yet checked, so
        /// HasLicense queries once and reuses the answer.
        /// </summary>
        private bool? _hasLicense;

        public Template()
        {
            // The base constructor runs before a subclass constructor, so these are defaults a
            // subclass can overwrite; dpTemplate, for one, replaces UserInputText.
            _hasLicense = null;
            Attributes = new Hashtable();
            ButtonShowName = "下载";
            LoginSuccessFlag = "";
            UserInputText = "输入地址";
            SettingShowName = "";
            CharSet = "utf-8";
            DetachSleep = 1000;
        }

        public string Domain { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Site code used as the switch key in CreateSiteInstance and as the module code in license
        /// checks. It must match one of those cases unless the template is a CustomTemplate.
        /// </summary>
        public string Number { get; set; }

        public string Version { get; set; }

        public string UserInputText { get; set; }

        public string UserInputTip { get; set; }

        public string ButtonShowName { get; set; }

        public string SettingShowName { get; set; }

        public string Remark { get; set; }

        public string HelpUrl { get; set; }

        public string CharSet { get; set; }

        /// <summary>
        /// When GetUsableTemplate is called with OnlyEnableMultiTask set, it returns only templates
        /// with this flag.
        /// </summary>
        public bool EnabelMultiTask { get; set; }

        public int DetachSleep { get; set; }

        public string LoginSuccessFlag { get; set; }

        public string FilenameFormat { get; set; }

        /// <summary>
        /// Values are stored as boxed int or string depending on which setter wrote them, so the
        /// matching getter must be used.
        /// </summary>
        public Hashtable Attributes { get; set; }

        /// <summary>
        /// Returns null for a missing key. A value written by SetAttributeStringValue makes the
        /// (int) unboxing throw InvalidCastException.
        /// </summary>
        public int? GetAttributeIntValue(string attributeName)
        {
            if (Attributes.ContainsKey(attributeName))
            {
                return (int)Attributes[attributeName];
            }
            return null;
        }

        public string GetAttributeStringValue(string attributeName)
        {
            // A missing key gives an empty string rather than null. An int value comes back as its
            // decimal text, so 5 becomes "5".
            if (Attributes.ContainsKey(attributeName))
            {
                return Attributes[attributeName].ToString();
            }
            return "";
        }

        public void SetAttributeIntValue(string attributeName, int value)
        {
            // An existing key is overwritten in place, even if it held a string, because
            // Hashtable.Add throws on a duplicate key.
            if (Attributes.ContainsKey(attributeName))
            {
                Attributes[attributeName] = value;
                return;
            }
            Attributes.Add(attributeName, value);
        }

        public void SetAttributeStringValue(string attributeName, string value)
        {
            // Uses the same overwrite-or-add rule as the int setter, so a string can replace an
            // int stored under the same key.
            if (Attributes.ContainsKey(attributeName))
            {
                Attributes[attributeName] = value;
                return;
            }
            Attributes.Add(attributeName, value);
        }

        public string ResourceSaveType { get; set; }

        /// <summary>
        /// 加载自定义规则模板
        /// </summary>
        public static List<Template> getRules()
        {
            List<Template> templates = new List<Template>();
            // Rule files are read from the Rules folder beside the executable. A missing folder
            // yields an empty list rather than an error.
            string rulePath = string.Format("{0}/Rules", Application.StartupPath);
            string pattern = "*.xml";
            if (!Directory.Exists(rulePath))
            {
                return templates;
            }
            DirectoryInfo directory = new DirectoryInfo(rulePath);
            FileInfo[] files = directory.GetFiles(pattern);
            CustomTemplate custom;
            foreach (FileInfo file in files)
            {
                // A null result is skipped, so only files that load into a template appear in the
                // list.
                custom = CustomTemplate.LoadFromXml(file.FullName);
                if (custom != null)
                {
                    templates.Add(custom);
                }
            }
            return templates;
        }

        /// <summary>
        /// Builds fresh template objects on every call, so each caller gets its own instances and
        /// the name suffix below is added only once per object.
        /// </summary>
        public static List<Template> GetUsableTemplate(bool isCheckLicense, bool OnlyEnableMultiTask = false)
        {
            List<Template> templates = new List<Template>();
            templates.Add(new Taobao.TaobaoTemplate());
            templates.Add(new Alibaba.AlibabaTemplate());
            templates.Add(new Yupoo.YupooTemplate());
            templates.Add(new JD.JDTemplate());
            templates.Add(new YiHaoDian.YiHaoDianTemplate());
            templates.Add(new Alibaba.AliexpressTemplate());
            templates.Add(new Amazon.AmazonTemplate());
            templates.Add(new DHGate.DHGateTemplate());
            templates.Add(new EBay.EBayTemplate());
            templates.Add(new QQ.QQGroupTemplate());
            templates.Add(new QQ.QQSpaceExTemplate());
            templates.Add(new QQ.QQWeiboTemplate());
            templates.Add(new Sina.WeiboTemplate());
            templates.Add(new Sina.BlogAlbumTemplate());
            templates.Add(new Sina.BlogPhotoTemplate());
            templates.Add(new Netease.ppTemplate());
            templates.Add(new Netease.LofterTemplate());
            templates.Add(new Baidu.TiebaTemplate());
            templates.Add(new Baidu.TiebaPictureTemplate());
            templates.Add(new RenRen.PublicPageTemplate());
            templates.Add(new RenRen.SpaceAlbumTemplate());
            templates.Add(new Poco.ActTemplate());
            templates.Add(new Poco.SpaceAlbumTemplate());
            templates.Add(new Searcher.BingSearchTemplate());
            templates.Add(new Searcher.GoogleSearchTemplate());
            templates.Add(new PCOnline.dpTemplate());
            templates.Add(new Huaban.HuabanTemplate());
            templates.Add(new Moko.MokoTemplate());
            templates.Add(new WoYao.WoYaoTemplate());
            templates.Add(new Others.DouBanTemplate());
            templates.Add(new Others.DuiTangTemplate());
            templates.Add(new Others.TopitTemplate());
            templates.Add(new Yupoo.YupooCommunityTemplate());
            // Rule templates from XML come after the built-ins, and a blank CustomTemplate is
            // appended last.
            templates.AddRange(getRules());
            templates.Add(new CustomTemplate());

            List<Template> licensed = new List<Template>();
            List<Template> unlicensed = new List<Template>();
            foreach (Template template in templates)
            {
                if (!OnlyEnableMultiTask || template.EnabelMultiTask)
                {
                    // HasLicense is evaluated first, so the license check runs and is cached even
                    // when isCheckLicense is false. In that case every template lands in the
                    // unlicensed group.
                    if (template.HasLicense() && isCheckLicense)
                    {
                        licensed.Add(template);
                    }
                    else
                    {
                        // Name is changed on the instance itself; for example, a Name of "X"
                        // becomes "X(未授权)".
                        template.Name += "(未授权)";
                        unlicensed.Add(template);
                    }
                }
            }
            // Rebuilds the list with licensed templates first and unlicensed ones after, keeping
            // the original order within each group. Licensed A, unlicensed B and licensed C come
            // out as A, C, B.
            templates.Clear();
            templates.AddRange(licensed);
            templates.AddRange(unlicensed);
            return templates;
        }

        public Site CreateSiteInstance(string siteNumber, CookieContainer cc = null)
        {
            // siteNumber is a template's Number and picks the site class. An unknown code works
            // only when this is a CustomTemplate; otherwise it throws.
            Site site;
            switch (siteNumber)
            {
                case "1012":
                    site = new Yupoo.YupooSite();
                    break;
                case "19101":
                    site = new Taobao.TaobaoSite();
                    break;
                case "Alibaba":
                    site = new Alibaba.AlibabaSite();
                    break;
                case "Aliexpress":
                    site = new Alibaba.AliexpressSite();
                    break;
                case "JD":
                    site = new JD.JDSite();
                    break;
                case "0000A":
                    site = new Amazon.AmazonSite();
                    break;
                case "2020052301":
                    site = new YiHaoDian.YiHaoDianSite();
                    break;
                case "5":
                    site = new DHGate.DHGateSite();
                    break;
                case "EBay":
                    site = new EBay.EBaySite();
                    break;
                case "QQ":
                    site = new QQ.QQGroupSite();
                    break;
                case "v1.0.7":
                    site = new QQ.QQSpaceExSite();
                    break;
                case "QQWEIBO_DOWNLOAD":
                    site = new QQ.QQWeiboSite();
                    break;
                case "ZH0003":
                    site = new Sina.WeiboSite();
                    break;
                case "8009002002":
                    site = new Sina.BlogAlbumSite();
                    break;
                case "4":
                    site = new Sina.BlogPhotoSite();
                    break;
                case "3":
                    site = new Netease.ppSite();
                    break;
                case "Lofter":
                    site = new Netease.LofterSite();
                    break;
                case "BaiduPost":
                    site = new Baidu.TiebaSite();
                    break;
                case "Tieba":
                    site = new Baidu.TiebaPictureSite();
                    break;
                case "RenRenPage":
                    site = new RenRen.PublicPageSite();
                    break;
                case "3065":
                    site = new RenRen.SpaceAlbumSite();
                    break;
                case "PocoAct":
                    site = new Poco.ActSite();
                    break;
                case "TX-ARG-EXE-0001-V2.0.3":
                    site = new Poco.SpaceAlbumSite();
                    break;
                case "30":
                    site = new Searcher.BingSearchSite();
                    break;
                case "Searcher-001":
                    site = new Searcher.GoogleSearchSite();
                    break;
                case "PC086":
                    site = new PCOnline.dpSite();
                    break;
                case "U039":
                    site = new Huaban.HuabanSite();
                    break;
                case "106002001":
                    site = new Moko.MokoSite();
                    break;
                case "woyao_v1_a":
                    site = new WoYao.WoYaoSite();
                    break;
                case "029":
                    site = new Others.DouBanSite();
                    break;
                case "QQ014":
                    site = new Others.DuiTangSite();
                    break;
                case "Other-001":
                    site = new Others.TopitSite();
                    break;
                case "YUPOOALBUM":
                    site = new Yupoo.YupooCommunitySite();
                    break;
                default:
                    // The CustomSite is built from this template object, so the site is tied to
                    // the instance that called this method; siteNumber itself is not passed on.
                    CustomTemplate custom = this as CustomTemplate;
                    if (custom == null)
                    {
                        throw new Exception("未找到对应的站点");
                    }
                    site = new CustomSite(custom);
                    break;
            }
            // A null cc leaves site.cc as the new site set it, so callers share a cookie container
            // only by passing one in.
            if (cc != null)
            {
                site.cc = cc;
            }
            return site;
        }

        public DateTime GetExpireDate()
        {
            // Decrypts the stored license code into entries and returns the expiry of the first
            // entry that covers Number.
            List<RSAData> licenses = RSA.DecryptV1(Global.Instance.LicenseCode);
            foreach (RSAData license in licenses)
            {
                if (license.ModuleCode == Number || license.ModuleCode == "ALL")
                {
                    return license.ExpireDate;
                }
                // A comma-separated entry matches by substring on the whole text, not by splitting
                // it. "JD,EBay" matches Number "JD", and it matches any Number that appears
                // anywhere in that text.
                if (license.ModuleCode.Contains(",") && license.ModuleCode.Contains(Number))
                {
                    return license.ExpireDate;
                }
            }
            // DateTime.MinValue is the result when no entry matches.
            return DateTime.MinValue;
        }

        public bool HasLicense()
        {
            // Trial mode answers false before the cache is touched, so _hasLicense is neither read
            // nor set while IsTrial is true.
            if (Obremex.CommonLib.App.Global.IsTrial)
            {
                return false;
            }
            if (!_hasLicense.HasValue)
            {
                _hasLicense = Global.Instance.IsReg(Number);
            }
            return _hasLicense.Value;
        }

        public void CheckLicense()
        {
            // Runs the registration check again and overwrites the cached answer, so later
            // HasLicense calls return the new result.
            _hasLicense = Global.Instance.IsReg(Number);
        }

        /// <summary>
        /// The base version always throws; a template offers settings only by overriding this
        /// method and returning the dialog's result.
        /// </summary>
        public virtual DialogResult CallSetting()
        {
            throw new Exception("当前模板没有设置项");
        }
    }
}
