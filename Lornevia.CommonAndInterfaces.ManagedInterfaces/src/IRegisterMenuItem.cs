/*
 * Registers menu item nodes and removes them by node or by name, exposing the registered items
 * keyed by string.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IRegisterMenuItem
    {
        void RegisterItem(IMenuItemNode menuItemNode);

        void UnRegisterItem(string itemName);

        void UnRegisterItem(IMenuItemNode menuItemNode);

        Dictionary<string, IValueItem> RegisteredItems { get; }
    }
}
