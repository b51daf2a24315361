using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.MenuValue
{
    /// <summary>
    /// Makes the menu display value for a parameter node from its type attribute.
    /// </summary>
    public static class MenuAdministrator
    {
        /// <summary>
        /// Types "bool", "int", "double" and "string"; any other type gives null.
        /// </summary>
        public static IMenuDisplayValue CreateMenuDisplayValue(XmlNode parameterNode, IServiceProvider serviceProvider)
        {
            switch (XmlUtilities.GetXmlAttribute(parameterNode, "type", ""))
            {
                case "bool":
                    return new BoolMenuDisplayValue(new BoolMenuValue(serviceProvider), serviceProvider);
                case "int":
                    return new IntMenuDisplayValue(new IntMenuValue(serviceProvider), serviceProvider);
                case "double":
                    return new DoubleMenuDisplayValue(new DoubleMenuValue(serviceProvider), serviceProvider);
                case "string":
                    return new StringMenuDisplayValue(new StringMenuValue(serviceProvider), serviceProvider);
                default:
                    return null;
            }
        }
    }
}
