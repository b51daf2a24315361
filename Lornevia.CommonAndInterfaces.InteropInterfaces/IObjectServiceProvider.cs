using System;

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A core object that gives the services it holds by interface id.
    /// </summary>
    public interface IObjectServiceProvider
    {
        void QueryService(ref Guid guidService, out object ppvObject);
    }
}
