using System;
using System.Collections.Generic;
using System.Reflection;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses
{
    /// <summary>
    /// Base class with functionality that are basic for all types of collectors
    /// 1 collector is responsible for 1 sample rate, ex. WBT or PerRaw
    /// </summary>
    public class BaseCollector : ICollector, IOperationControlObserver, IObjectRunControl, IPersistState, IObjectInfo
    {
        /// <summary>
        /// EnumType starts as null, so LoadConfiguration adds no available output types until a
        /// derived collector assigns an enum type.
        /// </summary>
        public BaseCollector()
        {
            EnumType = null;
            CollectorConfiguration = new CollectorConfiguration();
        }
        public List<IBaseOutput> ListOfOutputDestinations { get; } = new List<IBaseOutput>();

        protected ParameterProxySet ParameterSet;

        protected const string ServerApplicationPrefix = "Local";

        protected ServiceLocator ServiceLocator;

        /// <summary>
        /// This is stored by AcquireServices and passed to every FileOutput or PortOutput created
        /// later. Outputs created before AcquireServices runs receive null.
        /// </summary>
        private object _pUnkRunContext;

        // internal reference variables
        private static ISounderOutputManager _iSounderOutputManager;

        /// <summary>
        /// These four proxies are initialized and subscribed only once per operation, in
        /// StartOperation. TerminateOperation detaches them again.
        /// </summary>
        private readonly StringParameterProxy _filePathParameterProxy = new StringParameterProxy();
        private readonly IntParameterProxy _fileMaxSizeParameterProxy = new IntParameterProxy();
        private readonly IntParameterProxy _recordRawParameterProxy = new IntParameterProxy();
        private readonly IntParameterProxy _recordProcessedParameterProxy = new IntParameterProxy();

        // helper variables keeping track of the operation state
        private bool _operationStarted;
        private bool _replay;
        private string _files;

        // debugging
        public int Debug;

        // property-based variables 
        public string DataTypeName
        {
            get { return CollectorConfiguration.DataTypeName; }
            set { CollectorConfiguration.DataTypeName = value; }
        }

        public BaseOutputConfiguration[] ConfiguredOutputConfigurations
        {
            get { return CollectorConfiguration.ConfiguredOutputConfigurations; }
            set { CollectorConfiguration.ConfiguredOutputConfigurations = value; }
        }

        public List<string> AvailableOutputTypes
        {
            get { return CollectorConfiguration.AvailableOutputTypes; }
            set { CollectorConfiguration.AvailableOutputTypes = value; }
        }

        public string FilePath
        {
            get { return CollectorConfiguration.FilePath; }
            set { CollectorConfiguration.FilePath = value; }
        }

        public int FileSizeMb
        {
            get { return CollectorConfiguration.FileSizeMb; }
            set { CollectorConfiguration.FileSizeMb = value; }
        }

        public CollectorConfiguration CollectorConfiguration { get; set; }

        // create the output to the destination. If we are currently running, then start it also.
        private void CreateOutputToDestination(IBaseOutput outputDestination)
        {
            // Only File and Port destinations get an Output object here. For any other destination
            // the Output property is left as it was.
            if (outputDestination.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.File)
            {
                FileOutput fileOutput = new FileOutput(_pUnkRunContext, outputDestination);
                outputDestination.Output = fileOutput;
            }
            else if (outputDestination.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.Port)
            {
                PortOutput portOutput = new PortOutput(_pUnkRunContext, outputDestination);
                outputDestination.Output = portOutput;
            }
            // Could be a dynamic call when adding a PortOutput in a running system
            if (_operationStarted)
            {
                ((IOperationControlObserver)outputDestination.Output)?.StartOperation(_replay, _files);
            }
        }

        /// <summary>
        /// Add an output destination to the collector.
        /// </summary>
        /// <param name="outputDestination">The output destination that should be added.</param>
        /// <returns>True if outputDestination was added. False otherwise.</returns>
        public virtual bool AddOutputDestination(IBaseOutput outputDestination)
        {
            // The output is created, and started if an operation is running, before the
            // duplicate-name check. The Output property is therefore set even when this method
            // returns false.
            CreateOutputToDestination(outputDestination);
            // Check if the output destination already excist
            var existingOutputDestination =
                ListOfOutputDestinations.Find(output => output.BaseOutputConfiguration?.OutputName ==
                                                 outputDestination.BaseOutputConfiguration?.OutputName);
            // Names are compared through null-conditional access, so two destinations without a
            // configuration both yield null and count as duplicates.
            if (existingOutputDestination != null)
            {
                return false;
            }
            ListOfOutputDestinations.Add(outputDestination);
            // The configured array is rebuilt from the list each time, so it always mirrors the
            // list's contents and order.
            var list = new List<BaseOutputConfiguration>();
            foreach (var output in ListOfOutputDestinations)
            {
                list.Add(output.BaseOutputConfiguration);
            }
            ConfiguredOutputConfigurations = list.ToArray();
            // The manager is static and shared, so this check reaches the manager acquired by the
            // most recent AcquireServices call on any collector.
            _iSounderOutputManager?.CheckForAnyFileOutputActive();
            return true;
        }

        /// <summary>
        /// Stop/remove an output destination to the collector.
        /// </summary>
        /// <param name="outputDestination">The output destination that should be stopped/removed.</param>
        public virtual void StopOutputDestination(IBaseOutput outputDestination)
        {
            var output = outputDestination.Output;
            var outputConfig = outputDestination.BaseOutputConfiguration;
            if (output != null)
            {
                // File outputs close their writing first, so the file is finished before Release
                // is called.
                if (outputConfig.OutputDestination == EnumOutputDestination.File)
                {
                    output.CloseFileWriting();
                }
                output.Release();
            }
            // Removal matches by OutputName rather than by reference, so any list entry with the
            // same name is removed.
            var existingOutputDestination =
                ListOfOutputDestinations.Find(listOutput => listOutput.BaseOutputConfiguration?.OutputName ==
                                                 outputConfig.OutputName);
            if (existingOutputDestination != null)
            {
                ListOfOutputDestinations.Remove(existingOutputDestination);
            }
            var list = new List<BaseOutputConfiguration>();
            foreach (var baseOutput in ListOfOutputDestinations)
            {
                list.Add(baseOutput.BaseOutputConfiguration);
            }
            // The array is rebuilt even if nothing was removed, keeping it in step with the list.
            ConfiguredOutputConfigurations = list.ToArray();
            _iSounderOutputManager?.CheckForAnyFileOutputActive();
        }

        /// <summary>
        /// If this property is non-zero, this collector is active for an enum according to this type otherwise it's inactive.
        /// </summary>
        public Type EnumType { get; set; }

        /// <summary>
        /// Abstract method that should be overridden. Call the default method should return null.
        /// </summary>
        /// <param name="outputTypeString">A string of the new type that should be created.</param>
        /// <returns>An IBaseOutput reference to the new output type created.</returns>
        public virtual IBaseOutput CreateNewOutputDestination(string outputTypeString)
        {
            // When this base implementation returns null, CheckSettings returns false and
            // LoadState cannot add the entry.
            return null;
        }

        /// <summary>
        /// Set the output type name of the BaseOutputConfiguration.
        /// </summary>
        /// <param name="baseOutput">The reference to the Output</param>
        /// <param name="outputTypeString">The new output type name</param>
        public void SetOutputTypeName(IBaseOutput baseOutput, string outputTypeString)
        {
            var config = baseOutput.BaseOutputConfiguration;
            if (config != null)
                config.OutputTypeName = outputTypeString;
        }

        /// <summary>
        /// Will be called from the (port) output object that does the actual work.
        /// This method should be overriden in the writter-collectors
        /// </summary>
        /// <param name="channelID">The channelID of the channel that has sendt the last datagram or actually send with the view utility</param>
        public virtual void NotifyOneChannelReadyFromView(string channelID)
        {
            // Should be overridden in experimental-writers
        }

        /// <summary>
        /// Will be called from the (port) output object that does the actual work.
        /// This method should be overriden in the writter-collectors
        /// </summary>
        public virtual void NotifyAllChannelsReadyFromView()
        {
            // Should be overridden in experimental-writers
        }

        /// <summary>
        /// Checks if the configuration would be a duplicate
        /// </summary>
        /// <param name="configuration">Configuration instance for an output destination</param>
        /// <returns>True if config is OK (no existing configuration exists)</returns>
        public virtual bool CheckSettings(BaseOutputConfiguration configuration)
        {
            var outputTypeName = configuration.OutputTypeName;
            var newBaseOutput = CreateNewOutputDestination(outputTypeName);
            // A type name that the collector cannot create is treated as an invalid configuration.
            if (newBaseOutput == null)
                return false;
            return newBaseOutput.CheckSettings(configuration);
        }

        #region IObjectInfo interface implementation

        /// <summary>
        /// the name given this object; null if no name was given
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// the object's ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// the object's type; this is its class name unless it has a separate UI class; 
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// IUnknown pointer the owner of this object
        /// </summary>
        public object Owner { get; private set; }

        /// <summary>
        /// the number of child objects this object owns
        /// </summary>
        public int SubObjectsCount { get; private set; }

        /// <summary>
        /// Enumerate the sub-objects
        /// </summary>
        /// <param name="ppIUnkEnum"/>EKObjectInfoEnum that contains the sub-objects</param>
        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        /// <summary>
        /// IUnknwon pointer of the objects used for its interface implementation
        /// </summary>
        public object MetaObject { get; private set; }

        /// <summary>
        /// CLSID of the object's class, string example: "{7746216F-7110-4705-AB4A-47747D5CA01C}"
        /// </summary>    
        public string CLSID { get; private set; }

        /// <summary>
        /// Load State
        /// </summary>
        /// <param name="pUnkStateContext">The XmlNode context for loading the state from</param>
        /// <param name="bPartialLoad">not implemented and should be false</param>
        /// <param name="pIUnkClientsEnum"/>an Enumerator of references to underlying objects to load dependent data from</param>
        public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            try
            {
                // Empty the list
                ListOfOutputDestinations.Clear();

                // Each child key under the state context holds one output destination, keyed by
                // its OutputName as written in SaveState.
                var paramStg = new ParamStg(pUnkStateContext);
                // Loop through all the childs
                var nextChild = paramStg.GetFirstKey();
                while (!string.IsNullOrEmpty(nextChild))
                {
                    // A plain BaseOutput reads the stored type name first, so the matching
                    // concrete destination can be created before the full state is loaded into it.
                    var tmpOutput = new BaseOutput();
                    paramStg.EnterKey(nextChild);
                    // Load State for the tmpOutput
                    tmpOutput.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);

                    // Create the different OutputDestinations
                    var newOutputDestination = CreateNewOutputDestination(tmpOutput.OutputTypeName);
                    // Load State for the new output destination
                    ((IPersistState) newOutputDestination)?.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);

                    // Add the OutputDestination
                    if (newOutputDestination != null)
                        AddOutputDestination(newOutputDestination);
                    // LeaveKey must pair with EnterKey before GetNextKey is called, or the
                    // iteration continues from inside the child key.
                    paramStg.LeaveKey();
                    nextChild = paramStg.GetNextKey();
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the loop. Destinations added before the failure stay in the
                // list.
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Save State
        /// </summary>
        /// <param name="pUnkStateContext">The XmlNode context for loading the state from</param>
        /// <param name="bPartialSave">not implemented and should be false</param>
        /// <param name="pIUnkClientsEnum"/>an Enumerator of references to underlying objects to load dependent data from</param>
        public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            try
            {
                // Old nodes are cleared first, so destinations removed since the last save do not
                // reappear on the next load.
                var state = pUnkStateContext as IXmlAddNodeSupport;

                //Clear the parent node and all its sub-trees
                state?.ClearNodes();

                // Loop through all sub-classes and save their state.
                var paramStg = new ParamStg(pUnkStateContext);
                foreach (var output in ListOfOutputDestinations)
                {
                    // Create a new key for each Child
                    paramStg.EnterKey(output.BaseOutputConfiguration?.OutputName);
                    ((IPersistState) output)?.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
                    paramStg.LeaveKey();
                }
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Load Configuration
        /// </summary>
        /// <param name="pUnkConfigManager">the XmlNode context from where to load configuration information</param>
        public virtual void LoadConfiguration(object pUnkConfigManager)
        {
            // The list is replaced before the try block, so after a failure it holds only the
            // types read before the exception.
            AvailableOutputTypes = new List<string>();
            try
            {
                var paramStg = new ParamStg(pUnkConfigManager);
                paramStg.EnterKey(DataTypeName);
                if (EnumType != null)
                {
                    foreach (var name in Enum.GetValues(EnumType))
                    {
                        // An output type is available only when the configuration has an explicit
                        // true value for its enum name. A missing value counts as false.
                        var avaliable = paramStg.GetBoolValue(name.ToString(), false);
                        if (avaliable)
                        {
                            AvailableOutputTypes.Add(name.ToString());
                        }
                    }
                }
                paramStg.LeaveKey();
            }
            catch (Exception e)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
        }

        #endregion

        #region IObjectRunControl and IOperationControlObserver interface implementations

        /// <summary>
        /// Acquire Services
        /// </summary>
        /// <param name="pUnkRunContext">an interface pointer that allows access to services</param>
        public virtual void AcquireServices(object pUnkRunContext)
        {
            // The manager field is static, so every collector shares the manager acquired last.
            _iSounderOutputManager =
                ((IServiceProvider) pUnkRunContext).GetService(typeof(ISounderOutputManager)) as ISounderOutputManager;

            ServiceLocator = new ServiceLocator(pUnkRunContext);
            _pUnkRunContext = pUnkRunContext;
        }

        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// Release Services
        /// </summary>
        public virtual void ReleaseServices()
        {
        }

        /// <summary>
        /// Stop
        /// </summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// Start Operation
        /// </summary>
        /// <param name="bReplay">true if we're replaying data false otherwise</param>
        /// <param name="bstrFiles">pipe delimited list of files if we're replaying</param>
        public virtual void StartOperation(bool bReplay, string bstrFiles)
        {
            // The run state is recorded before the early return. A repeated call therefore updates
            // the replay flag and file list that CreateOutputToDestination passes to outputs added
            // later.
            _operationStarted = true;
            _replay = bReplay;
            _files = bstrFiles;
            // A non-null ParameterSet means the operation is already set up. Outputs are then not
            // started a second time and StartOutput is not called.
            if (ParameterSet != null) return;

            // Init parameter proxies
            ParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            // The file path, file size and raw-recording flag are read from the storage manager's
            // parameters. Only processed recording comes from the output manager's parameters.
            ParameterSet.Add(_filePathParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.FilePathString));
            ParameterSet.Add(_fileMaxSizeParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileMaxSizeString));
            ParameterSet.Add(_recordRawParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.SaveRawDataString));
            ParameterSet.Add(_recordProcessedParameterProxy.Initialize(EKText.SounderOutputManagerString + "/" + EKText.RecordProcessedDataString));

            // Handlers are attached before Subscribe, so any value change delivered from the
            // subscription reaches them.
            _filePathParameterProxy.ValueChangeEvent += FilePathOnValueChangeEvent;
            _fileMaxSizeParameterProxy.ValueChangeEvent += FileMaxSizeParameterProxyOnValueChangeEvent;
            _recordRawParameterProxy.ValueChangeEvent += RecordParameterProxyOnValueChangeEvent;
            _recordProcessedParameterProxy.ValueChangeEvent += RecordProcessedParameterProxyOnValueChangeEvent;
            ParameterSet.Subscribe(ServerApplicationPrefix);

            if (ListOfOutputDestinations != null)
            {
                // Start the outputDestinations
                foreach (var outputDestination in ListOfOutputDestinations)
                {
                    ((IOperationControlObserver) outputDestination?.Output)?.StartOperation(bReplay, bstrFiles);
                }
            }
            // Outputs are started before StartOutput, so overrides of StartOutput find running
            // outputs.
            StartOutput();
        }

        /// <summary>
        /// Terminate Operation
        /// </summary>
        public virtual void TerminateOperation()
        {
            // _operationStarted is cleared only when a parameter set exists. Without one, a
            // previously recorded started state is kept.
            if (ParameterSet != null)
            {
                _operationStarted = false;
                // Handlers are detached before Unsubscribe and Terminate, so no callback runs
                // against a terminated set.
                _filePathParameterProxy.ValueChangeEvent -= FilePathOnValueChangeEvent;
                _fileMaxSizeParameterProxy.ValueChangeEvent -= FileMaxSizeParameterProxyOnValueChangeEvent;
                _recordRawParameterProxy.ValueChangeEvent -= RecordParameterProxyOnValueChangeEvent;
                _recordProcessedParameterProxy.ValueChangeEvent -= RecordProcessedParameterProxyOnValueChangeEvent;

                ParameterSet.Unsubscribe();
                ParameterSet.Terminate();
                ParameterSet = null;
            }            
            // The outputs are terminated whether or not a parameter set existed.
            if (ListOfOutputDestinations != null)
            {
                // Stop the outputDestinations
                foreach (var outputDestination in ListOfOutputDestinations)
                {
                    ((IOperationControlObserver)outputDestination?.Output)?.TerminateOperation();
                }
            }
            // StopRecording runs on every termination, closing file writing on all file outputs.
            StopOutput();
            StopRecording();
        }

        private void FileMaxSizeParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A null value leaves the current size unchanged. A non-null value is unboxed as int,
            // so the stored value must be an int.
            if(args.parameterValue == null)
                return;
            FileSizeMb = (int)args.parameterValue;
        }

        private void FilePathOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;
            FilePath = (string)args.parameterValue;
        }

        /// <summary>
        /// The manager is static, so this handler can be called while any collector's manager
        /// reference is in place. Without a manager the change is ignored.
        /// </summary>
        private void RecordParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;
            if (_iSounderOutputManager == null)
                return;
            var recordRawStatus = (int)args.parameterValue;
            // Only the value 1 starts raw recording. Any other value, including 0 or 2, stops it.
            if(recordRawStatus == 1)
                _iSounderOutputManager.RawDataRecordingStarted();
            else
                _iSounderOutputManager.RawDataRecordingStopped();
        }

        private void RecordProcessedParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;
            var recordProcessedStatus = (int)args.parameterValue;
            // As with raw recording, only 1 starts processed recording and every other value stops
            // it.
            if (recordProcessedStatus == 1)
            {
                StartRecording();
            }
            else
            {
                StopRecording();
            }
        }

        /// <summary>
        /// If a collector overrides this start recording (change to file output) this method should be called first.
        /// </summary>
        public virtual void StartRecording()
        {
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// If a collector overrides this start recording (change to file output) this method should be called first.
        /// </summary>
        public virtual void StopRecording()
        {
            // Loop through all file outputs
            foreach (var output in ListOfOutputDestinations)
            {
                // Configurations that are null or not File are skipped. Outputs without an Output
                // object are skipped through the null check.
                if (output.BaseOutputConfiguration?.OutputDestination == EnumOutputDestination.File)
                {
                    output.Output?.CloseFileWriting();               
                }
            }
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// If a collector overrides this start output (for example start processing) this method should be called first.
        /// </summary>
        public virtual void StartOutput()
        {
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);

        }
        /// <summary>
        /// If a collector overrides this stop output (for example stop processing) this method should be called first.
        /// </summary>
        public virtual void StopOutput()
        {
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        #endregion

        #region Log helper methods

        /// <summary>
        /// Help method to log a debug message
        /// </summary>
        /// <param name="debug">If this parameter is non-zero the debug message will be logged</param>
        /// <param name="className">The name of the derived class</param>
        /// <param name="methodName">The name of the method that call</param>
        public static void ShowDebugMessage(int debug, string className, string methodName)
        {
            // The debug parameter is not consulted. When no manager has been acquired, the lifted
            // comparison null < 1 is false, so the message is logged.
            if (_iSounderOutputManager?.DebugFlag < 1) return;
            var message = className + ": " + methodName;
            MsgLog.LogDebugMessage(message);
        }

        /// <summary>
        /// Help method to log an exception message
        /// </summary>
        /// <param name="className">The name of the derived class</param>
        /// <param name="methodName">The name of the method that call</param>
        /// <param name="ex">The exception that has occurred</param>
        public static void ShowExceptionMessage(string className, string methodName, Exception ex)
        {
            // The whole exception, including its type, message and stack trace, is appended
            // through its ToString. It is logged at debug level.
            var message = className + ": " + methodName + " EXCEPTION " + ex;
            MsgLog.LogDebugMessage(message);
        }

        #endregion
    }
}
