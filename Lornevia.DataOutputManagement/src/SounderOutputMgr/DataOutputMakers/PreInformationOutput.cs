/*
 * A BaseOutput variant that only clears UseChannelInName when it is constructed.
 */
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class PreInformationOutput : BaseOutput
    {
        public PreInformationOutput()
        {
            UseChannelInName = false;
        }
    }
}
