/*
 * Represents a value entry in the menu, built either from an existing XML node or from explicit
 * fields. Built from a node, ItemNode returns that node unchanged, and ValueName is the namespace
 * attribute text followed by the name attribute text. Built from fields, ItemNode creates a new
 * Value element with a nested Parameter element on every read. Only that form reflects property
 * changes such as MaxLength or ValueUnit made after construction.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement {
    public class TopValueItem : IMenuItemNode {
        public enum ValueType { Integer, Double, AsciiStringDynamicSet };

        public enum UnitType { None, Speed, Latitude, Longitude, Depth };

        private XmlNode itemNode;

        public event EventHandler OnTitleChanged;

        public TopValueItem(XmlNode itemNode, bool isDefaultVisible, bool timeoutSignalled) {
            this.itemNode = itemNode;
            IsVisible = isDefaultVisible;
            TimeoutSignalled = timeoutSignalled;

            if (itemNode.Attributes != null) {
                XmlAttribute nameAttr = itemNode.Attributes[NodeValue.NameAttribute];
                XmlAttribute nameSpaceAttr = itemNode.Attributes[NodeValue.NamespaceAttribute];
                if (nameAttr != null)
                    ValueName = (nameSpaceAttr != null ? nameSpaceAttr.InnerText : "") + nameAttr.InnerText;
            }
        }

        /// <summary>
        /// Leaves itemNode null, which makes ItemNode synthesise XML from these fields.
        /// </summary>
        public TopValueItem(string valueName, string parameterPath, ValueType parameterType, UnitType parameterUnitType, bool isDefaultVisible) {
            TimeoutSignalled = false;
            ValueName = valueName;
            ParameterPath = parameterPath;
            ParameterType = parameterType;
            ParameterUnitType = parameterUnitType;

            // These defaults appear in the synthesised XML as maxLength="11" and no unit
            // attribute, because the empty unit is skipped.
            MaxLength = 11;
            ValueUnit = "";

            IsVisible = isDefaultVisible;
        }

        #region IMenuItemNode Members

        /// <summary>
        /// Each read in the field-built form returns a node from a fresh document, so two reads
        /// never give the same reference.
        /// </summary>
        public XmlNode ItemNode { get { return MakeItemNode(); } }

        public string ItemName { get { return ValueName; } }

        public bool IsVisible { get; set; }

        #endregion

        /// <summary>
        /// The prefix attribute receives ValueName as well, the same value as name.
        /// </summary>
        private XmlNode MakeItemNode() {
            if (itemNode != null)
                return itemNode;

            var document = new XmlDocument();
            XmlElement valueElement = document.CreateElement(NodeValue.NodeName);
            // name
            AddAttribute(valueElement, NodeValue.NameAttribute, ValueName);
            // prefix
            AddAttribute(valueElement, NodeValue.PrefixAttribute, ValueName);
            // maxLength
            AddAttribute(valueElement, NodeValue.MaxLengthAttribute, MaxLength.ToString());
            // unit
            AddAttribute(valueElement, NodeValue.UnitAttribute, ValueUnit);

            // Parameter
            XmlElement parameterElement = document.CreateElement(NodeParameter.NodeName);
            valueElement.AppendChild(parameterElement);
            // type
            AddAttribute(parameterElement, NodeParameter.TypeAttribute, ConvertToString(ParameterType));
            // name
            AddAttribute(parameterElement, NodeParameter.NameAttribute, ParameterPath);
            // location
            AddAttribute(parameterElement, NodeParameter.LocationAttribute, MenuXmlText.LocationAutomatic);
            // format
            AddAttribute(parameterElement, NodeParameter.FormatAttribute, "F1");
            // unittype
            AddAttribute(parameterElement, NodeParameter.UnitTypeAttribute, ConvertToString(ParameterUnitType));

            return valueElement;
        }

        private string ConvertToString(UnitType parameterUnitType) {
            switch (parameterUnitType) {
                case UnitType.Depth:
                    return "Depth";
                case UnitType.Latitude:
                    return "Latitude";
                case UnitType.Longitude:
                    return "Longitude";
                case UnitType.Speed:
                    return "Speed";
                default: // UnitType.None return empty string
                    // The empty string makes AddAttribute skip unitType entirely.
                    return "";
            }
        }

        private string ConvertToString(ValueType parameterType) {
            switch (parameterType) {
                // The type names ButtonParameter parses.
                case ValueType.Integer:
                    return MenuXmlText.Integer;
                case ValueType.Double:
                    return MenuXmlText.Double;
                case ValueType.AsciiStringDynamicSet:
                    return MenuXmlText.String;
                default: // Should never end  up here
                    // An empty result leaves out the type attribute.
                    return "";
            }
        }

        private void AddAttribute(XmlElement valueElement, string attributeName, string attributeValue) {
            // Null or empty values are dropped rather than written as empty attributes; for
            // example, a null ParameterPath produces no name attribute.
            if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeValue))
                return;

            // The attribute is created through the element's own document, so it can be appended
            // to that element.
            XmlAttribute attribute = valueElement.OwnerDocument.CreateAttribute(attributeName);
            attribute.InnerText = attributeValue;
            valueElement.Attributes.Append(attribute);
        }

        // properties
        public string ValueName { get; private set; }

        public string ParameterPath { get; private set; }

        public ValueType ParameterType { get; private set; }

        public UnitType ParameterUnitType { get; private set; }

        public int MaxLength { get; set; }

        public string ValueUnit { get; set; }

        public bool TimeoutSignalled { get; set; }
    }
}
