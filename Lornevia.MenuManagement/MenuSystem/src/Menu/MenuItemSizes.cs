/*
 * Holds the title alignment and the title, value and unit heights that MenuItemData copies into
 * its bindable properties during LoadData.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

// ReSharper disable once CheckNamespace
namespace Lornevia.MenuManagement.Menu
{
  public class MenuItemSizes : IMenuItemSizes
  {
    public VerticalAlignment TitlePosition { get; set; }
    public double TitleHeight { get; set; }
    public double ValueHeight { get; set; }
    public double UnitHeight { get; set; }

    public MenuItemSizes(VerticalAlignment titlePosition, double titleHeight, double valueHeight, double unitHeight)
    {
      TitleHeight = titleHeight;
      ValueHeight = valueHeight;
      UnitHeight = unitHeight;
      TitlePosition = titlePosition;
    }
  }
}
