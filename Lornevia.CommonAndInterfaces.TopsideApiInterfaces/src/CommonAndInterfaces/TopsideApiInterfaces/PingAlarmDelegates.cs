namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Delegate for ping alarm activation change.
    /// </summary>
    /// <param name="pingActivations">List of ping activations.</param>
    public delegate void OnPingAlarmActivationEventHandler(AlarmEnabledElement[] pingActivations);

    /// <summary>
    /// Delegate for alarm state changed.
    /// </summary>
    /// <param name="pingList">List of pings causing the alarm.</param>
    public delegate void OnPingCausingAlarmEventHandler(AlarmElement[] pingList);
}
