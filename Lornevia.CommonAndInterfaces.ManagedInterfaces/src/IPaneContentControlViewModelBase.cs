namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  using InteropInterfaces;

  /// <summary>
  /// Interface of the viewmodels for pane views.
  /// The viewmodels itself wash be placed into panes of the class PaneContentControl (pane.dll)
  /// </summary>
  public interface IPaneContentControlViewModelBase : IPersistStateDN, IDisposable
  {
    /// <summary>
    /// Set the title of the pane in the header
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Set the visibility of pane configuration button
    /// </summary>
    Visibility ConfigureButtonVisibility { get; set; }

    /// <summary>
    /// When user clicks the button to configure the pane the ConfigurePane-function will be called.
    /// The pane (pane.dll) user interface instance will be attached to the view method.
    /// Usually the GUI of the user control (pane) will be shown. This is e.g. used in NN-Cleaning
    /// </summary>
    /// <param name="pane">The pane container gui element</param>
    void ConfigurePane(IPaneViewBase pane);

    /// <summary>
    ///  Is called by the PaneContentControl user interface Initialize method 
    ///  with all parameters a viewmodel needs and maybe provided from the PaneContentControl gui interface
    /// </summary>
    /// <param name="oEchogram">The initial echogram of the view</param>
    /// <param name="control">The pane view user interface</param>
    /// <param name="channel">The active channel</param>
    /// <param name="serviceProvider">The service provider of the viewmodel</param>
    void Initialize(IParameterProviderDN oEchogram, Control control, string channel, System.IServiceProvider serviceProvider);

  }
}
