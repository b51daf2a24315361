/*
 * Reads a set of system components from the Components configuration section into one shared list
 * and exposes them through many COM-style and managed interfaces. LoadComponentLaunchInformation
 * fills that list and sorts it by StartOrder. CreateComponents, LoadConfiguration,
 * AcquireServices, Start, Stop and ReleaseServices each walk the list, so they do nothing until it
 * has been loaded. A component that reports failure sets _launchError without stopping the others,
 * and callers read the outcome through LaunchFailed. Service lookups by GUID or Type search the
 * components first, then the manager or launcher itself, then every running
 * IComponentGroupManager; Register and Resolve keep a separate type-keyed registry that can fall
 * back to a MEF container.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Collections;
using System;

namespace Lornevia.ComponentManagement.ComponentManager
{
    /// <summary>
    /// Class that provides component information. This class implements Lornevia.CommonAndInterfaces.InteropInterfaces.IComponentIntegrator
    /// The information is read from the Components section in the configuration file.
    /// </summary>
    internal class ComponentLauncher : IComponentIntegrator, IComponentIntegrator2, IComponentIntegratorDN, IComponentManagerInfo2, IInstallationControl, IInstallationInfo4, IInstallationInfo3, IInstallationInfo2, IInstallationInfo, IObjectInfo, IServiceProvider, IComponentManager, IComponentInfo, IPersistStateDN, IContainerPointer, IComponentContainer, IComponentFactoryM, IDatasetsAvailability, IServiceRepository
    {
        /// <summary>
        /// HRESULT stored in result by the _r methods and raised through
        /// Marshal.ThrowExceptionForHR when a named component or a requested interface cannot be
        /// found.
        /// </summary>
        private const int E_NOINTERFACE = -2147467262;

        /// <summary>
        /// Owning manager; it supplies the installation paths and the global parameter storage, and
        /// GetService hands it out for IComponentLauncher and IComponentFactoryM requests.
        /// </summary>
        private ComponentManager _manager;
        /// <summary>
        /// If an error occured during the launch of the components, this will be set to true.
        /// This result is then reported back to the caller of the Launch method
        /// </summary>
        private bool _launchError;

        /// <summary>
        /// The list of SystemComponentInfo objects.
        /// </summary>
        private List<SystemComponentInfo> _components = new List<SystemComponentInfo>();

        /// <summary>
        /// The package manager is named ComponentManager
        /// </summary>
        private string _name = "ComponentManager";
        /// <summary>
        /// Carries the description of the component manager
        /// </summary>
        private string _description = "Manages components";
        /// <summary>
        /// Backing value shared by IObjectInfo.ID and IComponentInfo.Id, so setting either changes
        /// both.
        /// </summary>
        private int _id;
        /// <summary>
        /// Stored and returned unchanged through the ContainerPointer property.
        /// </summary>
        private object _containerPointer;
        /// <summary>
        /// Registry for Register and Resolve, keyed by the generic type argument used at
        /// registration.
        /// </summary>
        private readonly IDictionary<object, object> _services;

        internal ComponentLauncher(ComponentManager mgr)
        {
            _manager = mgr;
            _services = new Dictionary<object, object>();
        }

        /// <summary>
        /// Creates instances of the SystemComponentInfo object
        /// </summary>
        /// <returns>True in case of success</returns>
        internal bool CreateComponents(string binFolder)
        {
            // Runs over _components in their sorted start order.
            try
            {
                _components.ForEach(
                    sci =>
                    {
                        // A null instance marks the launch as failed but lets the remaining
                        // components still be created.
                        if (sci.CreateInstance(binFolder) == null)
                        {
                            _launchError = true;
                        }
                    });
                // True means no exception escaped; whether individual components failed is
                // reported only through LaunchFailed.
                return true;
            }
            catch (Exception x)
            {
                // An exception ends the loop, so components after the one that threw are not
                // created.
                MessageLogger.LogMessage(x.ToString(), MessageType.Debug);
                _launchError = true;
                return false;
            }
        }

        /// <summary>
        /// Loads the configuration for all instances of the system components
        /// </summary>
        /// <param name="stg">The configuration storage for all components</param>
        /// <returns>True in case of success</returns>
        internal bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            // Updated before each call so the catch block can name the component that threw; it is
            // declared outside the lambda so the handler can read it.
            string componentName = string.Empty;
            try
            {
                _components.ForEach(
                    sci =>
                    {
                        componentName = sci.Name;
                        // A false result is recorded but does not stop the remaining components
                        // from loading their configuration.
                        if (!sci.LoadConfiguration(stg))
                        {
                            _launchError = true;
                        }
                    });
                return true;
            }
            catch (Exception x)
            {
                MessageLogger.LogMessage(string.Format("Unhandeled exception occured in the component '{0}' during call to LoadConfiguration()", componentName), MessageType.Debug);
                MessageLogger.LogMessage(x.ToString(),MessageType.Debug);
                _launchError = true;
                return false;
            }
        }

        /// <summary>
        /// Acquires the components services required by each SystemComponentInfo object
        /// </summary>
        /// <returns>True in case of success</returns>
        internal bool AcquireServices()
        {
            // Holds the name of the component being processed so the log message identifies which
            // one threw.
            string componentName = string.Empty;
            try
            {
                _components.ForEach(
                    sci =>
                    {
                        componentName = sci.Name;
                        // Passing this lets each component obtain its services through the
                        // launcher's own service lookup methods.
                        if (!sci.AcquireServices(this))
                        {
                            _launchError = true;
                        }
                    });
                return true;
            }
            catch (Exception x)
            {
                MessageLogger.LogMessage(string.Format("Unhandeled exception occured in the component '{0}' during call to AcquireServices()", componentName), MessageType.Debug);
                MessageLogger.LogMessage(x.ToString(), MessageType.Debug);
                _launchError = true;
                return false;
            }
        }

        /// <summary>
        /// Starts each SystemComponentInfo object
        /// </summary>
        internal void Start()
        {
            string componentName = string.Empty;
            try
            {
                // Components start in ascending StartOrder, as set by the sort in
                // LoadComponentLaunchInformation.
                _components.ForEach(
                    sci =>
                    {
                        componentName = sci.Name;
                        if (!sci.Start())
                        {
                            _launchError = true;
                        }
                    });
            }
            catch (Exception x)
            {
                // Start returns nothing, so an exception is reported only through the log and
                // LaunchFailed.
                MessageLogger.LogMessage(string.Format("Unhandeled exception occured in the component '{0}' during call to Start()", componentName), MessageType.Debug);
                MessageLogger.LogMessage(x.ToString(), MessageType.Debug);
                _launchError = true;
            }
        }

        /// <summary>
        /// Loads the subsection of all components launch group information
        /// </summary>
        /// <param name="stg">The system configuration storage</param>
        /// <returns>True in case of success</returns>
        internal bool LoadComponentLaunchInformation(IHierarchicalParameterStg stg)
        {
            // componentsStg is the caller's storage object itself, so NavigateDown moves the
            // caller's position; the NavigateUp call below restores it.
            var componentsStg = stg;
            // Without a Components section the list is left unchanged and the method still returns
            // true.
            if (componentsStg.NavigateDown("Components"))
            {
                foreach(var componentName in componentsStg.GetSubStgs())
                {
                    // Empty names and the Launch groups subsection are skipped, so only real
                    // component entries are parsed.
                    if(ComponentNameOK(componentName))
                    {
                        var sci = new SystemComponentInfo(componentName, componentsStg);
                        // Entries with invalid launch information are logged and dropped, so later
                        // steps never see them.
                        if(sci.IsLaunchInfoValid)
                        {
                            _components.Add(sci);
                        }
                        else
                        {
                            MessageLogger.LogMessage("Component launch information is not valid: " + sci.ToString(), MessageType.Debug);
                        }
                    }
                }
                componentsStg.NavigateUp();
                // Orders components by ascending StartOrder; for example, orders 20, 5 and 10
                // become 5, 10, 20. List.Sort is not stable, so entries with equal StartOrder have
                // no guaranteed relative order.
                _components.Sort((x,y) =>
                    {
                        long xStartOrder = x.StartOrder;
                        long yStartOrder = y.StartOrder;
                        if (xStartOrder == yStartOrder)
                        {
                            return 0;
                        }
                        // This test is reached only when the two orders differ, so it acts as a
                        // strict less-than.
                        if (xStartOrder <= yStartOrder)
                        {
                            return -1;
                        }
                        return 1;
                    });                
            }
            return true;
        }

        /// <summary>
        /// Becomes true if any lifecycle step met a failing component or an exception, and it is
        /// never reset to false.
        /// </summary>
        internal bool LaunchFailed
        {
            get
            {
                return _launchError;
            }
        }


        internal static bool LoadGroupLaunchInformation()
        {
            return true;
        }

        /// <summary>
        /// Rejects null, empty, and the Launch groups subsection name, which shares the Components
        /// level with the component entries.
        /// </summary>
        private static bool ComponentNameOK(string componentName)
        {
            if(string.IsNullOrEmpty(componentName))
            {
                return false;
            }
            if(componentName=="Launch groups")
            {
                return false;
            }
            return true;
        }

        internal bool Stop()
        {
            try
            {
                // Reverses the shared list in place so components stop in the opposite order to
                // their start. The list stays reversed afterwards, so ReleaseServices and later
                // enumerations also see it in reverse.
                _components.Reverse();
                foreach (var component in _components)
                {
                    // An exception here skips the remaining components and makes the method return
                    // false.
                    component.Stop();
                }
                return true;
            }
            catch (Exception x)
            {
                MsgLog.LogDebugMessage(x.ToString());
                return false;
            }
        }

        internal bool ReleaseServices()
        {
            try
            {
                // Walks the list in its current order, which is the reversed start order if Stop
                // has already run.
                foreach (var component in _components)
                {
                    component.ReleaseServices();
                }
                return true;
            }
            catch (Exception x)
            {
                MsgLog.LogDebugMessage(x.ToString());
                return false;
            }
        }

        void IComponentIntegrator2.EnumComponents(out IEnumUnknown ppIEnumUnk)
        {
            // Casting to the base interface routes the call to its explicit implementation, so
            // both interfaces share one enumeration.
            IComponentIntegrator componentIntegrator = this;
            componentIntegrator.EnumComponents(out ppIEnumUnk);
        }

        void IComponentIntegrator2.GetGlobalConfiguration(out object ppIUnk)
        {
            // Hands out the raw storage object behind the manager's global parameter storage
            // rather than the wrapper.
            ppIUnk = _manager.GlobalParameterStorage.RawSTG;
        }

        void IComponentIntegrator2.QueryComponentService(string pbstrComponentName, ref Guid riid, out object ppIUnkService)
        {
            IComponentIntegrator componentIntegrator = this;
            componentIntegrator.QueryComponentService(pbstrComponentName, ref riid, out ppIUnkService);
        }

        void IComponentIntegrator2.QueryGlobalService(ref Guid riid, out object ppIUnkService)
        {
            if (!QueryService(ref riid, out ppIUnkService))
            {
                // Unlike IComponentIntegrator.QueryGlobalService, this version raises a
                // COMException with its own HRESULT rather than the E_NOINTERFACE value.
                throw new COMException("Interface not found", unchecked((int)0x80040005));
            }
        }

        void IComponentIntegrator.EnumComponents(out IEnumUnknown ppIEnumUnk)
        {
            // Includes every component's RunningInstance, including null ones for components that
            // were never created.
            var runningComponents = new List<object>();
            foreach (var sci in _components)
            {
                runningComponents.Add(sci.RunningInstance);
            }
            ppIEnumUnk = new IEnumUnknownImpl(runningComponents.GetEnumerator());
        }

        void IComponentIntegrator.QueryComponentService(string pbstrComponentName, ref Guid riid, out object ppIUnkService)
        {
            ppIUnkService = null;
            // Uses an exact, case-sensitive name match, and the first matching component wins.
            var sci = _components.Find(comp => comp.Name == pbstrComponentName);
            if (sci == null)
            {
                // Throws, so execution never reaches the QueryInterface call with a null sci.
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(E_NOINTERFACE, new IntPtr(-1));
            }
            
            if (!sci.QueryInterface(ref riid, out ppIUnkService))
            {
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(E_NOINTERFACE, new IntPtr(-1));
            }
        }

        void IComponentIntegrator.QueryGlobalService(ref Guid riid, out object ppIUnkService)
        {
            if (!QueryService(ref riid, out ppIUnkService))
            {
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(E_NOINTERFACE, new IntPtr(-1));
            }
        }

        string IInstallationInfo.ConfigStoragePath
        {
            get { return _manager.ConfigStoragePath; }
        }

        string IInstallationInfo.InstallationRootCatalog
        {
            get { return _manager.InstallationRootCatalog; }
        }

        /// <summary>
        /// The IInstallationInfo2, 3 and 4 members forward to the IInstallationInfo or
        /// IInstallationInfo2 implementations, so every interface version returns the same manager
        /// values.
        /// </summary>
        string IInstallationInfo2.ConfigStoragePath
        {
            get { return ((IInstallationInfo) this).ConfigStoragePath; }
        }

        string IInstallationInfo2.InstallationRootCatalog
        {
            get { return ((IInstallationInfo) this).InstallationRootCatalog; }
        }

        string IInstallationInfo2.ApplicationDataRootCatalog
        {
            get { return _manager.ApplicationDataRootCatalog; }
        }

        string IInstallationInfo3.InstallationRootCatalog
        {
            get { return ((IInstallationInfo) this).InstallationRootCatalog; }
        }

        string IInstallationInfo3.ApplicationDataRootCatalog
        {
            get { return ((IInstallationInfo2) this).ApplicationDataRootCatalog; }
        }

        string IInstallationInfo3.ApplicationDocumentsRootCatalog
        {
            get { return _manager.ApplicationDocumentsRootCatalog; }
        }

        string IInstallationInfo3.ConfigStoragePath
        {
            get { return ((IInstallationInfo) this).ConfigStoragePath; }
        }

        string IInstallationInfo4.InstallationRootCatalog
        {
            get { return ((IInstallationInfo) this).InstallationRootCatalog; }
        }

        string IInstallationInfo4.ApplicationDataRootCatalog
        {
            get { return ((IInstallationInfo2) this).ApplicationDataRootCatalog; }
        }

        string IInstallationInfo4.ApplicationDocumentsRootCatalog
        {
            get { return _manager.ApplicationDocumentsRootCatalog; }
        }

        string IInstallationInfo4.ConfigStoragePath
        {
            get { return ((IInstallationInfo) this).ConfigStoragePath; }
        }

        string IInstallationInfo4.ConfigSettingsRootCatalog
        {
            get { return _manager.ConfigSettingsRootCatalog; }
        }

        bool IComponentManagerInfo2.ApplicationStartState
        {
            get { throw new NotImplementedException(); }
        }

        double IComponentManagerInfo2.ApplicationStartTime
        {
            get { throw new NotImplementedException(); }
        }

        void IInstallationControl.ButtonPushed(string bstrButton)
        {
            throw new NotImplementedException();
        }

        string IInstallationControl.GetEnvVal(string bstrEnvName)
        {
            // Returns null when the variable is not set in the process environment.
            return Environment.GetEnvironmentVariable(bstrEnvName);
        }

        void IInstallationControl.SetEnvVal(string bstrEnvName, object vEnvVal)
        {
            // The value is converted with ToString, so a null vEnvVal throws a
            // NullReferenceException; the change affects only the current process.
            Environment.SetEnvironmentVariable(bstrEnvName, vEnvVal.ToString());
        }

        string IObjectInfo.CLSID
        {
            get { throw new NotImplementedException(); }
        }

        string IObjectInfo.Description
        {
            get { return _description; }
            set { _description = value; }
        }

        void IObjectInfo.EnumSubObjects(out object ppIUnkEnum)
        {
            // Unlike IComponentInfo.Children, components without a running instance are left out,
            // and the result is an ArrayList rather than an enumerator object.
            var al = new ArrayList();
            foreach (var sci in _components)
            {
                if (sci.RunningInstance != null)
                {
                    al.Add(sci.RunningInstance);
                }
            }
            ppIUnkEnum = al;
        }

        int IObjectInfo.ID
        {
            get { return _id; }
            set { _id = value; }
        }

        object IObjectInfo.MetaObject
        {
            get { throw new NotImplementedException(); }
        }

        string IObjectInfo.Name
        {
            get { return _name; }
            set { _name = value; }
        }

        object IObjectInfo.Owner
        {
            get { throw new NotImplementedException(); }
        }

        int IObjectInfo.SubObjectsCount
        {
            // Counts every configured component, including those without a running instance, so it
            // can exceed the number of entries EnumSubObjects returns.
            get { return _components.Count; }
        }

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Running components are searched first, so a component that implements the requested
            // type takes precedence over the manager and the launcher.
            foreach (var sci in _components)
            {
                if (serviceType.IsInstanceOfType(sci.RunningInstance))
                {
                    return sci.RunningInstance;
                }
            }
            // Both IComponentLauncher and IComponentFactoryM requests are answered with the
            // manager object, not with this launcher.
            if (serviceType == typeof(IComponentLauncher))
            {
                return _manager;
            }
            if (serviceType == typeof( IComponentFactoryM))
            {
                return _manager;
            }
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            // As a last resort, each IComponentGroupManager among the running components is asked
            // for the type; null is returned when none of them has it.
            return QueryComponentGroupsForServiceByType(serviceType);
        }

        private object QueryComponentGroupsForServiceByType(Type serviceType)
        {
            // Find service on type in ComponentGroupsManager
            foreach (var sci in _components)
            {
                // Components that are not group managers, including those with a null running
                // instance, fail the cast and are skipped.
                var cgm = sci.RunningInstance as IComponentGroupManager;
                if (cgm == null) continue;
                var serviceObject = cgm.GetServiceByType(serviceType);
                if (serviceObject != null)
                {
                    return serviceObject;
                }
            }
            return null;
        }

        private object QueryComponentGroupsForServiceByIid(ref Guid riid)
        {
            // Find service on IID in ComponentGroupsManager
            foreach (var sci in _components)
            {
                var cgm = sci.RunningInstance as IComponentGroupManager;
                if (cgm == null) continue;
                var serviceObject = cgm.GetServiceByGuid(ref riid);
                if (serviceObject != null)
                {
                    return serviceObject;
                }
            }
            return null;
        }

        private object QueryMySelfForServiceByIid(Guid riid)
        {
            // Find service on IID in the ComponentLauncher
            var interfaces = this.GetType().GetInterfaces();
            // Compares the requested IID with the GUID of each interface this class implements;
            // for COM interfaces that is the value from their Guid attribute.
            return interfaces.Any(interf => interf.GUID == riid) ? this : null;
        }

        #endregion

        #region IComponentManager Members

        object IComponentManager.Components
        {
            // Reuses the IComponentInfo.Children list, so null entries for components that were
            // not created are included.
            get { return ((IComponentInfo) this).Children; }
        }

        IHierarchicalParameterStg IComponentManager.GlobalParameterStorage
        {
            get { return _manager.GlobalParameterStorage; }
        }

        #endregion

        #region IComponentInfo Members

        /// <summary>
        /// Shares the _name field with IObjectInfo.Name, so a rename through either interface is
        /// seen by both.
        /// </summary>
        string IComponentInfo.Name
        {
            get { return _name; }
            set { _name = value; }
        }

        int IComponentInfo.Id
        {
            get { return _id; }
            set { _id = value; }
        }

        string IComponentInfo.Description
        {
            get { return _description; }
            set { _description = value; }
        }

        System.Collections.IEnumerable IComponentInfo.Children
        {
            get
            {
                // Create a list of the running component instances.
                var list = new List<object>();
                // A new list is built on each call, so changes to it do not affect _components.
                foreach (var sci in _components)
                {
                    list.Add(sci.RunningInstance);
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the first component with an exactly matching name; null means either no such
        /// component or one that has no running instance.
        /// </summary>
        object IComponentInfo.GetChildByName(string child)
        {
            foreach (var component in _components)
            {
                if (component.Name == child)
                {
                    return component.RunningInstance;
                }
            }
            return null;
        }
        #endregion

        #region IPersistStateDN Members

        void IPersistStateDN.LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Stays 0 even when individual components fail; only a context that is not an
            // IStructuredParameterStorageDN sets -1.
            result = 0;
            try
            {
                var stg = pUnkStateContext as IStructuredParameterStorageDN;
                if(null == stg)
                {
                    result = -1;
                    return;
                }
                _components.ForEach(
                    sci =>
                    {
                        try
                        {
                            object substate;
                            // Each component reads its state from the sub-key named after it, so
                            // the key layout depends on the component names.
                            stg.OpenKey_r(sci.Name, out substate);
                            if(!sci.LoadState(substate, persistStateFlag, pIUnkClientsEnum))
                            {
                                MessageLogger.LogMessage("Failed to load state for " + sci.Name, MessageType.Debug);
                            }
                        }
                        catch(Exception x)
                        {
                            MessageLogger.LogMessage(x.ToString(), MessageType.Debug);
                        }
                    });
            }
            catch(Exception)
            {
                MessageLogger.LogMessage("LoadState - Invalid input pointer - pUnkStateContext", MessageType.Debug);
            }
        }

        void IPersistStateDN.SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Same contract as LoadState_r: -1 only for an unusable context, and per-component
            // failures are only logged.
            result = 0;
            try
            {
                var stg = pUnkStateContext as IStructuredParameterStorageDN;
                if (null == stg)
                {
                    result = -1;
                    return;
                }
                _components.ForEach(
                    sci =>
                    {
                        try
                        {
                            object substate;
                            // Opens the component's own sub-key so each component's state is
                            // written to a separate key named after it.
                            stg.OpenKey_r(sci.Name, out substate);
                            if(!sci.SaveState(substate, persistStateFlag, pIUnkClientsEnum))
                            {
                                MessageLogger.LogMessage("Failed to save state for " + sci.Name, MessageType.Debug);
                            }
                        }
                        catch (Exception x)
                        {
                            MessageLogger.LogMessage(x.ToString(), MessageType.Debug);
                        }
                    });
            }
            catch(Exception)
            {
                MessageLogger.LogMessage("LoadState - Invalid input pointer - pUnkStateContext", MessageType.Debug);
            }
        }

        #endregion

        #region IComponentContainer Members

        void IComponentContainer.Add(object pIUnkLaunchDescription)
        {
            throw new NotImplementedException();
        }

        void IComponentContainer.EnumLaunchDescriptions(out object ppIUnkEnum)
        {
            throw new NotImplementedException();
        }

        void IComponentContainer.LaunchComponents(object pIUnkConfigurationContext)
        {
            throw new NotImplementedException();
        }

        void IComponentContainer.Remove(string bstrComponentName)
        {
            throw new NotImplementedException();
        }

        void IComponentContainer.SaveConfiguration(object pIUnkConfigurationContext)
        {
            throw new NotImplementedException();
        }

        void IComponentContainer.SetConfigurationContext(object pIUnkContext)
        {
            throw new NotImplementedException();
        }

        void IComponentContainer.ShutdownComponents()
        {
            // Shutdown is delegated to the manager rather than calling Stop and ReleaseServices
            // here directly.
            _manager.ShutdownComponents();
        }

        void IComponentContainer.UpdateLaunchDescription(string bstrCurrentName, object pIUnkLaunchDescription)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IContainerPointer Members

        public object ContainerPointer
        {
            get { return _containerPointer; }
            set { _containerPointer = value; }
        }

        #endregion

        #region IComponentFactoryM Members

        public T CreateComponent<T>(string theComponentType)
        {
            // Expects the text "file;type", for example "Plugin.dll;Plugin.Worker", which loads
            // Plugin.dll and creates Plugin.Worker. Any other number of parts, such as no
            // semicolon or two semicolons, returns default(T).
            var fileNameAndType = theComponentType.Split(";".ToCharArray());
            if (fileNameAndType.Length == 2)
            {
                return CreateInstance<T>(fileNameAndType[0], fileNameAndType[1]);
            }
            return default(T);
        }

        private static T CreateInstance<T>(string assemblyFileName, string classNamespace)
        {
            try
            {
                // LoadFrom resolves a relative file name against the current directory; a null
                // name uses the assembly that called this method.
                var a = null != assemblyFileName
                            ? System.Reflection.Assembly.LoadFrom(assemblyFileName)
                            : System.Reflection.Assembly.GetCallingAssembly();

                if (null != a)
                {
                    // Assembly.CreateInstance needs the full type name and returns null when the
                    // type is missing; the cast then yields null for reference types.
                    return (T)a.CreateInstance(classNamespace);
                }
            }
            catch (Exception x)
            {
                // Load, creation and cast errors are logged and turned into default(T), so callers
                // must check the result.
                MessageLogger.LogMessage("CreateInstance failed: " + (assemblyFileName ?? "null") + "; " + (classNamespace ?? "null") + x, MessageType.Debug);
            }
            return default(T);

        }

        #endregion

        #region IDatasetsAvailability Members

        public bool IsDatasetsAvailable { get; private set; }

        internal void InitDatasetsAvailability(IHierarchicalParameterStg configStg, IHierarchicalParameterStg globalStg)
        {
            // Defaults to false, so any early return leaves datasets unavailable.
            IsDatasetsAvailable = false;
            // An explicit UseDatasets value in the configuration storage takes precedence over the
            // application-name check.
            if (null != configStg && configStg.ContainsValue("UseDatasets"))
            {
                IsDatasetsAvailable = configStg.GetValue("UseDatasets", false);
                return;
            }

            if (null == globalStg)
            {
                return;
            }

            string appName = globalStg.GetValue("AppName", "");

            if (string.IsNullOrEmpty(appName))
            {
                return;
            }

            // Upper-casing makes the substring tests case-insensitive, so a lower-case form of a
            // listed token also matches.
            appName = appName.ToUpper();
            IsDatasetsAvailable = !string.IsNullOrEmpty(appName) &&
                (appName.Contains("ST2400") ||
                    appName.Contains("SN90") ||
                    appName.Contains("SA9510") ||
                    appName.Contains("SS2030"));
        }

        public void Register<T>(T service)
        {
            // Keyed by the static type argument, so Register<IFoo>(impl) is found only by
            // Resolve<IFoo>, and registering the same type twice throws ArgumentException from
            // Dictionary.Add.
            _services.Add(typeof(T), service);
        }

        public T Resolve<T>()
        {           
            try
            {
                // A direct registration always wins over the MEF container.
                if (_services.ContainsKey(typeof(T)))
                {
                    return (T)_services[typeof(T)];
                }

                // Without a direct registration, resolution falls back to a registered MEF
                // CompositionContainer; with no matching export the result is default(T).
                if (!_services.ContainsKey(typeof(CompositionContainer))) return default(T);

                var container = _services[typeof(CompositionContainer)] as CompositionContainer;
                // A registered entry that is not a CompositionContainer fails the as-cast and
                // yields default(T).
                return null == container ? default(T) : container.GetExportedValueOrDefault<T>();
            }
            catch (KeyNotFoundException)
            {
                return default(T);
            }
        }

        #endregion




        /// <summary>
        /// Returns the failure as an HRESULT in result instead of throwing; result is 0 when any
        /// search stage finds the interface.
        /// </summary>
        public void QueryGlobalService_r(ref Guid riid, out object ppIUnkService, out int result)
        {
            result = 0;
            if (!QueryService(ref riid, out ppIUnkService))
            {
                result = E_NOINTERFACE;
            }
        }

        /// <summary>
        /// Mirrors IComponentIntegrator.QueryComponentService but reports a missing component or
        /// interface through result rather than an exception.
        /// </summary>
        public void QueryComponentService_r(string pbstrComponentName, ref Guid riid, out object ppIUnkService, out int result)
        {
            result = 0;
            ppIUnkService = null;
            var sci = _components.Find(comp => comp.Name == pbstrComponentName);
            if (sci == null)
            {
                result = E_NOINTERFACE;
                return;
            }

            if (!sci.QueryInterface(ref riid, out ppIUnkService))
            {
                result = E_NOINTERFACE;
            }

        }

        public void EnumComponents_r(out IEnumUnknown ppIEnumUnk, out int result)
        {
            result = 0;
            // Like IComponentIntegrator.EnumComponents, null running instances are kept in the
            // enumeration.
            List<object> runningComponents = _components.Select(componentInfo => componentInfo.RunningInstance).ToList();

            ppIEnumUnk = new IEnumUnknownImpl(runningComponents.GetEnumerator());
        }

        public void GetGlobalConfiguration_r(out object ppIUnk, out int result)
        {
            result = 0;
            ppIUnk = _manager.GlobalParameterStorage.RawSTG;
        }

        private bool QueryService(ref Guid riid, out object ppIUnkService)
        {
            // The first component whose QueryInterface succeeds supplies the service, so list
            // order (start order, or reversed after Stop) decides between several providers.
            foreach (var sci in _components)
            {
                if (sci.QueryInterface(ref riid, out ppIUnkService))
                {
                    return true;
                }
            }
            // Also search for the requested interface in this component
            ppIUnkService = QueryMySelfForServiceByIid(riid);
            if (ppIUnkService != null)
            {
                return true;
            }
            // Also search for the requested interface in our IComponentGroupManager implementations
            ppIUnkService = QueryComponentGroupsForServiceByIid(ref riid);
            return ppIUnkService != null;
        }
    }
}
