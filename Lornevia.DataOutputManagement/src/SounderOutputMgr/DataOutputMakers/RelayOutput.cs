/*
 * Output that keeps the base settings, except that UseChannelInName is turned off.
 */
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class RelayOutput : BaseOutput
    {
        public RelayOutput()
        {
            UseChannelInName = false;
        }
    }
}
