using System;
using System.Globalization;
using System.Xml;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Initial, minimum, maximum and default value of a floating-point sensor-value parameter, as
    /// the sensor library's Definition node gives them (attributes initialValue, minimumValue,
    /// maximumValue and defaultValue, invariant culture; a missing attribute keeps its value).
    /// </summary>
    public class ParmeterValueDoubleBase
    {
        public double initialValue;
        public double minimumValue;
        public double maximumValue;
        public double defaultValue;

        protected void SetParmeterValues(XmlNode node)
        {
            initialValue = Read(node, "initialValue", initialValue);
            minimumValue = Read(node, "minimumValue", minimumValue);
            maximumValue = Read(node, "maximumValue", maximumValue);
            defaultValue = Read(node, "defaultValue", defaultValue);
        }

        private static double Read(XmlNode node, string name, double value)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute != null ? Convert.ToDouble(attribute.InnerText, CultureInfo.InvariantCulture) : value;
        }
    }
}
