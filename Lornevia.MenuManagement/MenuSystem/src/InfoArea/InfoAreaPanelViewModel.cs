using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.InfoArea
{
    /// <summary>
    /// The readouts of an InfoArea menu item: one value for each of its InfoValue nodes, shown like
    /// the top line values.
    /// </summary>
    public class InfoAreaPanelViewModel
    {
        public InfoAreaPanelViewModel(XmlNode menuItemNode, IServiceLocator locator)
        {
            Values = new List<TopLineValueParameter>();
            foreach (XmlNode valueNode in menuItemNode.SelectNodes(NodeInfoValue.NodeName))
            {
                Values.Add(new TopLineValueParameter(new TopValueItem(valueNode, true, false), valueNode, locator));
            }
        }

        public List<TopLineValueParameter> Values { get; private set; }
    }
}
