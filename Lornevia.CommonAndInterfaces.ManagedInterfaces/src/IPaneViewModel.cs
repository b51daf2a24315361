/*
 * Pairs a WPF UserControl with its pane view model and form objects, and configures a given pane
 * view.
 */
using System.Windows.Controls;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IPaneViewModel
  {
    UserControl TheControl { get; set; }
    IPaneContentControlViewModelBase GetControlViewModel();
    object[] FormObjects { get; set; }
    void ConfigurePane(IPaneViewBase pane);
  }
}
