/*
 * Hosts pane views for a channel on a WPF Panel. Create receives the channel, service provider,
 * canvas, two views and a pane source, while the other members click panes, switch the selected
 * view and persist pane state.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System;
  using System.Windows.Controls;
  using InteropInterfaces;

  public interface IPaneViewHost
  {
    void Create(string channel, IServiceProvider integrator, Panel canvas, IParameterProviderDN view, IParameterProviderDN viewBottom, IPaneViewSource source);

    bool ClickPanes(string id);

    void SetSelectedControl(IParameterProviderDN selectedView);

    void LoadPaneState(IParamStg rootState);

    void SavePaneState(IParamStg rootState);

    string ChannelId { set; }
  }
}
