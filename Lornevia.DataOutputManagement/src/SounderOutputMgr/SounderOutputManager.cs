/*
 * Builds a set of output components and data collectors from configuration flags and passes every
 * lifecycle call on to them in list order: AcquireServices, Start, Stop, StartOperation,
 * TerminateOperation, ReleaseServices, LoadState and SaveState. LoadConfiguration must run first
 * because it creates the sub-object list that every other call walks. Four integer parameters are
 * published through an internal ParameterProvider, and all parameter-provider calls are forwarded
 * to it unchanged. A subscription to the raw-data save parameter and the
 * RawDataRecordingStarted/Stopped calls keep the record-processed-data flag and its Enabled
 * attribute in step with raw recording. A channel-list subscription keeps a map from channel id to
 * position, and the collector queries search the sub-object list for ICollector items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.SensorIoManagement.SensorMMI;

namespace Lornevia.DataOutputManagement.SounderOutputMgr
{
   
    /// <summary>
    /// Exposed to COM under a fixed ProgId and Guid, so other components can create it by those
    /// identifiers; changing either breaks the registration they rely on.
    /// </summary>
    [ProgId("Lornevia.SounderOutputMgr.SounderOutputManager"), Guid("3E12F3FA-A9B1-46de-ACF3-E01326DB9847"),
	ComVisible(true)]
    public class SounderOutputManager : ISounderOutputManager, IObjectRunControl, IObjectInfo, IOutputManager, IMarkersOuput,
        IPersistState, IOperationControlObserver, IParameterProvider, IParameterProviderDN, IParameterSubscriber2, INotifyChannelEvents
    {
        /// <summary>
        /// Holds every output component and collector created in LoadConfiguration, in creation
        /// order. It stays null until LoadConfiguration runs, and each fan-out loop and collector
        /// query walks it in that order.
        /// </summary>
        private ArrayList _subObjects;
        private string _name = EKText.SounderOutputManagerString;
        /// <summary>
        /// Set in AcquireServices. Stop closes its mode subscription and ReleaseServices drops the
        /// reference.
        /// </summary>
        private IOperationControlPublisher _operationControl;
        /// <summary>
        /// Owns the four IntParameters added in the constructor; every parameter-provider method
        /// below delegates to it.
        /// </summary>
        private readonly ParameterProvider paramProv = new ParameterProvider();
        /// <summary>
        /// Used directly as an if condition throughout, so every debug log line and the logging of
        /// caught exceptions in LoadState, SaveState and the operation calls depend on this
        /// parameter.
        /// </summary>
        private readonly IntParameter debug = new IntParameter();
        /// <summary>
        /// Its value is driven by RawDataRecordingStarted/Stopped and forced to 0 when raw
        /// recording is disabled. Its Enabled attribute is toggled by CheckForAnyFileOutputActive
        /// and controls whether it can be switched in the menu.
        /// </summary>
        private readonly IntParameter _recordProcessData = new IntParameter();
        /// <summary>
        /// When the value is 1, raw-data recording start and stop switch _recordProcessData on and
        /// off; any other value leaves that flag alone.
        /// </summary>
        private readonly IntParameter _synchronizeWithRawDataRecording = new IntParameter();
        private readonly IntParameter _markersOutputActive = new IntParameter();
        private IParameterServerDN _parameterServer;
        /// <summary>
        /// Cookie returned by the raw-data save subscription in AcquireServices.
        /// NotifyAttributeChanged uses it to recognise that parameter's callbacks, and
        /// ReleaseServices needs it to close the subscription.
        /// </summary>
        private int _rawDataRecordingCookie;
        private int _rawDataRecordingEnabledCookie;
        /// <summary>
        /// Last Enabled attribute value received for raw-data recording. It starts at 0, so the
        /// record-processed-data menu entry stays disabled until a notification with a nonzero
        /// value arrives.
        /// </summary>
        private int _rawDataRecordingEnabled;
        /// <summary>
        /// Non-null only while the channel-list subscription is open; Open and Close test it so
        /// that repeated calls do nothing.
        /// </summary>
        private ParameterProxySet _channelsParameterSet;
        private readonly ParameterProxy _channelParameter = new ParameterProxy();
        /// <summary>
        /// Maps each channel id to its 1-based position in the latest channel list. GetChannelNr
        /// reads it and returns 0 for an id that is not present, because FirstOrDefault on an int
        /// sequence gives 0.
        /// </summary>
        public Dictionary<string, int> ListOfChannelsWithGlobalNumber = new Dictionary<string, int>();
        private IModeControl _modeControl;
        /// <summary>
        /// Filled at the end of LoadConfiguration with the configuration of each BaseCollector. The
        /// list is not cleared there, so a second LoadConfiguration appends to the earlier entries.
        /// </summary>
        private readonly List<CollectorConfiguration> _collectorConfigurationList = new List<CollectorConfiguration>();

        /// <summary>
        /// Registers the four parameters with their defaults: Debug, RecordProcessedData and
        /// MarkersOutputActive start at 0 and SynchronizeWithRawDataRecording at 1.
        /// RecordProcessedData also starts with its Enabled attribute at 0.
        /// </summary>
        public SounderOutputManager()
        {
			paramProv.Add(debug.Initialize("Debug", "Enable output of debug messages", 0));
            paramProv.Add(_recordProcessData.Initialize(EKText.RecordProcessedDataString, "Control the recording of processed data [1=ON]", 0));
            paramProv.Add(_synchronizeWithRawDataRecording.Initialize(EKText.SynchronizeWithRawDataRecordingString,
                "Synchronize with Raw Data Recording", 1)); // 1=DataRecording only
            paramProv.Add(_markersOutputActive.Initialize(EKText.MarkersOutputActiveString, "Markers Output Active", 0));

            // Enable/Disable RecordProcessData by setting the "Enabled" Attribute.
            _recordProcessData.AddAttribute(ParameterText.ParamAttributes.Enabled, 0);
        }

        #region IObjectInfo

        /// <summary>
        /// Hands out the same ArrayList reference that the manager uses, so the caller sees later
        /// changes to it. Before LoadConfiguration it is null.
        /// </summary>
        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = _subObjects;
        }

        public object Owner
        {
            get { return null; }
        }

        public string CLSID
        {
            get { return null; }
        }

        /// <summary>
        /// The setter discards the value, so Description always reads back null. ID likewise always
        /// reads 0.
        /// </summary>
        public string Description
        {
            get { return null; }
            set { }
        }

        public int ID
        {
            get { return 0; }
            set { }
        }

        public object MetaObject
        {
            get { return null; }
        }

        /// <summary>
        /// Starts as the EKText sounder-output-manager string and can be replaced. Sub-objects' own
        /// Name values, not this one, choose the storage keys in LoadState and SaveState.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Reads _subObjects outside any try block, so it needs LoadConfiguration to have run
        /// first.
        /// </summary>
        public int SubObjectsCount
        {
            get { return _subObjects.Count; }
        }
        #endregion

        #region IObjectRunControl

        /// <summary>
        /// Starts each sub-object in list order. The first exception ends the loop and is only
        /// written to the trace, so the sub-objects after it are not started.
        /// </summary>
        public void Start()
        {
            try
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.Start");
                }
                foreach (var o in _subObjects)
                {
                    var oRunControl = o as IObjectRunControl;
                    oRunControl.Start();
                }
            }
            catch (Exception exception)
            {
                var sb = new StringBuilder("Catched execption: ");
                sb.Append(exception);
                System.Diagnostics.Trace.WriteLine(this, sb.ToString());
            }
        }

        /// <summary>
        /// Stops the sub-objects first and then closes the mode subscription opened in
        /// AcquireServices. If a sub-object's Stop throws, the remaining stops and the close are
        /// both skipped.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.Stop");
                }
                foreach (var o in _subObjects)
                {
                    var oRunControl = o as IObjectRunControl;
                    oRunControl.Stop();
                }

                if (_operationControl != null) _operationControl.CloseModeSubscription(this);
            }
            catch (Exception exception)
            {
                var sb = new StringBuilder("Catched execption: ");
                sb.Append(exception);
                System.Diagnostics.Trace.WriteLine(this, sb.ToString());
            }
        }
        #endregion

        #region IPersistState

        public void LoadConfiguration(object pUnkConfigManager)
        {
            try
            {

                // A new list replaces any earlier one on each call, so sub-objects from a previous
                // load are no longer reached by later lifecycle calls.
                _subObjects = new ArrayList();

                // Create output component(s)
                var paramStg = new ParamStg(pUnkConfigManager);

                // Determine which output component(s) to create.
                // These are the numbers that should be set in the systemConfiguration.xml
                // Default to TRUE if not able to read from config.
                var ethernetOutputSet = 1;
                // Only a stored value of exactly 1 creates the output. A value of 0 or 2 leaves it
                // out, and a missing value falls back to the default of 1.
                ethernetOutputSet = paramStg.GetLongValue("EthernetOutput", ethernetOutputSet);
                if (ethernetOutputSet == 1)
                {
                    var s = new EthernetOutput();		// no config file in EK80

                    if (s != null) _subObjects.Add(s);
                }

                var hacOutputSet = 1;
                hacOutputSet = paramStg.GetLongValue("HACOutput", hacOutputSet);
                if (hacOutputSet == 1)
                {
                    var s = new HACOutput();			// no config file in EK80

                    if (s != null) _subObjects.Add(s);
                }
                var serialOutputSet = 1;
                serialOutputSet = paramStg.GetLongValue("SerialOutput", serialOutputSet);
                if (serialOutputSet == 1)
                {
                    var s = new SerialOutput();			// no config file in EK80

                    if (s != null) _subObjects.Add(s);
                }

				var ucProcessedData = 0;
                // The collectors use the opposite default to the three outputs above. Each one is
                // created only when its key exists and its Enabled value is 1, so a configuration
                // without the key gets no collector.
                if (paramStg.EnterKey("ProcessedData")) {
                    ucProcessedData = paramStg.GetLongValue("Enabled", ucProcessedData);
                    if (ucProcessedData == 1)
                    {
                        var s = new ProcessedDataCollector();

                        _subObjects.Add(s);
                    }
					// LeaveKey sits inside the if, so it runs only after a successful EnterKey and
					// each enter is paired with exactly one leave.
					paramStg.LeaveKey();
                }

                var ucDepth = 0;
                if (paramStg.EnterKey("DepthOutput"))
                {
                    ucDepth = paramStg.GetLongValue("Enabled", ucDepth);
                    if (ucDepth == 1)
                    {
                        var s = new DepthCollector();

                        _subObjects.Add(s);
                    }
					paramStg.LeaveKey();
                }

                var ucRelay = 0;
                if (paramStg.EnterKey("RelayOutput"))
                {
                    ucRelay = paramStg.GetLongValue("Enabled", ucRelay);
                    if (ucRelay == 1)
                    {
                        var s = new RelayCollector();

                        _subObjects.Add(s);
                    }
					paramStg.LeaveKey();
                }
                var ucMarkers = 0;
                if (paramStg.EnterKey("MarkersOutput"))
                {
                    ucMarkers = paramStg.GetLongValue("Enabled", ucMarkers);
                    if (ucMarkers == 1)
                    {
                        var s = new MarkersCollector();

                        _subObjects.Add(s);
                    }
                    paramStg.LeaveKey();
                }

                var ucAudit = 0;
				if (paramStg.EnterKey("AuditOutput")) {
                    ucAudit = paramStg.GetLongValue("Enabled", ucAudit);
                    if (ucAudit == 1)
                    {
                        var s = new AuditCollector();

                        _subObjects.Add(s);
                    }
					paramStg.LeaveKey();
                }

                var uPreInformation = 0;
                if (paramStg.EnterKey("PreInformation"))
                {
                    uPreInformation = paramStg.GetLongValue("Enabled", uPreInformation);
                    if (uPreInformation == 1)
                    {
                        var collector = new PreInformationCollector();

                        _subObjects.Add(collector);
                    }
                    paramStg.LeaveKey();
                }

                // Runs only after all sub-objects exist. Each one that supports run control loads
                // its own settings from the same configuration manager, and a collector's
                // configuration is captured after that load.
                foreach (var o in _subObjects)
                {
                    var subObject = o as IObjectRunControl;
                    if (subObject != null)
                        subObject.LoadConfiguration(pUnkConfigManager);

                    var collector = o as BaseCollector;
                    if (collector != null)
                    {
                        _collectorConfigurationList.Add(collector.CollectorConfiguration);
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception anywhere above ends the load early, leaving a partly built list in
                // which later sub-objects are not configured; the exception is only traced.
                var sb = new StringBuilder("Catched execption: ");
                sb.Append(exception);
                System.Diagnostics.Trace.WriteLine(this, sb.ToString());
            }
        }

        /// <summary>
        /// Attached in AcquireServices and detached in ReleaseServices; a port-list change has no
        /// effect here.
        /// </summary>
        private void PortListManagerOnPortListChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Makes the port list the outputs choose from, hands the run context to every sub-object,
        /// joins the operation mode, follows raw-data recording and the channel list, and asks for
        /// the views' channel notifications.
        /// </summary>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                var serviceLocator = new ServiceLocator(pUnkRunContext);
                // The message sink is attached before any debug message is logged, including the
                // one just below.
                MsgLog.Initialize(serviceLocator.LocateService(typeof(IStatusMessageSink3)));
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.AcquireServices");
                }
                // May be null when the run context does not provide the service; the raw-data
                // subscription below is skipped in that case.
                _parameterServer = serviceLocator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;

                // Built from the run context cast to IServiceProvider and exposed through the
                // public PortListManager property before the sub-objects acquire their services.
                PortListManager = new PortListManager(pUnkRunContext as IServiceProvider);
                PortListManager.PortListChanged += PortListManagerOnPortListChanged;

                foreach (var o in _subObjects)
                {
                    var subObject = o as IObjectRunControl;
                    // The cast result is used without a null check, so every sub-object is
                    // expected to support IObjectRunControl; an exception ends the loop and skips
                    // all later steps.
                    subObject.AcquireServices(pUnkRunContext);
                }

                _operationControl = serviceLocator.LocateService(typeof(IOperationControlPublisher)) as IOperationControlPublisher;
                // Registers this object with the operation-control publisher; Stop later closes
                // this subscription.
                if (_operationControl != null) _operationControl.SubscribeMode(this, 0, 0);

                if (_parameterServer != null)
                {
                    int result;
                    // The parameter path joins the storage manager name and the save-raw-data name
                    // with a slash. The cookie is kept for matching notifications and for closing,
                    // and the result code is not checked.
                    _parameterServer.Subscribe_r(EKText.SounderStorageManagerString + "/" + EKText.SaveRawDataString, this, out _rawDataRecordingCookie, out result);
                }

                // Opens the channel-list subscription only if it is not already open, so a second
                // AcquireServices does not subscribe twice.
                OpenListOfChannelsSubscription(pUnkRunContext);

                _modeControl = serviceLocator.LocateService(typeof(IModeControl)) as IModeControl;
                if (_modeControl != null)
                {
                    // Channel notifications from the mode control arrive through
                    // NotifyOneChannelReady and NotifyAllChannelsReady, which pass them on to the
                    // collectors.
                    _modeControl.SubscribeToChannelNotifications(this);
                }
            }
            catch (Exception exception)
            {
                var sb = new StringBuilder("Catched execption: ");
                sb.Append(exception);
                System.Diagnostics.Trace.WriteLine(this, sb.ToString());
            }
        }

        public void ReleaseServices()
        {
            try
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.ReleaseServices");
                }
                foreach (var o in _subObjects)
                {
                    var subObject = o as IObjectRunControl;
                    subObject.ReleaseServices();
                }

                // Only the reference is dropped here; the mode subscription itself is closed in
                // Stop.
                _operationControl = null;

                CloseListOfChannelsSubscription();

                if (_parameterServer != null)
                {
                    int result;
                    _parameterServer.CloseSubscription_r(EKText.SounderStorageManagerString + "/" + EKText.SaveRawDataString, _rawDataRecordingCookie, this, out result);
                    // When the close reports a nonzero result the method returns at once. The
                    // cookie is then kept, and the port-list handler and channel notifications
                    // stay attached.
                    if (result != 0)
                    {
                        return;
                    }
                    _rawDataRecordingCookie = 0;
                }

                if (PortListManager != null)
                    PortListManager.PortListChanged -= PortListManagerOnPortListChanged;

				// Runs last, after the raw-data subscription was closed successfully or was never
				// opened.
				if (_modeControl != null)
				{
                	_modeControl.UnsubscribeFromChannelNotifications(this);
				}
            }
            catch (Exception exception)
            {
                var sb = new StringBuilder("Catched execption: ");
                sb.Append(exception);
                System.Diagnostics.Trace.WriteLine(this, sb.ToString());
            }
        }

        public void LoadState(object punkStateContext, bool partialLoad, object clientsEnum)
        {
            try
            {
                // A partial load is ignored entirely, so neither this manager nor its sub-objects
                // change state.
                if (partialLoad)
                {
                    if (debug)
                    {
                        MsgLog.LogDebugMessage("SounderOutputManager.LoadState - partialLoad == true, ignore load");
                    }
                    return;
                }

                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.LoadState");
                }

                var pStg = new ParamStg(punkStateContext);
                var structuredStorage = punkStateContext as IStructuredParameterStorage;

                if (structuredStorage != null)
                {
                    // The debug flag is read back under its own parameter name, which matches the
                    // key SaveState writes.
                    debug.Set(structuredStorage.GetLongValue(debug.Name));
                    foreach (var o in _subObjects)
                    {
                        var objectInfo = o as IObjectInfo;
                        if (objectInfo != null)
                        {
                            // Each sub-object that exposes IObjectInfo gets its state from a key
                            // named after its Name, the same layout SaveState writes; sub-objects
                            // without IObjectInfo are skipped.
                            structuredStorage.EnterKey(objectInfo.Name);
                            var persistState = o as IPersistState;
                            persistState.LoadState(structuredStorage, partialLoad, clientsEnum);
                            structuredStorage.LeaveKey();
                        }
                    }

                }

                var hierStg = punkStateContext as IHierarchicalParameterStg2;
                if (hierStg != null)
                {
                    // Both values fall back to 0 when missing. A state without the synchronize
                    // entry therefore turns synchronisation off, unlike the constructor default of
                    // 1.
                    var recordProcessData = hierStg.GetValue(EKText.RecordProcessedDataString, 0);
                    _recordProcessData.Set(recordProcessData);
                    var synchronizeWithRawDataRecording = hierStg.GetValue(EKText.SynchronizeWithRawDataRecordingString, 0);
                    _synchronizeWithRawDataRecording.Set(synchronizeWithRawDataRecording);
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged only when debug is set; otherwise a failed load passes
                // silently, with any values already set kept.
                if (debug)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Writes the same layout LoadState reads: debug plus one key per named sub-object in
        /// structured storage, and the two recording flags in hierarchical storage. partialSave is
        /// only passed on to the sub-objects.
        /// </summary>
        public void SaveState(object punkStateContext, bool partialSave, object clientsEnum)
        {
            try
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.SaveState");
                }

                var pStg = new ParamStg(punkStateContext);
                var structuredStorage = punkStateContext as IStructuredParameterStorage;
                if (structuredStorage != null)
                {
                    //
                    // Set the 'debug' value.
                    //
                    pStg.SetLongValue(debug.Name, debug);

                    foreach (var o in _subObjects)
                    {
                        var objectInfo = o as IObjectInfo;
                        if (objectInfo != null)
                        {
                            structuredStorage.EnterKey(objectInfo.Name);
                            var persistState = o as IPersistState;
                            persistState.SaveState(structuredStorage, partialSave, clientsEnum);
                            structuredStorage.LeaveKey();
                        }
                    }
                }

                // The context can implement both storage interfaces, in which case both blocks run
                // one after the other.
                var hierStg = punkStateContext as IHierarchicalParameterStg2;
                if (hierStg != null)
                    {
                        hierStg.SetValue(EKText.RecordProcessedDataString, (int)_recordProcessData.GetValue());
                        hierStg.SetValue(EKText.SynchronizeWithRawDataRecordingString, (int)_synchronizeWithRawDataRecording.GetValue());
                    }

            }
            catch (Exception exception)
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Passes the replay flag and file list unchanged to each sub-object in order; an exception
        /// stops the rest and is logged only in debug mode.
        /// </summary>
        public void StartOperation(bool bReplay, string bstrFiles)
        {
            try
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.StartOperation");
                }

                foreach (var o in _subObjects)
                {
                    var subObject = o as IOperationControlObserver;
                    subObject.StartOperation(bReplay, bstrFiles);
                }


            }
            catch (Exception exception)
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Mirrors StartOperation: each sub-object is told in list order, and the first exception
        /// ends the loop.
        /// </summary>
        public void TerminateOperation()
        {
            try
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage("SounderOutputManager.TerminateOperation");
                }

                foreach (var o in _subObjects)
                {
                    var subObject = o as IOperationControlObserver;
                    subObject.TerminateOperation();
                }
            }
            catch (Exception exception)
            {
                if (debug)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        #endregion

        #region ParameterProvider

        /// <summary>
        /// Wraps GetParameter_r and drops its result code, so a failed lookup shows up only as
        /// whatever value the provider leaves in the out parameter.
        /// </summary>
        public object GetParameter(string name)
        {
            int result;
            object parameterValue;
            GetParameter_r(name, out parameterValue, out result);
            return parameterValue;
        }

        /// <summary>
        /// Wraps SetParameter_r; the provider's result code is discarded.
        /// </summary>
        public void SetParameter(string name, object val)
        {
            int result;
            SetParameter_r(name, val, out result);
        }

        /// <summary>
        /// Each _r method passes its arguments to the internal provider unchanged, so names,
        /// cookies and result codes all come from it.
        /// </summary>
        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            paramProv.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
        }

        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            paramProv.SerializeParameterInfo_r(parameterName, storage, out result);
        }

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            paramProv.GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            paramProv.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            paramProv.GetNextParameter_r(out parameterName, out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            paramProv.SetParameterByTime_r(parameterName, parameterValue, time, out result);
        }

        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            paramProv.CloseSubscriptionEx_r(parameterName, cookie, out result);
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            paramProv.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            paramProv.GetParameterCount_r(out count, out result);
        }

        public void EnumParameters_r(out object enumerator, out int result)
        {
            paramProv.EnumParameters_r(out enumerator, out result);
        }

        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            paramProv.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }

        public void FindParameter_r(string parameterName, out object Parameter, out int result)
        {
            paramProv.FindParameter_r(parameterName, out Parameter, out result);
        }

        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            paramProv.SetParameter_r(parameterName, parameterValue, out result);
        }

        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            paramProv.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
        }

        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            paramProv.GetFirstParameter_r(out parameterName, out result);

        }

        public void GetErrorInformation(out string info)
        {
            paramProv.GetErrorInformation(out info);
        }
        #endregion

        /// <summary>
        /// Returns the same list reference as _subObjects; all of the collector queries below
        /// filter it with OfType&lt;ICollector&gt;.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public ArrayList ListOfOutputComponents { get { return _subObjects; } }

        /// <summary>
        /// Assigned in AcquireServices and null before that; ReleaseServices tests it before
        /// detaching the handler.
        /// </summary>
        public IPortListManager PortListManager { get; private set; }

        /// <summary>
        /// Called by RawData manager when recording is started.
        /// 
        /// </summary>
        public void RawDataRecordingStarted()
        {
            // Only synchronisation value 1 makes recording start turn the flag on; with value 0
            // the flag keeps whatever the user set.
            if ((int)_synchronizeWithRawDataRecording.GetValue() == 1)
            {
                _recordProcessData.Set(1);
            }
        }

        /// <summary>
        /// Called by RawData manager when recording is stopped.
        /// </summary>
        public void RawDataRecordingStopped()
        {
            // Symmetric to RawDataRecordingStarted: with synchronisation 1 the flag is switched
            // off, otherwise it is left unchanged.
            if ((int)_synchronizeWithRawDataRecording.GetValue() == 1)
            {
                _recordProcessData.Set(0);
            }
        }

        /// <summary>
        /// Public function to check whether markers output is defined/open
        /// </summary>
        /// <returns>When markers output is defined and open true is returned otherwise false</returns>
        public bool IsMarkersOutputActive()
        {
            // Collectors come from OfType, in list order. A markers collector counts only if its
            // destination list is non-null and non-empty, so a markers collector with zero
            // destinations gives false unless another one has a destination.
            foreach (var collector in ListOfOutputComponents.OfType<ICollector>())
            {
                if (collector != null)
                {
                    // Find the MarkersOutput
                    if (collector.CollectorConfiguration.DataTypeName != "MarkersOutput")
                        continue;

                    // Check if there is outputs defined to that output type
                    if (collector.ListOfOutputDestinations == null)
                        continue;
                    if (collector.ListOfOutputDestinations.Count > 0)
                        return true;

                }
            }
            return false;
        }


        /// <summary>
        /// Every MarkersCollector gets the time and text, whether or not it has destinations; this
        /// method does not consult IsMarkersOutputActive.
        /// </summary>
        public void SendMarker(ulong time, string markerText)
        {
            foreach (var collector in ListOfOutputComponents.OfType<ICollector>())
            {
                var markersCollector = collector as MarkersCollector;
                if (markersCollector != null)
                {
                    (markersCollector).SendMarkerString(time, markerText);
                }
            }
        }


        /// <summary>
        /// Get Channel Nr
        /// </summary>
        /// <param name="channelIDLong">Channel ID Long</param>
        /// <returns></returns>
        public int GetChannelNr(string channelIDLong)
        {
            // Get the channel number by search in the dictionary for the long name
            return (from ch in ListOfChannelsWithGlobalNumber where ch.Key == channelIDLong select ch.Value).FirstOrDefault();
        }

        /// <summary>
        /// <para>Used to check if the <c>ProcessedData</c> should be recording on disk. The output is checked in the Outputs.</para>
        /// <para>In this version the processed data is only stored if there is a file output defined. Only the</para>
        /// <para>RecordProcessedData flag enables the recording to disk, the other outputs will not get data unless</para>
        /// <para>the file output is defined.</para>
        /// </summary>
        public void CheckForAnyFileOutputActive()
        {
            // The inner loop stops at the first file destination of a collector, but the outer
            // loop goes on through the remaining collectors.
            var hasActiveFileOutput = false;
            foreach (var collector in ListOfOutputComponents.OfType<ICollector>())
            {
                if (collector?.ListOfOutputDestinations != null)
                {
                    foreach (var output in collector.ListOfOutputDestinations)
                    {
                        if (output.BaseOutputConfiguration?.OutputDestination == EnumOutputDestination.File)
                        {
                            hasActiveFileOutput = true;
                            break;
                        }
                    }
                }
            }

            // The menu entry is enabled only when both conditions hold. For example, a file output
            // with _rawDataRecordingEnabled at 0 gives Enabled 0. Only the attribute changes here;
            // the flag's value is left as it is.
            if (hasActiveFileOutput && _rawDataRecordingEnabled == 1)
            {
                // Enable in menu
                _recordProcessData.SetAttribute(ParameterText.ParamAttributes.Enabled, 1);
            }
            else
            {
                // Disable in menu
                _recordProcessData.SetAttribute(ParameterText.ParamAttributes.Enabled, 0);
            }

        }

        /// <summary>
        /// <para>Get the SynchronizeWithRawDataRecording </para>
        /// </summary>
        public int SynchronizeWithRawDataRecording {
            // Returns the parameter's current value cast to int, the value that
            // RawDataRecordingStarted/Stopped compare with 1.
            get { return (int)_synchronizeWithRawDataRecording.GetValue();}
        }


        /// <summary>
        /// <para>Get the Debug flag </para>
        /// </summary>
        public int DebugFlag
        {
            // Returns the current debug value as an int for code outside this class.
            get { return (int)debug.GetValue(); }
        }

        /// <summary>
        /// Get the CollectorConfiguration by providing the OutputNameId
        /// </summary>
        /// <param name="outputNameId">The output name</param>
        /// <returns>Return the CollectorConfiguration with outputs etc.</returns>
        public CollectorConfiguration GetCollectorConfiguration(string outputNameId)
        {
            // Returns the configuration of the first collector, in list order, that owns a
            // destination whose OutputName equals the id, or null when none does. Each collector's
            // destination list is searched with Find.
            return (from collector in ListOfOutputComponents.OfType<ICollector>()
                let currentOutputDestination = collector.ListOfOutputDestinations.Find(output => output.BaseOutputConfiguration?.OutputName == outputNameId)
                where currentOutputDestination != null
                select collector.CollectorConfiguration).FirstOrDefault();
        }

        public CollectorConfiguration GetCollectorConfigurationByDataType(string dataType)
        {
            // Matches on the collector's data type name; the result is null when no collector
            // matches or the matching one has no configuration.
            ICollector collector = ListOfOutputComponents.OfType<ICollector>().FirstOrDefault(col => col.CollectorConfiguration?.DataTypeName == dataType);
            return collector?.CollectorConfiguration;
        }

        public BaseOutputConfiguration GetBaseOutputConfiguration(string outputNameId)
        {
            // Uses the same search as GetCollectorConfiguration but returns the matching
            // destination's own configuration instead of its collector's.
            return (from collector in ListOfOutputComponents.OfType<ICollector>()
                let currentOutputDestination = collector.ListOfOutputDestinations.Find(output => output.BaseOutputConfiguration?.OutputName == outputNameId)
                where currentOutputDestination != null
                select currentOutputDestination.BaseOutputConfiguration).FirstOrDefault();
        }

        /// <summary>
        /// Hands only the first destination with a matching OutputName to its collector's
        /// StopOutputDestination and then returns, so a repeated name in a later collector is not
        /// touched.
        /// </summary>
        public void RemoveOutput(string outputNameId)
        {
            foreach (var collector in ListOfOutputComponents.OfType<ICollector>())
            {
                IBaseOutput currentOutputDestination =
                    collector.ListOfOutputDestinations.Find(
                        output => output.BaseOutputConfiguration?.OutputName == outputNameId);
                if (currentOutputDestination == null) continue;
                collector.StopOutputDestination(currentOutputDestination);
                return;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "User should also be able to use this list instead of an array..")]
        public CollectorConfiguration[] CollectorConfigurationList
        {
            get
            {
                // ToArray gives a new array on each read, so callers cannot add to or remove from
                // the internal list; the configuration objects themselves are shared.
                return _collectorConfigurationList.ToArray();
            }
        }

        /// <summary>
        /// The collector is chosen by OutputTypeName, and it creates a fresh destination that
        /// copies the given settings. The return value is that new destination's configuration, not
        /// the argument. It is null when no collector offers the type or the collector refuses the
        /// destination.
        /// </summary>
        public BaseOutputConfiguration AddNewOutputDestination(BaseOutputConfiguration outputConfiguration)
        {
            ICollector collector = GetCollector(outputConfiguration.OutputTypeName);
            if (collector == null)
            {
                return null;
            }
            IBaseOutput newOutputDestination = collector.CreateNewOutputDestination(outputConfiguration.OutputTypeName);
            newOutputDestination?.CopyConfiguration(outputConfiguration);
            if (!collector.AddOutputDestination(newOutputDestination))
            {
                return null;
            }
                
            return newOutputDestination?.BaseOutputConfiguration;
        }

        /// <summary>
        /// Returns the settings of a newly created destination for the type, or null when no
        /// collector offers it; this method itself does not call AddOutputDestination.
        /// </summary>
        public BaseOutputConfiguration CreateDefaultBaseOutputConfiguration(string outputTypeString)
        {
            ICollector collector = GetCollector(outputTypeString);
            IBaseOutput newOutputDestination = collector?.CreateNewOutputDestination(outputTypeString);
            return newOutputDestination?.BaseOutputConfiguration;
        }

        /// <summary>
        /// Returns false when no collector offers the type; otherwise the verdict comes from that
        /// collector's own check.
        /// </summary>
        public bool CheckSettings(BaseOutputConfiguration outputConfiguration)
        {

            ICollector collector = GetCollector(outputConfiguration.OutputTypeName);
            return (collector != null) && collector.CheckSettings(outputConfiguration);
        }

        /// <summary>
        /// Event raise when the Output Config has been changed, when used in configuration dialog.
        /// </summary>
        public event EventHandler OutputConfigurationChanged;

        /// <summary>
        /// Returns the first collector, in list order, whose AvailableOutputTypes contains the name
        /// by case-sensitive string equality, or null. If two collectors list the same type, the
        /// earlier one always wins.
        /// </summary>
        ICollector GetCollector(string outputTypeName)
        {
            foreach (var o in ListOfOutputComponents)
            {
                var collector = o as ICollector;
                var collectorConfiguration = collector?.CollectorConfiguration;
                if (collectorConfiguration != null)
                {
                    foreach (var name in collectorConfiguration.AvailableOutputTypes)
                    {
                        // If this is the wanted collector
                        if (name == outputTypeName)
                        {
                            return collector;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Builds its own proxy set on the parameter server found in the run context and subscribes
        /// to the channels parameter of the transceiver manager with the "Local" argument. It then
        /// routes value changes to ChannelParameterValueChangeEvent.
        /// </summary>
        private void OpenListOfChannelsSubscription(object pUnkRunContext)
        {
            if (_channelsParameterSet != null)
                return;

            var serviceLocator = new ServiceLocator(pUnkRunContext);
            _channelsParameterSet = new ParameterProxySet(serviceLocator.LocateService(typeof(IParameterServerDN)));
            _channelsParameterSet.Add(_channelParameter.Initialize(EKText.TransceiverMgrString + "/" + EKText.ChannelsString));
            _channelsParameterSet.Subscribe("Local");
            _channelParameter.ValueChangeEvent += ChannelParameterValueChangeEvent;
        }

        /// <summary>
        /// Detaches the handler before unsubscribing and terminating, then clears the field so a
        /// later Open can subscribe again.
        /// </summary>
        private void CloseListOfChannelsSubscription()
        {
            if (_channelsParameterSet == null)
                return;

            _channelParameter.ValueChangeEvent -= ChannelParameterValueChangeEvent;
            _channelsParameterSet.Unsubscribe();
            _channelsParameterSet.Terminate();
            _channelsParameterSet = null;
        }

        /// <summary>
        /// Event triggered when parameter value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void ChannelParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A null value leaves the existing map untouched.
            if (args.parameterValue == null)
                return;
            // The value is cast straight to a string array, so any other type ends the handler
            // with an invalid cast.
            var channelStrings = (string[])args.parameterValue;

            // Clear dictionary
            ListOfChannelsWithGlobalNumber.Clear();

            // Start over with Channel numbers
            var globalChannelNumber = 0;
            // Positions count every entry, duplicates included, and a duplicate keeps its first
            // number. For example, A, B, A, C gives A=1, B=2 and C=4.
            foreach (var channel in channelStrings)
            {
                globalChannelNumber++;

                // Add to list, if not exist.
                if (!ListOfChannelsWithGlobalNumber.ContainsKey(channel))
                    ListOfChannelsWithGlobalNumber.Add(channel, globalChannelNumber);
            }
        }

        /// <summary>
        /// Value changes of the subscribed raw-data parameter are ignored; only its attribute
        /// changes are acted on.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
        }

        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
            try
            {
                // Only callbacks carrying one of the stored cookies are handled, and of those only
                // changes to the Enabled attribute.
                if (lCookie == _rawDataRecordingCookie || lCookie == _rawDataRecordingEnabledCookie)
                {
                    if (bstrAttribName == ParameterText.ParamAttributes.Enabled)
                    {
                        // The attribute value is cast straight to int; any other type raises an
                        // exception that is logged only in debug mode.
                        _rawDataRecordingEnabled = (int)vAttribValue;
                        if (_rawDataRecordingEnabled == 0)
                        {
                            // If raw data recording is disabled, then disable the recording processData flag.
                            if (_recordProcessData.Value == 1)
                            {
                                // RawDataRecording is disabled and _recordProcessData is Enabled then Disable _recordProcessData.
                                _recordProcessData.Value = 0;
                                // Logged only when the flag actually had to be switched off, not
                                // on every disable notification.
                                MsgLog.LogWarningMessageByID("AGB2", "", "");
                                // Disable Recording - No recording without RawDataRecording
                            }
                        }

                        // Check for appropriate OutputActive state
                        CheckForAnyFileOutputActive();
                    }

                }
            }
            catch (Exception exception)
            {
                // Failures here are logged only when debug is set; otherwise the notification is
                // dropped without a trace.
                if (debug)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Notified that one channel is ready; forwarded to all collectors
        /// </summary>
        public void NotifyOneChannelReady(string channelId)
        {
            // collect the configuration objects
            foreach (var output in this.ListOfOutputComponents.OfType<ICollector>())
            {
                // Each collector in list order receives the channel id as its view-side
                // notification.
                if (output != null)
                {
                    output.NotifyOneChannelReadyFromView(channelId);
                }
            }
        }

        /// <summary>
        /// Notified that all channels are ready; forwarded to all collectors
        /// </summary>
        public void NotifyAllChannelsReady()
        {
            // collect the configuration objects
            foreach (var output in this.ListOfOutputComponents.OfType<ICollector>())
            {
                if (output != null)
                {
                    // Each collector in list order is told that all channels are ready.
                    output.NotifyAllChannelsReadyFromView();
                }
            }
        }

        /// <summary>
        /// Selected-channel notifications are accepted and ignored.
        /// </summary>
        public void NotifySelectedChannel(string channelId)
        {

        }

        /// <summary>
        /// Event raise when changed happen in output configuration, when used with Configuration dialog
        /// </summary>
        protected virtual void OnOutputConfigurationChanged()
        {
            // With no subscribers the null-conditional call does nothing; otherwise each handler
            // gets this manager as sender and EventArgs.Empty.
            OutputConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

	}
}
