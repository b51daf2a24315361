/*
 * Biomass output that works like a depth output but also opens and closes biomass subscriptions on
 * the ping collector for the selected channel, before handing over to the depth base class.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class BiomassOutput : DepthOutput
    {
        public override void OpenSubscriptions()
        {
            if (PingCollector == null)
                return;
            PingCollector.OpenBiomassSubscriptions(SelectedChannel);
            base.OpenSubscriptions();
        }

        public override void CloseSubscriptions()
        {
            if (PingCollector == null)
                return;
            PingCollector.CloseBiomassSubscriptions(SelectedChannel);
            base.CloseSubscriptions();
        }
    }
}
