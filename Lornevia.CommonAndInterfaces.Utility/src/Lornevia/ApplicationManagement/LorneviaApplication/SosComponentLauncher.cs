/*
 * Works out the storage folders and configuration files for an application from its arguments,
 * with optional command-line overrides, and loads and merges the static and dynamic XML
 * configurations. It then fills a global parameter storage and the shared ApplicationProperties,
 * loads a component manager from ComponentManager.dll and has it launch the configured components.
 * Both constructors call Initialize, so constructing the object runs the whole startup. The public
 * members that need the component manager go through _compMgr and do nothing, or return null, when
 * it could not be created. Read errors found during startup are collected and logged once, at the
 * end.
 */
namespace Lornevia.ApplicationManagement.LorneviaApplication
{
    using Lornevia.CommonAndInterfaces.Interop.DebugManager;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Logging;
    using RegistryStoreRestore;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Component launcher abstraction just to hide launch management.
    /// </summary>
    public class SosComponentLauncher
    {
        /// <summary>
        /// Null when Instantiator.CreateInstance returned null, which is why every public member
        /// checks it before use.
        /// </summary>
        private IComponentLauncher _compMgr;
        /// <summary>
        /// Static configuration, possibly merged with a -b file and with the dynamic configuration;
        /// stays null when loading returns null.
        /// </summary>
        private XmlStructuredStorage _configStorage;
        /// <summary>
        /// Built in memory at startup. It holds the application-level keys and copies of the
        /// configuration's top-level values.
        /// </summary>
        private XmlStructuredStorage _globalStorage;

        public IComponentLauncher ComponentManager
        {
            get { return _compMgr; }
        }

        /// <summary>
        /// Constructor to parse and launch components in xml configuration file.
        /// Using the same product and operational mode as the Sosine.
        /// </summary>
        /// <param name="applicationArguments">Where to store configuration , data, etc.</param>
        public SosComponentLauncher(ApplicationArguments applicationArguments)
        {
            // Without a command line, all four settings come from applicationArguments, no -b file
            // is merged, and detailed startup timing stays off.
            Initialize(applicationArguments, null);
        }

        /// <summary>
        /// Constructor to parse and launch components in xml configuration file.
        /// </summary>
        /// <param name="applicationArguments">Where to store configuration , data, etc.</param>
        /// <param name="commandLine">Command line arguments</param>
        public SosComponentLauncher(ApplicationArguments applicationArguments, CommandLineInterpreter commandLine)
        {
            Initialize(applicationArguments, commandLine);
        }

