// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Kind of application using the library.
    /// </summary>
    public enum AppType
    {
        WinForm
    }

    /// <summary>
    /// Application settings: flat string keys and values, kept in config.xml beside the exe as
    /// &lt;config&gt;&lt;item key="..." value="..."/&gt;...&lt;/config&gt;. Safe to use from several
    /// threads.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Date format for showing times in lists.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Kind of application; set by Program before Global.Init().
        /// </summary>
        public AppType appType = AppType.WinForm;

        private readonly object syncRoot = new object();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Full path of the settings file.
        /// </summary>
        private string FilePath
        {
            get { return System.IO.Path.Combine(Application.StartupPath, "config.xml"); }
        }

        /// <summary>
        /// Stored value for key; "" when unset.
        /// </summary>
        public string getValue(string key)
        {
            if (key == null)
            {
                return "";
            }
            lock (syncRoot)
            {
                string value;
                return values.TryGetValue(key, out value) ? value : "";
            }
        }

        /// <summary>
        /// Stores value for key (null is stored as ""); with save true the file is written at once,
        /// otherwise on the next save().
        /// </summary>
        public void setValue(string key, string value, bool save = true)
        {
            if (key == null)
            {
                return;
            }
            lock (syncRoot)
            {
                values[key] = value ?? "";
            }
            if (save)
            {
                this.save(false);
            }
        }

        /// <summary>
        /// Writes every setting to the file; false when it could not be written. The flag is kept
        /// for the callers: both values write the file the same way.
        /// </summary>
        public bool save(bool flag)
        {
            try
            {
                lock (syncRoot)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                    XmlElement root = doc.CreateElement("config");
                    doc.AppendChild(root);
                    foreach (KeyValuePair<string, string> pair in values)
                    {
                        XmlElement item = doc.CreateElement("item");
                        item.SetAttribute("key", pair.Key);
                        item.SetAttribute("value", pair.Value);
                        root.AppendChild(item);
                    }
                    doc.Save(FilePath);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.OutputException(e);
                return false;
            }
        }

        /// <summary>
        /// Loads the settings file, replacing what is held; a missing file leaves the store empty.
        /// </summary>
        public void loadConfig()
        {
            try
            {
                lock (syncRoot)
                {
                    values.Clear();
                    if (!System.IO.File.Exists(FilePath))
                    {
                        return;
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(FilePath);
                    foreach (XmlNode node in doc.SelectNodes("/config/item"))
                    {
                        XmlElement item = node as XmlElement;
                        if (item != null && item.HasAttribute("key"))
                        {
                            values[item.GetAttribute("key")] = item.GetAttribute("value");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.OutputException(e);
            }
        }
    }
}
