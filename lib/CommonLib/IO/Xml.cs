// Part of the maker's support library, rebuilt from its callers in src/.
using System.Xml;

namespace Obremex.CommonLib.IO
{
    /// <summary>
    /// Attribute access on XML nodes.
    /// </summary>
    public static class Xml
    {
        /// <summary>
        /// Value of the node's attribute; "" when the node or attribute is missing.
        /// </summary>
        public static string GetAttributeValue(XmlDocument doc, XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null)
            {
                return "";
            }
            XmlAttribute attribute = node.Attributes[attributeName];
            return attribute == null ? "" : attribute.Value;
        }

        /// <summary>
        /// Creates or overwrites the node's attribute (null is written as "").
        /// </summary>
        public static void SetAttributeName(XmlDocument doc, XmlNode node, string attributeName, string value)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
            {
                attribute = doc.CreateAttribute(attributeName);
                node.Attributes.Append(attribute);
            }
            attribute.Value = value ?? "";
        }
    }
}
