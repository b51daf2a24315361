using System;
using System.Linq;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// An XML menu node with its name, visibility and timeout state.
    /// </summary>
    public interface IMenuItemNode
    {
        // The Xml node to be displayed on the menu
        XmlNode ItemNode { get; }

        // Name of menu item (used in menu tree iteration)
        string ItemName { get; }

        bool IsVisible { get; set; }
        /// <summary>
        /// Raised when the item's title changes.
        /// </summary>
        event EventHandler OnTitleChanged;

        // Flag to indicate presence of closing timeout, closing current level from menu top
        bool TimeoutSignalled { get; set; }
    }
}
