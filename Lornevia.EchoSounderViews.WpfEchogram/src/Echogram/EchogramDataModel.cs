using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Interop = Lornevia.CommonAndInterfaces.Interop;
using InteropInterfaces = Lornevia.CommonAndInterfaces.InteropInterfaces;
using ManagedInterfaces = Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Parameter = Lornevia.CommonAndInterfaces.Utility.Parameter;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
	/// <summary>
	/// One instance serves one EchogramView parent. It receives processed data and ping progress,
	/// answers the view's world-to-pixel conversion queries and loads and saves its own persisted
	/// state.
	/// </summary>
	public class EchogramDataModel  : Interop.ProcessingManagement.IProcessedDataSubscriber,                                      
                                      IEchogramWorld2View,
                                      IPingProgressSubscriber,
                                      IComponentInfo,
                                      InteropInterfaces.IPersistStateDN 
	{
		/// <summary>
		/// Sample index that the next fan parcel of the current ping should start at. A parcel with
		/// StartIndex 0 resets it, and a larger StartIndex is only logged as a jump.
		/// </summary>
		private int          _nextStartIndex;

        /// <summary>
        /// Kept so that the IntegrationControlClient setter can unhook NewCalculateStart from the
        /// old client before it hooks the new one.
        /// </summary>
        private ManagedInterfaces.IIntegrationControlClient _integrationClient;

		#region fields
		/// <summary>
		/// Serves two roles: the history pixel count at which DrawPingData asks for a new history
		/// image, and the Monitor.TryEnter timeout in milliseconds for every DisplayedPings lock.
		/// </summary>
		private const int HistoryWidth = 1000;
		/// <summary>
		/// One column (or one row in side scan) of palette indices, reused from one incremental
		/// draw to the next. It is allocated lazily at bitmap height (width for side scan), and
		/// NewSize clears it so the next draw reallocates it at the new size.
		/// </summary>
		private byte[] _inputInt;

        /// <summary>
        /// Pixels of scroll pending since the last incremental draw. Accepted pings add their
        /// PingWidth. DrawPingData and DrawPingDataSideScan subtract each drawn ping's width and
        /// end at 0.
        /// </summary>
        private int _accumulatedPingWidth;
        /// <summary>
        /// Width gathered in NotifyDataChanged while the previous dispatcher update is still
        /// pending or executing. It moves into _accumulatedPingWidth only when a new update is
        /// queued, so the widths of skipped pings still reach the next scroll.
        /// </summary>
        private int _NextaccumulatedPingWidth;

	    /// <summary>
	    /// Registered with _historyStorer in Start and removed in Stop. NewPalette clears its
	    /// bitmap.
	    /// </summary>
	    internal HistoryProvider _historyProvider;
	    private BitmapPalette _palette;

		/// <summary>
		/// Nullable because NotifyPingStarted receives an object that may not be an SPingInfo. In
		/// that case the ping is ignored.
		/// </summary>
		private SPingInfo? _lastPinginfoDataset;
		private SChannelInfo _lastInfo;
		/// <summary>
		/// Beam row taken from the fan parcels. -1 means not known yet, and NotifyPingData ignores
		/// every parcel until NotifyPingStarted has set it.
		/// </summary>
		private int _audioBeamIndex;
		/// <summary>
		/// True while the view biomass carries the missing-log error attribute. It stops
		/// UpdateBiomass from setting the attribute again on every ping.
		/// </summary>
		private bool _biomassError;
		/// <summary>
		/// Sum of DeltaSa times DeltaDistance over the integrated pings. Divided by ViewDistance in
		/// distance-integration mode.
		/// </summary>
		private double _bioDistanceAccu;
		/// <summary>
		/// Plain sum of DeltaSa over the integrated pings. Divided by _integrationPoints in
		/// ping-average mode.
		/// </summary>
		private double _bioPingAccu;
		/// <summary>
		/// Smoothed DeltaSa used to draw the biomass history line. Each drawn point moves it a
		/// quarter of the way toward the ping's value.
		/// </summary>
		private double _lastBioValue;
		/// <summary>
		/// Number of pings included in the two accumulators. Pings with a non-zero quality flag are
		/// left out unless the echogram type is pelagic.
		/// </summary>
		private int _integrationPoints;
		private double _lastTickDistance;
		/// <summary>
		/// First ping number counted into the view biomass accumulators. It starts at 1 and is
		/// moved by IntegrationClientNewCalculateStart.
		/// </summary>
		private long _integrationStart = 1;

		#endregion fields
		/// <summary>
		/// Cleared by ReleaseServices. The queued dispatcher delegate in NotifyDataChanged
		/// therefore reads it with ?. when it finally runs.
		/// </summary>
		private EchogramView _parent;
		private IHistoryStorer _historyStorer;
	    private readonly AutoRangeHandler _autoRangeHandler;
	    private DataContainer _dataContainer;
		/// <summary>
		/// Last view update queued by NotifyDataChanged. Its status decides whether a new update is
		/// queued or the width is parked in _NextaccumulatedPingWidth.
		/// </summary>
		private DispatcherOperation _diop;
	    /// <summary>
	    /// Created in Start from the parameter server. Stop unsubscribes it, terminates it and sets
	    /// it to null.
	    /// </summary>
	    private Parameter.User.ParameterProxySet _paramSet;

	    public EchogramDataModel(EchogramView parent)
		{
			_parent = parent;
			_dataContainer = new DataContainer();

			// Defaults until the view sets them: biomass licensed, ping-average rather than
			// distance integration, and a trawl depth of 100 used when no later ping supplies its
			// own trawl depth.
			BiomassOption = true;
			DistanceIntegration = false;
			TrawlDepth = 100;
			EchoCookie = 0;
			BottomCookie = 0;
			MinActualWidth = 10;

			// Integration thresholds per TVG kind, cast to int by CalcGainParameters. For example
			// the Fish/Sp branch uses -50, the No/Pr branch -110 and every other TVG -70.
			ColorScaleMinTVG20 =  -70;
			ColorScaleMinTVG40 =  -50;
			ColorScaleMinNoTVG = -110;

			EchogramType = Interop.EKDefinitions.EKText.SurfaceString;                                   // default echogram type is surface

			// Both helpers get this model as owner. AutoRangeParam and AutoRangeStartParam must
			// exist before AddParametersToOwner publishes them.
			_autoRangeHandler = new AutoRangeHandler(this);
			_historyProvider = new HistoryProvider(this);
			_diop = null;
		}

		/// <summary>
		/// Subscribes every remote parameter this model reads and finds the history storer, or, in
		/// sonar mode, registers with the wrapper view model for ping progress. It also fixes the
		/// side-scan side from the transducer orientation. The parent's ChannelWindow must be set,
		/// because every channel-specific path is built from its ChannelId.
		/// </summary>
		public void Start(Interop.ScreenManagement.IChannelWindowInfo channelWindowInfo,
                    InteropInterfaces.IParameterServerDN parameterServer)
		{
            _paramSet = new Parameter.User.ParameterProxySet(parameterServer);
            // Position proxies are added in both sonar and echo-sounder mode.
            _paramSet.Add(_longitudeProxy.Initialize(Interop.EKDefinitions.EKText.TransceiverMgrString + '/' + 
                Interop.EKDefinitions.EKText.LongitudeString));
            _paramSet.Add(_latitudeProxy.Initialize(Interop.EKDefinitions.EKText.TransceiverMgrString + '/' +
                Interop.EKDefinitions.EKText.LatitudeString));
			
			// Path prefix for channel-processing values. It is the processing manager string, the
			// channel id and the common-processing string, joined by '/' and ending in '/', so
			// each key below is appended directly.
			string appPrefix = Interop.EKDefinitions.EKText.ProcessingMgrString + '/' + _parent.ChannelWindow.ChannelId + '/' +
				Interop.EKDefinitions.EKText.ChannelProcessingCommonString + '/';

			// Calibration, pulse, frequency, noise and power proxies are only subscribed in
			// echo-sounder mode. Later reads of these proxies in sonar mode get whatever the
			// unsubscribed proxy returns.
			if (!SonarEchogram.GetValueOrDefault(false))
			{
                _paramSet.Add(_tsConst.Initialize(appPrefix + Interop.EKDefinitions.EKText.TSConstString));
                _paramSet.Add(_svConst.Initialize(appPrefix + "SvConst"));
                _paramSet.Add(_soundVelocity.Initialize(Interop.EKDefinitions.EKText.TransceiverMgrString + '/' + 
                    _parent.ChannelWindow.ChannelId + '/' + Interop.EKDefinitions.EKText.SoundVelocityString));
                _paramSet.Add(_pulseLengthProxy.Initialize(appPrefix + Interop.EKDefinitions.EKText.PulseLengthString));
                _paramSet.Add(_noiseEstimate.Initialize(appPrefix + Interop.EKDefinitions.EKText.NoiseEstimateString));
                _paramSet.Add(_equivalentNoise.Initialize(appPrefix + Interop.EKDefinitions.EKText.EquivalentAmbientNoiseEstimateString));
                _paramSet.Add(_absorption.Initialize(appPrefix + Interop.EKDefinitions.EKText.AbsorptionCoefficientString));
                _paramSet.Add(_power.Initialize(appPrefix + Interop.EKDefinitions.EKText.TransmitPowerString));
                
                _paramSet.Add(_pulseFormProxy.Initialize(Interop.EKDefinitions.EKText.TransceiverMgrString + '/' +
                    _parent.ChannelWindow.ChannelId + '/' + Interop.EKDefinitions.EKText.PulseFormString));

                _paramSet.Add(_frequencyProxy.Initialize(appPrefix + Interop.EKDefinitions.EKText.FrequencyString));
                _paramSet.Add(_frequencyStart.Initialize(appPrefix + Interop.EKDefinitions.EKText.FrequencyStartString));

                _paramSet.Add(_frequencyEnd.Initialize(appPrefix + Interop.EKDefinitions.EKText.FrequencyEndString));

                _paramSet.Add(_sampleIntervalInMeters.Initialize(appPrefix + Interop.EKDefinitions.EKText.SampleIntervalString));

                _paramSet.Add(_mainOperation.Initialize(Interop.EKDefinitions.EKText.SounderOperationControlString + '/' +
                    Interop.EKDefinitions.EKText.MainOperationString));

			}

			if (!SonarEchogram.GetValueOrDefault(false))
			{
				// History is stored only when the window info is also an IWindowInfo whose
				// top-level control implements IHistoryStorer. Otherwise _historyStorer stays null
				// and the draw methods skip starting new history images.
				var win = channelWindowInfo as Interop.ScreenManagement.IWindowInfo;
				if (win != null)
				{
					_historyStorer = win.TopLevelCtrl as IHistoryStorer;
					if (_historyStorer != null)
					{
						_historyStorer.AddClient(_historyProvider);
					}

				}

                _paramSet.Add(_sampleInterval.Initialize(Interop.EKDefinitions.EKText.TransceiverMgrString + '/' +
                 _parent.ChannelWindow.ChannelId + '/' + Interop.EKDefinitions.EKText.SampleIntervalString));

				// Reads the Enabled attribute that AddParametersToOwner puts on the autorange
				// parameter with value 1.
				object value;                                                                               
				int present;
                string source;
                ((Parameter.Provider.ParameterBase)_autoRangeHandler.AutoRangeParam).GetAttribute_r(
					Interop.ParameterText.ParamAttributes.Enabled, out value, out present, out source);
				// The range table is subscribed, and its attribute changes routed to the autorange
				// handler, when the attribute is reported present or its value is non-zero.
				if (present != 0 || (int)value != 0) 
				{
                    _paramSet.Add(_rangeTable.Initialize("WindowManager/ModeControl/" + Interop.EKDefinitions.EKText.RangeString + "Table"));
                    _rangeTable.AttributeChangeEvent += _autoRangeHandler.RangeTableAttributeChangeEvent;
				}
			}
			else
			{
				// Sonar mode: this model becomes the wrapper's progress subscriber and takes over
				// its echo cookie. NotifyPing* and NotifyDataChanged then filter on the same id
				// the wrapper uses.
				var sethum = channelWindowInfo as EchogramWrapperViewModel;
				if (sethum != null)
				{
					sethum.ProgressSubscriber = this;
					EchoCookie = sethum.EchoCookie;
				}
			}

			// Each handler copies a remote value into the matching published parameter, so the
			// view sees pulse, frequency and power for the selected echogram.
			_pulseLengthProxy.ValueChangeEvent += PulseLengthProxyValueChangeEvent;
			_frequencyStart.ValueChangeEvent += FrequencyStartValueChangeEvent;
			_frequencyEnd.ValueChangeEvent += FrequencyEndValueChangeEvent;
			_frequencyProxy.ValueChangeEvent += FrequencyProxyValueChangeEvent;
			_power.ValueChangeEvent += PowerValueChangeEvent;
			_pulseFormProxy.ValueChangeEvent += PulseFormProxyValueChangeEvent;

			// Subscribes the whole set with the "Local" prefix, after every proxy has been added
			// and every handler attached.
			_paramSet.Subscribe(serverApplicationPrefix);

			// Port sets the side-scan side to 0 and Starboard sets it to 1. Any other orientation,
			// or no transducer configuration, leaves the current or persisted value in place.
			if (OwnShip != null && OwnShip.IsTransducerConfigurationAvailable())
			{
				ITransducer2 trans = OwnShip.GetTransducer(_parent.ChannelWindow.ChannelId);
				if (trans != null)
				{
					if (trans.Orientation == Interop.EKDefinitions.enumTransducerOrientation.Port.ToString())
					{
						_sideScanSide.Set(0);
					}
					if (trans.Orientation == Interop.EKDefinitions.enumTransducerOrientation.Starboard.ToString())
					{
						_sideScanSide.Set(1);
					}
				}
			}
		}

        // a new value for the EchogramView
        private void PowerValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Mirrors the remote transmit power into the published nominal power parameter.
            _nominalPower.Set(_power.GetValue());
        }

        private void FrequencyProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _frequency.Set(_frequencyProxy.GetValue());
        }

        private void FrequencyStartValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _startFrequency.Set(_frequencyStart.GetValue());
        }

        private void FrequencyEndValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _endFrequency.Set(_frequencyEnd.GetValue());
        }

        private void PulseLengthProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The published value is the proxy value times 1000. For example 0.000512 becomes
            // 0.512, in line with the published description in ms.
            _pulseLength.Set(1000 * _pulseLengthProxy.GetValue());
        }

        private void PulseFormProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _pulseForm.Set(_pulseFormProxy.GetValue());
        }

        /// <summary>
        /// Removes the history client and tears the parameter set down. _paramSet becomes null, so
        /// a second Stop does nothing to it.
        /// </summary>
        public void Stop()
		{
			if (_historyStorer != null)
			{
				_historyStorer.RemoveClient(_historyProvider);
			}
            // Guards on both the set and its Parameters, so calling Stop before Start, or twice,
            // does not reach Unsubscribe.
            if (_paramSet != null && _paramSet.Parameters != null)
			{
                _paramSet.Unsubscribe();
                _paramSet.Terminate();
                _paramSet = null;
			}
		}

		/// <summary>
		/// Drops every reference. _parent and _dataContainer become null, so after this only
		/// members that use ?. or null checks can still be called. Setting IntegrationControlClient
		/// to null unhooks its NewCalculateStart handler.
		/// </summary>
		public void ReleaseServices()
		{
			_autoRangeHandler.Release();
			_historyProvider.Release();
			_parent = null;
            _dataContainer.Release();
            _dataContainer = null;
			_historyStorer = null;
			OwnShip = null;
			_inputInt = null;
			IntegrationControlClient = null;
		}

		/// <summary>
		/// Initializes each published parameter and hands it to the owner's adder. It then hooks
		/// the handlers that keep the maximum colour scale derived from the minimum and the span,
		/// and forwards side-scan side changes to the parent, which must not be null here.
		/// </summary>
		public void AddParametersToOwner(Action<Parameter.Provider.ParameterBase> adder)
		{
			adder(_autoRangeHandler.AutoRangeParam.Initialize(Interop.EKDefinitions.EKText.AutoRangeString, "Range changes automatic depending on depth", false));
			adder(_autoRangeHandler.AutoRangeStartParam.Initialize(Interop.EKDefinitions.EKText.AutoRangeStartString, "Start range changes automatic depending on depth", false));
			// Start reads this attribute to decide whether to subscribe to the range table.
			_autoRangeHandler.AutoRangeParam.AddAttribute(Interop.ParameterText.ParamAttributes.Enabled, 1);

			// Colour scale defaults fit together: minimum -70 plus span 36 gives the maximum
			// default of -34.
			adder(_colorScaleMin.Initialize(Interop.EKDefinitions.EKText.ColorScaleMinString, "Minimum value of current color scale", -70, -120, -20, -70));
			adder(_colorScaleMax.Initialize(Interop.EKDefinitions.EKText.ColorScaleMaxString, "Maximum value of current color scale", -34, -119, 70, -34));
			adder(_colorScaleSpan.Initialize(Interop.EKDefinitions.EKText.ColorSpanString, "Dynamic range for color scale", 36, 1, 90, 36));
			adder(_displayDepth.Initialize("DisplayDepth", "Depth for display on topbar.", 0));
			adder(_pingBiomass.Initialize("PingBiomass", "Calculated Sa for ping", 0));
			adder(_viewBiomass.Initialize(Interop.EKDefinitions.EKText.ViewBiomassString, "Calculated Sa for view", 0));
			adder(_pulseLength.Initialize(Interop.EKDefinitions.EKText.PulseLengthString , "Pulse Length of selected echogram in ms", 0, 0, 100, 0));
			adder(_startFrequency.Initialize(Interop.EKDefinitions.EKText.FrequencyStartString, "Start Frequency of selected echogram", 0, 0, 1e9, 0));
			adder(_endFrequency.Initialize(Interop.EKDefinitions.EKText.FrequencyEndString, "End Frequency of selected echogram", 0, 0, 1e9, 0));
			adder(_nominalPower.Initialize(Interop.EKDefinitions.EKText.TransmitPowerString, "Nominal Transmitted Power of selected echogram", 0, 0, 1e6, 0));
			adder(_pulseForm.Initialize(Interop.EKDefinitions.EKText.PulseFormString, "Differ CW/FM", 0));
			adder(_frequency.Initialize(Interop.EKDefinitions.EKText.FrequencyString, "Nominal Frequency of selected echogram", 0, 0, 1e9, 0));
			adder(_sideScanSide.Initialize(Interop.EKDefinitions.EKText.SideScanSideString, "Set the SideScan side (0:Port/1:Starboard)", 0));

			// With both handlers attached, ColorScaleMax always equals ColorScaleMin +
			// ColorScaleSpan after either one changes. For example min -80 and span 40 give max
			// -40, and any value set on max directly is replaced on the next change.
			_colorScaleMin.ParameterValueChanged += ColorScaleMinParameterValueChanged;
			_sideScanSide.ParameterValueChanged += _parent.SideScanParameterValueChanged;
			_colorScaleSpan.ParameterValueChanged += ColorScaleSpan_ParameterValueChanged;
		}

		/// <summary>
		/// Recomputes the maximum whenever the span changes, using the same formula as the minimum
		/// handler.
		/// </summary>
		private void ColorScaleSpan_ParameterValueChanged(Parameter.Provider.DoubleParameter sender, Parameter.Provider.ParameterValueChangedEventArgs<double> args)
		{
			_colorScaleMax.Set(_colorScaleMin + _colorScaleSpan);
		}

		/// <summary>
		/// Recomputes the maximum whenever the minimum changes, so the span stays constant while
		/// the scale shifts.
		/// </summary>
		private void ColorScaleMinParameterValueChanged(Parameter.Provider.DoubleParameter sender, Parameter.Provider.ParameterValueChangedEventArgs<double> args)
		{
			_colorScaleMax.Set(_colorScaleMin + _colorScaleSpan);
		}

		/// <summary>
		/// The scientific segment widens the allowed span to 3..200 and the allowed minimum to
		/// -150..0. Any other segment keeps the limits set in AddParametersToOwner.
		/// </summary>
		public void SetMarketSegment(string marketSegment)
		{
			if (marketSegment == Interop.ParameterText.OptionsManagerMarketSegments.MarketSegmentScientificString)
			{
				_colorScaleSpan.MinValue = 3;
				_colorScaleSpan.MaxValue = 200;
				_colorScaleMin.MaxValue = 0;
				_colorScaleMin.MinValue = -150;
			}
			// SaveState_r compares this value to decide whether the colour span is persisted.
			_marketSegment = marketSegment;
		}

		public void AutoRangeEnable(bool enabled)
		{
			_autoRangeHandler.AutoRangeEnable(enabled);
		}

		/// <summary>
		/// Handles raw buffers for the two subscription cookies. The bottom-depth buffer creates
		/// the ping, and the echogram buffer for the same ping time fills it, scrolls and
		/// integrates it. Any exception is logged and swallowed, so it does not reach the caller of
		/// this subscriber method.
		/// </summary>
		public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
		{
			try
			{
				if (lCookie == EchoCookie)
				{
					PingInfo currentPingData;

					// Sonar pings carry their own data and are created directly from the buffer.
					// Echo-sounder pings must already exist.
					if (SonarEchogram.GetValueOrDefault(false))
					{
						currentPingData = HandleSonarEchogram(nBufLength, pBuf);
					}
					else
					{
						// The current ping was created by the bottom-depth branch below or by
						// NotifyPingStarted. Without one the echogram buffer is dropped.
						currentPingData = _dataContainer.GetCurrentPingData();
						if (currentPingData == null)
						{
							return;
						}
						var sEcho = (StructEchogram) RawSerializing.Deserialize(pBuf, typeof (StructEchogram));
						// The echogram buffer is applied only when its time matches the current
						// ping. On a mismatch the ping keeps its earlier data but is still
						// scrolled and integrated below.
						if (currentPingData.IsThisPing(sEcho.Time))
						{
							// The transducer depth below the surface, or 0 without OwnShip, is the
							// base for MinIntegrationStart. For example a transducer at 6 gives 9.
							double bottom = (double) (OwnShip?.GetTransducerDepthBelowSurface(_parent.ChannelWindow.ChannelId, sEcho.Time, true) ?? 0);                            
							currentPingData.Range = sEcho.Range;
							currentPingData.StartRange = sEcho.RangeStart;
							currentPingData.SetData(ConstDefines.DATARESOLUTION, sEcho.EchogramElement);
							double lat = 0;
							double lon = 0;
							var ship = OwnShip as TopsideApiInterfaces.OwnShip.IOwnShipConfiguration;
							ship?.GetPositionForTransducer(_parent.ChannelWindow.ChannelId, currentPingData.PingTime, out lat, out lon);
							currentPingData.SetPosition(lon, lat);
							currentPingData.PulseLength = _pulseLengthProxy.GetValue();
							currentPingData.MinIntegrationStart = bottom + 3;
							// Pulse form 1 takes start and end frequency from the FM sweep
							// proxies. Any other form uses the nominal frequency for both.
							if (_pulseForm == 1)
							{
								currentPingData.StartFrequency = _frequencyStart.GetValue();
								currentPingData.EndFrequency = _frequencyEnd.GetValue();
							}
							else
							{
								currentPingData.StartFrequency = _frequencyProxy.GetValue();
								currentPingData.EndFrequency = _frequencyProxy.GetValue();
							}
							currentPingData.TransmitPower = _power.GetValue();
							currentPingData.NoiseEstimate = _noiseEstimate.GetValue();
							currentPingData.EquivalentNoise = _equivalentNoise.GetValue();
						}
						else
						{
							MsgLog.LogDebugMessage("EchogramView:Ping time mismatch");
						}
					}
					if (currentPingData == null)
					{
						return;
					}
					// FindScroll decides how many pixel columns this ping advances the view on the
					// current horizontal axis. 0 means the ping adds no column.
					int res = _dataContainer.FindScroll((Interop.EKDefinitions.enumViewAxis)HorizontalAxis, currentPingData.LogDistance,
						currentPingData.PingTime);
					currentPingData.PingWidth = res;
                    _NextaccumulatedPingWidth += res;
                    // A view update is queued only for a ping with a positive width and while the
                    // parent is still set.
                    if (res > 0 && _parent != null)
                    {

                        // Without a previous operation the state counts as Completed, so the first
                        // ping with a width always queues an update.
                        DispatcherOperationStatus state = DispatcherOperationStatus.Completed;
                        string mainOp = _mainOperation.GetValue(); 
                        if (_diop != null) state = _diop.Status;
                        // While an update is pending or executing, the width waits in
                        // _NextaccumulatedPingWidth. For example, pings of width 1 and 1 arriving
                        // during an update leave 2 there, and the next ping of width 1 after it
                        // completes moves all 3 into _accumulatedPingWidth.
                        switch (state)
                        {
                            case DispatcherOperationStatus.Pending:
                            case DispatcherOperationStatus.Executing:
                                break;
                            default:
                                _accumulatedPingWidth += _NextaccumulatedPingWidth;
                                _NextaccumulatedPingWidth = 0;
                                // The accepted-ping counter is advanced before the redraw is
                                // queued, so the draw loop reaches CurrentPingNumber2 and includes
                                // this ping.
                                _dataContainer.SetCurrentPing2();
                                
                                CurrentPingChange();

                                // The delegate reads DrawPingNumber when it runs on the
                                // dispatcher, not when it is queued.
                                _diop = _parent.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                                    (DispatcherOperationCallback) delegate
                                    {
                                        _parent?.ViewUpdated(DrawPingNumber);
                                        return null;
                                    }, null);
                                break;
                        }
                    }
                    // Counted for every echogram ping, whatever its width. When it reaches
                    // HistoryWidth a draw asks the storer for a new history image.
                    HistoryPixel++;
                    // Integration runs after the scroll bookkeeping and reads the same current
                    // ping.
                    IntegrateLastPing();
                }
                else if (lCookie == BottomCookie)
				{
					// Bottom-depth buffer: this starts a new ping, and its echogram data follows
					// under EchoCookie.
					var data = (StructBottomDepth) RawSerializing.Deserialize(pBuf, typeof (StructBottomDepth));

					// A 32-byte buffer has its quality flag forced to 0, which the integration and
					// the biomass line treat as a good bottom.
					if (nBufLength == 32)
					{
						data.QualityFlag = 0;
					}
					// The trawl depth is copied into each ping, so later depth conversions can use
					// the value that held at that ping.
					var current = new PingInfo(data.Time, data.BottomDepth, data.QualityFlag)
						{
							LogDistance = data.VesselLogDistance,
							Reflectivity = data.Reflectivity,
							TrawlDepth = TrawlDepth
						};
					_displayDepth.Set(data.BottomDepth);
					_dataContainer.AddNewPing(current);
					// Raised after AddNewPing, so CurrentPingNumber already refers to this ping,
					// and the autorange handler receives the same number.
					OnDepthUpdate(new DepthUpdateEventArgs(CurrentPingNumber, data.BottomDepth, data.QualityFlag));
					_autoRangeHandler.SetNewDepth(data.BottomDepth, CurrentPingNumber);
					 
					// Noise values are set on the object already stored in the container, so they
					// show up through GetPingData as well.
					current.NoiseEstimate = _noiseEstimate.GetValue();
					current.EquivalentNoise = _equivalentNoise.GetValue();
				}
			}
			catch (Exception e)
			{
				MsgLog.LogDebugMessage("EchogramView:Exception in NotifyDataChanged " + e.Message);
			}
		}

		/// <summary>
		/// Updates biomass based on last ping info
		/// </summary>
		private void IntegrateLastPing() 
		{
			// Computes DeltaSa for the ping just completed and folds it into the view biomass.
			// Sonar echograms are never integrated.
			if (SonarEchogram.GetValueOrDefault(false)) return;
			PingInfo currentPing = _dataContainer?.GetCurrentPingData();
			if (currentPing != null && _parent != null)
			{
				double normOffset, bandWidth;
				int threshold;
				CalcGainParameters(out normOffset, out bandWidth, out threshold);
				// Example for Surface with RangeStart 0, Range 200, DeadZone 2 and bottom at 80:
				// the start becomes max(3, 2, 0) = 3 and the end min(200, 79.5) = 79.5. Bottom
				// type keeps RangeStart and caps the end at -0.5.
				double aStart = RangeStart;
				if (EchogramType != Interop.EKDefinitions.EKText.BottomString)
				{
					aStart = Math.Max(Math.Max(3, DeadZone),aStart);
				}
				// The end of the window is the lower edge of the view, RangeStart + Range, before
				// the per-type caps.
				double aEnd = RangeStart + Range;
				if (EchogramType == Interop.EKDefinitions.EKText.BottomString)
				{
					aEnd = Math.Min(aEnd, -0.5);
				}
				if (EchogramType == Interop.EKDefinitions.EKText.SurfaceString)
				{
					aEnd = Math.Min(aEnd, currentPing.Depth - 0.5);
				}
				// A ping with a non-zero bottom quality flag gets DeltaSa 0, except on a pelagic
				// echogram, which does not depend on the bottom.
				if (currentPing.Quality == 0 || EchogramType == Interop.EKDefinitions.EKText.PelagicString)
				{
					// NM2 conversion factor pr m2
					currentPing.DeltaSa = EchogramConstDefines.NmiFactor*
							currentPing.Integrate(aStart, aEnd, threshold, SelectedTVG, normOffset, bandWidth, _parent.UserTVG);
				}
				else
				{
					currentPing.DeltaSa = 0;
				}
				// UpdateBiomass reads the same current ping and adds its new DeltaSa to the
				// accumulators.
				UpdateBiomass();
				// Keeps the background layer channel's ping count in step with the container after
				// every integrated ping.
				if (_parent.BackgroundLayerChannel != null)
				{
					_parent.BackgroundLayerChannel.DisplayedPingCounts = DataContainer.DisplayedPingCounts;
				}
			}
		}

        /// <summary>
        /// Called at the start of each ping: creates an empty PingInfo (depth 0, quality 0) at the
        /// ping time and picks the beam whose samples NotifyPingData will take. It also copies
        /// per-ping channel values into the new ping. Events for other subscriptions are ignored.
        /// </summary>
        public void NotifyPingStarted(int subscriptionId, object pingInfoDataset, object datasetGroup,
                string hintPingConfigChangesSinceLastPing)
        {
            if (subscriptionId != EchoCookie)
                return;

            // Until this succeeds for the current ping, the previous ping stays current in the
            // container.
            _lastPinginfoDataset = pingInfoDataset as SPingInfo?;
            if (_lastPinginfoDataset.HasValue)
            {
                var info = new PingInfo(_lastPinginfoDataset.Value.PingTime, 0, 0);
                _dataContainer.AddNewPing(info);
                
                // Reset on every ping, so a ping without configuration data does not reuse the
                // previous beam.
                _audioBeamIndex = -1;

                var group = datasetGroup as IDatasetGroup;
                var config = group.GetDatasetByName("ConfigurationDataset") as IPingConfigurationDataset;
                if (config != null)
                {
                    // Only the first transceiver of the configuration is consulted for the audio
                    // beam index.
                    var trcf = config.GetTransceiverByIndex(0);
                    if (trcf.HasValue)
                    {
                        _audioBeamIndex = trcf.Value.RxConfig.AudioBeamIndex;
                    }
                }
                
                var chInfoDataset = group.GetDatasetByName("ChannelInfoDataset") as IChannelInfoDataset;
                if (chInfoDataset != null)
                {
                    SChannelInfo sChInfo;
                    // Without a configuration beam, the channel is looked up by name and the beam
                    // index is forced to 0, so parcels for row 0 are accepted.
                    if (_audioBeamIndex < 0)
                    {     // Backup procedure used by log reader
                        chInfoDataset.GetChannelInfoByName(_parent.ChannelWindow.ChannelId, out sChInfo);
                        _audioBeamIndex = 0;
                    }
                    else
                    {
                        // With a known beam, the channel info at that index decides the channel id
                        // and label shown by the parent, replacing the earlier id.
                        chInfoDataset.GetChannelInfoByIndex(_audioBeamIndex, out sChInfo);
                        _parent.ChannelWindow.ChannelId = sChInfo.ChannelID;
                        _parent.ChannelLabel = sChInfo.ChannelID;
                        info.TransmitPower = sChInfo.TxPower;
                        info.StartFrequency = sChInfo.Frequency;

                    }
                    _lastInfo = sChInfo;


                    // Range start and pulse length come from the current view and channel info.
                    // The range itself is set from the first parcel in NotifyPingData.
                    info.StartRange = RangeStart;
                    info.PulseLength = _lastInfo.PulseLength;
                    // Same rule as in NotifyDataChanged: the minimum integration start is the
                    // transducer depth plus 3, with depth 0 when OwnShip is missing.
                    double bottom = OwnShip?.GetTransducerDepthBelowSurface(_parent.ChannelWindow.ChannelId, _lastPinginfoDataset.Value.PingTime, true) ?? 0;
                    info.MinIntegrationStart = bottom + 3;
                    info.SetPosition(_lastPinginfoDataset.Value.Longitude, _lastPinginfoDataset.Value.Latitude);
                    info.NoiseEstimate = _noiseEstimate.GetValue();
                    info.EquivalentNoise = _equivalentNoise.GetValue();
                }
            } 
		}
		
        /// <summary>
        /// Receives the sample parcels of the current ping. Only the beam row chosen in
        /// NotifyPingStarted is copied in at its StartIndex. The ping is accepted once a parcel
        /// reaches TotalNumberOfSamplesForBeams. For example, with 1000 samples in parcels 0-399,
        /// 400-799 and 800-999, only the third parcel triggers AcceptPing.
        /// </summary>
        public void NotifyPingData(int subscriptionId, object dataset)
        {
            if (subscriptionId != EchoCookie)
                return;

            var pc = dataset as ManagedInterfaces.FanParcelEventArgs;
            if (pc == null)
                return;

            // Drops the parcel when the beam index is unknown or the parcel has fewer rows than
            // the chosen index needs.
            if (_audioBeamIndex < 0 || pc.Samples.GetLength(0) <= _audioBeamIndex)
                return;
            short[] parc = pc.Samples[_audioBeamIndex];

            if (_dataContainer == null)
            {
                MsgLog.LogDebugMessage(
                    "EchogramDataModels::NotifyPingData, _DataContainer = null, can not process ping data!");
                return;
            }

            PingInfo pi = _dataContainer.GetCurrentPingData();
            if (pi == null)
                return;

            // The first parcel of a ping takes the view's current Range and restarts the gap
            // check.
            if (pc.StartIndex == 0)
            {
                pi.Range = Range; //Used to overwrite future pings if we do have new TotalNumberOfSamples, should / could be the case for FAN
                _nextStartIndex = 0;
            }

            // A gap is only logged. The parcel is still written at its own StartIndex, so the
            // skipped samples keep their earlier contents.
            if (pc.StartIndex > _nextStartIndex)
            {
                MsgLog.LogDebugMessage("Jump in start index from " + _nextStartIndex.ToString() + " to " + pc.StartIndex.ToString());
            }
            // The expected next start is this start plus this parcel's length. For example 400 +
            // 400 gives 800.
            _nextStartIndex = pc.StartIndex + parc.Length;
            
            pi.SetDataEx(pc.TotalNumberOfSamplesForBeams, parc, parc.Length, pc.StartIndex);

            // Returns early until the end of this parcel reaches the total sample count.
            if (pc.StartIndex + parc.Length < pc.TotalNumberOfSamplesForBeams)
                return;

            AcceptPing(pi);
        }


        /// <summary>
        /// Accepts a complete fan ping. It scrolls by the width FindScroll gives, counts the ping
        /// as accepted even when that width is 0, queues a view update when there is a width and
        /// integrates the ping.
        /// </summary>
        private void AcceptPing(PingInfo newPing)
        {
            int accepted = _dataContainer.FindScroll((Interop.EKDefinitions.enumViewAxis)HorizontalAxis, newPing.LogDistance, newPing.PingTime);
            newPing.PingWidth = accepted;
            _accumulatedPingWidth += accepted;

            // Advanced for every ping here, unlike NotifyDataChanged, which advances only when it
            // queues a redraw.
            _dataContainer.SetCurrentPing2();

            if (accepted > 0)
            {
                // Each accepted ping with a width queues its own update and then waits for it. The
                // calling thread is held for up to one second per ping.
                var r = _parent.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                    (DispatcherOperationCallback) delegate
                    {
                        _parent.ViewUpdated(DrawPingNumber);
                        return null;
                    }, null);
                // Wait returns after at most one second. Pending means the view had not started
                // the update by then, which is only logged.
                DispatcherOperationStatus stat = r.Wait(new TimeSpan(0, 0, 1));
                if (stat == DispatcherOperationStatus.Pending)
                {
                    MsgLog.LogDebugMessage("Waited 1 second for view update");
                }
            }

            // Counted for history whatever the ping's width, as in NotifyDataChanged.
            HistoryPixel++;
                        
            IntegrateLastPing();
        }


        /// <summary>
        /// When a ping ends before its parcels reached the full sample count, the data received so
        /// far is accepted, provided there is some. Listeners then get the new current ping number.
        /// </summary>
        public void NotifyPingFinished(int subscriptionId, object dataset)
        {
            if (subscriptionId != EchoCookie)
                return;

            // CurrentPingNumber2 lagging behind CurrentPingNumber means the current ping was never
            // accepted.
            if (CurrentPingNumber2 < CurrentPingNumber)
            {    // missing data, normal EK500 log
                PingInfo currentPing = _dataContainer.GetCurrentPingData();
                if (currentPing!=null && currentPing.PingData!=null && currentPing.PingData.Length>0)
                {
                    AcceptPing(currentPing);
                }
            }
            // Raised at the end of every ping of this subscription, accepted or not.
            CurrentPingChange();
        }

        /// <summary>
		/// From IComponentInfo
		/// </summary>
		public string Name { get { return "EchogramDataModel"; } set { } }
        /// <summary>
        /// Id and Description are stored as given and not read anywhere else in this class.
        /// </summary>
        public int Id { get; set; }
        public string Description { get; set; }
		/// <summary>
		/// The component has no children: both the list and the lookup by name return null.
		/// </summary>
		public IEnumerable Children { get { return null; }}
        public object GetChildByName(string child)
		{
			return null;
		}

		/// <summary>
		/// From IPersistState
		/// </summary>
		public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
		{
			// Loading always reports 0, even when no stored value is found.
			result = 0;
			var stateCtx = new ParamStg(pUnkStateContext);
			if (_autoRangeHandler.IsEnabled())                                // only import autorange if enabled
			{
                _autoRangeHandler.AutoRangeParam.Set(stateCtx.GetBoolValue(_autoRangeHandler.AutoRangeParam.Name, _autoRangeHandler.AutoRangeParam));
                _autoRangeHandler.AutoRangeStartParam.Set(stateCtx.GetBoolValue(_autoRangeHandler.AutoRangeStartParam.Name, _autoRangeHandler.AutoRangeStartParam));
			}
			// Colour span and side-scan side are loaded in every market segment, with the current
			// parameter passed as the second argument. Saving the span happens only in the
			// scientific segment.
			_colorScaleSpan.Set(stateCtx.GetDoubleValue(_colorScaleSpan.Name, _colorScaleSpan));
			// A loaded side-scan side can still be overwritten by Start when the transducer
			// orientation is Port or Starboard.
			_sideScanSide.Set(stateCtx.GetLongValue(_sideScanSide.Name, _sideScanSide));
		}

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
		{
			result = 0;
			var stateCtx = new ParamStg(pUnkStateContext);
			// Nothing is written for a null or empty storage context. Autorange settings and
			// side-scan side are saved in every segment.
			if (!ParamStg.IsNullOrEmpty(stateCtx))
			{
                stateCtx.SetBoolValue(_autoRangeHandler.AutoRangeParam.Name, _autoRangeHandler.AutoRangeParam);
                stateCtx.SetBoolValue(_autoRangeHandler.AutoRangeStartParam.Name, _autoRangeHandler.AutoRangeStartParam);
				if (_marketSegment == Interop.ParameterText.OptionsManagerMarketSegments.MarketSegmentScientificString)
				{
					stateCtx.SetDoubleValue(_colorScaleSpan.Name, _colorScaleSpan);
				}
				stateCtx.SetLongValue(_sideScanSide.Name, _sideScanSide);
			}
		}
		
		/// <summary>
		/// For sonar echograms
		/// </summary>
		private PingInfo HandleSonarEchogram(int nBufLength, byte[] pBuf)
		{
			// Sonar buffers become a ping directly. The container adds it from the TVG/power/angle
			// structure, with no prior bottom-depth buffer needed.
			var audio = (StructTvgPowerAngle)RawSerializing.Deserialize(pBuf, typeof(StructTvgPowerAngle));
			PingInfo current = _dataContainer.AddSonarPing(audio);
			// Range follows from two-way travel: sample interval × sound velocity × sample count /
			// 2. For example 0.0001 × 1500 × 2000 / 2 = 150. A result of 0.01 or less falls back
			// to the view's Range.
			double range = _sampleInterval.GetValue() * _soundVelocity.GetValue() * audio.TotalValues / 2;
			if (range > 0.01)
			{
				current.Range = range;  
			}
			else
			{
				current.Range = Range;
            }
			// Sonar pings always start at the view's RangeStart.
			current.StartRange = RangeStart;

            double lat = 0;
			double lon = 0;
			var ship = OwnShip as TopsideApiInterfaces.OwnShip.IOwnShipConfiguration;
			ship?.GetPositionForTransducer(_parent.ChannelWindow.ChannelId, current.PingTime, out lon, out lat);
			current.SetPosition(lat, lon);
			current.PulseLength = _pulseLengthProxy.GetValue();
			double bottom = (double)(OwnShip?.GetTransducerDepthBelowSurface(_parent.ChannelWindow.ChannelId, audio.Time, true) ?? 0); 
            // Same transducer-depth-plus-3 rule as the echo-sounder paths.
            current.MinIntegrationStart = bottom + 3;
			current.NoiseEstimate = _noiseEstimate.GetValue();
			current.EquivalentNoise = _equivalentNoise.GetValue();
			return current;
		}

		#region internal methods

		/// <summary>
		/// Update biomass based on biomass for last pings
		/// </summary>
		private void UpdateBiomass()
		{
			// Works on the ping IntegrateLastPing has just filled. It updates the per-ping
			// biomass, the accumulators and the view biomass, then tells the parent to refresh.
			var aPing = _dataContainer.GetCurrentPingData();
			if (aPing == null)
			{
				return;
			}
            // The same inclusion rule as in IntegrateLastPing: good bottom quality, or a pelagic
            // echogram.
            if (aPing.Quality == 0 || EchogramType == Interop.EKDefinitions.EKText.PelagicString)
			{
				_pingBiomass.TimedUpdate(aPing.DeltaSa, aPing.PingTime);
				// The distance-weighted sum uses the ping's DeltaDistance. For example DeltaSa 40
				// over 0.05 adds 2.
				_bioDistanceAccu += aPing.DeltaDistance * aPing.DeltaSa;
				_bioPingAccu += aPing.DeltaSa;
				_integrationPoints++;

			}
			else
			{
				// Excluded pings still publish a per-ping value, 0 at that ping's time.
				_pingBiomass.TimedUpdate(0, aPing.PingTime);
			}
            // Distance mode divides the weighted sum by the distance covered in view. For example
            // a sum of 2 over 0.01 gives 200. A negative sum is clamped to 0.
            if (DistanceIntegration)
			{
				if (ViewDistance > 0.01)
				{
					_viewBiomass.Set(Math.Max(0, _bioDistanceAccu) / ViewDistance);
					// The error attribute is cleared only once a valid distance returns and the
					// bottom detector is active.
					if (_biomassError && BottomDetectorActive == 1)
					{
						_viewBiomass.SetAttribute("ErrorCondition", "OK");
						_biomassError = false;
					}
				}
				else
				{
					if (!_biomassError)
					{
						// The missing-log condition is raised only after more than 10 pings past
						// StartPing, and only when a language manager can supply the text.
						if (CurrentPingNumber - (int) StartPing.GetValue() > 10 && LanguageManager != null)
						{
							_viewBiomass.SetAttribute("ErrorCondition",
								LanguageManager.GetString("MissingLogInput_Question"));
							_biomassError = true;
						}
					}
					// While the distance is too small the published value is 0, whether or not the
					// error attribute was set.
					_viewBiomass.Set(0);
				}
			}
			else
			{
				// Ping-average mode: for example DeltaSa 10, 20 and 30 over 3 pings gives 20. A
				// negative mean is clamped to 0.
				if (_integrationPoints > 0)
				{
					_viewBiomass.Set(Math.Max(0, _bioPingAccu / _integrationPoints));
				}
				else
				{
					_viewBiomass.Set(0);
				}
			}
			_parent.UpdateBiomass();
		}

		/// <summary>
		/// Rebuilds the displayed ping list for a new width on the current horizontal axis. It then
		/// re-sums the stored DeltaSa values, so the view biomass matches the pings now in view.
		/// </summary>
		public void RecalculateBuffer(int width)
		{
			_dataContainer.RecalculateBuffer((Interop.EKDefinitions.enumViewAxis)HorizontalAxis, width);
			RecalculateViewBiomass();
		}

		/// <summary>
		/// Re-integrates every stored ping with the current range, TVG and calibration values,
		/// overwriting each DeltaSa. It rebuilds the accumulators from the pings at or after
		/// _integrationStart and queues a redraw of the biomass line. It does nothing with no data
		/// or without the biomass option.
		/// </summary>
		public void RecalculateBiomass()
		{
			if (_dataContainer.DataCount == 0)
			{
				return;
			}
			if (!BiomassOption)
			{
				return;
			}
			int threshold;
			double normOffset, bandWidth;
			CalcGainParameters(out normOffset, out bandWidth, out threshold);

			double bioSum = 0;

			// Previous view biomass, kept only for the relative-change log at the end.
			double oldBio = _viewBiomass;
			double aEnd = RangeStart + Range;                // when using wheel on DMI, it seems RangeStart is faster updated than Range....
			// Starts at the oldest stored ping and runs up to, but not including,
			// CurrentPingNumber.
			long ping = _dataContainer.FirstData;
		

            double aStart = RangeStart;
			double saveAEnd = aEnd;

			// Outside the Bottom type the start is raised to at least 3 and to the dead zone. For
			// example DeadZone 5 and RangeStart 0 give a start of 5.
			if (EchogramType != Interop.EKDefinitions.EKText.BottomString)
			{
				aStart = Math.Max(Math.Max(3, DeadZone), aStart); // Increase threshold if deadzone is higher (when using internally in Echodepth for depth control
           }

            // Bottom type uses a fixed end capped at -0.5. Surface type recalculates its end per
            // ping below.
            if (EchogramType == Interop.EKDefinitions.EKText.BottomString)
			{
				saveAEnd = Math.Min(aEnd, -0.5);
			}
            int bioPings = 0;
			double saveBioDistanceAccu = 0;
			double saveBPAccu = 0;
			for (long index = ping; index < CurrentPingNumber; index++)
			{
				PingInfo aPing = _dataContainer.GetPingData(index);
				if (aPing != null)
				{
					if (aPing.Quality == 0 || EchogramType == Interop.EKDefinitions.EKText.PelagicString)
					{
						// The old value is kept only for the debug comparison. DeltaSa is zeroed
						// before Integrate is called again.
						double oldDelta = aPing.DeltaSa;
						aPing.DeltaSa = 0;
						// Surface windows stop 0.5 above each ping's own bottom depth. For example
						// depth 60 and view end 100 give 59.5.
						if (EchogramType == Interop.EKDefinitions.EKText.SurfaceString)
						{
							saveAEnd = Math.Min(aEnd, aPing.Depth - 0.5);
						}
						double integr = aPing.Integrate(aStart, saveAEnd, threshold, SelectedTVG,
							normOffset, bandWidth, _parent.UserTVG);
						aPing.DeltaSa = integr*EchogramConstDefines.NmiFactor;
						// Pings before _integrationStart are re-integrated, so their DeltaSa stays
						// current, but they are not counted.
						if (index >= _integrationStart)
						{
							saveBPAccu += aPing.DeltaSa;
							saveBioDistanceAccu += aPing.DeltaSa * aPing.DeltaDistance;
							bioPings++;
							// DebugFlag 5 logs pings whose DeltaSa fell below 80% or rose above
							// 125% of the old value. For example 50 becoming 38 is logged as a
							// drop.
							if (DebugFlag == 5)
							{
								{
									if (oldDelta*0.8 > aPing.DeltaSa)
									{
										MsgLog.LogDebugMessage("Delta drop in PingNo:" + index +
																	   "  old DeltaSa = " + oldDelta.ToString("F1") +
																	   " new  = " + aPing.DeltaSa.ToString("F1"));
									}
									else if (oldDelta*1.25 < aPing.DeltaSa)
									{
										MsgLog.LogDebugMessage("Delta increase in PingNo:" + index +
																	   "  old DeltaSa = " + oldDelta.ToString("F1") +
																	   " new  = " + aPing.DeltaSa.ToString("F1"));
									}
								}
							}
						}
					}
				}
			}

			// Same two modes as UpdateBiomass. Here the distance threshold is 0.001 and no clamp
			// to 0 is applied.
			if (DistanceIntegration) 
			{
				if (ViewDistance > 0.001)
				{
					bioSum = saveBioDistanceAccu / ViewDistance;
				}
			}
			else
			{
				// don't count quality 1 pings in number
				if (bioPings > 0)
				{
					bioSum = saveBPAccu/bioPings;
				}
			}
			// The running state is replaced, so later UpdateBiomass calls continue from these
			// recomputed sums.
			_integrationPoints = bioPings;
			_bioDistanceAccu = saveBioDistanceAccu;
			_bioPingAccu = saveBPAccu;
			_viewBiomass.Set(bioSum);

			_parent.UpdateBiomass();
			// The log gives the new value as a percentage of the old one. For example 40 after 50
			// gives 80.0%.
			if (DebugFlag == 5 && oldBio > 0.001)
			{
				double oldB = 100 * bioSum / oldBio;
				MsgLog.LogDebugMessage(_parent.ChannelWindow.ChannelId + " has recalculated biomass at " +
											   CurrentPingNumber + ":" + bioSum.ToString("F1")
											   + " Relative result = " + oldB.ToString("F1") + "%");
			}
			// Queued at Input priority on the parent's dispatcher, so the biomass line is redrawn
			// from the new DeltaSa values.
			_parent.Dispatcher.BeginInvoke(DispatcherPriority.Input,
										   (DispatcherOperationCallback)
										   delegate { _parent.RedrawBiomassLine(); return null; }, null);
		}

		/// <summary>
		/// Rebuilds the accumulators from the DeltaSa values already stored, from _integrationStart
		/// up to CurrentPingNumber, with no re-integration. Used after a buffer rebuild and when
		/// the integration start moves back.
		/// </summary>
		private void RecalculateViewBiomass()
		{
			_bioPingAccu = 0;
			_bioDistanceAccu = 0;
			// Only pings from the current integration start count, matching the accumulator rule
			// used everywhere else.
			long index = _integrationStart;
			_integrationPoints = 0;
			while (index < CurrentPingNumber)
			{
				PingInfo aPing = _dataContainer.GetPingData(index);
				if (aPing != null)
				{
					if (aPing.Quality == 0 || EchogramType == Interop.EKDefinitions.EKText.PelagicString)
					{
						_bioPingAccu += aPing.DeltaSa;
						_bioDistanceAccu += aPing.DeltaSa*aPing.DeltaDistance;
						_integrationPoints++;
					}
				}
				index++;
			}
			double sum = 0;
			// Distance mode needs more than 0.05 of view distance here. Otherwise the ping average
			// is used, and it is 0 with no counted pings.
			if (DistanceIntegration && ViewDistance > 0.05)
			{
				sum = (_bioDistanceAccu)/ViewDistance;
			}
			else
			{
				if (_integrationPoints > 0)
				{
					sum = (_bioPingAccu)/_integrationPoints;
				}
			}
			_viewBiomass.Set(sum);
		}

		/// <summary>
		/// Resets the error attribute and always clears the flag, so UpdateBiomass can raise the
		/// missing-log condition again.
		/// </summary>
		public void ClearBiomassError()
		{
			object attrib;
			int present;
			string s;
			// The attribute is set back to "OK" when the read reports present as 0 and the value
			// is not already "OK".
			_viewBiomass.GetAttribute_r("ErrorCondition", out attrib, out present, out s);
			if (present==0 && (string) attrib!="OK")
			{
				_viewBiomass.SetAttribute("ErrorCondition", "OK");
			}
			_biomassError = false;
		}

		/// <summary>
		/// Rebuilds the biomass history line from the displayed pings while holding the
		/// DisplayedPings lock for at most HistoryWidth ms. The smoothing is seeded with the first
		/// displayed ping's DeltaSa, so the line does not start from an older value.
		/// </summary>
		internal void RedrawBiomassLine(ScrollLine biomassLine, int height)
		{
			try
			{
				// Remembers the last index drawn, so that consecutive duplicate entries in
				// DisplayedPings add only one point.
				long pingInProgress = -1;
				// If the lock cannot be taken in time, the line is left unchanged and a debug
				// message is logged.
				if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
				{
					try
					{
						if (_dataContainer.DisplayedPingCounts > 0)
						{
							PingInfo current = _dataContainer.GetPingData(_dataContainer.FirstPingNumber());
							if (current != null)
							{
								_lastBioValue = current.DeltaSa;
							}
						}
						// Points go in display order. AddBiomassLinePoint skips pings that are
						// missing or have a non-zero quality flag.
						foreach (long  index in _dataContainer.DisplayedPings)
						{
							if (index != pingInProgress)
							{
								AddBiomassLinePoint(biomassLine, height, index);
								pingInProgress = index;
							}
						}
					}
					catch (Exception e)
					{
						MsgLog.LogDebugMessage("Exception in lock in RedrawBiomassLine. " + e.Message);
					}
					finally
					{
						Monitor.Exit(_dataContainer.DisplayedPings);
					}
				}
				else
				{
					MsgLog.LogDebugMessage("Failed to enter lock in RedrawBiomassLine.");
				}
			}
			catch (Exception e)
			{
				MsgLog.LogMaintenanceMessage("Exception redraw biomass line. " + e.Message);
				if (DebugFlag > 0)
				{
					MsgLog.LogDebugMessage("Biomass line: Displayed=" + _dataContainer.DisplayedPingCounts + " data=" +
										   _dataContainer.DataCount);
					if (_dataContainer.DisplayedPingCounts > 0 && _dataContainer.DataCount > 0)
					{
						MsgLog.LogDebugMessage("Biomass line: Display=" + _dataContainer.FirstPingNumber() + " data=" +
											   _dataContainer.FirstData);
					}
				}
			}
		}

		/// <summary>
		/// Either biomass history line or bottom track line
		/// </summary>
		internal void AddBiomassLinePoint(ScrollLine biomassLine, int height, long ping)
		{
			// Only good-quality pings move the smoothed value or add a point, which keeps gaps in
			// the bottom track out of the line.
			PingInfo pi = _dataContainer.GetPingData(ping);
			if (pi != null && pi.Quality == 0)
			{
				// Exponential smoothing with a weight of 1/4 on the new ping. For example a
				// previous 40 and a new 80 give (120 + 80) / 4 = 50.
				_lastBioValue = (_lastBioValue*3 + pi.DeltaSa)/4;
			}
			else
			{
				return;
			}
			int res;
			// y is (height - 15) × (1 - value / BiomassScaleFactor), floored at 0. For example
			// height 215, scale 100 and value 50 give y 100, and a value at or above the scale
			// reaches the top.
			var pt = new Point(Ping2Pixel(ping, 0, out res), Math.Max(0, (height - 15)*(1 - _lastBioValue/BiomassScaleFactor)));
			// Ping2Pixel reports -1 when it fails with an exception, and such points are skipped.
			// Other non-negative results are still added.
			if (res >= 0)
			{
				biomassLine.AddPoint(pt);
			}
		}

		/// <summary>
		/// Biomass for a zoom rectangle. It returns a boxed double, or a message string when no
		/// number can be given. Pings from start to stop (stop excluded) are integrated over the
		/// zoom depth band, then averaged per ping or divided by the distance sailed.
		/// </summary>
		public object CalculateZoomBiomass(int zoomActive, int zoomPinned, int zoomStartPing, int zoomStopPing, double zoomRangeStart, double zoomRange)
		{
			// A zoom value of 1 or less means no active zoom, and the result is 0.
			if (zoomActive <= 1)
			{
				return 0d;
			}
			if (!BiomassOption)
			{
				return LanguageManager != null ? LanguageManager.GetString("NoLicenceForBiomassCalculation") : "No licence for biomass calculation.";
			}
			// Target-oriented TVG modes give no zoom biomass and return a message instead.
			if (SelectedTVG == "Targets" || SelectedTVG == Interop.EKDefinitions.EKText.TSString || SelectedTVG == "TargetMix" ||
				SelectedTVG == Interop.EKDefinitions.EKText.SpAndTSString)
			{
				return LanguageManager != null ? LanguageManager.GetString("TargetZoomBiomassNotSupported") : "Target zoom biomass not supported.";
			}
			long start, stop;
			// A pinned zoom stores offsets from the current ping. For example current 500, start
			// -100 and stop -10 give pings 400..490.
			if (zoomPinned == 1)
			{
				start = CurrentPingNumber + zoomStartPing;
				stop = CurrentPingNumber + zoomStopPing;
			}
			else
			{
				start = zoomStartPing;
				stop = zoomStopPing;
			}
			// When the start ping is missing, a start older than the stored data is moved to the
			// oldest stored ping. A start inside a gap returns 0.
			PingInfo info = _dataContainer.GetPingData(start);
			if (info == null)
			{
				if (_dataContainer.DataCount == 0)
				{
					return 0d;
				}
				if (start < _dataContainer.FirstData)
				{
					// Integration start is earlier than visible in view, use earliest available ping
					start = _dataContainer.FirstData;
				}
				else
				{
					// Otherwise no pings in this area. No point in integrating.
					return 0d;
				}
			}
			// ensure stop ping exists, may not be the case near max of CurrentPingNumber
			info = _dataContainer.GetPingData(stop);
			if (info == null)                                           
			{
				// A stop beyond the stored data is pulled back to CurrentPingNumber - 1 when the
				// current ping lies between start and stop. Otherwise the result is 0.
				if (CurrentPingNumber < stop && CurrentPingNumber > start)
				{
					stop = CurrentPingNumber - 1;                        // Integration ends before current, use latest complete ping
				}
				else
				{
					return 0d;                                                                                     
				}
			}

			// The accumulator holds either the sum of Sa values or the sum of Sa times distance,
			// depending on DistanceIntegration.
			double accu = 0;
			double aEnd= zoomRangeStart + zoomRange;
			bool first = true;
			double startDist = 0;
			double distAccu = 0;
			// When the ping before start exists, its log distance is the starting point, so the
			// distance step to the first counted ping is weighted too.
			info = _dataContainer.GetPingData(start - 1);         // compute distance integrated between ping start-1 and start.
			if (info != null)
			{
				startDist = info.LogDistance;
				distAccu = startDist;
				first = false;
			}
			int threshold;
			double normOffset, bandWidth;
			CalcGainParameters(out normOffset, out bandWidth, out threshold);
			double aStart = zoomRangeStart;
			double saveAEnd=aEnd;
			// For an upward-looking transducer the depth band is swapped. For example start 10 and
			// range 20 become an integration from 30 to 10.
			if (UpwardLooking)
			{
				saveAEnd = aStart;
				aStart =  aEnd;
				aEnd = saveAEnd;
			}
			// The same start floor (3 and the dead zone) and Bottom end cap as the live
			// integration.
			if (EchogramType != Interop.EKDefinitions.EKText.BottomString)
			{
				aStart = Math.Max(Math.Max(3, DeadZone), aStart);
			}
			if (EchogramType == Interop.EKDefinitions.EKText.BottomString)
			{
				saveAEnd = Math.Min(aEnd, -0.5);
			}
			// Only counts pings in ping-average mode, so pings with a bad bottom do not dilute the
			// mean.
			long pingCount = 0;
			for (long pingNo = start; pingNo < stop; pingNo++)
			{
				PingInfo pi = _dataContainer.GetPingData(pingNo);
				if (pi.Quality == 0 || EchogramType == Interop.EKDefinitions.EKText.PelagicString)
				{
					// Without a ping before start, the first counted ping sets the starting
					// distance, so its own step counts as 0.
					if (first)
					{
						startDist = pi.LogDistance;
						distAccu = startDist;
						first = false;
					}
					// Surface zoom also stops 0.5 above each ping's bottom, as in the live
					// integration.
					if (EchogramType == Interop.EKDefinitions.EKText.SurfaceString)
					{
						saveAEnd = Math.Min(aEnd, pi.Depth - 0.5);
					}
					double integr = pi.Integrate(aStart, saveAEnd, threshold, SelectedTVG, normOffset, bandWidth, _parent.UserTVG);
					if (DistanceIntegration)
					{
						// Each ping's Sa is weighted by the distance since the previous counted
						// ping. For example Sa 20 over a step of 0.02 adds 0.4.
						accu += integr * (pi.LogDistance - distAccu);
						distAccu = pi.LogDistance;
					}
					else
					{
						accu += integr;
						pingCount++;
					}
				}
			}
			
			// Distance mode divides by the total distance. For example a sum of 0.4 over 0.02
			// gives 20 × NmiFactor.
			if (DistanceIntegration)
			{
				if (distAccu - startDist > 0.01)
				{
					accu = (accu * EchogramConstDefines.NmiFactor) / (distAccu - startDist);
				}
				else
				{
					// Distance below -0.51 is reported as invalid, distance within Epsilon of 0 as
					// missing log input, and any other small distance as too short.
					if (distAccu - startDist < -0.51)
					{
						return "Distance invalid";
					}
					// The language manager is called directly on these two paths, without the null
					// check used for the earlier messages.
					if (Math.Abs(distAccu - startDist) < Epsilon)
						return LanguageManager.GetString("MissingLogInput_Question");
					return LanguageManager.GetString("DistanceTooShortForBiomassCalculation");
				}
			}
			else
			{
				// Ping-average mode: for example sums of 30 over 3 pings give 10 × NmiFactor, and
				// 0 counted pings leave the result at 0.
				if (pingCount > 0)
				{
					accu = (accu * EchogramConstDefines.NmiFactor) / pingCount;
				}
			}
			// A zero result over a last ping with depth under 1.5 is reported as a surface layer
			// without bottom detection, not as 0.
			if (Math.Abs(accu) < Epsilon)
			{
				info = _dataContainer.GetPingData(stop - 1);
				if (info != null && info.Depth < 1.5)
				{
					return LanguageManager.GetString("NoBiomassForSurfaceLayerWithoutBottomDetection");
				}
			}
			return accu;
		}

	    /// <summary>
	    /// Gives Integrate its calibration offsets and threshold for the selected TVG. Fish/Sp uses
	    /// TSConst - SvConst with the TVG40 threshold. No/Pr uses -SvConst, twice the absorption
	    /// and the no-TVG threshold. Every other TVG uses zero offsets with the TVG20 threshold.
	    /// </summary>
	    private void CalcGainParameters(out double beamAngleEtc, out double absorptionTerm, out int threshold)
	    {
	        beamAngleEtc = 0;
	        absorptionTerm = 0;
	        // Default for any TVG not named below, such as Sv-type echograms.
	        threshold = (int) ColorScaleMinTVG20;
	        if (SelectedTVG == "Fish" || SelectedTVG == Interop.EKDefinitions.EKText.SpString)
	        {
	            // For example TSConst 25 and SvConst 24.5 give an offset of 0.5.
	            beamAngleEtc = _tsConst.GetValue() - _svConst.GetValue();
	            threshold = (int) ColorScaleMinTVG40;
	        }
	        else if (SelectedTVG == "No" || SelectedTVG == Interop.EKDefinitions.EKText.PrString)
	        {
	            // For example an absorption of 0.01 gives an absorption term of 0.02.
	            beamAngleEtc = -_svConst.GetValue();
	            absorptionTerm = _absorption.GetValue() * 2.0;
	            threshold = (int) ColorScaleMinNoTVG;
	        }
	    }

	    /// <summary>
	    /// Returns a tick mark when the newest ping has crossed a boundary since the drawn ping, or
	    /// null otherwise. Mode 1 uses ping time with period 600000000 and mode 2 uses log distance
	    /// with period 0.1. The mark carries the newest ping's time and CurrentPingNumber2.
	    /// </summary>
	    internal TickMark AddMinuteMarker(int tickEnabled, int tempDrawPingNumber)
		{
			// Looked up before the mode check and used for the remainder comparison in both modes.
			PingInfo info = _dataContainer.GetPingData(tempDrawPingNumber);
			if (tickEnabled == 1 && tempDrawPingNumber >= _dataContainer.FirstData)
			{
				// A boundary is crossed when the newest ping's remainder is smaller than the drawn
				// ping's. For example with a period P, remainders 0.9P and then 0.1P mean a
				// multiple of P lies between them. The newest time must also be more than one
				// period past LastTickmark.
				if (_dataContainer.LastPingInfo().PingTime > LastTickmark + 600000000 &&
					(_dataContainer.LastPingInfo().PingTime % 600000000) < (info.PingTime % 600000000))
				{
					// LastTickmark takes the drawn ping's time, not the newest one's, and that
					// sets where the next spacing test starts.
					var tm = new TickMark(_dataContainer.LastPingInfo().PingTime, CurrentPingNumber2);
					LastTickmark = info.PingTime;
					return tm;
				}
			}
			else if (tickEnabled == 2 && tempDrawPingNumber > 0)
			{
				// The distance mode also needs more than 2 stored pings, and the newest distance
				// must be more than 0.1 past the last distance tick.
				if (_dataContainer.LastPingInfo().LogDistance > _lastTickDistance + 0.1 && _dataContainer.DataCount > 2 &&
					_dataContainer.LastPingInfo().LogDistance % 0.1 < info.LogDistance % 0.1)
				{
					var tm = new TickMark(_dataContainer.LastPingInfo().PingTime, CurrentPingNumber2);
					_lastTickDistance = info.LogDistance;
					return tm;
				}
			}
			return null;
		}

		/// <summary>
		/// Moves the first ping counted in the view biomass. Moving forward subtracts the
		/// contributions of pings no longer counted, and moving back recalculates the sums from the
		/// stored DeltaSa values.
		/// </summary>
		private void IntegrationClientNewCalculateStart(object sender, StartEventArgs e)
		{
			int startValue = e.StartValue;
			if (startValue > _integrationStart)
			{
				// For example a move from 100 to 105 removes pings 100..104, but only those that
				// were counted under the same quality rule.
				for (long index = _integrationStart; index < startValue; index++)
				{
					PingInfo aPing = _dataContainer.GetPingData(index);
					if (aPing != null)
					{
						if (aPing.Quality == 0 || EchogramType == Interop.EKDefinitions.EKText.PelagicString)
						{
							_bioDistanceAccu -= aPing.DeltaDistance * aPing.DeltaSa;
							_bioPingAccu -= aPing.DeltaSa;
							_integrationPoints--;
						}
					}
				}
				// A one-ping move does not republish the view biomass. A larger move republishes
				// the ping average, even in distance mode.
				if (startValue - _integrationStart > 1)
				{
					if (_integrationPoints > 0)
					{
						_viewBiomass.Set(Math.Max(0, _bioPingAccu / _integrationPoints));
					}
					else
					{
						_viewBiomass.Set(0);
					}
				}
				_integrationStart = startValue;
			}
			else if (startValue < _integrationStart)
			{
				// Sums cannot be extended backwards incrementally, so they are rebuilt from the
				// new start.
				_integrationStart = startValue;
				RecalculateViewBiomass();
			}
		}

		/// <summary>
		/// Deepest bottom from StartPing to CurrentPingNumber inclusive. The index of the maximum
		/// is kept so that later calls can return the cached value while it is still in view.
		/// </summary>
		internal double MaxDepthInView(double lastMaxDepth, ref long maxDepthIndex)
		{
			// While the remembered maximum is at or after StartPing it is still in view, so the
			// scan is skipped.
			if (StartPing < maxDepthIndex)
			{
				return lastMaxDepth;
			}
			double max = 0;
			// >= lets a later ping of equal depth take the index, which keeps the cached maximum
			// in view for longer.
			for (int index = StartPing; index <= CurrentPingNumber; index++)
			{
				PingInfo aPing = _dataContainer.GetPingData(index);
				if (aPing != null && aPing.Depth >= max)
				{
					max = aPing.Depth;
					maxDepthIndex = index;
				}
			}
			return max;
		}


		/// <summary>
		/// Incremental draw. It scrolls the bitmap left by the pending width and paints each
		/// accepted ping after DrawPingNumber as PingWidth copies of its column at the right edge.
		/// It returns the width consumed, or -1 when there is nothing to draw.
		/// </summary>
		public int DrawPingData(MyWriteableBitmap writableBitmap)
		{
			// Nothing is pending, no echogram subscription is active, or nothing is stored: the
			// view keeps its current image.
			if (_accumulatedPingWidth==0)   
			{
				return -1;
			}
			if (EchoCookie==0)
			{
				return -1;
			}
			if (_dataContainer.DataCount == 0)
			{
				return -1;
			}

			int w = writableBitmap.PixelWidth;
			int h = writableBitmap.PixelHeight;
			// Sized to the bitmap height, because one echogram column holds one byte per row.
			if (_inputInt == null)
			{
                _inputInt = new byte[h];
            }
			// Turns the colour scale minimum into a palette offset by dividing by EK2DBWCONVERSION
			// and negating.
			int colorOffset = -(int) (ColorScaleMin / EchogramConstDefines.EK2DBWCONVERSION);
			int accepted = _accumulatedPingWidth;                                                            
			// Pending width equal to or larger than the bitmap is not drawn here. It is reset, and
			// DrawPingNumber is left where it was.
			if (_accumulatedPingWidth > 0 && _accumulatedPingWidth < w)
			{
				try
				{
					writableBitmap.Scroll(_accumulatedPingWidth);
					// Draws every accepted ping not yet drawn, up to CurrentPingNumber2. Pings
					// with zero width are skipped.
					for (long pingNo = (DrawPingNumber + 1); pingNo <= CurrentPingNumber2; pingNo++)
						{
						PingInfo pi = _dataContainer.GetPingData(pingNo);
						if (pi != null && pi.PingWidth > 0)
						{
							// The remainder after subtracting this ping's width is the number of
							// columns newer pings will use to its right.
							_accumulatedPingWidth -= pi.PingWidth;
							// Upward-looking data is written from the bottom row upwards, so depth
							// grows toward the top.
							if (UpwardLooking)
							{
								DrawPing(_inputInt, pi, -1, writableBitmap.PixelHeight-1, writableBitmap.PixelHeight, colorOffset, ThresholdIndex, (int)ColorScaleSpan);
							}
							else
							{
								DrawPing(_inputInt, pi, 1, 0, writableBitmap.PixelHeight, colorOffset, ThresholdIndex, (int)ColorScaleSpan);
							}
							// For example width 800 and pending 3, from pings of width 2 then 1:
							// the first ping, with remainder 1, fills x 797 and 798, and the
							// second, with remainder 0, fills x 799.
							for (int i = pi.PingWidth; i > 0; i--)
							{
								writableBitmap.Write(new Int32Rect(w - i - _accumulatedPingWidth, 0, 1, h), _inputInt, 1, 0);
							}
							
						}
					}
					// Pending width and draw position are reset on success and in the catch below
					// alike, so a failed batch is not retried on the next draw.
					_accumulatedPingWidth = 0;
					_dataContainer.DrawPingNumber = CurrentPingNumber2;
				}
				catch (Exception e)
				{
					MsgLog.LogDebugMessage("Exception in echogram scrolling, ping " + DrawPingNumber + " to " + CurrentPingNumber2 + ". :" + e.Message);
					_accumulatedPingWidth = 0;
					_dataContainer.DrawPingNumber = CurrentPingNumber2;
				}
			}
			else if (_accumulatedPingWidth >= w)
			{
				// An oversized batch is dropped rather than drawn.
				_accumulatedPingWidth = 0;
			}

            // Once 1000 history pixels have built up, the storer is asked for a new image. The
            // counter restarts only when NewImage returns false.
            if (HistoryPixel >= HistoryWidth && _historyStorer != null)
            {
                bool oldHistory = _historyStorer.NewImage(null);                                      // Returns true if old content is saved
                if (!oldHistory)
                {
                    HistoryPixel = 0;
                }
            }
            return accepted;
		}

        /// <summary>
        /// Side-scan version of DrawPingData. Pings scroll downwards as rows instead of left as
        /// columns, and the pending width counts rows. Returns, guards and resets follow
        /// DrawPingData.
        /// </summary>
        public int DrawPingDataSideScan(MyWriteableBitmap writableBitmap)
        {
            if (_accumulatedPingWidth == 0)
            {
                return -1;
            }
            if (EchoCookie == 0)
            {
                return -1;
            }
            if (_dataContainer.DataCount == 0)
            {
                return -1;
            }

            int w = writableBitmap.PixelWidth;
            int h = writableBitmap.PixelHeight;
            // Sized to the bitmap width, because a side-scan ping is one row.
            if (_inputInt == null)
            {
                _inputInt = new byte[w];                                                                   // line width
            }
            int colorOffset = -(int)(ColorScaleMin / EchogramConstDefines.EK2DBWCONVERSION);
            int accepted = _accumulatedPingWidth;
            // The pending width is compared with the height here, because rows scroll.
            if (_accumulatedPingWidth > 0 && _accumulatedPingWidth < h)
            {
                try
                {
                    writableBitmap.ScrollDown(_accumulatedPingWidth);                                   // accumulatedPingWidth = scroll lines(rows)
                    for (long pingNo = (DrawPingNumber + 1); pingNo <= CurrentPingNumber2; pingNo++)
                    {
                        PingInfo pi = _dataContainer.GetPingData(pingNo);
                        if (pi != null && pi.PingWidth > 0)
                        {
                            _accumulatedPingWidth -= pi.PingWidth;
                            // Port draws from the right edge leftwards (stride -1) and starboard
                            // from the left edge rightwards, so range grows away from the centre
                            // line. Other side values leave the row buffer as it was.
                            switch ((int)_sideScanSide)
                            {
                                case 0:
                                    DrawPing(_inputInt, pi, -1, writableBitmap.PixelWidth-1, writableBitmap.PixelWidth, colorOffset,
                                        ThresholdIndex, (int)ColorScaleSpan);
                                    break;
                                case 1:
                                    DrawPing(_inputInt, pi, 1, 0, writableBitmap.PixelWidth, colorOffset, ThresholdIndex,
                                        (int)ColorScaleSpan); 
                                    break;
                            }
                            // Each row is written PingWidth times. For example pending 3 from
                            // widths 2 and 1 puts the first ping in rows 3 and 2 and the second in
                            // row 1.
                            for (int i = pi.PingWidth; i > 0; i--)
                            {
                                writableBitmap.Write(new Int32Rect(0, i + _accumulatedPingWidth, w, 1),
                                    _inputInt, writableBitmap.ViewStride, 0);
                            }
                        }
                    }
                    _accumulatedPingWidth = 0;
                    _dataContainer.DrawPingNumber = CurrentPingNumber2;
                }
                catch (Exception e)
                {
                    MsgLog.LogDebugMessage("Exception in echogram scrolling, ping " + DrawPingNumber + " to " + CurrentPingNumber2 + ". :" + e.Message);
                    _accumulatedPingWidth = 0;
                    _dataContainer.DrawPingNumber = CurrentPingNumber2;
                }
            }
            else if (_accumulatedPingWidth >= h)
            {
                _accumulatedPingWidth = 0;
            }
            // Same history rollover as DrawPingData, driven by the shared HistoryPixel counter.
            if (HistoryPixel >= HistoryWidth && _historyStorer != null)
            {
                bool oldHistory = _historyStorer.NewImage(null);                                      // Returns true if old content is saved
                if (!oldHistory)
                {
                    HistoryPixel = 0;
                }
            }
            return accepted;
        }

        /// <summary>
        /// A byte for each pixel in 'view-space'.
        /// Doesn't know about the palette. 
        /// </summary>
        internal void DrawPing(byte[] surface, PingInfo pi, int stride, int offset, int max, int colorMin, int threshold, int span)
        {
            try
            {    
                // Fills max pixels of one ping along a strided line of the surface. Pixel i takes
                // the peak value between the previous and the current range step. It then overlays
                // the bottom line styles chosen by BottomLine.
                int bottom = 0;
                double rStart = RangeStart;
                double iPixel = rStart;
                // Range per pixel. For example Range 100 over 500 pixels gives 0.2.
                double deltaY = (double)Range/max;
                // A span below 3 is replaced with 36, matching the default colour span.
                if (span < 3)
                {
                    span = 36;
                }
                for(int i=0; i < max; i++)   // array strides if upwardlooking
                {
                    // On the first pixel both bounds equal RangeStart. After that each pixel
                    // covers from the previous step to the current one.
                    byte col = pi.GetPeakPixelValue(rStart, iPixel, colorMin, threshold, span);
                    // Echo indices are capped at 63. The thin bottom line below writes 65, outside
                    // that range.
                    if (col >= 64)
                    {
                        col = 63;
                    }
                    // Indices outside the buffer are skipped, so a strided or offset line running
                    // past the buffer does not throw.
                    if (stride * i + offset > 0 && stride * i + offset < surface.Length)
                    {
                        surface[stride * i + offset] = col;
                    }
                    iPixel = rStart;
                    rStart += deltaY;
                }
                // Bottom line on ping drawing. It is on top of ping drawing.
                if (BottomLine > 0)
                {
                    // Flag 272 sets bits 256 and 16. Bit 16 places the depth in plain top-down
                    // pixels, whatever the upward or side-scan setting. TOPMARGIN is then
                    // subtracted so the result indexes the surface directly.
                    bottom = (int)(Depth2Pixel(pi.Depth, (uint)272, 0, max, out _) - ConstDefines.TOPMARGIN);
                    // Bit 1 marks two pixels at the bottom with value 65, when they fit inside the
                    // line.
                    if ((BottomLine & 1) != 0 && bottom > 0 && bottom + 2 < max)
                    {
                        surface[bottom * stride + offset] = (byte)65;
                        surface[(bottom + 1) * stride + offset] = (byte)65;
                    }
                    // Bit 2 pushes the echo below the bottom down by 10 pixels and fills the gap
                    // with 0.
                    if ((BottomLine & 2) != 0 && bottom > 0 && bottom + 3 < max)
                    {
                        DrawBottomLine(surface, stride, offset, max, bottom, 10, 0);
                    }
                    if ((BottomLine & 4) != 0)
                    {
                        // Bit 4 colours the same 10-pixel band by reflectivity: 64 × (reflectivity
                        // + 40) / 50, clamped to 1..63. For example -15 gives 32.
                        var col = (sbyte)(64.0 * (pi.Reflectivity + 40) / 50.0);
                        if (col > 63)
                        {
                            col = 63;
                        }
                        if (col < 1)
                        {
                            col = 1;
                        }
                        if (bottom > 0 && bottom + 3 < max)
                        {
                            DrawBottomLine(surface, stride, offset, max, bottom, 10, (byte)col);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("EchogramView:Exception in DrawPing " + e.Message);
            }
        }

		/// <summary>
		/// Full repaint of a standard echogram. It rebuilds the displayed list for the current
		/// width, blanks the columns that no ping fills, draws each displayed ping into its own
		/// column from left to right and writes the whole buffer to the bitmap.
		/// </summary>
		public void RedrawEchogram(MyWriteableBitmap writableBitmap)  
		{
			int height = PixelHeight;
			int width = PixelWidth;
			// Same palette offset as the incremental draw.
			int colorOffset = -(int)(ColorScaleMin / EchogramConstDefines.EK2DBWCONVERSION);
			byte[] viewBuffer = writableBitmap.GetViewBuffer();
			int ypos = 0;
			// Rebuilding here means DisplayedPings matches the width before the columns are
			// assigned.
			RecalculateBuffer(PixelWidth);
			// With fewer pings than columns the pings sit at the right. For example width 800 and
			// 300 pings give columns 0..499 blank and the pings in 500..799.
			if (_dataContainer.DisplayedPingCounts < width)
			{
				ypos = width - _dataContainer.DisplayedPingCounts;
			}
			// Records how far the repaint got (0 clearing, 1 drawing, 2 writing) for the exception
			// log.
			int loop = 0;

			try
			{
				// clear area if not filled (not enough data for display).
				if (ypos > 0)
				{
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < ypos; x++)
						{
							viewBuffer[x + writableBitmap.ViewStride*y] = 0;
						}
					}
				}
				loop = 1;
				int step = writableBitmap.ViewStride;
				int from = 0;
				// Upward-looking: each column starts at the last row and steps up one row per
				// pixel.
				if (UpwardLooking)
				{
					from = writableBitmap.ViewStride * (PixelHeight - 1);
					step = -writableBitmap.ViewStride;
				}
				// The list is locked while it is read. If the lock is not taken within
				// HistoryWidth ms no ping is drawn, but the buffer is still written.
				if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
				{
					try
					{
						// draw pings from the DisplayedPings list.
						foreach (long index in _dataContainer.DisplayedPings)
						{
							PingInfo p = _dataContainer.GetPingData(index);
							if (p != null)
							{
								DrawPing(viewBuffer, p, step, ypos + from, writableBitmap.PixelHeight, colorOffset, ThresholdIndex, (int)ColorScaleSpan);
							}
							// The column index stops at the last column, so any extra pings are
							// drawn over it.
							if (ypos < (writableBitmap.PixelWidth - 1))
							{
								ypos++;                                            
							}
						}
					}
					catch (Exception e)
					{
						MsgLog.LogDebugMessage("Exception in lock in Redraw echogram. " + e.Message);
					}
					finally
					{
						Monitor.Exit(_dataContainer.DisplayedPings);
					}
				}
				else
				{
					MsgLog.LogDebugMessage("Failed to enter lock in Redraw echogram.");
				}
				loop = 2;
				// One write pushes the whole view buffer to the bitmap.
				writableBitmap.Write(new Int32Rect(0, 0, width, height), viewBuffer, writableBitmap.ViewStride, 0);
			}
			catch (Exception e)
			{
				if (DebugFlag > 0)
				{
					MsgLog.LogDebugMessage("Exception drawing ping " +
												   loop.ToString(CultureInfo.InvariantCulture) +
												   " " + e.Message);
					MsgLog.LogDebugMessage("RedrawEchogram: Displayed=" + _dataContainer.DisplayedPingCounts +
												   " data=" + _dataContainer.DataCount);
				}
				// On failure, a first displayed ping older than the oldest stored ping is removed
				// from the list, which brings it back in line with the stored data.
				if (_dataContainer.DisplayedPingCounts > 0 && _dataContainer.DataCount > 0)
				{
					MsgLog.LogDebugMessage("RedrawEchogram: Display=" + _dataContainer.FirstPingNumber() +
												   " data=" + _dataContainer.FirstData);
					if (_dataContainer.FirstPingNumber() < _dataContainer.FirstData)
					{
						// overlapping CurrentPingChange()
						_dataContainer.DisplayedPings.RemoveAt(0);
					}
				}
			}
		}

		/// <summary>
		/// Full repaint for side scan. Pings are laid out as rows using the height, and each row
		/// runs left or right depending on the side-scan side. Otherwise it follows RedrawEchogram.
		/// </summary>
		public void RedrawSidescanEchogram(MyWriteableBitmap writableBitmap)
		{
			int height = PixelHeight;
			int width = PixelWidth;
			int colorOffset = -(int)(ColorScaleMin / EchogramConstDefines.EK2DBWCONVERSION);
			byte[] viewBuffer = writableBitmap.GetViewBuffer();
			int ypos = 0;
			RecalculateBuffer(PixelHeight);                                                                   //Recalc the history from DisplayedPings 
			// With fewer pings than rows, ypos is the number of rows without data.
			if (_dataContainer.DisplayedPingCounts < height)
			{
				ypos = height - _dataContainer.DisplayedPingCounts;                                          // Redraw to where we have data.
			}
			int loop = 0;
			try
			{
				// clear area if not filled (not enough data for display).
				if (ypos > 0)
				{
					// The blanked area starts at row ypos and covers height - ypos rows.
					int yStart = ypos * writableBitmap.ViewStride;                                   // y start of blank area
					for (int x = 0; x < width; x++)
					{
						for (int y = 0; y < height - ypos; y++)
						{
							viewBuffer[yStart + x + writableBitmap.ViewStride * y] = 0;
						}
					}
				}
				loop = 1;
				int step = 1;
				int from = 0;
				// Port side draws each row from right to left. The start is moved one row stride
				// further, so a row that counts down ends at the beginning of its own line.
				if (_sideScanSide == 0)
				{
					from = writableBitmap.ViewStride; 						//start one ping out
					step = -1;
				}
				// Start offset for the first ping's row. It is recomputed after each ping, moving
				// one row up.
				int ymax = (height - ypos) * writableBitmap.ViewStride + from;									//start bottom plus start ping out
				if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
				{
					try
					{
						// draw pings from the DisplayedPings list.
						foreach (long index in _dataContainer.DisplayedPings)
						{
							PingInfo p = _dataContainer.GetPingData(index);
							if (p != null)
							{
								DrawPing(viewBuffer, p, step, ymax, writableBitmap.PixelWidth, colorOffset, ThresholdIndex,
									(int)ColorScaleSpan);
							}
							ypos++;                                            
							// Moving one row up per ping puts each following ping above the
							// previous one.
							ymax = (height - ypos) * writableBitmap.ViewStride + from;
						}
					}
					catch (Exception e)
					{
						MsgLog.LogDebugMessage("Exception in lock in Redraw echogram. " + e.Message);
					}
					finally
					{
						Monitor.Exit(_dataContainer.DisplayedPings);
					}
				}
				else
				{
					MsgLog.LogDebugMessage("Failed to enter lock in Redraw echogram.");
				}
				loop = 2;
				writableBitmap.Write(new Int32Rect(0, 0, width, height), viewBuffer, writableBitmap.ViewStride, 0);
			}
			catch (Exception e)
			{
				if (DebugFlag > 0)
				{
					MsgLog.LogDebugMessage("Exception drawing ping " +
												   loop.ToString(CultureInfo.InvariantCulture) +
												   " " + e.Message);
					MsgLog.LogDebugMessage("RedrawEchogram: Displayed=" + _dataContainer.DisplayedPingCounts +
												   " data=" + _dataContainer.DataCount);
				}
				if (_dataContainer.DisplayedPingCounts > 0 && _dataContainer.DataCount > 0)
				{
					MsgLog.LogDebugMessage("RedrawEchogram: Display=" + _dataContainer.FirstPingNumber() +
												   " data=" + _dataContainer.FirstData);
					if (_dataContainer.FirstPingNumber() < _dataContainer.FirstData)
					{
						// overlapping CurrentPingChange()
						_dataContainer.DisplayedPings.RemoveAt(0);
					}
				}
			}
		}
        /// <summary>
        /// Puts a band of lineWidth pixels of colour col just under the bottom. The echo below
        /// bottom + 3 is first shifted down by lineWidth, so it is moved rather than painted over.
        /// </summary>
        private static void DrawBottomLine(byte[] surface, int stride, int offset, int max, int bottom, int lineWidth, byte col)
		{
			// The shift runs only when the band still fits inside max. Otherwise only the in-range
			// band pixels are painted.
			if (bottom > 0 && bottom + 3 + lineWidth < max)
			{
				// A contiguous line can use Array.Copy, which copies overlapping ranges as if
				// through a temporary buffer.
				if (stride == 1)
				{
					System.Array.Copy(surface, bottom + 3, surface, bottom + 3 + lineWidth, max - bottom - 3 - lineWidth);
				}
				else
				{
					// A strided line is copied from the far end backwards, so each source pixel is
					// read before it is overwritten.
					for (int i = 0; i < max - bottom - 3 - lineWidth; i++)
					{
						surface[(max - 1 - i) * stride + offset] = surface[(max - 1 - i - lineWidth) * stride + offset];
					}
				}
			}
			// The band starts at bottom + 2, one pixel above the shifted data at bottom + 3 +
			// lineWidth.
			for (int i = 0; i < lineWidth; i++)
			{
				if (bottom + 3 + i < max)
					surface[(bottom + 2 + i) * stride + offset] = col;
			}
		}

		/// <summary>
		/// Draws the depth band of another view as an upper and a lower border line. It reads that
		/// view's range start and range, then adds either a point per displayed ping or two points
		/// per line spanning the view.
		/// </summary>
		internal void RedrawOtherViewBorders(EchogramView otherView, ScrollLine upperBorder, ScrollLine lowerBorder, out double upBorder, out double loBorder, uint typeMixFlag)
		{
			upBorder = 0;
			loBorder = 0;
			if (otherView == null)
			{
				return;
			}
			if (upperBorder == null || lowerBorder == null)
			{
				return;
			}
			int res;
			object value;
			otherView.GetParameter_r(Interop.EKDefinitions.EKText.RangeStartString, out value, out res);
			// If the range start cannot be read, both borders stay 0 and the existing line points
			// are kept.
			if (res < 0)
				return;
			upBorder = (double)value;       // startrange
			otherView.GetParameter_r(Interop.EKDefinitions.EKText.RangeString, out value, out res);
			// The lower border is the start plus the other view's range. For example start 20 and
			// range 30 give 50.
			loBorder = upBorder + (double)value;
			upperBorder.ClearPoints();
			lowerBorder.ClearPoints();
			// Lines are cleared before this check, so with no displayed pings both borders end up
			// empty.
			if(_dataContainer.DisplayedPingCounts == 0)
				return;
			if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
			{
				try
				{
					// The first displayed ping's pixel is the x start of both lines. Per-ping
					// drawing adds 1 for each ping.
					double axis = Ping2Pixel(_dataContainer.FirstPingNumber(), 0, out res);
					// These flag values have bits 8, 32 or 128 set, which make Depth2Pixel depend
					// on per-ping bottom or trawl depth. Each ping therefore needs its own point.
					switch (typeMixFlag)
					{
						case 8:
						case 32:
						case 72:
						case 96:
						case 128:
						case 136:
							// Relative line have to calc for each point in history...
							foreach (long index in _dataContainer.DisplayedPings)
							{
								// A point is added only when Depth2Pixel returns 0, which leaves
								// gaps where a ping has no usable bottom.
								var up = new Point(axis, Depth2Pixel(upBorder, typeMixFlag, index, out res));
								if (res == 0)
								{
									upperBorder.AddPoint(up);
								}
								var lo = new Point(axis, Depth2Pixel(loBorder, typeMixFlag, index, out res));
								if (res == 0)
								{
									lowerBorder.AddPoint(lo);
								}
								axis++;
							}
							break;
						default:
							// Only three points for horizontal lines
							var up1 = new Point(axis, Depth2Pixel(upBorder, 0, 0, out res));
							// Fixed-depth borders need only the left and right ends, so each line
							// gets two points from the first ping's x to ActualLength.
							upperBorder.AddPoint(up1);
							var lo1 = new Point(axis, Depth2Pixel(loBorder, 0, 0, out res));
							lowerBorder.AddPoint(lo1);
							var up2 = new Point(_dataContainer.ActualLength, Depth2Pixel(upBorder, 0, 0, out res));
							upperBorder.AddPoint(up2);
							var lo2 = new Point(_dataContainer.ActualLength, Depth2Pixel(loBorder, 0, 0, out res));
							lowerBorder.AddPoint(lo2);
							break;
					}
				}
				catch (Exception e)
				{
					MsgLog.LogDebugMessage("Exception in lock in redraw other view border. " + e.Message);
				}
				finally
				{
					Monitor.Exit(_dataContainer.DisplayedPings);
				}
			}
			else
			{
				MsgLog.LogDebugMessage("Failed to enter lock in redraw other view border.");
			}
		}

		/// <summary>
		/// Empties the displayed list and the ping store under the lock. StartPing moves to the
		/// ping after the current one, and the scroll and biomass counters are reset so drawing
		/// resumes with the next ping.
		/// </summary>
		public void ClearEchogram()
		{
			if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
			{
				try
				{
					_dataContainer.DisplayedPings.Clear();
					_dataContainer.PingData.Clear();
					// For example a current ping of 500 gives a StartPing of 501.
					StartPing.Set(1 + (int)CurrentPingNumber);
					// The draw position is moved to StartPing - 1 when it is behind, so the next
					// incremental draw starts at the first new ping.
					if (DrawPingNumber < StartPing.Value - 1)
					{
						_dataContainer.DrawPingNumber = StartPing.Value - 1;
					}
					// The history and scroll counters restart, and the two biomass sums are
					// zeroed. _integrationPoints is not reset here.
					HistoryPixel = 0;
					_accumulatedPingWidth = 0;
					_NextaccumulatedPingWidth = 0;
					_bioPingAccu = 0;
					_bioDistanceAccu = 0;
				}
				catch (Exception e)
				{
					MsgLog.LogDebugMessage("Exception in lock in ClearEchogram. " + e.Message);
				}
				finally
				{
					Monitor.Exit(_dataContainer.DisplayedPings);
				}
			}
			else
			{
				MsgLog.LogDebugMessage("Failed to enter lock in ClearEchogram.");
			}
		}

		/// <summary>
		/// Builds the biomass history as two polylines with the same points. x is the ping's offset
		/// from firstHistoryPing, and y uses the same smoothing and scale as AddBiomassLinePoint.
		/// </summary>
		internal void DrawBioLine(long firstHistoryPing, Polyline transLine, Polyline valueLine)
		{
			// The smoothing is seeded with the first history ping's DeltaSa when any pings are
			// displayed.
			if (_dataContainer.DisplayedPingCounts > 0)
			{
				PingInfo pi = _dataContainer.GetPingData(firstHistoryPing);
				if (pi != null)
				{
					_lastBioValue = pi.DeltaSa;
				}
			}
			// Runs up to, but not including, the current ping. Pings missing or with a non-zero
			// quality flag leave gaps in x.
			for (long index = firstHistoryPing; index < CurrentPingNumber; index++)
			{
				PingInfo pi = _dataContainer.GetPingData(index);
				if (pi != null && pi.Quality == 0)
				{
					_lastBioValue = (_lastBioValue*3 + pi.DeltaSa)/4;
				}
				else
				{
					continue;
				}
				// For example PixelHeight 315, scale 200 and value 50 give y 300 × 0.75 = 225.
				var p = new Point(index - firstHistoryPing, Math.Max(0, (PixelHeight - 15)*(1 - _lastBioValue/BiomassScaleFactor)));
				transLine.Points.Add(p);
				valueLine.Points.Add(p);
			}
		}
		#endregion


		/// <summary>
		/// Uses the model's own PixelHeight as the height.
		/// </summary>
		public double Depth2Pixel(double depth, uint flag, long pingNo, out int result)
		{
			return Depth2Pixel(depth, flag, pingNo, PixelHeight, out result);
		}

		/// <summary>
		/// Converts a depth to a pixel coordinate. Flag bits first turn a bottom-, trawl- or
		/// bottom-and-trawl-relative depth into the depth the view uses. The result is then mapped
		/// linearly over the range. result is 0 on success and -1 when a needed ping or a usable
		/// bottom is missing.
		/// </summary>
		public double Depth2Pixel(double depth, uint flag, long pingNo, int actHeight, out int result)
		{
			// Bit 8: the value is relative to the bottom of this ping, and bits 64 or 128 change
			// what it is added to.
			if ((flag & 8u) == 8u)
			{
				PingInfo pingInfo = _dataContainer.GetPingData(pingNo);
				if (pingInfo == null)
				{
					result = -1;
					return 0;
				}
				// With 64, the trawl depth of the next ping is used, or TrawlDepth when there is
				// no next ping. For example trawl 40 and value 5 give 45.
				if ((flag & 64u) == 64u)
				{
					PingInfo info2 = _dataContainer.GetPingData(pingNo + 1);
					if (info2 != null)
					{
						depth = info2.TrawlDepth + depth;
					}
					else
					{
						depth = TrawlDepth + depth;
					}
				}
				else if ((flag & 128u) == 128u)
				{
					// A bottom shallower than 1, or a non-zero quality flag, gives no usable
					// reference, so the conversion fails.
					if (pingInfo.Depth < 1 || pingInfo.Quality != 0)
					{
						result = -1;
						return 0;
					}
					// Bottom plus value minus trawl: for example bottom 80, value 5 and trawl 40
					// give 45.
					depth = pingInfo.Depth + depth;
					PingInfo info3 = _dataContainer.GetPingData(pingNo + 1);
					if (info3 != null)
					{
						depth = depth - info3.TrawlDepth;
					}
					else
					{
						depth = depth - TrawlDepth;
					}
				}
				else
				{
					if (pingInfo.Depth < 1 || pingInfo.Quality != 0)
					{
						result = -1;
						return 0;
					}
					depth = pingInfo.Depth + depth;
				}
			}
			else if ((flag & 128u) == 128u)
			{
				// Bit 128 without 8 goes the other way: value minus bottom plus trawl. For example
				// 70 - 80 + 40 gives 30.
				PingInfo pingInfo = _dataContainer.GetPingData(pingNo);
				if (pingInfo == null)
				{
					result = -1;
					return 0;
				}
				if (pingInfo.Depth < 1)
				{
					result = -1;
					return 0;
				}
				depth = -pingInfo.Depth + depth;
				PingInfo info2 = _dataContainer.GetPingData(pingNo + 1);
				if (info2 != null)
				{
					depth = info2.TrawlDepth + depth;
				}
				else
				{
					depth = TrawlDepth + depth;
				}
			}
			// Bit 32 takes a reference away: the trawl depth with 64, otherwise this ping's
			// bottom. For example 70 with bottom 80 gives -10.
			if ((flag & 32u) == 32u)
			{
				if ((flag & 64u) == 64u)
				{
					PingInfo info2 = _dataContainer.GetPingData(pingNo + 1);
					if (info2 != null)
					{
						depth -= info2.TrawlDepth;
					}
					else
					{
						depth -= TrawlDepth;
					}
				}
				else
				{
					// Here only a missing ping or a bottom shallower than 1 fails. The quality
					// flag is not checked.
					PingInfo pingInfo = _dataContainer.GetPingData(pingNo);
					if (pingInfo == null)
					{
						result = -1;
						return 0;
					}
					if (pingInfo.Depth < 1)
					{
						result = -1;
						return 0;
					}
					depth = -pingInfo.Depth + depth;
				}
			}
			bool id = false;
			// Bit 16 sets id, which keeps the result in plain top-down pixels even for side-scan
			// or upward views. It also offsets by the trawl depth or bottom depth, depending on
			// the echogram type.
			if ((flag & 16u) == 16u)
			{
				id = true;
				if (EchogramType == Interop.EKDefinitions.EKText.TrawlString)
				{
					PingInfo info2 = _dataContainer.GetPingData(pingNo + 1);
					if (info2 != null)
					{
						depth -= info2.TrawlDepth;
					}
					else
					{
						depth -= TrawlDepth;
					}
				}
				else if (EchogramType == Interop.EKDefinitions.EKText.BottomString)
				{
					// With bit 256 on a Bottom echogram the depth becomes 0, whatever value was
					// passed in.
					if ((flag & 256u) == 256u)
					{
						// tuning deadzone
						depth = 0;
					}
					else
					{
						PingInfo pingInfo = _dataContainer.GetPingData(pingNo);
						if (pingInfo == null)
						{
							result = -1;
							return 0;
						}
						// A bottom of 1 or less is not subtracted, and the depth is kept as given.
						if (pingInfo.Depth > 1)
						{
							depth -= pingInfo.Depth;
						}
					}
				}
			}
			// result is set to 0 only here, after every failure exit has been passed.
			double axisPos = 0;
			result = 0;
			int upDir = 1;
			// Side scan maps depth across the width. Port (0) counts from the right edge inwards
			// and starboard from the left edge outwards.
			if(SideScan && !id)
			{
				if (_sideScanSide == 0)
				{
					axisPos = PixelWidth - (depth - RangeStart) * PixelWidth / Range;       // sets depthlines on starboard side
				}
				else
				{
					axisPos = (depth - RangeStart) * PixelWidth / Range;                  //port side, should be negative values
				}
			}
			else {
				// Upward-looking views start at the full height and count upwards.
				if (UpwardLooking && !id)
				{
					axisPos = actHeight;
					upDir = -1;
				}
				// For example RangeStart 0, Range 100, height 500 and depth 20 give 100 +
				// TOPMARGIN. Upward-looking gives 500 - 100 + TOPMARGIN.
				axisPos = axisPos + (upDir*((depth - RangeStart)*actHeight)/Range) + ConstDefines.TOPMARGIN;
			}
			return axisPos;
		}

        /// <summary>
        /// Inverse of Depth2Pixel without the flag offsets, which the flag parameter does not
        /// affect. result is always 0, and a size of 0 returns depth 0.
        /// </summary>
        public double Pixel2Depth(double pixelX, double pixelY, uint flag, out int result)
        {
			result = 0;
			double dep = 0;
			try
			{
				if (PixelWidth != 0 && PixelHeight != 0)
				{
					// Side scan reads depth from x. For example RangeStart 0, Range 100 and width
					// 400 put x 100 at depth 25 on starboard and 75 on port.
					if(SideScan)
					{
						if (_sideScanSide == 0)
						{
							dep = RangeStart + (Range * (PixelWidth - pixelX) / PixelWidth);
						}
						else
						{
							dep = RangeStart + (Range * pixelX / PixelWidth);
						}
						return dep;
					}
					// The upward flip matches Depth2Pixel: a y of height - 100 + TOPMARGIN comes
					// back as 100 + TOPMARGIN before the linear step.
					if (UpwardLooking)
					{
						pixelY = PixelHeight - pixelY + 2 * ConstDefines.TOPMARGIN;
					}
					// For example RangeStart 0, Range 100 and height 500 turn y = 100 + TOPMARGIN
					// into depth 20.
					dep = RangeStart + (Range * (pixelY - ConstDefines.TOPMARGIN) / PixelHeight);
				}
			}
			catch (Exception ex)
			{
				MsgLog.LogDebugMessage("Echogram caught exception in Pixel2Depth. " + ex.Message);
			}
			return dep;
		}

		/// <summary>
		/// Finds the displayed ping under a pixel by counting back from the newest ping at the
		/// right edge. result is 0 when found, 2 left of the oldest displayed ping (which is then
		/// returned), 1 otherwise with ping 0, and -1 after an exception.
		/// </summary>
		public long Pixel2Ping(double pixelX, double pixelY, uint flag, out int result)
        {
			result = 1;
			try
			{
				// For example ActualLength 800 and 300 displayed pings put x 800 on the newest
				// ping (index 299) and x 799 on index 298.
				int index = _dataContainer.DisplayedPingCounts - 1 - (int) (_dataContainer.ActualLength - pixelX);
				if(SideScan)
				{
					// In side scan the ping is found from y instead, counting from the top margin.
					index = _dataContainer.DisplayedPingCounts - 1 - (int)pixelY + (int)ConstDefines.TOPMARGIN;
				}
				if (index >= 0 && index < _dataContainer.DisplayedPingCounts)
				{
					long ping = _dataContainer.DisplayedPings[index];
					result = 0;
					return ping;
				}
				// A pixel left of all displayed pings is clamped to the oldest one, and result 2
				// marks it.
				if (index < 0 && _dataContainer.DisplayedPingCounts > 0)
				{
					result = 2;                                                                               // pixel no points to pings far back in history
					return _dataContainer.FirstPingNumber();
				}
			}
			catch (Exception ex)
			{
				MsgLog.LogDebugMessage("Echogram caught exception in Pixel2Ping. " + ex.Message);
				result = -1;
			}
			return 0;
		}

		/// <summary>
		/// Gives the horizontal pixel of a ping. The ping's position in DisplayedPings is shifted
		/// so that the newest ping lands on ActualLength, or a row in side scan. A ping missing
		/// from the list is placed half a pixel before the next newer ping.
		/// </summary>
		public double Ping2Pixel(long ping, uint flag, out int result)  // UTC
		{
			result = 1;
			try
			{
				double dOffset = 0;
                // With no displayed pings, every ping maps to the right edge with result 1.
                if (_dataContainer.DisplayedPingCounts < 1)             //DisplayedPingCounts should still work if the log file is not running
                {
                    return _dataContainer.ActualLength;
                }
                // A ping older than the oldest displayed one returns -1 with result 2, and callers
                // use that to skip it.
                if(ping < _dataContainer.FirstPingNumber())
				{
                    result = 2;
                    return -1;                                
				}

				int pixel = 0;                                                                                   // index pixel in history lists
				if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
				{
					try
					{
						// A ping newer than the last displayed one returns ActualLength, leaving
						// result at 1.
						if (ping > _dataContainer.LastDisplayPing)                                               // ping is larger than displayed pings
						{
							return _dataContainer.ActualLength;
						}
						pixel = _dataContainer.DisplayedPings.IndexOf(ping);							         // find indexno in list of displayed pings
						if (pixel == -1)
						{
                            // ping not found, should not happen
                            // keep calculating though, find closest neighbor.
                            pixel = 0;
                            dOffset = -0.5;
							// Counts displayed pings up to the requested one. The count is the
							// index of the next newer ping, and the -0.5 offset puts the requested
							// ping between its neighbours.
							foreach (long index in _dataContainer.DisplayedPings)
							{
								if (index > ping)
								{
                                    break;
								}
								++pixel;                                                                        // pixel is closest 'left' or '0' index. 
							}
						}
					}
					catch (Exception e)
					{
						MsgLog.LogDebugMessage("Exception in lock in Ping2Pixel. " + e.Message);
					}
					finally
					{
						Monitor.Exit(_dataContainer.DisplayedPings);
					}
				}
				else
				{
					MsgLog.LogDebugMessage("Failed to enter lock in Ping2Pixel.");
				}
				result = 0;

				// In side scan the newest ping sits at TOPMARGIN and older pings lie further down.
				if (SideScan)                                                                                   // port side has negative offset!
				{
					return (_dataContainer.DisplayedPingCounts - pixel - 1 + ConstDefines.TOPMARGIN);
				}

				// For example ActualLength 800 and 300 pings put index 299 at 800 and index 0 at
				// 501, matching Pixel2Ping.
				return dOffset + pixel + (_dataContainer.ActualLength - _dataContainer.DisplayedPingCounts + 1);
			}
			catch (Exception ex)
			{
				MsgLog.LogDebugMessage("Echogram caught exception in Ping2Pixel. " + ex.Message);
				result = -1;
			}
			return 0;
		}

		/// <summary>
		/// Time and ping conversions are passed on to the data container with the same flag and
		/// result.
		/// </summary>
		public ulong Ping2Time(long ping, uint flag, out int result)
		{
			return _dataContainer.Ping2Time(ping, flag, out result);
		}

        public long Time2Ping(ulong time, uint flag, out int result)
        {
            return _dataContainer.Time2Ping(time, flag, out result);
        }
		                                                                                    
        public double Time2Pixel(ulong time, uint flag, out int result)
		{
			return _dataContainer.Time2Pixel(time, flag, out result);
		}

		/// <summary>
		/// Maps a log distance to the pixel of the first displayed ping at or beyond it. result is
		/// 0 when found, 2 before the first displayed ping, and 1 past the last or on failure. Bit
		/// 1 measures the distance back from the last displayed ping.
		/// </summary>
		public double Distance2Pixel(double distance, uint flag, out int result)
		{
			result = 1;
			try
			{
				if (_dataContainer.DisplayedPingCounts < 1)
				{
					return _dataContainer.ActualLength;
				}
				if ((flag & 1u) == 1u)          //bit mask for mixed depth / trawl
				{
                    PingInfo pi = _dataContainer.GetPingData(_dataContainer.LastDisplayPing);
                    if (pi != null)
					{
						distance = pi.LogDistance - distance;
					}
				}
				// A missing first displayed ping is treated like a distance before the start: -1
				// with result 2.
				PingInfo firstPing = _dataContainer.GetPingData(_dataContainer.FirstPingNumber());
                if (firstPing == null)
                {
                    result = 2;
                    return -1;
                }
                // Past the last displayed ping the pixel is the right edge, with result still 1.
                if (distance < firstPing.LogDistance)
				{
					result = 2;
					return -1;
				}
				if (distance > _dataContainer.GetPingData(_dataContainer.LastDisplayPing).LogDistance)
				{
					return _dataContainer.ActualLength;
				}

                long index = -1;
                if (Monitor.TryEnter(_dataContainer.DisplayedPings, HistoryWidth))
                {
                    try
                    {
                        // Log distance is expected to grow with ping order, so the first ping at
                        // or beyond the target is taken.
                        foreach (long i in _dataContainer.DisplayedPings)
                        {
                            PingInfo aPing = _dataContainer.GetPingData(i);
                            if (aPing != null && aPing.LogDistance >= distance)
                            {
                                index = _dataContainer.DisplayedPings.IndexOf(i);
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MsgLog.LogDebugMessage("Exception in lock in Distance2Pixel. " + e.Message);
                    }
                    finally
                    {
                        Monitor.Exit(_dataContainer.DisplayedPings);
                    }
                }
                else
                {
                    MsgLog.LogDebugMessage("Failed to enter lock in Distance2Pixel.");
                }
                if (index >= 0)                                                                         // find pixel/history no corresponding to distance
				{
					result = 0;
					// Index plus ActualLength minus the number of displayed pings. For example
					// ActualLength 800, 300 pings and index 10 give 510.
					return (index + _dataContainer.ActualLength - _dataContainer.DisplayedPingCounts);		
				}
			}
			catch (Exception ex)
			{
				MsgLog.LogDebugMessage("Echogram caught exception in Distance2Pixel. " + ex.Message);
				result = 1;
			}
			return 0;
		}

		public long Distance2Ping(double distance, uint flag, out int result)
		{
			return _dataContainer.Distance2Ping(distance, flag, out result);
		}

		public double DepthAtPing(long ping, out int result)
		{
			return _dataContainer.DepthAtPing(ping, out result);
		}

		/// <summary>
		/// Finds the ping lying distanceComp of log distance before inPing. When inPing is not
		/// stored, inPing comes back with result 3.
		/// </summary>
		public long PingRelativeDistance(long inPing, double distanceComp, out int result)
		{
			result = 3;
			PingInfo originalTimeStampPing = _dataContainer.GetPingData(inPing);
			if (originalTimeStampPing == null)
			{
				return inPing;
			}
			// For example inPing at log 12.5 and distanceComp 0.3 look up the ping at 12.2.
			var logDistance = originalTimeStampPing.LogDistance - distanceComp;

			return Distance2Ping(logDistance, 0, out result);
		}

		/// <summary>
		/// Distance covered by the pings in view, as computed by the container. It is 0 after
		/// ReleaseServices.
		/// </summary>
		public double ViewDistance
		{
			get
			{
				if (_dataContainer == null)
				{
					return 0;
				}
				return _dataContainer.ViewDistance;
			}
		}

		public double CurrentDepth
		{
			get 
			{
				if (_dataContainer==null)
				{
					return 0;
				}
				return _dataContainer.CurrentDepth;
			}
		}

		/// <summary>
		/// Fallback trawl depth for depth conversions when no next ping exists. Bottom pings copy
		/// it when they are created.
		/// </summary>
		public double TrawlDepth { get; internal set; }

		public double SampleIntervalInMeters
		{
			get
			{
				return _sampleIntervalInMeters.GetValue();
			}
		}

		/// <summary>
		/// The client's NewCalculateStart event moves the first ping counted in the view biomass.
		/// </summary>
		public ManagedInterfaces.IIntegrationControlClient IntegrationControlClient
		{
			// used for bottom track to detect start integration
			set
			{
				// The old client is unhooked first, so replacing the client or setting null leaves
				// at most one subscription.
				if (_integrationClient != null)
				{
					_integrationClient.NewCalculateStart -= IntegrationClientNewCalculateStart;
				}
                _integrationClient = value;
				if (_integrationClient != null)
				{
					_integrationClient.NewCalculateStart += IntegrationClientNewCalculateStart;
				}
			}
		}

		internal void SetRangeUnitChange()
		{
			_autoRangeHandler.SetRangeUnitChange();
		}

		/// <summary>
		/// Subscription ids that incoming data and ping events are matched against. EchoCookie 0
		/// makes both draw methods return -1.
		/// </summary>
		public int EchoCookie { get; set; }
		public int BottomCookie { get; set; }


		/// <summary>
		/// Stores the new view size and tells the container its length in pixels: height for side
		/// scan, width otherwise.
		/// </summary>
		public void NewSize(int width, int height)
		{
			PixelWidth = width;
			PixelHeight = height;
			_dataContainer.ActualLength = _sideScan ? PixelHeight : PixelWidth;
            // Dropping the row buffer makes the next incremental draw allocate it at the new size.
            _inputInt = null;

        }
        /// <summary>
        /// The new palette applies to later drawing.
        /// </summary>
        public void NewPalette(BitmapPalette palette)
        {
            _palette = palette;
            _historyProvider.HistoryBitmap = null;                                         //invalidate bitmap history
        }

		public void OnDepthUpdate(DepthUpdateEventArgs e)
		{
			// Copying the delegate first means a handler removed between the check and the call
			// cannot cause a null call.
			var handler = DepthUpdateEvent;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises OnNewTrawlDepth with the depth passed in, when anything is subscribed.
		/// </summary>
		internal void TrawlInfo_OnNewTrawlDepth(double depth)
		{
			var handler = OnNewTrawlDepth;
			if (handler != null)
			{
				handler(depth);
			}
		}

		internal void CurrentPingChange()
		{
			var handler = OnNewCurrentPing;
			if (handler != null)
			{
				// Listeners get CurrentPingNumber, which counts every ping, including pings not
				// yet accepted.
				handler(CurrentPingNumber);
			}
		}

		public int DebugFlag { get; set; }

		public string EchogramType { get; set; }                                               // Surface/Bottom/Trawl
		public string SelectedTVG { get; set; }

	    private double _deadZone;
	    public double DeadZone
	    {
	        get { return _deadZone; }
	        // The parent is notified on every assignment, even when the value is unchanged.
	        // Integration then starts at max(3, DeadZone) or deeper.
	        set
	        {
	            _deadZone = value;
	            if (_parent != null)
	            {
	                _parent.DeadZoneChanged();
	            }
	        }
	    } 

        public bool BiomassOption { get; set; }
		public bool DistanceIntegration { get; set; }
		/// <summary>
		/// Null counts as false everywhere, through GetValueOrDefault(false).
		/// </summary>
		public bool? SonarEchogram { get; set; }
		public bool UpwardLooking { get; set; }
		public bool ShowTrawl { get; set; }
		public bool ShowBiomass { get; set; }
        /// <summary>
        /// Cast to enumViewAxis before FindScroll and RecalculateBuffer, which use it to decide how
        /// much a ping scrolls.
        /// </summary>
        public int HorizontalAxis { get; set; }                        // Time / ping / log /distance

		private bool _sideScan;
	    /// <summary>
	    /// Switching side scan also switches the container's length between height and width, as
	    /// NewSize does.
	    /// </summary>
	    public bool SideScan
	    {
	        get
	        {
	            return _sideScan;
	        }
	        set
	        {
	            _sideScan = value;
	            // The container must exist, so this cannot be set after ReleaseServices.
	            _dataContainer.ActualLength = _sideScan ? PixelHeight : PixelWidth;
	        }
	    }

        /// <summary>
        /// Integration thresholds per TVG group, chosen by CalcGainParameters. The constructor sets
        /// -70, -50 and -110.
        /// </summary>
        public double ColorScaleMinTVG20 { get; set; }
		public double ColorScaleMinTVG40 { get; set; }
		public double ColorScaleMinNoTVG { get; set; }

		/// <summary>
		/// Passed to DrawPing as the threshold for GetPeakPixelValue.
		/// </summary>
		public int ThresholdIndex { get; set; }
		/// <summary>
		/// The bits are tested separately, so they combine. For example 5 draws the thin line and
		/// the reflectivity band.
		/// </summary>
		public int BottomLine { get; set; }                                                   // 1 = thin bottom line,2 = thick,4 = sprd reflectivity color mode
		                                                                
		/// <summary>
		/// A smoothed DeltaSa equal to this value reaches the top of the biomass line.
		/// </summary>
		public double BiomassScaleFactor { get; set; }

		public bool UseUtc { get; set; }                                                       //UTC = true/Logtime = false

        internal EchogramView Parent
		{
			get
			{
				return _parent;
			}
		}

		internal BitmapPalette Palette                                                          // Get color scale
		{
			get
			{
				return _palette;
			}
		}

		/// <summary>
		/// Kept apart from _dataContainer.ActualLength, which follows height instead in side scan.
		/// </summary>
		private int PixelWidth { get; set; }
		public int PixelHeight { get; set; }

		/// <summary>
		/// Pings counted toward the current history image. Reset by ClearEchogram and by a NewImage
		/// call that returns false.
		/// </summary>
		public int HistoryPixel { get; set; }              

        /// <summary>
        /// Compared with 1 before the missing-log error is cleared.
        /// </summary>
        public int BottomDetectorActive { get; set; }

        /// <summary>
        /// Time of the ping that set the last time tick, the base for the next tick.
        /// </summary>
        public ulong LastTickmark { get; set; }

        public long CurrentPingNumber                      
        {
            get
            {
                return _dataContainer?.CurrentPingNumber ?? 0;
            }
        }

        public long CurrentPingNumber2                      // only accepted valid pings
        {
            get
            {
                return _dataContainer?.CurrentPingNumber2 ?? 0;
            }
        }

        /// <summary>
        /// Last ping painted by the incremental draw. The next draw starts at the ping after it.
        /// </summary>
        public long DrawPingNumber
        {
            get 
            {
                return _dataContainer?.DrawPingNumber ?? 0;
            }
        }

		/// <summary>
		/// Passed straight to the container, with 10 set by the constructor.
		/// </summary>
		public double MinActualWidth
		{
			set
			{
				_dataContainer.MinActualWidth = value;
			}
		}

		/// <summary>
		/// Used for displaying a delta Sa value (Sa related to average value)
		/// </summary>
		public double ViewBiomass 
		{
			get
			{
				return _viewBiomass;
			}
		}

		/// <summary>
		/// Shared with the parent, for example for DisplayedPingCounts.
		/// </summary>
		internal DataContainer DataContainer
		{
			get
			{
				return _dataContainer;
			}
		}

		/// <summary>
		/// Lives in the container and becomes null after ReleaseServices. ClearEchogram moves it
		/// past the current ping.
		/// </summary>
		public Parameter.Provider.IntParameter StartPing
		{
			get
			{
				return _dataContainer?.StartPing;
			}
		}

		/// <summary>
		/// Range and RangeStart are used directly as doubles in every depth calculation here, so
		/// their changes take effect on the next ping or conversion.
		/// </summary>
		public Parameter.Provider.DoubleParameter Range
		{
			get
			{
				return _range;
			}
		}

		public Parameter.Provider.DoubleParameter RangeStart
		{
			get
			{
				return _rangeStart;
			}
		}

		public Parameter.Provider.DoubleParameter ColorScaleMin
		{
			get
			{
				return _colorScaleMin;
			}
		}

		public Parameter.Provider.DoubleParameter ColorScaleMax
		{
			get
			{
				return _colorScaleMax;
			}
		}

		public Parameter.Provider.DoubleParameter ColorScaleSpan
		{
			get
			{
				return _colorScaleSpan;
			}
		}

		/// <summary>
		/// Exposes the 0/1 side value as the side-scan enum.
		/// </summary>
		public Interop.EKDefinitions.enumSideScanSide SideScanSide
		{
			get
			{
				return (Interop.EKDefinitions.enumSideScanSide)_sideScanSide.Value;
			}
		}

		/// <summary>
		/// Optional. Paths without a null check call it only when it is set, or fall back to fixed
		/// English text.
		/// </summary>
		public ILanguageManager LanguageManager { get; set; }

		/// <summary>
		/// Optional. Without it the transducer depth is 0, so MinIntegrationStart becomes 3, and no
		/// position or orientation is set.
		/// </summary>
		public IOwnShipTransducerDepth OwnShip { get; set; }

		#region parameter handling

		private Parameter.User.ParameterProxySet _multiParameter;
		/// <summary>
		/// Starts as the fishery segment until SetMarketSegment is called. Only the scientific
		/// segment changes limits or persistence.
		/// </summary>
		private string _marketSegment = Interop.ParameterText.OptionsManagerMarketSegments.MarketSegmentFisheryString;

		private readonly Parameter.Provider.DoubleParameter _displayDepth = new Parameter.Provider.DoubleParameter();		           // Dmi and Internal depth sensor, 
		private readonly Parameter.Provider.DoubleParameter _viewBiomass = new Parameter.Provider.DoubleParameter(); 		           // Calculated from Sa values
		private readonly Parameter.Provider.DoubleParameter _pingBiomass = new Parameter.Provider.DoubleParameter();                   // Sa value calculated for last ping
		private readonly Parameter.Provider.DoubleParameter _range = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _rangeStart = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _colorScaleMin = new Parameter.Provider.DoubleParameter();					// adjust color scale
		private readonly Parameter.Provider.DoubleParameter _colorScaleMax = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _colorScaleSpan = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _pulseLength = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _startFrequency = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _endFrequency = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.DoubleParameter _nominalPower = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.IntParameter _pulseForm = new Parameter.Provider.IntParameter();
		private readonly Parameter.Provider.DoubleParameter _frequency = new Parameter.Provider.DoubleParameter();
		private readonly Parameter.Provider.IntParameter _sideScanSide = new Parameter.Provider.IntParameter();						// 0:Port/1:Stbd
		            
        /// <summary>
        /// Passed to ParameterProxySet.Subscribe in Start.
        /// </summary>
        string serverApplicationPrefix = "Local";
        /// <summary>
        /// Latitude and longitude proxies are subscribed in both modes but are not read elsewhere
        /// in this class.
        /// </summary>
        private readonly Parameter.User.DoubleParameterProxy _longitudeProxy = new Parameter.User.DoubleParameterProxy();
        private readonly Parameter.User.DoubleParameterProxy _latitudeProxy = new Parameter.User.DoubleParameterProxy();

        /// <summary>
        /// Used only by the sonar range formula in HandleSonarEchogram.
        /// </summary>
        private readonly Parameter.User.DoubleParameterProxy _sampleInterval = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.DoubleParameterProxy _tsConst = new Parameter.User.DoubleParameterProxy();							// calibrate constant
		private readonly Parameter.User.DoubleParameterProxy _svConst = new Parameter.User.DoubleParameterProxy();							// calibrate constant
		private readonly Parameter.User.DoubleParameterProxy _soundVelocity = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.DoubleParameterProxy _pulseLengthProxy = new Parameter.User.DoubleParameterProxy();						
        private readonly Parameter.User.DoubleParameterProxy _absorption = new Parameter.User.DoubleParameterProxy();						// gain correction
        private readonly Parameter.User.DoubleParameterProxy _power = new Parameter.User.DoubleParameterProxy();							// gain correction

		private readonly Parameter.User.DoubleParameterProxy _frequencyProxy = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.DoubleParameterProxy _frequencyStart = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.DoubleParameterProxy _frequencyEnd = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.IntParameterProxy _pulseFormProxy = new Parameter.User.IntParameterProxy();

		/// <summary>
		/// Its value changes also report the range table's value list as an attribute change, which
		/// the autorange handler receives.
		/// </summary>
		private readonly RangeTableDoubleParameterProxy _rangeTable = new RangeTableDoubleParameterProxy();

		/// <summary>
		/// Copied into each new ping when it is created or filled.
		/// </summary>
		private readonly Parameter.User.DoubleParameterProxy _noiseEstimate = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.DoubleParameterProxy _equivalentNoise = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.DoubleParameterProxy _sampleIntervalInMeters = new Parameter.User.DoubleParameterProxy();
		private readonly Parameter.User.StringParameterProxy _mainOperation = new Parameter.User.StringParameterProxy();

		#endregion

		#region event

		/// <summary>
		/// Raised for each bottom-depth buffer, with the ping number, depth and quality flag.
		/// </summary>
		public event EventHandler<DepthUpdateEventArgs> DepthUpdateEvent;
		/// <summary>
		/// Raised through TrawlInfo_OnNewTrawlDepth with the depth passed in.
		/// </summary>
		public event NewTrawlDepth OnNewTrawlDepth;
		/// <summary>
		/// Raised by CurrentPingChange with CurrentPingNumber.
		/// </summary>
		public event NewCurrentPing OnNewCurrentPing;

		#endregion

		#region Helpers/private


		/// <summary>
		/// Double proxy that also reports the provider's ValueList attribute whenever the range
		/// table value changes.
		/// </summary>
		private class RangeTableDoubleParameterProxy : Parameter.User.DoubleParameterProxy
		{
			/// <summary>
			/// The attribute event fires before the base handler, so attribute subscribers see the
			/// list before value-change subscribers run.
			/// </summary>
			protected override void ValueChanged(object val, ulong time, object pIUnkParam)
			{
				var hParam = pIUnkParam as Parameter.Provider.ParameterBase;
				if (hParam != null)
				{
					int present;
					object attrib;
					string source;
					// The attribute is read from the provider parameter itself. It is forwarded
					// only when GetAttribute_r reports a present code of 0 or more.
					hParam.GetAttribute_r(Interop.ParameterText.ParamAttributes.ValueList, out attrib, out present, out source);
					if (present >= 0)
					{
						OnAttributeChangeEvent(new AttributeChangeEventArgs(attrib, Interop.ParameterText.ParamAttributes.ValueList, ChangeType.Updated));
					}
				}
				// The base handling of the value always runs, whether or not the attribute was
				// forwarded.
				base.ValueChanged(val, time, pIUnkParam);
			}
		}

		#endregion

		#region Const /initial values

		/// <summary>
		/// Tolerance for treating the zoom distance or the zoom result as zero.
		/// </summary>
		private const double Epsilon = 0.00001;

		#endregion


	}
}
