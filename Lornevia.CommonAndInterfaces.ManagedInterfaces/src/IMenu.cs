/*
 * A runnable menu component loaded from an XML menu item node with a service locator.
 */
using System;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenu : IComponentRunControl
    {
        void Load(XmlNode menuItemNode, IServiceLocator locator);
        Boolean HasMenuItems { get; set; }
    }
}
