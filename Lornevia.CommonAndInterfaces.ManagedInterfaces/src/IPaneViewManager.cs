/*
 * Creates and tracks pane views keyed by string id. AddControl returns an IPaneViewBase for a
 * UserControl given a title and default size, and panes can then be closed, queried, looked up,
 * cleared or refreshed, with the active ones reported as a string. Initialize supplies the
 * echograms, channel, service provider and pane source, and state persists through
 * IPersistStateDN.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System.Windows;
  using System.Windows.Controls;
  using InteropInterfaces;
  
  public interface IPaneViewManager : IPersistStateDN
  {
    IPaneViewBase AddControl(UserControl control, string title, Size defaultSize);
    void Initialize(IParameterProviderDN oEchogram, string channel, System.IServiceProvider serviceProvider, IParameterProviderDN lowerEchogram, IPaneViewSource source);
    void LoadPaneState(IParamStg storage, IPaneViewBase paneView);
    void ClosePane(string id);
    bool IsPaneActive(string id);
    void Clear();
    void Stop();
    IPaneViewBase GetPaneViewBase(string id);
    IPaneContentControlViewModelBase GetPaneViewModel(string id);
    void PaneRefresh();
    string ChannelId { get; set; }
    string GetActivePanes();
  }
}
