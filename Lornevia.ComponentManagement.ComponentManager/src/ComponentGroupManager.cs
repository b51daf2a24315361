/*
 * Holds every launch group read from the "Components" storage, launches the groups in ascending
 * StartOrder and shuts them down in reverse. For each group, LaunchComponents runs create,
 * configure, acquire services and start before moving to the next. Groups with async components
 * get up to ten seconds to finish starting. It also flattens the components of all groups into the
 * lists each ComponentGroupLauncher uses for service lookups. It owns the dataset flag and
 * container pointer the launchers expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ComponentManagement.ComponentManager
{
    internal class ComponentGroupManager : IServiceProvider, IComponentIntegrator, IDatasetsAvailability, IContainerPointer
    {
        private ComponentManager _manager;
        /// <summary>
        /// Sorted by StartOrder after loading; ShutdownComponents reverses this list in place.
        /// </summary>
        private readonly List<ComponentGroupLauncher> _groups = new List<ComponentGroupLauncher>();

        internal ComponentGroupManager(ComponentManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Moves the storage cursor into "Components" and back up before every later return, so the
        /// caller's position is kept. Returns false when "Components" or any "LaunchGroup" under it
        /// is missing.
        /// </summary>
        internal bool LoadComponentLaunchInformation(IHierarchicalParameterStg2 stg)
        {
            if (stg.NavigateDown("Components") == false) return false;
            if (stg.ContainsSubStg("LaunchGroup") == false)
            {
                stg.NavigateUp();
                return false;
            }
            foreach (var subStg in stg.GetSubStoragesByName("LaunchGroup"))
            {
                var componentGroupLauncher = new ComponentGroupLauncher(_manager,this);
                componentGroupLauncher.LoadComponentLaunchInformation(subStg);
                _groups.Add(componentGroupLauncher);
            }
            // Groups with StartOrder 20, 5, 10 run as 5, 10, 20. Groups with equal values may
            // swap, because List.Sort is unstable.
            _groups.Sort((first, second) => first.StartOrder != second.StartOrder ? first.StartOrder > second.StartOrder ? 1 : -1 : 0);
            stg.NavigateUp();
            return true;
        }

        /// <summary>
        /// The return values of the preparation steps are ignored; failures surface through
        /// group.LaunchFailed, checked after Start. A failed group does not stop later groups from
        /// launching.
        /// </summary>
        internal bool LaunchComponents(string binFolder,IHierarchicalParameterStg componentConfigStorage)
        {
            var launchSucceded = true;
            foreach (var group in _groups)
            {
                group.CreateComponents(binFolder);
                group.LoadConfiguration(componentConfigStorage);
                group.AcquireServices();
                if (group.RequiresAsyncStartup)
                {
                    // If the completion callback already ran inside Start, the event stays set and
                    // WaitOne returns at once. After 10000 ms the timeout is only logged, and the
                    // next group launches anyway.
                    var groupLaunchedEvent = new AutoResetEvent(false);
                    group.Start(() => groupLaunchedEvent.Set());
                    if (!groupLaunchedEvent.WaitOne(10000))
                    {
                        MsgLog.LogDebugMessage("Timed out waiting for startup of \"async\" component group");
                    }
                }
                else
                {
                    group.Start(null);
                }
                if (group.LaunchFailed)
                    launchSucceded = false;
            }
            return launchSucceded;
        }

        internal bool LaunchFailed
        {
            get { return _groups.Any(g => g.LaunchFailed); }
        }

        /// <summary>
        /// Groups stop in descending StartOrder, each finishing Stop and ReleaseServices before the
        /// next begins. The list stays reversed afterwards.
        /// </summary>
        internal bool ShutdownComponents()
        {
            _groups.Reverse();
            foreach (var group in _groups)
            {
                MsgLog.LogDebugMessage("ShutdownComponents, before Stop");
                group.Stop();
                MsgLog.LogDebugMessage("ShutdownComponents, before ReleaseServices");
                group.ReleaseServices();
            }
            return true;
        }

        internal List<object> RunningInstancesInAllGroups
        {
            get
            {
                // Builds a new list per access, in group order, holding only non-null running
                // instances.
                var runningInstances = new List<object>();
                foreach (var group in _groups)
                {
                    runningInstances.AddRange(group.ComponentsInCurrentGroup.Where(componentInfo => componentInfo.RunningInstance != null).Select(componentInfo => componentInfo.RunningInstance));
                }
                return runningInstances;
            }
        }

        internal List<SystemComponentInfo> ComponentInfosInAllGroups
        {
            get
            {
                var componentInfos = new List<SystemComponentInfo>();
                foreach (var group in _groups)
                {
                    componentInfos.AddRange(group.ComponentsInCurrentGroup.Where(componentInfo => componentInfo.RunningInstance != null));
                }
                return componentInfos;
            }
        }

        public object GetService(Type serviceType)
        {
            // Each launcher searches the same all-group lists, so in practice the first launcher
            // decides. With no groups the result is null.
            return _groups.Select(groupLauncher => groupLauncher.GetService(serviceType)).FirstOrDefault(o => o != null);
        }

        public bool IsDatasetsAvailable
        {
            get; private set;
        }

        internal void InitDatasetsAvailability(IHierarchicalParameterStg configStg, IHierarchicalParameterStg globalStg)
        {
            // A "UseDatasets" value in configStg wins when present. Otherwise the global AppName
            // is upper-cased and tested for the listed substrings, so "abc-st2400" becomes
            // "ABC-ST2400" and matches. A missing global storage or an empty AppName leaves the
            // flag false.
            IsDatasetsAvailable = false;
            if (null != configStg && configStg.ContainsValue("UseDatasets"))
            {
                IsDatasetsAvailable = configStg.GetValue("UseDatasets", false);
            }
            else
            {
                if (null == globalStg)
                {
                    return;
                }
                var appName = globalStg.GetValue("AppName", "");
                if (string.IsNullOrEmpty(appName))
                {
                    return;
                }
                appName = appName.ToUpper();
                IsDatasetsAvailable = !string.IsNullOrEmpty(appName) && (appName.Contains("ST2400") || appName.Contains("SN90") || appName.Contains("SA9510") || appName.Contains("SS2030"));
            }

        }

        public object ContainerPointer { get; set; }

        public void QueryGlobalService(ref Guid riid, out object ppIUnkService)
        {
            throw new NotSupportedException();
        }

        public void QueryComponentService(string name, ref Guid riid, out object ppIUnkService)
        {
            // Unlike the launcher's version, this does not throw: a missing component or
            // unsupported interface just leaves ppIUnkService null.
            ppIUnkService = null;
            var component = ComponentInfosInAllGroups.Find(comp => comp.Name == name);
            if (component == null)
                return;
            component.QueryInterface(ref riid, out ppIUnkService);
        }

        public void EnumComponents(out IEnumUnknown ppIEnumUnk)
        {
            throw new NotSupportedException();
        }
    }
}
