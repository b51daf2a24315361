/*
 * Describes a pane view that lives in a WPF Panel. It exposes its layout, identity and instance
 * policy as properties, plus events for bringing it to the top, closing, rearranging and
 * configuring it.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System.Windows;
  using System.Windows.Controls;

  public interface IPaneViewBase
  {
    event SetTopmost OnSetTopmost;

    event ClosePane OnClosePane;

    event ReArrangePane OnReArrangePane;

    event ConfigurePane OnConfigurePane;

    string Title { get; set; }

    object DataContext { get; set; }

    Visibility Visibility { get; set; }

    Panel Parent { get; }

    Size DefaultSize { get; set; }

    Point Position { get; set; }

    double Height { get; set; }

    double Width { get; set; }

    bool MultipleInstances { get; set; }

    string PaneId { get; set; }
  }
}
