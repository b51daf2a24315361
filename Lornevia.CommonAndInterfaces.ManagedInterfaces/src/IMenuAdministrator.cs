/*
 * Loads the menu XML and creates button view models from menu item nodes and item sizes.
 */
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuAdministrator
    {
        void Load(XmlNode menuNode);
        /// <summary>
        /// When omitted, menuSystem defaults to null and isThreePartite to false.
        /// </summary>
        IMenuButtonViewModel CreateButtonViewModel(XmlNode menuItemNode, IMenuItemSizes menuItemSizes, IMenuSystem menuSystem = null, bool isThreePartite = false);
    }
}
