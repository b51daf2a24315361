/*
 * Supplies panes with current layer and fish species providers and announces layer selection
 * changes.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System;
  using InteropInterfaces;

  public interface IPaneViewSource
  {
    IParameterProviderDN CurrentLayer { get; }
    IParameterProviderDN FishSpecies { get; }

    event EventHandler<SelectedLayerChangedEventArgs> LayerSelectionChanged;
  }
}
