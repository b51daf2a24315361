using System.Windows;

// ReSharper disable once CheckNamespace
namespace Lornevia.MenuManagement.Menu
{
  /// <summary>
  /// Title position and the title, value and unit heights, fixed at construction and copied into an
  /// item by LoadData.
  /// </summary>
  public class MenuItemSizes
  {
    public VerticalAlignment TitlePosition { get; }
    public double TitleHeight { get; }
    public double ValueHeight { get; }
    public double UnitHeight { get; }

    public MenuItemSizes(VerticalAlignment titlePosition, double titleHeight, double valueHeight, double unitHeight)
    {
      TitleHeight = titleHeight;
      ValueHeight = valueHeight;
      UnitHeight = unitHeight;
      TitlePosition = titlePosition;
    }
  }
}
