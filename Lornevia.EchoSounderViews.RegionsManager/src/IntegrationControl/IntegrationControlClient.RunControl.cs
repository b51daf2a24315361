using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.RegionsManager.IntegrationControl
{
    /// <summary>
    /// The run control of the integration control client: it has no configuration of its own and
    /// works from AcquireServices to ReleaseServices, so start and stop have nothing to do.
    /// </summary>
    public partial class IntegrationControlClient
    {
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            return true;
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }
    }
}
