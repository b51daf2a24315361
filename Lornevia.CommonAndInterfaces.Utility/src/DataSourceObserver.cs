using System;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Receives a new data source name.
    /// </summary>
    public delegate void NewDataSourceHandler(string newSource);

    /// <summary>
    /// Follows the active data source (the application serving the data) for a component: it
    /// starts on the local application and tells its users when the data source manager changes it.
    /// </summary>
    public class DataSourceObserver : IDataSourceObserver
    {
        /// <summary>
        /// Registers with the integrator's data source manager, when there is one.
        /// </summary>
        public DataSourceObserver(IServiceProvider integrator)
        {
            ServerApplication = "Local";
            if (integrator != null)
            {
                ProcessedDataPublisher = integrator.GetService(typeof(IProcessingManager)) as IProcessedDataPublisher;
                var dataSourceManager = integrator.GetService(typeof(IDataSourceManager)) as IDataSourceManager;
                if (dataSourceManager != null)
                {
                    dataSourceManager.AddDataSourceObserver(this);
                }
            }
        }

        /// <summary>
        /// Raised when the active data source changes.
        /// </summary>
        public event NewDataSourceHandler NotifyNewDataSource;

        /// <summary>
        /// The active data source's application, the prefix of its parameter paths.
        /// </summary>
        public string ServerApplication { get; private set; }

        /// <summary>
        /// The processed data publisher, the core's processing manager.
        /// </summary>
        public IProcessedDataPublisher ProcessedDataPublisher { get; private set; }

        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            ServerApplication = bstrServerApplication;
            NewDataSourceHandler handler = NotifyNewDataSource;
            if (handler != null)
            {
                handler(bstrServerApplication);
            }
        }
    }
}
