using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Moves a parameter proxy to the active data source when its location is "Auto"; any other
    /// location stays on the proxy's own source.
    /// </summary>
    public class RemoteDataServerObserver : IDataSourceObserver
    {
        private readonly ParameterProxy _parameter;

        public RemoteDataServerObserver(IServiceProvider serviceProvider, ParameterProxy parameter, string location)
        {
            _parameter = parameter;
            if (location == "Auto" && serviceProvider != null)
            {
                var manager = serviceProvider.GetService(typeof(IDataSourceManager)) as IDataSourceManager;
                if (manager != null)
                {
                    manager.AddDataSourceObserver(this);
                }
            }
        }

        /// <summary>
        /// A proxy that has a path is subscribed again under the new source.
        /// </summary>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            _parameter.DataSource = bstrServerApplication;
            if (_parameter.Path != null)
            {
                _parameter.Subscribe();
            }
        }
    }
}
