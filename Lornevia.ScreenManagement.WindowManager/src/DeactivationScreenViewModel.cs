/*
 * Drives a deactivation screen's visibility for data binding: it starts collapsed and turns
 * visible once the proxies manager reports a single proxy disconnected. AcquireServices must run
 * first to find that manager and subscribe, and ReleaseServices unsubscribes and drops it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ScreenManagement.WindowManager
{
  internal class DeactivationScreenViewModel : INotifyPropertyChanged
  {
    public Visibility DeactivationScreenVisibility
    {
      get { return _deactivationScreenVisibility; }
      set
      {
        // Notification is raised on every set, even when the value is unchanged.
        _deactivationScreenVisibility = value;
        OnPropertyChanged("DeactivationScreenVisibility");
      }
    }

    private ISonarTopsideProcessorProxiesManager _sonarTopsideProcessorProxiesManager = null;

    public void AcquireServices(IServiceProvider integrator)
    {
      if(integrator != null)
      {
        // The as cast yields null when the provider lacks the service or returns another type, so
        // no subscription is made.
        _sonarTopsideProcessorProxiesManager =
          integrator.GetService(typeof(ISonarTopsideProcessorProxiesManager))
          as ISonarTopsideProcessorProxiesManager;
        if(_sonarTopsideProcessorProxiesManager != null)
        {
          _sonarTopsideProcessorProxiesManager.SingleProxyDisconnected += SingleProxyDisconnected;
        }
      }
    }

    public void ReleaseServices()
    {
      if(_sonarTopsideProcessorProxiesManager != null)
      {
        _sonarTopsideProcessorProxiesManager.SingleProxyDisconnected -= SingleProxyDisconnected;
        // Clearing the reference makes a second ReleaseServices call do nothing.
        _sonarTopsideProcessorProxiesManager = null;
      }
    }

    private Visibility _deactivationScreenVisibility = Visibility.Collapsed;


    #region INPC

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      // The local copy keeps the check and the call on one delegate if subscribers change between
      // them.
      PropertyChangedEventHandler handler = PropertyChanged;
      if(handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    private void SingleProxyDisconnected(object sender, EventArgs e)
    {
      // This class never sets it back to Collapsed.
      DeactivationScreenVisibility = Visibility.Visible;
    }


    #endregion

  }
}