        /// <summary>
        /// Order matters: settings are resolved first, then paths, then static config, then dynamic
        /// config and the merge, then global storage and ApplicationProperties, and finally the
        /// launch, which needs all of them.
        /// </summary>
        private void Initialize(ApplicationArguments applicationArguments, CommandLineInterpreter commandLine)
        {
            string configSettingsRootPath = string.Empty;

            // A non-empty command-line value takes precedence; a missing or empty one falls back
            // to the matching applicationArguments property below.
            string commonAppDataFolder = commandLine != null ? commandLine.GetCommand("-commonAppDataFolder") : null;
            string productGroupId = commandLine != null ? commandLine.GetCommand("-productGroupId") : null;
            string marketSegment = commandLine != null ? commandLine.GetCommand("-marketSegment") : null;
            string parentProduct = commandLine != null ? commandLine.GetCommand("-parentProduct") : null;

            string configSettingsSubPath = "";
            string dataSubPath = "";
            string appDocumentsSubPath = "";

            string fileNamePath = string.Empty;
            if (string.IsNullOrEmpty(commonAppDataFolder))
            {
                commonAppDataFolder = applicationArguments.CommonAppDataFolder;
            }

            if (string.IsNullOrEmpty(productGroupId))
            {
                productGroupId = applicationArguments.ProductGroupId;
            }

            if (string.IsNullOrEmpty(marketSegment))
            {
                marketSegment = applicationArguments.MarketSegment;
            }

            if (string.IsNullOrEmpty(parentProduct))
            {
                parentProduct = applicationArguments.ParentProduct;
            }

            // Example: parentProduct "P" gives the config subpath "P_Settings\" and the data and
            // documents subpath "P\". With no parent product all three stay empty, and the
            // application folders sit directly under commonAppDataFolder.
            if (!string.IsNullOrEmpty(parentProduct))
            {
                configSettingsSubPath = parentProduct + "_Settings\\";
                dataSubPath = parentProduct + "\\";
                appDocumentsSubPath = parentProduct + "\\";
            }

            // for storage of dynamic configuration     
            if (!string.IsNullOrEmpty(applicationArguments.DynamicConfigurationFile))
            {
                // The data root is built only when a dynamic config file is named. Otherwise
                // fileNamePath stays empty, ApplicationDataRootPath is not set here, and the
                // component manager gets the installation root as its data catalog.
                fileNamePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }

            // Application Data directory
            if (!string.IsNullOrEmpty(fileNamePath))
            {
                // Example: folder "F", parent "P", application "A" gives
                // "<CommonApplicationData>\F\P\A".
                fileNamePath = fileNamePath + "\\" + commonAppDataFolder + "\\" + dataSubPath + applicationArguments.ApplicationName;
                ApplicationProperties.ApplicationDataRootPath = fileNamePath;
            }

            // Application Documents directory
            string docsFileNamePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            if (!string.IsNullOrEmpty(docsFileNamePath))
            {
                docsFileNamePath = docsFileNamePath + "\\" + commonAppDataFolder + "\\" + appDocumentsSubPath + applicationArguments.ApplicationName;
                ApplicationProperties.ApplicationDocumentsRootDir = docsFileNamePath;
            }

            // for configuration stuff
            configSettingsRootPath = ApplicationProperties.ApplicationRootPath + "\\" + configSettingsSubPath + applicationArguments.ApplicationName + "_Settings";

            // Example: root R, parent P, application A and file "c.xml" give
            // "R\P_Settings\A_Settings\c.xml".
            string configFileName = configSettingsRootPath + "\\" + applicationArguments.ConfigurationFile;
            List<string> errorsOnStartup = new List<string>();
            string errorsString;
            if (commandLine != null)
            {
                // The -b file is looked up in R\A_Settings, without the parent-product subpath. It
                // becomes the base and the normal file is merged into it. If the -b file fails to
                // load, _configStorage is null even when the normal file loaded.
                string extraConfigFileName = commandLine.GetCommand("-b");
                if (!string.IsNullOrEmpty(extraConfigFileName))
                {
                    string pathAndFilename = ApplicationProperties.ApplicationRootPath + "\\" + applicationArguments.ApplicationName + "_Settings\\" + extraConfigFileName;
                    _configStorage = XmlStructuredStorage.CreateFromFile(pathAndFilename, out errorsString);
                    // A non-empty error text is kept for CheckErrorsDuringStartup instead of
                    // stopping startup.
                    if (errorsString.Length > 0)
                    {
                        errorsOnStartup.Add(errorsString);
                    }

                    XmlStructuredStorage second = XmlStructuredStorage.CreateFromFile(configFileName, out errorsString);
                    if (errorsString.Length > 0)
                    {
                        errorsOnStartup.Add(errorsString);
                    }

                    if (second != null && _configStorage != null)
                    {
                        _configStorage.Merge(second);
                    }
                }
                else
                {
                    _configStorage = XmlStructuredStorage.CreateFromFile(configFileName, out errorsString);
                    if (errorsString.Length > 0)
                    {
                        errorsOnStartup.Add(errorsString);
                    }
                }
            }
            else
            {
                _configStorage = XmlStructuredStorage.CreateFromFile(configFileName, out errorsString);
                if (errorsString.Length > 0)
                {
                    errorsOnStartup.Add(errorsString);
                }
            }

            // Get dynamic configuration.
            XmlStructuredStorage dynamicConfigStorage = null;

            // The dynamic config lives in "<data root>\ConfigSettings", and that directory is
            // created if it is missing.
            if (!string.IsNullOrEmpty(applicationArguments.DynamicConfigurationFile))
            {
                string fileNamePathAndFile = fileNamePath;

                fileNamePathAndFile += "\\ConfigSettings";
                if (!Directory.Exists(fileNamePathAndFile))
                {
                    Directory.CreateDirectory(fileNamePathAndFile);
                }

                fileNamePathAndFile = fileNamePathAndFile + "\\" + applicationArguments.DynamicConfigurationFile;
                if (File.Exists(fileNamePathAndFile))
                {
                    dynamicConfigStorage = XmlStructuredStorage.CreateFromFile(fileNamePathAndFile, out errorsString);
                    if (errorsString.Length > 0)
                    {
                        errorsOnStartup.Add(errorsString);
                    }
                }
                else
                {
                    // A missing file is replaced by an empty storage that is saved at once, so the
                    // file exists on the next start.
                    dynamicConfigStorage = XmlStructuredStorage.CreateEmpty();
                    dynamicConfigStorage.Save(fileNamePathAndFile);
                }


                // Corrupt file? - for historical reasons dynamic configuration files could become unavailable
                if (dynamicConfigStorage == null)
                {
                    // Null here means the file existed but did not load. It is copied to
                    // ".Corrupted", overwriting any earlier copy, then replaced by an empty file.
                    // If that throws, the dynamic config stays null, so no merge or write-back
                    // happens.
                    MsgLog.LogDebugMessage("Failed to load dynamic config: " + fileNamePathAndFile);
                    try
                    {
                        if (File.Exists(fileNamePathAndFile))
                        {
                            File.Copy(fileNamePathAndFile, fileNamePathAndFile + ".Corrupted", true);
                            dynamicConfigStorage = XmlStructuredStorage.CreateEmpty();
                            dynamicConfigStorage.Save(fileNamePathAndFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgLog.LogDebugMessage("Failed to create empty dynamic config: " + fileNamePathAndFile + ": " + ex);
                        dynamicConfigStorage = null;
                    }
                }
            }


            // Support for merging configurations
            if (dynamicConfigStorage != null && _configStorage != null)
            {
                // These two subtrees are merged in Append mode under the given rules. The second
                // path ends in "*", and nodes outside both paths get Merge's handling without a
                // rule.
                List<MergeRule> rules = new List<MergeRule>()
                {
                    new MergeRule("ApplicationConfiguration\\OptionsManager\\InstalledOptions","License","Code",NodeMergeModeEnum.Append),
                    new MergeRule("ApplicationConfiguration\\TransceiverMgr\\InstalledTransceivers\\*","FrequencyPar","Frequency",NodeMergeModeEnum.Append)
                };
                
                string mergeErrorMessage;
                // A failed merge only logs a warning; startup goes on with _configStorage as Merge
                // left it.
                if (!_configStorage.Merge(dynamicConfigStorage, rules, out mergeErrorMessage))
                {
                    MsgLog.LogWarningMessage("Failed to merge dynamic and static config:" + mergeErrorMessage);
                }

                // The dynamic storage is attached to the static one only after the merge. This
                // pair is what SaveDynamicConfig later saves and sets to autosave.
                _configStorage.SetAssociatedWriteOnlyStorage(dynamicConfigStorage);

            }

            // Setup global storage - for now using the xml storage class.
            _globalStorage = XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // productGroupId and marketSegment are the resolved values, command line first, not
            // necessarily those in applicationArguments.
            _globalStorage.SetStrValue("RegPath", applicationArguments.RootRegistryPath);
            _globalStorage.SetStrValue("AppName", applicationArguments.ApplicationName);
            _globalStorage.SetStrValue("ProductGroupId", productGroupId);
            _globalStorage.SetStrValue("MarketSegment", marketSegment);

            // Runs after the four keys above are set, so a top-level config value with the same
            // name, such as "AppName", overwrites them in global storage.
            CopyApplicationLevelPropertiesToGlobalStorage();

            // The version is read from the "SystemInfo" key; null is passed when no configuration
            // loaded.
            ApplicationProperties.SetApplicationVersion(_configStorage != null ? _configStorage.OpenKey("SystemInfo") as IParamStg : null);
            ApplicationProperties.ApplicationInstance = applicationArguments.ApplicationInstance;
            ApplicationProperties.ApplicationName = applicationArguments.ApplicationName;
            ApplicationProperties.ConfigSettingsRootPath = configSettingsRootPath;
            ApplicationProperties.ProductGroupId = productGroupId;
            ApplicationProperties.MarketSegment = marketSegment;
            // Windows file time: UTC in 100-nanosecond ticks since 1601.
            ApplicationProperties.ApplicationStart = DateTime.UtcNow.ToFileTime();
            // If the component manager cannot be created, or no configuration was loaded, nothing
            // is launched and autosave stays off. Startup errors are still logged below.
            _compMgr = Instantiator.CreateInstance<IComponentLauncher>(ApplicationProperties.ApplicationBinPath + "\\ComponentManager.dll", "Lornevia.ComponentManagement.ComponentManager.ComponentManager");
            if (_compMgr != null && _configStorage != null)
            {

                // The three catalogs use the computed folders when they exist and fall back to
                // ApplicationRootPath when the path is empty.
                _compMgr.InstallationRootCatalog = ApplicationProperties.ApplicationRootPath;
                _compMgr.ApplicationDataRootCatalog = (string.IsNullOrEmpty(fileNamePath) ? ApplicationProperties.ApplicationRootPath : fileNamePath);
                _compMgr.ApplicationDocumentsRootCatalog = (string.IsNullOrEmpty(docsFileNamePath) ? ApplicationProperties.ApplicationRootPath : docsFileNamePath);

                _compMgr.ConfigSettingsRootCatalog = configSettingsRootPath;

                // Timing info is on only when a command line is given and "-t" is absent. Passing
                // "-t" (as "-t:1") turns it off.
                bool enabledDetailedStartupTimingInfo = commandLine != null && string.IsNullOrEmpty(commandLine.GetCommand("-t"));
                _compMgr.DisplayDetailedStartupTimingInfo = enabledDetailedStartupTimingInfo;

                // These casts throw InvalidCastException if the storage does not implement
                // IHierarchicalParameterStg.
                _compMgr.GlobalParameterStorage = (IHierarchicalParameterStg)_globalStorage;

                _compMgr.ConfigurationParameterStorage = (IHierarchicalParameterStg)_configStorage;
                // All catalogs, flags and storages are assigned before this call.
                _compMgr.LaunchComponents(ApplicationProperties.ApplicationBinPath);

                // Saves the dynamic config once after the launch, then turns autosave on for both
                // storages. When nothing was launched, neither autosave is enabled.
                SaveDynamicConfig(dynamicConfigStorage, _configStorage, true);
            }

            // Runs whether or not components were launched, so load errors are logged either way.
            CheckErrorsDuringStartup(errorsOnStartup);

        }


        /// <summary>
        /// Copies each top-level value name of the configuration into global storage as a string; a
        /// missing value becomes an empty string.
        /// </summary>
        private void CopyApplicationLevelPropertiesToGlobalStorage()
        {
            if (_configStorage == null) return;
            // Move system config to global config storage -> quite hard coupling, but need to be accessible by SOS Server containers
            foreach (string sysConfigTag in _configStorage.Values)
            {
                string value = _configStorage.GetStrValue(sysConfigTag, string.Empty);
                _globalStorage.SetStrValue(sysConfigTag, value);
            }
        }
        /// <summary>
        /// Either storage may be null and is then skipped. The SaveNow error text is not used, and
        /// AutoSaveChanges takes 1 or 0 rather than a bool.
        /// </summary>
        private void SaveDynamicConfig(IXmlStorageControl dynamicStorage, IXmlStorageControl staticStorage, bool autoSave)
        {
            if (dynamicStorage != null)
            {
                string errormessage;
                dynamicStorage.SaveNow(out errormessage);
                dynamicStorage.AutoSaveChanges = autoSave ? 1 : 0;
            }

            if (staticStorage != null)
            {
                staticStorage.AutoSaveChanges = autoSave ? 1 : 0;
            }
        }

        /// <summary>
        /// Retreive a reference to a component based on name and guid. 
        /// This exposes the component manager to the outside world, but so far only needed for Object Inspector GUI.
        /// </summary>
        /// <param name="name">Component name of component extension.</param>
        /// <param name="serviceID">ID - can be IID or SID.</param>
        /// <returns></returns>
        public object GetComponentByName(string name, Guid serviceID)
        {
            // Null whenever the component manager was not created or did not return a match.
            if (_compMgr != null)
                return _compMgr.GetComponentByName(name, serviceID);
            return null;
        }

        /// <summary>
        /// Loads the launched components' state, as the core's state manager does: the component
        /// manager's launcher (IPersistStateDN) hands each component the key named after it.
        /// </summary>
        /// <param name="stateContext">The state storage (IStructuredParameterStorageDN).</param>
        public void LoadState(object stateContext)
        {
            int result;
            // Asks the component manager, as an IServiceProvider, for its IComponentIntegrator
            // service and casts it to IPersistStateDN. If any step yields null, nothing is loaded.
            // The result code is discarded.
            var launcherState = (_compMgr as IServiceProvider)?.GetService(typeof(IComponentIntegrator)) as IPersistStateDN;
            launcherState?.LoadState_r(stateContext, 0, null, out result);
        }

        private void CheckErrorsDuringStartup(List<string> errorsList)
        {
            // A null or empty list logs nothing. Otherwise one warning with id "AAA1" is logged,
            // then each message at debug level.
            if (errorsList == null) return;
            if (errorsList.Count == 0) return;

            MsgLog.LogWarningMessageByID("AAA1", "Error reading configuration file", "");
            foreach (string errorMessage in errorsList)
            {
                MsgLog.LogDebugMessage(errorMessage);
            }
        }

        /// <summary>
        /// Open the SOS Object inspector window.
        /// </summary>
        public void OpenObjectInspector()
        {
            if (_compMgr != null)
            {
                // If no component answers this name and service ID, or it is not an IDebugManager,
                // nothing is shown.
                IDebugManager objectinspector = _compMgr.GetComponentByName("ObjectInspector", new Guid("34BB9DEF-4BA7-11D2-AC3E-0020AFDE78D0")) as IDebugManager;
                if (objectinspector != null)
                {
                    objectinspector.ShowComponentsDialog();
                }
            }
        }

    }
}
