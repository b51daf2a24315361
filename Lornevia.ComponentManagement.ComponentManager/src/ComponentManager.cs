/*
 * Acts as a COM-visible front end for launching components. Assigning a configuration storage
 * builds a group manager when the Components node has a LaunchGroup sub-storage, or a plain
 * launcher when it does not. Launch, shutdown, service lookup, container pointer and component
 * queries are then routed to whichever of the two exists. A launch logs its total time and then
 * flushes cached messages through the status sink found among the launched components. Assign the
 * configuration storage before the global storage, so that ConfigStoragePath is already known when
 * the global storage receives it, and call LaunchComponents before ShutdownComponents.
 */
using System;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ComponentManagement.ComponentManager
{
    /// <summary>
    /// The fixed GUID becomes the class's COM CLSID, so COM clients that create the manager by that
    /// identifier rely on it.
    /// </summary>
    [GuidAttribute("1ACEA58E-9788-4DEF-8A26-C8897EF73AE1")]
    [ComVisibleAttribute(true)]
    public class ComponentManager : IComponentLauncher, IServiceProvider, IContainerPointer, IComponentFactoryM
    {
        /// <summary>
        /// Static, so the DisplayTimingInformation setting is shared by every manager instance in
        /// the process.
        /// </summary>
        private static bool _displayTimingInformation = true;
        /// <summary>
        /// This is one timer for the whole process, shared by StartTimer and LogElapsedTime, so
        /// overlapping timed calls from several components disturb each other's intervals.
        /// </summary>
        private static readonly Timer Timer = new Timer();

        /// <summary>
        /// Holds the storage passed to ConfigurationParameterStorage; it stays null until that
        /// assignment, and most members need it.
        /// </summary>
        private IHierarchicalParameterStg _componentConfigStorage = null;
        /// <summary>
        /// Receives InstallationRootCatalog, ConfigStoragePath and every SystemInfo value copied
        /// from the configuration storage.
        /// </summary>
        private IHierarchicalParameterStg _globalApplicationStorage = null;
        private string _applicationDataRootCatalog;
        /// <summary>
        /// Read from the configuration storage's StoragePath during configuration and later written
        /// into the global storage.
        /// </summary>
        private string _configStoragePath;

        private string _applicationDocumentsRootCatalog;
        private string _configSettingsRootCatalog;

        /// <summary>
        /// Each InitializeConfigurationContext call creates only one of these two managers; the
        /// *Impl properties prefer the group manager when both are non-null.
        /// </summary>
        private ComponentLauncher _launcher = null; 
        private ComponentGroupManager _groupManager = null;


        //#################################################################################
        #region Public methods

        /// <summary>
        /// Get the storage used when intializing the managed component.
        /// The stoarage contains content specified in the systemconfig file.
        /// </summary>
        public IHierarchicalParameterStg ConfigurationParameterStorage
        {
            // Setting this storage builds the launcher or the group manager, so it must happen
            // before LaunchComponents, CreateComponent or any service lookup.
            set { InitializeConfigurationContext(value); }
            get { return _componentConfigStorage; }
        }

        /// <summary>
        /// Launch all defined components.
        /// </summary>
        /// <param name="binFolder"></param>
        /// <returns></returns>
        public bool LaunchComponents(string binFolder)
        {
            // Decided again from storage at each call, which matches the manager built at
            // configuration time only if the storage has not changed since.
            if (GroupsConfigPresent == false) return LaunchComps(binFolder);
            else return LaunchComponentsGroups(binFolder);
        }

        /// <summary>
        /// Shutdown all components.
        /// </summary>
        /// <returns></returns>
        public bool ShutdownComponents()
        {
            // Choosing by which manager exists shuts down what was actually built.
            if (_groupManager == null)
                return ShutdownComps();
            else
                return ShutdownComponentGroups();
        }

        /// <summary>
        /// Stored without checks and written into the global storage when GlobalParameterStorage is
        /// assigned.
        /// </summary>
        public string InstallationRootCatalog { get; set; }

        public string ApplicationDataRootCatalog
        {
            get { return _applicationDataRootCatalog; }
            // A non-empty path is created on disk if it is missing, so an invalid or inaccessible
            // path makes the setter itself throw; null or empty is only stored.
            set
            {
                _applicationDataRootCatalog = value;
                if (string.IsNullOrEmpty(_applicationDataRootCatalog) == false)
                {
                    if (Directory.Exists(_applicationDataRootCatalog) == false)
                    {
                        Directory.CreateDirectory(_applicationDataRootCatalog);
                    }
                }
            }
        }

        public string ConfigSettingsRootCatalog
        {
            get { return _configSettingsRootCatalog; }
            set
            {
                _configSettingsRootCatalog = value;
                if (string.IsNullOrEmpty(_configSettingsRootCatalog) == false)
                {
                    if (Directory.Exists(_configSettingsRootCatalog) == false)
                    {
                        Directory.CreateDirectory(_configSettingsRootCatalog);
                    }
                }
            }
        }

        public IHierarchicalParameterStg GlobalParameterStorage
        {
            get
            {
                return _globalApplicationStorage;
            }

            set
            {
                // Assigning null throws at the SetValue call below, after the field has already
                // been overwritten.
                _globalApplicationStorage = value;
                // Reads InstallationRootCatalog and ConfigStoragePath at the time of assignment,
                // so set those first.
                _globalApplicationStorage.SetValue("InstallationRootCatalog", InstallationRootCatalog);

                if (string.IsNullOrEmpty(ConfigStoragePath) == false)
                {
                    _globalApplicationStorage.SetValue("ConfigStoragePath", ConfigStoragePath);
                }

                // Also called from configuration setup, so the SystemInfo copy happens whichever
                // of the two storages is assigned last.
                CopySystemInfoFromConfigToGlobalStg();
            }
        }

        /// <summary>
        /// Every failure yields null, including the NullReferenceException raised inside the try
        /// when no manager exists yet.
        /// </summary>
        public object GetComponentByName(string name, Guid serviceId)
        {
            object integratedComponent = null;
            IComponentIntegrator integrator = ComponentIntegratorImpl;
            
           try
            {
                integrator.QueryComponentService(name, ref serviceId, out integratedComponent);
            }
            catch(Exception)
            {
                return null;
            }

           return integratedComponent;
        }

        public string ApplicationDocumentsRootCatalog
        {
            get { return _applicationDocumentsRootCatalog; }
            set
            {
                _applicationDocumentsRootCatalog = value;
                if (string.IsNullOrEmpty(_applicationDocumentsRootCatalog) == false)
                {
                    if (Directory.Exists(_applicationDocumentsRootCatalog) == false)
                    {
                        Directory.CreateDirectory(_applicationDocumentsRootCatalog);
                    }
                }
            }
        }

        public bool DisplayDetailedStartupTimingInfo
        {
            get { return _displayTimingInformation; }
            set { _displayTimingInformation = value; }
        }
        #endregion

        /// <summary>
        /// Returns null before configuration, when neither manager exists.
        /// </summary>
        public object GetService(Type serviceType)
        {
            IServiceProvider integrator = ServiceProviderImpl;
            if (integrator == null) return null;

            return integrator.GetService(serviceType);
        }

        /// <summary>
        /// Before configuration, the getter returns null and the setter silently drops the value.
        /// </summary>
        public object ContainerPointer
        {
            get
            {
                IContainerPointer icp = ContainerPointerImpl;
                if (icp == null) return null;
                return icp.ContainerPointer;
            }
            set
            {
                IContainerPointer icp = ContainerPointerImpl;
                if (icp != null) icp.ContainerPointer = value;
            }
        }

        public T CreateComponent<T>(string theComponentType)
        {
            // Throws NullReferenceException in group mode or before configuration, when no plain
            // launcher exists.
            return _launcher.CreateComponent<T>(theComponentType);
        }

        /// <summary>
        /// Empty until a configuration storage is assigned; the global storage setter copies it
        /// only when it is non-empty.
        /// </summary>
        internal string ConfigStoragePath
        {
            get { return _configStoragePath; }
        }

        #region Internal methods
        internal static void StartTimer()
        {
            Timer.Start();
        }

        /// <summary>
        /// The p string must use only placeholder {0}; a higher index makes string.Format throw,
        /// and formatting runs even when display is off.
        /// </summary>
        internal static void LogElapsedTime(string p)
        {
            // Elapsed resets the start point, so consecutive calls measure consecutive intervals.
            int ms = Timer.Elapsed();
            // The format string takes the milliseconds as {0}, for example "took {0} ms" with 42
            // gives "took 42 ms".
            string msg = string.Format(CultureInfo.InvariantCulture, p, ms);
            if (_displayTimingInformation == true)
            {
                MessageLogger.LogMessage(msg, MessageType.Debug);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// A null context throws at StoragePath. LoadSettings runs before the manager is built, so
        /// the timing flag is already set when launch information loads. The method always returns
        /// true.
        /// </summary>
        private bool InitializeConfigurationContext(IHierarchicalParameterStg context)
        {
            _componentConfigStorage = context;
            _configStoragePath = _componentConfigStorage.StoragePath;

            LoadSettings(_componentConfigStorage);

            if (GroupsConfigPresent == true)
            {
                _groupManager = new ComponentGroupManager(this);
                // The as cast yields null when the storage lacks IHierarchicalParameterStg2, and
                // that null is passed on unchanged.
                _groupManager.LoadComponentLaunchInformation(_componentConfigStorage as IHierarchicalParameterStg2);
            }
            else
            {
                _launcher = new ComponentLauncher(this);
                _launcher.LoadComponentLaunchInformation(_componentConfigStorage);
            }

            CopySystemInfoFromConfigToGlobalStg();

            return true;
        }

        private bool GroupsConfigPresent
        {
            get
            {
                // Needs a configured storage; reading this before ConfigurationParameterStorage is
                // set throws.
                if (ConfigurationParameterStorage.NavigateDown("Components") == false) return false;
                // The direct cast throws InvalidCastException if the storage lacks
                // IHierarchicalParameterStgForCom, and the NavigateUp below is then skipped.
                bool containsGroup = ((IHierarchicalParameterStgForCom)ConfigurationParameterStorage).ContainsSubStg("LaunchGroup");
                // Navigating back up restores the root level, so later reads of the storage start
                // from the same node.
                ConfigurationParameterStorage.NavigateUp();

                return containsGroup;
            }
        }

        /// <summary>
        /// Each step runs only after the previous one has finished for all components: creation,
        /// configuration, service acquisition, then start. The local timer measures the whole
        /// sequence from its construction.
        /// </summary>
        private bool LaunchComps(string binFolder)
        {
            Timer timer = new Timer();
            // The launcher gets a clone of only the Components sub-storage, while
            // LoadConfiguration below receives the full storage.
            _launcher.InitDatasetsAvailability(ConfigurationParameterStorage.Clone("Components"), GlobalParameterStorage);
            _launcher.CreateComponents(binFolder);
            _launcher.LoadConfiguration(this._componentConfigStorage);
            _launcher.AcquireServices();

            _launcher.Start();
            // A failed launch still goes on to log timing and flush messages, so cached messages
            // are not lost; only the return value reports the failure.
            if (_launcher.LaunchFailed)
            {
                MsgLog.LogErrorMessageByID("ADE1", "LaunchComponents - Error(s) occurred (see the debug log for detailed info)", "");
            }

            MessageLogger.LogMessage("Startup timing info ==> Launching of components took a total of " + timer.Total().ToString(CultureInfo.InvariantCulture) + " ms", MessageType.Debug);
            // The status sink exists only after launch, so cached messages are flushed only now.
            MsgLog.Initialize(_launcher.GetService(typeof(IStatusMessageSink3)));
            MessageLogger.RegisterCachedMessages();

            return (_launcher.LaunchFailed == false);
        }

        /// <summary>
        /// The group manager performs creation through start in a single call, with the same
        /// failure logging and message flush as the plain path.
        /// </summary>
        private bool LaunchComponentsGroups(string binFolder)
        {
            Timer timer = new Timer();
            _groupManager.InitDatasetsAvailability(ConfigurationParameterStorage.Clone("Components"), GlobalParameterStorage);
            _groupManager.LaunchComponents(binFolder, this._componentConfigStorage);

            if (_groupManager.LaunchFailed)
            {
                MsgLog.LogErrorMessageByID("ADE1", "LaunchComponents - Error(s) occurred (see the debug log for detailed info)", "");
            }

            MessageLogger.LogMessage("Startup timing info ==> Launching of components took a total of " + timer.Total().ToString(CultureInfo.InvariantCulture) + " ms", MessageType.Debug);
            MsgLog.Initialize(_groupManager.GetService(typeof(IStatusMessageSink3)));
            MessageLogger.RegisterCachedMessages();

            return (_groupManager.LaunchFailed == false);
        }

        private bool ShutdownComps()
        {
			MsgLog.LogDebugMessage("ShutdownComponents, before Stop");
            // Components are stopped before their services are released, the reverse of startup.
            _launcher.Stop();

			MsgLog.LogDebugMessage("ShutdownComponents, before ReleaseServices");
            _launcher.ReleaseServices();

            return true;
        }

        private bool ShutdownComponentGroups()
        {
            if (_groupManager == null)
                return true;


            return _groupManager.ShutdownComponents();
        }

        /// <summary>
        /// This method is static and writes the static flag, so the storage configured last decides
        /// timing output for every instance. A missing key keeps the current value, which starts as
        /// true.
        /// </summary>
        private static bool LoadSettings(IHierarchicalParameterStg stg)
        {
            if (stg.NavigateDown("Components") == true)
            {
                _displayTimingInformation = stg.GetValue("DisplayTimingInformation", _displayTimingInformation);

                stg.NavigateUp();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The method returns without copying unless both storages are set and a SystemInfo clone
        /// exists. For example, a SystemInfo entry Site=North becomes the global key Site with the
        /// value North.
        /// </summary>
        private void CopySystemInfoFromConfigToGlobalStg()
        {
            if(ConfigurationParameterStorage == null)
            {
                return;
            }

            if(this.GlobalParameterStorage == null)
            {
                return;
            }

            IHierarchicalParameterStg stg = ConfigurationParameterStorage.Clone("SystemInfo");
            if(stg == null)
            {
                return;
            }

            foreach(string key in stg.GetValues())
            {
                string value = stg.GetValue(key, "");
                // SystemInfo values are copied as strings and overwrite keys already present in
                // the global storage.
                GlobalParameterStorage.SetValue(key, value);
            }
        }

        private IContainerPointer ContainerPointerImpl
        {
            get
            {
                // The group manager wins when both exist; only one is created per configuration.
                IContainerPointer p = _groupManager;
                if (p == null) p = _launcher;
                return p;
            }
        }

        /// <summary>
        /// Follows the same preference as ContainerPointerImpl and returns null before
        /// configuration.
        /// </summary>
        private IServiceProvider ServiceProviderImpl
        {
            get
            {
                IServiceProvider p = _groupManager;
                if (p == null) p = _launcher;
                return p;
            }
        }

        /// <summary>
        /// Follows the same preference; the null result before configuration is handled by
        /// GetComponentByName's catch.
        /// </summary>
        private IComponentIntegrator ComponentIntegratorImpl
        {
            get
            {
                IComponentIntegrator i = _groupManager;
                if (i == null) i = _launcher;
                return i;
            }
        }

        #endregion
    }

    /// <summary>
    /// A millisecond stopwatch built on DateTime.Now with two reference points: a moving one for
    /// intervals and a fixed one for totals.
    /// </summary>
    class Timer
    {
        private DateTime start;
        private DateTime first;

        internal Timer()
        {
            // first keeps the construction time for Total, while start moves with each Elapsed.
            first = start = DateTime.Now;
        }

        /// <summary>
        /// Resets only the interval start; Total still measures from construction.
        /// </summary>
        internal void Start()
        {
            start = DateTime.Now;
        }

        internal int Elapsed()
        {
            DateTime end = DateTime.Now;
            TimeSpan tDiff = end.Subtract(start);
            start = end;
            // Truncated to whole milliseconds, and DateTime.Now makes it follow system clock
            // changes.
            return (int)tDiff.TotalMilliseconds;
        }

        /// <summary>
        /// For example, if the timer is created at 0 ms and Elapsed is called at 30 ms and 50 ms,
        /// Total at 80 ms returns 80, since first never moves.
        /// </summary>
        internal int Total()
        {
            DateTime end = DateTime.Now;
            TimeSpan tDiff = end.Subtract(first);  
            return (int)tDiff.TotalMilliseconds;
        }
    }
}
