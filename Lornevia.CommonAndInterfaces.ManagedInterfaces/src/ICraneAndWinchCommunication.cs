/*
 * Session with a crane and winch server. Initialize takes a server URL, tag prefix and service
 * provider, and Terminate ends the session. IsConnected and ConnectedChanged report the link. Each
 * Send method returns a bool, and monitored parameters come with a change event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICraneAndWinchCommunication
    {
        bool Initialize(string serverUrl, string tagPrefix, IServiceProvider serviceProvider);

        bool Terminate();

        bool IsConnected { get; }

        event ConnectedChangedHandler ConnectedChanged;

        CraneAndWinchType CaWType { get; }

        bool SendWinchSpeedFullHalf(bool full);
        bool SendHeatingElementOnOff(bool onOff);
        bool SendAdcEnabled(bool enable);
        bool SendAdcTolerance(double toleranse);
        bool SendCurrentDepth(double depth);
        bool SendRunWinchCommand(RunWinchCommand runWinch);
        bool SendUpdateWatchdog();

        event ItemChangedHandler MonitoredParametersChanged;
        IEnumerable<IItemInfo> MonitoredParameters { get; }
    }
}
