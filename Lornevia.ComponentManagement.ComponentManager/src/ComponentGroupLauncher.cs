/*
 * Runs one launch group of components through the create, configure, acquire-services, start, stop
 * and release steps. It also serves as the service provider and integrator handed to those
 * components. Its SystemComponentInfo list is filled from one launch-group storage and sorted by
 * StartOrder. ComponentGroupManager calls CreateComponents, LoadConfiguration, AcquireServices and
 * Start in that order, and later Stop and ReleaseServices. A failure in the create, configure,
 * acquire or start steps sets LaunchFailed, which the group manager reads after Start. Service
 * lookups go through the group manager's all-group lists, so a component can find services from
 * other groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ComponentManagement.ComponentManager
{
    internal class ComponentGroupLauncher : IComponentIntegrator, IComponentIntegrator2, IComponentIntegratorDN, IInstallationControl, IInstallationInfo4, IInstallationInfo3, IInstallationInfo2, IInstallationInfo, IObjectInfo, IServiceProvider, IComponentManager, IComponentInfo, IPersistStateDN, IContainerPointer, IComponentContainer, IComponentFactoryM, IDatasetsAvailability, IServiceRepository
    {
        /// <summary>
        /// HRESULT used when a requested interface or named component service is not found. The
        /// non-_r query methods throw it, and the _r ones return it in result.
        /// </summary>
        private const int ENointerface = unchecked((int)0x80004002);

        /// <summary>
        /// Supplies storage paths, global parameters and shutdown, and is the object returned for
        /// an IComponentLauncher request.
        /// </summary>
        private readonly ComponentManager _manager;
        /// <summary>
        /// Gives access to the components of every group, and holds the shared container pointer
        /// and dataset flag.
        /// </summary>
        private readonly ComponentGroupManager _groupManager;
        /// <summary>
        /// Kept from Start until the async completion callbacks arrive; it is null when no caller
        /// is waiting.
        /// </summary>
        private Action _completed;

        /// <summary>
        /// Holds only this group's components. They are in ascending StartOrder after
        /// LoadComponentLaunchInformation, and in reverse order once Stop has run.
        /// </summary>
        readonly List<SystemComponentInfo> _components = new List<SystemComponentInfo>();

        internal ComponentGroupLauncher(ComponentManager mgr,ComponentGroupManager gm)
        {
            Description = "Manages components";
            Name = "ComponentGroupManager";
            _manager = mgr;
            _groupManager = gm; 
        }

        /// <summary>
        /// Read from the group storage; ComponentGroupManager sorts the groups by it, lowest first.
        /// </summary>
        internal int StartOrder { get; set; }

        internal List<SystemComponentInfo> ComponentsInCurrentGroup
        {
            get { return _components; }
        }

        /// <summary>
        /// True when at least one component starts asynchronously. The group manager then passes a
        /// completion callback and waits on it.
        /// </summary>
        internal bool RequiresAsyncStartup
        {
            get { return _components.Any(sci => sci.RequiresAsyncStartup); }
        }

        /// <summary>
        /// A null instance marks the launch failed, but the remaining components are still created.
        /// An exception ends the loop, skips the later components and returns false. True only
        /// means that no exception escaped, not that every instance exists.
        /// </summary>
        internal bool CreateComponents(string binFolder)
        {
            try
            {
                ComponentsInCurrentGroup.ForEach(sci =>
                {
                    if (null == sci.CreateInstance(binFolder))
                        LaunchFailed = true;
                });
                return true;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(e.ToString(),MessageType.Debug);
                LaunchFailed = true;
                return false;
            }
        }

        /// <summary>
        /// componentName is updated before each call so the catch block can name the component that
        /// threw. A false result from one component sets LaunchFailed without stopping the others.
        /// </summary>
        internal bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            string componentName = string.Empty;
            try
            {
                ComponentsInCurrentGroup.ForEach(sci =>
                {
                    componentName = sci.Name;
                    if (!sci.LoadConfiguration(stg))
                        LaunchFailed = true;
                });
                return true;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(string.Format("Unhandeled exception occured in the component '{0}' during call to LoadConfiguration()", componentName),MessageType.Debug);
                MessageLogger.LogMessage(e.ToString(),MessageType.Debug);
                LaunchFailed = true;
                return false;
            }
        }

        /// <summary>
        /// Passes this launcher as the service source, so components resolve their dependencies
        /// through the lookup methods below. Under ComponentGroupManager, groups earlier in
        /// StartOrder are already started when a later group acquires.
        /// </summary>
        internal bool AcquireServices()
        {
            string componentName = string.Empty;
            try
            {
                ComponentsInCurrentGroup.ForEach(sci =>
                {
                    componentName = sci.Name;
                    if (!sci.AcquireServices(this))
                        LaunchFailed = true;
                });
                return true;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(string.Format("Unhandeled exception occured in the component '{0}' during call to AcquireServices()", componentName), MessageType.Debug);
                MessageLogger.LogMessage(e.ToString(), MessageType.Debug);
                LaunchFailed = true;
                return false;
            }
        }

        /// <summary>
        /// Synchronous components are started in list order, while async ones begin and report back
        /// through StartCompletedCallback. _completed is stored before the loop because a callback
        /// may arrive while later components are still starting. Start never calls completed
        /// itself, so a group without async components never signals.
        /// </summary>
        internal void Start(Action completed)
        {
            _completed = completed;
            
            string componentName = string.Empty;

            try
            {
                ComponentsInCurrentGroup.ForEach(sci =>
                {
                    componentName = sci.Name;
                    if (sci.RequiresAsyncStartup)
                    {
                        if (!sci.StartAsync(StartCompletedCallback))
                        {
                            LaunchFailed = true;
                        }
                    }
                    else
                    {
                        if (!sci.Start())
                        {
                            LaunchFailed = true;
                        }
                    }
                });

            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(string.Format("Unhandeled exception occured in the component '{0}' during call to Start()", componentName), MessageType.Debug);
                MessageLogger.LogMessage(e.ToString(), MessageType.Debug);
                LaunchFailed = true;
            }
        }

        /// <summary>
        /// Runs as each async component reports back. It returns early while any async component
        /// still reports AsyncStartupFinished false, so only the last one to finish invokes
        /// _completed. A failed start still counts toward completion; it only sets LaunchFailed.
        /// </summary>
        private void StartCompletedCallback(SystemComponentInfo systemComponentInfo, bool startedOk)
        {
            if (!startedOk)
                LaunchFailed = true;
            
            bool doingAsyncStart = _components.Any(ci => ci.RequiresAsyncStartup && ! ci.AsyncStartupFinished);
            if (doingAsyncStart) return;
            
            if (_completed != null) _completed();
            _completed = null;  // Avoid multiple calls at completion
            
        }

        /// <summary>
        /// Each sub-storage that passes ComponentNameOk becomes a SystemComponentInfo built from
        /// this group storage. Entries with invalid launch info are only logged. StartOrder is 0
        /// when the value is missing, and the method always returns true.
        /// </summary>
        internal bool LoadComponentLaunchInformation(IHierarchicalParameterStg stg)
        {
            
            StartOrder = stg.GetValue("StartOrder",0);

            foreach (var componentName in stg.GetSubStgs())
            {
                if (ComponentNameOk(componentName))
                {
                    var componentInfo = new SystemComponentInfo(componentName, stg);
                    if (true == componentInfo.IsLaunchInfoValid)
                        _components.Add(componentInfo);
                    else
                        MessageLogger.LogMessage("Component launch information is not valid: " + componentInfo.ToString(), MessageType.Debug);
                }
            }
            // Sorts ascending by StartOrder: orders 3, 1, 2 come out as 1, 2, 3. List.Sort is not
            // stable, so components with equal StartOrder may lose their storage order.
            _components.Sort((x, y) =>
            {
                long xOrder = x.StartOrder;
                long yOrder = y.StartOrder;
                if (xOrder == yOrder)
                    return 0;
                if (xOrder <= yOrder)
                    return -1;
                return 1;
            });
            return true;
        }


        /// <summary>
        /// Set by the launch steps and by async callbacks and never cleared, so a single failure
        /// stays visible to ComponentGroupManager.LaunchFailed.
        /// </summary>
        internal bool LaunchFailed { get; private set; }

        /// <summary>
        /// Reversing _components in place makes components stop in descending StartOrder. The list
        /// stays reversed, so a later ReleaseServices runs in the same order. An exception from one
        /// component ends the loop and returns false, leaving the rest unstopped.
        /// </summary>
        internal bool Stop()
        {
            try
            {
                _components.Reverse();
                foreach (var componentInfo in ComponentsInCurrentGroup)
                {
                    componentInfo.Stop();
                }

                return true;
            }
            catch (Exception exception)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Walks the list in its current order, which after Stop is descending StartOrder. An
        /// exception skips the remaining components.
        /// </summary>
        internal bool ReleaseServices()
        {
            try
            {
                foreach (var componentInfo in ComponentsInCurrentGroup)
                    componentInfo.ReleaseServices();

                return true;
            }
            catch (Exception exception)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(exception.ToString());
                return false;
            }
        }

        #region IComponentIntegrator

        /// <summary>
        /// Looks up the named running component and asks it for riid. On a miss it logs the first
        /// ten stack-trace lines and throws the ENointerface COM exception. IntPtr(-1) tells
        /// Marshal to ignore any current IErrorInfo on the thread.
        /// </summary>
        public void QueryComponentService(string pbstrComponentName, ref Guid riid, out object ppIUnkService)
        {
            ppIUnkService = FindComponentService(pbstrComponentName, ref riid);
            if (ppIUnkService != null)
                return;
            var stackTrace = new StackTrace(true);
            var messageStackTrace = GetTopEntries(stackTrace.ToString(), 10);
            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(String.Format("QueryComponentService failed: {0}:{1}. \nStackTrace:\n{2}", pbstrComponentName, riid, messageStackTrace));
            Marshal.ThrowExceptionForHR(ENointerface,new IntPtr(-1));
        }

        /// <summary>
        /// Searches by interface id alone, in QueryService order, and throws like
        /// QueryComponentService when nothing matches.
        /// </summary>
        public void QueryGlobalService(ref Guid riid, out object ppIUnkService)
        {
            bool foundService = QueryService(ref riid, out ppIUnkService);
            if (foundService)
                return;
            var stackTrace = new StackTrace(true);
            var messageStackTrace = GetTopEntries(stackTrace.ToString(), 10);
            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(String.Format("QueryGlobalService failed: {0}. \nStackTrace:\n{1}", riid, messageStackTrace));
            Marshal.ThrowExceptionForHR(ENointerface, new IntPtr(-1));
        }

        /// <summary>
        /// Enumerates the running instances of all groups, not just this one, as they stand at call
        /// time.
        /// </summary>
        public void EnumComponents(out IEnumUnknown ppIEnumUnk)
        {
            var runningInstances = RunningInstancesInAllGroups;
            ppIEnumUnk = new IEnumUnknownImpl(runningInstances.GetEnumerator());
        }

        public void GetGlobalConfiguration(out object ppIUnk)
        {
            // Hands out the raw storage behind the manager's global parameters.
            ppIUnk = _manager.GlobalParameterStorage.RawSTG;
        }

        public string ConfigStoragePath
        {
            get { return _manager.ConfigStoragePath; }
        }

        public string InstallationRootCatalog
        {
            get { return _manager.InstallationRootCatalog; }
        }

        public string ApplicationDataRootCatalog
        {
            get { return _manager.ApplicationDataRootCatalog; }
        }

        public string ApplicationDocumentsRootCatalog
        {
            get { return _manager.ApplicationDocumentsRootCatalog; }
        }

        public string ConfigSettingsRootCatalog
        {
            get { return _manager.ConfigSettingsRootCatalog; }
        }

        void IInstallationControl.ButtonPushed(string bstrButton)
        {
            throw new NotSupportedException();
        }

        string IInstallationControl.GetEnvVal(string bstrEnvName)
        {
            return Environment.GetEnvironmentVariable(bstrEnvName);
        }

        void IInstallationControl.SetEnvVal(string bstrEnvName, object vEnvVal)
        {
            // The value is stored as its ToString() text, so a null value throws before the
            // variable is set.
            Environment.SetEnvironmentVariable(bstrEnvName, vEnvVal.ToString());
        }

        public string CLSID
        {
            get { throw new NotSupportedException(); }
        }

        public string Description { get;set;}

        public void EnumSubObjects(out object ppIUnkEnum)
        {
            // Returns a new ArrayList copied from the running instances of all groups.
            ppIUnkEnum = new ArrayList(RunningInstancesInAllGroups);
        }

        /// <summary>
        /// ID and Id read and write the same value.
        /// </summary>
        public int ID {
            get { return Id; }
            set { Id = value; }
        }

        object IObjectInfo.MetaObject
        {
            get { throw new NotSupportedException(); }
        }

        public string Name { get;set;}

        public object Owner
        {
            get { throw new NotSupportedException(); }
        }

        public int SubObjectsCount {
            // Counts running instances across all groups, matching EnumSubObjects.
            get { return RunningInstancesInAllGroups.Count; }
        }

        

        /// <summary>
        /// Tries each lookup in turn: the first running instance of any group assignable to
        /// serviceType, then the manager for IComponentLauncher, then this launcher, then group
        /// managers found among the running instances. The failure log is written only when every
        /// lookup misses, and null is returned.
        /// </summary>
        public object GetService(Type serviceType)
        {
            foreach (var service in RunningInstancesInAllGroups)
                if (serviceType.IsInstanceOfType(service))
                    return service;

            if (serviceType == typeof(IComponentLauncher))
                return _manager;

            if (serviceType.IsInstanceOfType(this))
                return this;

            var groupService = QueryComponentGroupsForServiceByType(serviceType);
            if (null == groupService)
            {
                var stackTrace = new StackTrace(true);
                var messageStackTrace = GetTopEntries(stackTrace.ToString(),10);
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(String.Format("GetService failed: {0}. \nStackTrace:\n{1}", serviceType, messageStackTrace));
            }
            
            return groupService;
        }

        object IComponentManager.Components {
            // Same enumeration as Children: the running instances of every group.
            get { return Children; }
        }

        IHierarchicalParameterStg IComponentManager.GlobalParameterStorage
        {
            get { return _manager.GlobalParameterStorage; }
        }

        public int Id { get; set; }

        public IEnumerable Children {
            get { return RunningInstancesInAllGroups; }
        }

        object IComponentInfo.GetChildByName(string child)
        {
            // Only running components are searched. SingleOrDefault throws if two running
            // components share the name, and an unknown name gives null.
            var systemComponentInfo = ComponentInfosInAllGroups.SingleOrDefault(ci => ci.Name == child);
            if (systemComponentInfo == null)
                return null;
            return systemComponentInfo.RunningInstance;
        }

        /// <summary>
        /// result is -1 only when the context is not an IStructuredParameterStorageDN. Each
        /// component reads from the sub-key named after it. A component that fails or throws is
        /// logged while the rest still load, and result stays 0.
        /// </summary>
        void IPersistStateDN.LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            try
            {
                var stg = pUnkStateContext as IStructuredParameterStorageDN;
                if (null == stg)
                {
                    result = -1;
                    return;
                }
                ComponentsInCurrentGroup.ForEach(sci =>
                {
                    try
                    {
                        object subStg;
                        stg.OpenKey_r(sci.Name, out subStg);
                        var ok = sci.LoadState(subStg, persistStateFlag, pIUnkClientsEnum);
                        if (!ok)
                            MessageLogger.LogMessage("Failed to load state for " + sci.Name, MessageType.Debug);
                    }
                    catch (Exception exception)
                    {
                        MessageLogger.LogMessage(exception.ToString(), MessageType.Debug);
                    }
                });
            }
            catch (Exception)
            {
                MessageLogger.LogMessage("LoadState - Invalid input pointer - pUnkStateContext", MessageType.Debug);
            }
        }

        /// <summary>
        /// Mirrors LoadState_r using SaveState, writing each component under a sub-key of its own
        /// name.
        /// </summary>
        void IPersistStateDN.SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            try
            {
                var stg = pUnkStateContext as IStructuredParameterStorageDN;
                if (null == stg)
                {
                    result = -1;
                    return;
                }
                ComponentsInCurrentGroup.ForEach(sci =>
                {
                    try
                    {
                        object subStg;
                        stg.OpenKey_r(sci.Name, out subStg);
                        var ok = sci.SaveState(subStg, persistStateFlag, pIUnkClientsEnum);
                        if (!ok)
                            MessageLogger.LogMessage("Failed to save state for " + sci.Name, MessageType.Debug);
                    }
                    catch (Exception exception)
                    {
                        MessageLogger.LogMessage(exception.ToString(), MessageType.Debug);
                    }
                });
            }
            catch (Exception)
            {
                MessageLogger.LogMessage("LoadState - Invalid input pointer - pUnkStateContext", MessageType.Debug);
            }
        }

        void IComponentContainer.Add(object pIUnkLaunchDescription)
        {
            throw new NotSupportedException();
        }

        void IComponentContainer.EnumLaunchDescriptions(out object ppIUnkEnum)
        {
            throw new NotSupportedException();
        }

        void IComponentContainer.LaunchComponents(object pIUnkConfigurationContext)
        {
            throw new NotSupportedException();
        }

        void IComponentContainer.Remove(string bstrComponentName)
        {
            throw new NotSupportedException();
        }

        void IComponentContainer.SaveConfiguration(object pIUnkConfigurationContext)
        {
            throw new NotSupportedException();
        }

        void IComponentContainer.SetConfigurationContext(object pIUnkContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The only IComponentContainer member that does work; it forwards shutdown to the manager.
        /// </summary>
        void IComponentContainer.ShutdownComponents()
        {
            _manager.ShutdownComponents();
        }

        void IComponentContainer.UpdateLaunchDescription(string bstrCurrentName, object pIUnkLaunchDescription)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stored on the group manager, so every launcher under it shares one value.
        /// </summary>
        public object ContainerPointer
        {
            get
            {
                return _groupManager.ContainerPointer;
            }
            set
            {
                _groupManager.ContainerPointer = value;
            }
        }

        /// <summary>
        /// theComponentType must be "assembly file;type name". "Plugins.dll;My.Ns.Widget" splits
        /// into two parts and is created by ComponentFactory. A string with no ';' or with more
        /// than one yields default(T) without logging.
        /// </summary>
        public T CreateComponent<T>(string theComponentType)
        {
            var typeNameParts = theComponentType.Split(";".ToCharArray());
            if (typeNameParts.Length == 2)
            {
                return ComponentFactory.CreateInstance<T>(typeNameParts[0], typeNameParts[1]);
            }
            return default(T);
        }

        public bool IsDatasetsAvailable
        {
            get { return _groupManager.IsDatasetsAvailable; }
        }

        /// <summary>
        /// A process-wide registry; Register and Resolve use it rather than the component lookups
        /// above.
        /// </summary>
        public ServiceRegistry ServiceRegistry
        {
            get { return ServiceRegistry.Instance; }
        }

        public void Register<T>(T service)
        {
            ServiceRegistry.Instance.Register(service);
        }

        public T Resolve<T>()
        {
            return ServiceRegistry.Instance.Resolve<T>();
        }


        /// <summary>
        /// Runs the same search as QueryGlobalService, but a miss sets result to ENointerface and
        /// logs instead of throwing. ppIUnkService is then null.
        /// </summary>
        public void QueryGlobalService_r(ref Guid riid, out object ppIUnkService, out int result)
        {
            result = 0;
            if (!QueryService(ref riid, out ppIUnkService))
            {
                result = ENointerface;
            }
            if (result == ENointerface)
            {
                var stackTrace = new StackTrace(true);
                var messageStackTrace = GetTopEntries(stackTrace.ToString(), 10);
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(String.Format("QueryGlobalService_r failed: {0}. \nStackTrace:\n{1}", riid, messageStackTrace));
            }
        }

        /// <summary>
        /// Reports a miss through result instead of throwing, with the same logging as
        /// QueryComponentService.
        /// </summary>
        public void QueryComponentService_r(string pbstrComponentName, ref Guid riid, out object ppIUnkService, out int result)
        {
            result = 0;
            ppIUnkService = FindComponentService(pbstrComponentName, ref riid);
            if (ppIUnkService == null)
                result = ENointerface;
            if (result == ENointerface)
            {
                var stackTrace = new StackTrace(true);
                var messageStackTrace = GetTopEntries(stackTrace.ToString(), 10);
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(String.Format("QueryComponentService_r failed: {0}:{1}. \nStackTrace:\n{2}", pbstrComponentName, riid, messageStackTrace));
            }
        }

        public void EnumComponents_r(out IEnumUnknown ppIEnumUnk, out int result)
        {
            // The _r wrappers here set result to 0 and call the throwing versions, so an exception
            // from those still propagates.
            result = 0;
            EnumComponents(out ppIEnumUnk);
        }

        public void GetGlobalConfiguration_r(out object ppIUnk, out int result)
        {
            result = 0;
            GetGlobalConfiguration(out ppIUnk);
        }

        #endregion

        private List<object> RunningInstancesInAllGroups
        {
            get
            {
                // The group manager builds a new list on each access, so callers get a fresh list
                // per call.
                return _groupManager.RunningInstancesInAllGroups;
            }
        }

        private List<SystemComponentInfo> ComponentInfosInAllGroups
        {
            get
            {
                // Includes only components that have a running instance, so lookups by name or
                // interface ignore components that failed to create.
                return _groupManager.ComponentInfosInAllGroups;
            }
        }

        private static bool ComponentNameOk(string componentName)
        {
            // Rejects empty names and nested "LaunchGroup" sub-storages, which
            // ComponentGroupManager treats as groups rather than components.
            return !string.IsNullOrEmpty(componentName) && componentName != "LaunchGroup";
        }

        /// <summary>
        /// Tries the components of every group in order, then the interfaces this launcher
        /// implements, then group managers among the running instances. The first match wins, and
        /// ppIUnkService is null when all fail.
        /// </summary>
        private bool QueryService(ref Guid riid, out object ppIUnkService)
        {
            foreach (var components in ComponentInfosInAllGroups)
            {
                if ( true == components.QueryInterface(ref riid, out ppIUnkService) )
                    return true;
            }
            ppIUnkService = QueryMySelfForServiceByIid(riid);
            if (ppIUnkService != null)
                return true;
            ppIUnkService = QueryComponentGroupsForServiceByIid(ref riid);
            return ppIUnkService != null;
        }

        private object QueryComponentGroupsForServiceByType(Type serviceType)
        {
            // Only running instances that implement IComponentGroupManager are asked; the first
            // non-null answer is returned.
            foreach (var groupManager in RunningInstancesInAllGroups.OfType<IComponentGroupManager>())
            {
                var service = groupManager.GetServiceByType(serviceType);
                if (null != service)
                    return service;
            }
            return null;
        }

        private object QueryComponentGroupsForServiceByIid(ref Guid riid)
        {
            foreach (var groupManager in RunningInstancesInAllGroups.OfType<IComponentGroupManager>())
            {
                var service = groupManager.GetServiceByGuid(ref riid);
                if (null != service)
                    return service;
            }
            return null;
        }

        private object QueryMySelfForServiceByIid(Guid riid)
        {
            // Compares riid with the GUID of each interface the runtime type implements. On a
            // match it returns this launcher itself.
            var thisInterfaces = GetType().GetInterfaces();
            var supportsIid = thisInterfaces.Any(interf => interf.GUID == riid);
            if (false == supportsIid) return null;
            return this;
        }

        // Method will return null if component does not exist or interface not supported
        private object FindComponentService(string name, ref Guid riid)
        {
            // Find returns the first running component with that name, so a duplicate later in
            // group order is never reached.
            var component = ComponentInfosInAllGroups.Find(comp => comp.Name == name);
            if (component == null)
                return null;
            object ppIUnkService;
            if (component.QueryInterface(ref riid, out ppIUnkService))
                return ppIUnkService;
            return null;
        }

        private static string GetTopEntries(string trace,int maxEntryCount)
        {
            // Keeps at most maxEntryCount lines. With maxEntryCount 10, a 25-line trace gives its
            // first 10 lines, and a 4-line trace comes back whole because Math.Min caps the count
            // at 4.
            var entries = trace.Split("\n".ToCharArray());
            return string.Join("\n", entries, 0,Math.Min(entries.Count(),maxEntryCount));
        }
    }
}
