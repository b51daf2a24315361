/*
 * Forwards an output-configuration change to a client's sounder output callback.
 * OutputConfigurationChanged has the (object, EventArgs) event-handler shape. The sender and event
 * arguments are dropped, and the call runs through ServiceBase.RunMethod.
 */
using System;
using Lornevia.TopsideApiContracts.SounderOutputManagement;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Handler for updating.
    /// </summary>
    class SounderOutputManagerCallback 
    {
        readonly ISounderOutputManagerServiceCallback _callback;

        internal SounderOutputManagerCallback(ISounderOutputManagerServiceCallback cb)
        {
            _callback = cb;
        }

 

        internal void OutputConfigurationChanged(object sender, EventArgs eventArgs)
        {
            ServiceBase.RunMethod(() => _callback.OutputConfigurationChanged(), "OutputConfigurationChanged failed: ");
        }
    }
}
