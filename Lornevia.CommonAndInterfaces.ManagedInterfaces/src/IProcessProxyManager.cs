/*
 * Central access point for a process proxy. It raises events for configuration load, service
 * acquisition, process start and stop, active source application change, ping execution and
 * operations. It also hands out shared services: the integrator, parameter server, skin manager,
 * ping position data, service repository and alarm manager. Position object adapters come from a
 * method, and on/off adapters from a method keyed by name.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IProcessProxyManager
    {
        event EventHandler ConfigurationLoaded;

        event EventHandler ServicesAcquired;

        event EventHandler ProcessStarted;

        event EventHandler ProcessStopped;

        event ActiveSourceApplicationChangedHandler ActiveSourceApplicationChanged;

        event EventHandler PingExecuted;

        event EventHandler<OperationEventArgs> OperationEvent;

        IServiceProvider Integrator { get; }

        IParameterServerDN ParameterServer { get; }

        IPositionObjectsAdapter PositionObjectsAdapter();

        ISkinManager SkinManager { get; }

        IPingPositionData PingPositionData { get; }

        IOnOffAdapter OnOffAdapter(string name);

        IServiceRepository ServiceRepository { get; }

        IAlarmManager AlarmManager { get; }

    }
}
