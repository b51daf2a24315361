using System;
using System.Xml;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Initial, minimum, maximum and default value of an integer sensor-value parameter, as the
    /// sensor library's Definition node gives them (attributes initialValue, minimumValue,
    /// maximumValue and defaultValue; a missing attribute keeps its value).
    /// </summary>
    public class ParmeterValueIntBase
    {
        public int initialValue;
        public int minimumValue;
        public int maximumValue;
        public int defaultValue;

        protected void SetParmeterValues(XmlNode node)
        {
            initialValue = Read(node, "initialValue", initialValue);
            minimumValue = Read(node, "minimumValue", minimumValue);
            maximumValue = Read(node, "maximumValue", maximumValue);
            defaultValue = Read(node, "defaultValue", defaultValue);
        }

        private static int Read(XmlNode node, string name, int value)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute != null ? Convert.ToInt32(attribute.InnerText) : value;
        }
    }
}
