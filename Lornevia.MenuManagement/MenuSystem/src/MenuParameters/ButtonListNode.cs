using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The pick list of a number parameter: one List child per shown unit (unit="m" ...; a List
    /// without unit serves every unit), values separated by ';'. While the Auto attribute is in use
    /// the list starts with an "Auto" item.
    /// </summary>
    public class ButtonListNode
    {
        private const string AutoItem = "Auto";
        private readonly XmlNode _parameterNode;
        private readonly IEngineeringUnit _unit;
        private bool _hasAuto;

        public ButtonListNode(XmlNode parameterNode, IEngineeringUnit unit)
        {
            _parameterNode = parameterNode;
            _unit = unit;
            SelectCurrentValues();
        }

        public List<string> CurrentValues { get; private set; }

        /// <summary>
        /// Takes the values of the List for the unit now shown.
        /// </summary>
        public void SelectCurrentValues()
        {
            XmlNode listNode = null;
            if (_unit != null)
                listNode = _parameterNode.SelectNodes("List").Cast<XmlNode>().FirstOrDefault(node => XmlUtilities.GetXmlAttribute(node, "unit") == _unit.Unit);
            listNode = listNode ?? _parameterNode.SelectSingleNode("List[not(@unit)]") ?? _parameterNode.SelectSingleNode("List");
            CurrentValues = listNode.InnerText.Split(';').Select(value => value.Trim()).Where(value => value.Length > 0).ToList();
            if (_hasAuto)
                CurrentValues.Insert(0, AutoItem);
        }

        /// <summary>
        /// Puts the Auto item first while the Auto attribute is in use, and takes it away otherwise.
        /// </summary>
        public void CheckForAutoAsFirstListItem(AutoAttribute auto)
        {
            bool hasAuto = auto != AutoAttribute.Disabled;
            if (hasAuto == _hasAuto)
                return;
            _hasAuto = hasAuto;
            if (hasAuto)
                CurrentValues.Insert(0, AutoItem);
            else
                CurrentValues.RemoveAt(0);
        }
    }
}
