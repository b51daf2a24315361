/*
 * The central workspace model. It raises events for configuration loading, services being acquired
 * and released, source application changes, pings, palettes and operations. It exposes the
 * integrator, service repository, dispatcher, ping info controller, navigation and physical
 * configuration. GetOperationMode reports the current operation mode.
 */
using System;
using System.Windows.Threading;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWorkspaceDataModel
    {
        event EventHandler ConfigurationLoaded;
        event EventHandler ServicesAcquired;
        event EventHandler ServicesRelease;
        event ActiveSourceApplicationChangedHandler ActiveSourceApplicationChanged;
        event EventHandler PingExecuted;
        event EventHandler<PaletteEventArgs> PaletteEvent;
        event EventHandler<OperationEventArgs> OperationEvent;
        IServiceProvider Integrator { get; }
        IServiceRepository ServiceRepository { get; }
        Dispatcher Dispatcher { get; }

        void EmitPaletteEvent();
        OperationMode GetOperationMode();

        IPingInfoController PingInfoController { get; }

        INavigationAndMotion Nav { get; }
        IPhysicalConfiguration PhysConf { get; }
    }
}
