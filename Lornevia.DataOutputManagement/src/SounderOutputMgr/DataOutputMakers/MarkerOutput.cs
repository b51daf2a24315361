/*
 * Output with a "geo" file extension and UseChannelInName turned off.
 */
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class MarkerOutput : BaseOutput
    {
        public MarkerOutput()
        {
            FileExtension = "geo";
            UseChannelInName = false;
        }
    }
}
