// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Read-only licence store: the items of a licence file (same layout as config.xml, root
    /// &lt;license&gt;). It only holds what was stored in the file; nothing writes or makes a code.
    /// </summary>
    public class LicenseStore
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Reads the licence file at filePath; a missing or unreadable file gives an empty store.
        /// </summary>
        public LicenseStore(string filePath)
        {
            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    return;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                foreach (XmlNode node in doc.SelectNodes("/license/item"))
                {
                    XmlElement item = node as XmlElement;
                    if (item != null && item.HasAttribute("key"))
                    {
                        values[item.GetAttribute("key")] = item.GetAttribute("value");
                    }
                }
            }
            catch (Exception e)
            {
                Log.OutputException(e);
            }
        }

        /// <summary>
        /// Stored value for key; "" when absent.
        /// </summary>
        public string getValue(string key)
        {
            string value;
            return key != null && values.TryGetValue(key, out value) ? value : "";
        }
    }
}
