/*
 * Heights for a menu item's value, title and unit, plus the title's vertical alignment.
 */
using System.Windows;


namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuItemSizes
    {
        double ValueHeight { get; set; }
        double TitleHeight { get; set; }
        double UnitHeight { get; set; }
        VerticalAlignment TitlePosition { get; set; }
    }
}
