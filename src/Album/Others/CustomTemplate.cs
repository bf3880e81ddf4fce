/*
 * Describes the custom download template. The constructor sets default display values, and
 * ClassName lives in the template's attribute store. LoadFromXml and SaveToXml read and write
 * name, version, remark, charset and classname as attributes of one template element. CallSetting
 * opens a settings dialog bound to this template and returns the dialog result.
 */
using Obremex.CommonLib;
using Obremex.CommonLib.Util;
using Obremex.Download.Tools;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Obremex.Download.Album.Others
{
    //自定义解析模版
    public class CustomTemplate : Template
    {
        /// <summary>
        /// These are the defaults. LoadFromXml starts from them and overwrites Name, Number,
        /// Remark, CharSet and ClassName, so Domain and the other fields keep these values.
        /// </summary>
        public CustomTemplate()
        {
            Name = "天喜商家图片采集助手";
            Number = "1.01";
            Domain = "http://www.obremex.com";
            Remark = "用户可以通过此模板自定义下载任何内容";
            UserInputText = "";
            UserInputTip = "";
            HelpUrl = "";
            SettingShowName = "天喜商家图片采集助手";
        }
        //模块类名
        public String ClassName
        {
            get
            {
                // The value is stored under the "ClassName" attribute key, next to the template's
                // other attributes, rather than in a field of this class.
                return GetAttributeStringValue("ClassName");
            }
            set
            {
                SetAttributeStringValue("ClassName", value);
            }
        }

        public override DialogResult CallSetting()
        {
            General.SettingForm frmSetting = new General.SettingForm();
            frmSetting.template = this;
            return frmSetting.ShowDialog();
        }
        public static CustomTemplate LoadFromXml(String filepath)
        {
            CustomTemplate template = new CustomTemplate();
            try
            {
                XmlDocument xnDoc = new XmlDocument();
                // With XmlResolver cleared, the loader does not fetch external entities or DTDs
                // referenced by the file.
                xnDoc.XmlResolver = null;
                xnDoc.Load(filepath);
                // The XPath "//template" picks the first template element at any depth in the
                // document.
                XmlNode xnNode = xnDoc.SelectSingleNode("//template");
                template.Name = Obremex.CommonLib.IO.Xml.GetAttributeValue(xnDoc, xnNode, "name");
                template.Number = Obremex.CommonLib.IO.Xml.GetAttributeValue(xnDoc, xnNode, "version");
                template.Remark = Obremex.CommonLib.IO.Xml.GetAttributeValue(xnDoc, xnNode, "remark");
                template.CharSet = Obremex.CommonLib.IO.Xml.GetAttributeValue(xnDoc, xnNode, "charset");
                template.ClassName = Obremex.CommonLib.IO.Xml.GetAttributeValue(xnDoc, xnNode, "classname");
                return template;
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file or malformed XML, is logged and reported as
                // null, so callers have to check the result before using it.
                Obremex.CommonLib.App.Log.OutputException(e);
                return null;
            }
        }
        public Boolean SaveToXml(String filepath)
        {
            try
            {
                XmlDocument xnDoc = new XmlDocument();
                XmlNode xnNode = xnDoc.CreateElement("template");
                xnDoc.AppendChild(xnNode);
                Obremex.CommonLib.IO.Xml.SetAttributeName(xnDoc, xnNode, "name", Name);
                Obremex.CommonLib.IO.Xml.SetAttributeName(xnDoc, xnNode, "version", Number);
                Obremex.CommonLib.IO.Xml.SetAttributeName(xnDoc, xnNode, "remark", Remark);
                Obremex.CommonLib.IO.Xml.SetAttributeName(xnDoc, xnNode, "charset", CharSet);
                Obremex.CommonLib.IO.Xml.SetAttributeName(xnDoc, xnNode, "classname", ClassName);
                // The writer creates the file as indented UTF-8, replacing any file already at
                // filepath.
                XmlTextWriter xmltwSave = new XmlTextWriter(filepath, System.Text.Encoding.UTF8);
                xmltwSave.Formatting = System.Xml.Formatting.Indented;
                xnDoc.WriteTo(xmltwSave);
                xmltwSave.Close();
                return true;
            }
            catch (Exception e)
            {
                // Errors are logged and turned into false instead of being thrown to the caller.
                Obremex.CommonLib.App.Log.OutputException(e);
                return false;
            }
        }
    }
}
