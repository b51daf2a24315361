using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Static helpers that read XmlNode attributes and return a fallback instead of failing when
    /// the node or attribute is absent.
    /// </summary>
    public class XmlUtilities
    {
        /// <summary>
        /// This method is used to obtain the value of attribute in an XmlNode, giving default value if it could not be found
        /// </summary>
        /// <param name="menuItemNode"></param> The XmlNode
        /// <param name="attributeName"></param> The attribute name
        /// <returns></returns> The value of the attribute, empty string if not found
        public static string GetXmlAttribute(XmlNode menuItemNode, string attributeName)
        {
            if (menuItemNode == null)
                return "";

            XmlAttribute attribute = menuItemNode.Attributes[attributeName];

            if (attribute == null)
                return "";

            return attribute.InnerText;
        }

        public static string GetXmlAttribute(XmlNode node, string attributeName, string defaultValue)
        {
            if (node != null)
            {
                XmlAttribute attribute = node.Attributes[attributeName];
                return attribute == null ? defaultValue : attribute.InnerText;
            }
            return defaultValue;
        }

        /// <summary>
        /// Unlike GetXmlAttribute, returns null rather than an empty string, so callers can tell a
        /// missing attribute from an empty one.
        /// </summary>
        public static string GetNullableXmlAttribute(XmlNode menuItemNode, string attributeName)
        {
            if (menuItemNode == null || menuItemNode.Attributes[attributeName] == null)
                return null;

            return menuItemNode.Attributes[attributeName].InnerText;
        }

        public static XmlNode SelectSingleNodeWithAttribute(XmlNode node, string nodeName, string attributeName, string attributeValue)
        {
            // The node name and attribute name are concatenated into the XPath as given;
            // the value is written as an XPath string literal.
            return node.SelectSingleNode("descendant::" + nodeName + "[@" + attributeName + "=" + ToXPathLiteral(attributeValue) + "]");
        }

        private static string ToXPathLiteral(string value)
        {
            if (value == null || value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        /// <summary>
        /// The first child of node whose attribute has the value; null when there is none.
        /// </summary>
        public static XmlNode FindNodeWithAttribute(XmlNode node, string attributeName, string attributeValue)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Attributes != null && GetXmlAttribute(child, attributeName) == attributeValue)
                    return child;
            }
            return null;
        }
    }
}
