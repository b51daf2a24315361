/*
 * Panel that adds menu items as UI elements, sets visibility and edge visibility, closes context
 * areas and links to its menu system.
 */
using System;
using System.Windows;


namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuItemPanel
    {
        string Name { get; set; }              // temporary
        /// <summary>
        /// Each item is added with its own height and the space to leave after it.
        /// </summary>
        void AddMenuItem(UIElement menuItem, double height, double spaceAfter);
        Boolean Visible { get; set; }
        Visibility EdgeVisibility { get; set; }
        void CloseContextAreas();
        Boolean CanClose { get; set; }
        IMenuSystem MenuSystem { get; set; }
    }
}
