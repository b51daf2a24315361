/*
 * Forwards a sensor-list change to a client's own-ship configuration callback. SensorListChanged
 * has the (object, EventArgs) event-handler shape, so it can be attached to an event. The sender
 * and event arguments are ignored, and the callback receives no data.
 */
using System;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Handler for updating.
    /// </summary>
    class OwnShipConfigurationCallback 
    {
        readonly IOwnShipConfigurationServiceCallback _callback;

        internal OwnShipConfigurationCallback(IOwnShipConfigurationServiceCallback cb)
        {
            _callback = cb;
        }

        /// <summary>
        /// Message to ourselves
        /// </summary>
        static void LogMessage(string message)
        {
           
        }

        internal void SensorListChanged(object sender, EventArgs eventArgs)
        {
            ServiceBase.RunMethod(() => _callback.SensorListChanged(), "SensorListChanged failed: ");
        }
    }
}
