using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// XmlUtilities' attribute readers called on the node itself.
    /// </summary>
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// The attribute's value, or an empty string when the node or attribute is absent.
        /// </summary>
        public static string GetXmlAttribute(this XmlNode node, string attributeName)
        {
            return XmlUtilities.GetXmlAttribute(node, attributeName);
        }

        /// <summary>
        /// The attribute's value, or defaultValue when the node or attribute is absent.
        /// </summary>
        public static string GetXmlAttribute(this XmlNode node, string attributeName, string defaultValue)
        {
            return XmlUtilities.GetXmlAttribute(node, attributeName, defaultValue);
        }
    }
}
