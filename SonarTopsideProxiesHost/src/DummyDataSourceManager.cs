using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;

namespace SonarTopsideProxiesHost
{
    /// <summary>
    /// A dummy data source manager that is used locally for legacy clients that really don't need and use this one.
    /// </summary>
    internal class DummyDataSourceManager : IDataSourceManager
    {
        /// <summary>
        /// Observer calls are accepted and ignored, so callers that register or unregister
        /// observers keep working without a real data source.
        /// </summary>
        public void AddDataSourceObserver(object pIUnkObs) { }
        public void RemoveDataSourceObserver(object pIUnkObs) { }

        /// <summary>
        /// Reads always give null and writes always throw NotSupportedException; there is never an
        /// active data source here.
        /// </summary>
        public object ActiveDataSource
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
