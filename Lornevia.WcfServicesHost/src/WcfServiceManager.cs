/*
 * Hosts WCF services inside a parameter-provider component. The constructor registers four tunable
 * parameters, and configuration loading fills them from stored config along with the list of
 * service assemblies. Acquiring services wires logging and the service provider into the WCF
 * utilities, then opens every host on a pool thread. Stopping detaches the level-change handler
 * and closes the hosts. The base address falls back from this component's config to the global
 * configuration and then to localhost:8733, and an empty discovery scope becomes the machine name.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.WcfServicesHost
{
    public class WcfServiceManager : ParameterProviderComponent
    {
        /// <summary>
        /// Owns the service hosts; this class only ever calls OpenServices and CloseServices on it.
        /// </summary>
        private readonly ServiceManager _serviceManager;
        private readonly IntParameter _debugMessageLevel = new IntParameter();
        private readonly IntParameter _consoleDebugMessageLevel = new IntParameter();
        private readonly StringParameter _servicesBaseAddress = new StringParameter();
        private readonly StringParameter _discoveryScope = new StringParameter();
        /// <summary>
        /// Assembly names from config, filled in OnLoadConfiguration and handed unchanged to
        /// OpenServices.
        /// </summary>
        private readonly List<string> _serviceDlls = new List<string>();

        public WcfServiceManager() 
        {
            _serviceManager = new ServiceManager();

            Add(_servicesBaseAddress.Initialize("ServicesBaseAddress", "Base address of all Wcf services, i.e localhost:8733, 203.0.113.21:12345", ""));
            Add(_discoveryScope.Initialize("DiscoveryScope", "Scope of all discoverable Wcf services, makes it possible to limit service discovery, i.e. myServicesScope", ""));
            Add(_debugMessageLevel.Initialize("DebugMessageLevel", "Controls the output to MSGLOG of debug info from the WCF services, 0=off, 1=some, 2=more, 10=verbose", 0));
            Add(_consoleDebugMessageLevel.Initialize("ConsoleDebugMessageLevel", "Controls the output to CONSOLE of debug info from the WCF services, 0=off, 1=some, 2=more, 10=verbose", 1));

            // Only the message-log level is written back to config when it changes; console level
            // changes are not persisted.
            _debugMessageLevel.ValueChanged += DebugMessageLevelChanged;
        }

        protected override bool OnLoadConfiguration()
        {
            // Each GetValue passes the current value as its default, so the constructor defaults
            // (0, 1 and empty strings) survive when config has no entry.
            _debugMessageLevel.Value = ConfigStg.GetValue(_debugMessageLevel.Name, _debugMessageLevel.Value);
            _consoleDebugMessageLevel.Value = ConfigStg.GetValue(_consoleDebugMessageLevel.Name, _consoleDebugMessageLevel.Value);
            _servicesBaseAddress.Value = ConfigStg.GetValue(_servicesBaseAddress.Name, _servicesBaseAddress.Value);
            _discoveryScope.Value = ConfigStg.GetValue(_discoveryScope.Name, _discoveryScope.Value);

            // The setting is comma-separated, so "A.dll,B.dll" becomes two entries.
            string serviceDlls = ConfigStg.GetValue("ServiceDlls", "");
            if (!string.IsNullOrEmpty(serviceDlls))
            {
                _serviceDlls.AddRange(serviceDlls.Split(",".ToCharArray()));
            }

            // The default assembly is used only when config supplied no names at all.
            if (_serviceDlls.Count == 0)
            {
                _serviceDlls.Add("SonarTopsideServices.dll");
            }

            return base.OnLoadConfiguration();
        }

        protected override bool OnAcquireServices()
        {
            try
            {
                // Let the base version do its needed things
                bool retVal = base.OnAcquireServices();

                // Must run before the logger delegate or the pool work below can write to MsgLog.
                MsgLog.Initialize(Integrator);
                // Routes the utilities' debug output through LogDebug so both thresholds apply;
                // the source argument is dropped.
                WcfUtilitiesModule.DebugMsgLogger = (source, message, messageLevel) =>
                {
                    LogDebug(message, messageLevel);
                };
                WcfUtilitiesModule.ServiceProvider = Integrator;

                // Runs synchronously before the work is queued, so the pool thread always sees a
                // non-empty base address.
                CheckValidServiceBaseAddress(Integrator);
                // Services open on a pool thread so acquiring services returns without waiting for
                // hosts to start; an exception thrown there is logged on that thread, not by the
                // handler below.
                ThreadPool.QueueUserWorkItem((state) =>
                {
                    try
                    {
                        OpenAllServiceHosts();
                    }
                    catch (Exception ex)
                    {
                        MsgLog.LogDebugMessage("Exception in TopsideServiceManager.OpenAllServiceHosts: " + ex.Message);
                    }
                });

                // Returns the base result even if the hosts later fail to open on the pool thread.
                return retVal;
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Exception in TopsideServiceManager.OnAcquireServices: " + e.Message);
            }

            // Reached only when something inside the try throws, which reports acquisition as
            // failed.
            return false;
        }

        protected override bool OnStop()
        {
            // Detaching first means no level change is written to config while the hosts shut
            // down.
            _debugMessageLevel.ValueChanged -= DebugMessageLevelChanged;

            CloseAllServiceHosts();

            return base.OnStop();
        }

        private void OpenAllServiceHosts()
        {
            LogDebug("ServiceManager.OpenAllServiceHosts", 2);
            // The parameter is compared as a string; the machine name is stored back, so later
            // opens reuse it.
            if (string.IsNullOrEmpty(_discoveryScope))
            {
                _discoveryScope.Value = Environment.MachineName;
            }
            Uri scopeUri = new Uri("net.tcp://" + (string)_discoveryScope);
            _serviceManager.OpenServices(_servicesBaseAddress, _serviceDlls, scopeUri);
        }

        private void CloseAllServiceHosts()
        {
            _serviceManager.CloseServices();
        }

        private void LogDebug(string message, int messageLevel)
        {
            // A message is shown when the threshold is at least its level; with the console
            // default of 1, level-1 messages print but the level-2 trace from OpenAllServiceHosts
            // does not.
            if (_debugMessageLevel >= messageLevel)
            {
                MsgLog.LogDebugMessage(message);
            }
            if (_consoleDebugMessageLevel >= messageLevel)
            {
                Console.WriteLine(message);
            }
        }

        private void DebugMessageLevelChanged(int parameterValue, UInt64 time)
        {
            // Stores the parameter's current value and ignores both handler arguments.
            ConfigStg.SetValue(_debugMessageLevel.Name, _debugMessageLevel.Value);
        }

        // If nobody has yet assigned a base address for the services then act as if there has been, since
        // this is needed for the services to work at localhost:8733
        private void CheckValidServiceBaseAddress(IServiceProvider integrator)
        {
            if (string.IsNullOrEmpty(_servicesBaseAddress))
            {
                // There are several "unassigned" values for the base address; a null value, an empty string and 
                // values stored in the ETA global config storage (BOSS)
                _servicesBaseAddress.Value = TryToGetServicesBaseAddressFromGlobalConfigStorage(integrator);
            }

            // Second check covers global configuration being absent or returning an empty address.
            if (string.IsNullOrEmpty(_servicesBaseAddress))
            {
                _servicesBaseAddress.Value = "localhost:8733";
            }
        }

        private string TryToGetServicesBaseAddressFromGlobalConfigStorage(IServiceProvider serviceProvider)
        {
            // Falls through to empty when the provider lacks this interface or the global
            // configuration is not a hierarchical store.
            if (serviceProvider.GetService(typeof(IComponentIntegrator2)) is IComponentIntegrator2 etaIntegrator)
            {
                etaIntegrator.GetGlobalConfiguration(out object globalCfgStg);
                if (globalCfgStg is IHierarchicalParameterStg stg)
                {
                    return stg.GetValue("ServicesBaseAddress", String.Empty);
                }
            }

            // If not found in BOSS, or if BOSS is not present, then return empty value
            return String.Empty;
        }

    }
}
