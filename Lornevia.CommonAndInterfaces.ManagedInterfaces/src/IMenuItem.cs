/*
 * A menu item with a height, an owning panel, and flags for context visibility and closing.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuItem
    {
        double Height { get; set; }
        IMenuItemPanel OwnerPanel { get; set; }
        Boolean ContextVisible { get; set; }
        Boolean CanClose { get; set; }
    }
}
