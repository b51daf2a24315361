/*
 * Builds the text commands that open and adjust the echogram, bottom detection and integration
 * line subscriptions for one channel, and keeps the echogram settings as parameters.
 * AddParametersToOwner registers the parameters and hooks their change handlers.
 * OpenDataSubscriptions opens the echo and bottom subscriptions and stores the returned cookies on
 * EchogramDataModel. The handlers then check those cookies and send single key=value changes
 * through ChangeDataSubscription. A selection that moves between target and ordinary scatter types
 * closes and reopens the echo subscription instead. LoadState_r and SaveState_r persist the
 * settings and detector limits, and CloseDataSubscriptions releases the cookies it holds and drops
 * the publisher.
 */
namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.Interop.ParameterText;
    using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.Utility.Logging;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.EchoSounderViews.WpfEchogram.Helpers;
    using System.Collections.Generic;
    using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

    /// <summary>
    /// The echo and bottom cookies live on EchogramDataModel, not here, so a zero cookie there is
    /// what most methods check before sending a command. Only the integration line cookie and the
    /// target flag are kept in this class.
    /// </summary>
    internal class DataSubscriber
    {
        /// <summary>
        /// The parameters below are read straight into command strings and comparisons through
        /// their implicit conversions. For example, string bottomTVGType = _bottomTVG takes the
        /// parameter's current value.
        /// </summary>
        private readonly StringParameter _echogramExpansion = new StringParameter();
        private readonly StringParameter _echogramCompression = new StringParameter();
        private readonly StringParameter _ping2PingFilter = new StringParameter();
        private readonly StringParameter _selectedTVG = new StringParameter();
        private readonly DoubleParameter _userTVG = new DoubleParameter();
        private readonly StringParameter _bottomTVG = new StringParameter();
        private readonly DoubleParameter _bottomGain = new DoubleParameter();
        private readonly DoubleParameter _colorScaleMinNoTVG = new DoubleParameter();
        private readonly DoubleParameter _colorScaleMinTVG20 = new DoubleParameter();
        private readonly DoubleParameter _colorScaleMinTVG40 = new DoubleParameter();
        private readonly DoubleParameter _colorScaleMinUser = new DoubleParameter();
        private readonly IntParameter _bottomDetectorActive = new IntParameter();
        private readonly StringParameter _echogramType = new StringParameter();
        private readonly DoubleParameter _svThreshold = new DoubleParameter();

        /// <summary>
        /// Tells which color scale family a TVG name belongs to and whether a selection needs a
        /// targets subscription. SetMarketSegment also takes its default selection from here.
        /// </summary>
        private readonly TvgAlternativeHolder _tvgAlternatives = new TvgAlternativeHolder();
        /// <summary>
        /// Holds the scatter fragment last sent to the echo subscription, which is the type token
        /// plus the min pixel pair. SelectedTVGParameterValueChanged compares against it and skips
        /// sending an identical fragment.
        /// </summary>
        private string _channelId;
        private string _scatterSubscription = EKText.SvString;

        /// <summary>
        /// First segment of the parameter server path used when OpenDataSubscriptions writes the
        /// previous valid detector limits back.
        /// </summary>
        private readonly string _activeDataSource = "Local";
        private IProcessedDataPublisher _processingMgr;
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// True while the open echo subscription was built from the targets command. It decides
        /// whether a new TVG selection reopens the subscription or only changes it.
        /// </summary>
        private bool _targetEchogram;
        /// <summary>
        /// Zero means no integration line subscription. Every integration command is guarded by a
        /// nonzero value: Sv threshold, range start restart, layer type and min pixel threshold.
        /// </summary>
        private int _integrationLineCookie;
        /// <summary>
        /// These are the fallbacks for the 20 log and 40 log color scale minimums when LoadState_r
        /// finds no stored value. The DefaultColorScaleMin properties change them and the
        /// parameters' defaults together.
        /// </summary>
        private double _defaultColorScaleMinTvg20 = -70.0;
        private double _defaultColorScaleMinTvg40 = -50.0;

        /// <summary>
        /// Current bottom detector limits and backstep, kept up to date from parameter server
        /// events and stored state. The Previous pair keeps the last valid limits.
        /// OpenDataSubscriptions writes that pair back as an attribute, and SaveState_r stores it
        /// while the detector is off.
        /// </summary>
        private double _upperBottomDetectorLimit = 2.0;
        private double _lowerBottomDetectorLimit = 1000.0;
        private double _upperBottomDetectorLimitPrevious = 2.0;
        private double _lowerBottomDetectorLimitPrevious = 1000.0;
        private double _bottomBackstep = 50.0;

        /// <summary>
        /// Nothing is opened unless both the channel id and the publisher are set.
        /// EchogramDataModel must already be assigned, because its cookies, range and trawl depth
        /// are read here. Each subscription is opened only when its cookie is zero. A repeated call
        /// therefore retries just the one that failed and leaves an open one alone.
        /// </summary>
        internal void OpenDataSubscriptions(string channelId, IProcessedDataPublisher processingMgr, IServiceProvider serviceProvider)
        {
            _channelId = channelId;
            _processingMgr = processingMgr;
            _serviceProvider = serviceProvider;


            if (_channelId != null && (_processingMgr != null))
            {
                // The invariant culture keeps the decimal separator a dot in every number sent,
                // whatever the user interface locale is.
                IFormatProvider formatEng = CultureInfo.InvariantCulture;
                if (EchogramDataModel.EchoCookie == 0)
                {
                    // The standalone flag is false because this command already carries the user
                    // TVG function pair further down. Besides returning the scatter fragment, the
                    // call sets the model's live color scale minimum, both its bounds and its
                    // value, for the chosen scatter type.
                    _scatterSubscription = this.SetScatterType(_selectedTVG, false);
                    string bottomTVGType = _bottomTVG;
                    // The parameter holds the plain word User, but the subscription expects the
                    // user TVG token, so it is swapped here and in SetTargetEchogram.
                    if (bottomTVGType == "User")
                    {
                        bottomTVGType = EKText.UserTVGString;
                    }

                    double rangeStart = EchogramDataModel.RangeStart;
                    // A trawl echogram starts relative to the trawl. With RangeStart 5 and
                    // TrawlDepth 40 the command carries 45.00.
                    if (_echogramType == EKText.TrawlString)
                    {
                        rangeStart = rangeStart + EchogramDataModel.TrawlDepth;
                    }

                    // The command is a comma-separated list: the echogram token first, then
                    // key=value pairs. A range of 100 is written as 100.00 through F2, and the
                    // pixel count comes from the shared resolution constant.
                    var cmd = EKText.EchogramString + "," +
                              EKText.ChannelIDString + "=" + _channelId + "," +
                              EKText.RangeString + "=" + EchogramDataModel.Range.ToString("F2", formatEng) + "," +
                              EKText.PixelCountString + "=" + ConstDefines.DATARESOLUTION;


                    // The scatter value is itself a fragment holding a second key, so the min
                    // pixel pair lands straight after the scatter type. Bottom gain is sent with
                    // F0, so 2.6 becomes 3. The user TVG is sent with F1.
                    cmd = cmd + "," +
                              EKText.ScatterTypeString + "=" + _scatterSubscription + "," +
                              EKText.RangeStartString + "=" + rangeStart.ToString("F2", formatEng) + "," +
                              this.GetPingFilterStateString(_ping2PingFilter) + "," +
                              EKText.BottomGainString + "=" + _bottomGain.ToString("F0", formatEng) + "," +
                              EKText.CompressionTypeString + "=" + _echogramCompression + "," +
                              EKText.ExpansionTypeString + "=" + _echogramExpansion + "," +
                              EKText.BottomTVGTypeString + "=" + bottomTVGType + "," +
                              EKText.TVGFunctionString + "=" + _userTVG.ToString("F1", formatEng);

                    // Only a Bottom echogram names its type in the open command. Surface, Pelagic
                    // and Trawl leave the type pair out.
                    if (_echogramType == EKText.BottomString)
                    {
                        cmd = cmd + "," + EKText.EchogramTypeString + "=" + EKText.BottomString;
                    }

					// A sonar echogram gets its echo data through its echogram wrapper, whose cookie
					// the model takes when it starts, so no echo subscription is opened for it here. It
					// still opens its bottom subscription below.
					if (EchogramDataModel.SonarEchogram == true)
					{
						cmd = "FanTvgData,FanID=PH1-H,Refresh=true,";
						cmd = cmd + EKText.TVGTypeString + "=TVGUser";
						cmd = cmd + ",Update=PingProgress,Filter=0";
					}
					else
					{
						try
						{
							int echoCookie;
							// A zero cookie after the call means the publisher refused the command
							// without throwing. That case is only logged, and with EchoCookie
							// still zero the change handlers send nothing to the echo
							// subscription.
							_processingMgr.OpenSubscription(cmd, EchogramDataModel, out echoCookie);
							EchogramDataModel.EchoCookie = echoCookie;

							if (EchogramDataModel.EchoCookie == 0)
							{
								MsgLog.LogDebugMessage("EchogramView failed to subscribe to " + cmd);
							}
						}
						catch (COMException e)
						{
							// A COM failure also leaves EchoCookie at zero, so a later call to
							// this method tries the echo subscription again.
							MsgLog.LogMaintenanceMessage("EchogramView failed to subcribe on " + cmd);
							MsgLog.LogSystemAlarmMessageByID("AJH1",
								"View failed to subscribe on echogram and will be empty.", "");
						}
					}
				}

                // The bottom subscription is handled separately from the echo one and is opened
                // for sonar echograms too.
                if (EchogramDataModel.BottomCookie == 0)
                {
                    var cmdBottom = EKText.BottomdetectionString + "," + EKText.ChannelIDString + "=" + _channelId;
                    try
                    {
                        int bottomCookie;
                        // The lower echogram view subscribes with the channel only. Every other
                        // view adds the detector limits and the backstep.
                        if (ViewName != ScreenManagement2.LowerEchogramString)
                        {
                            var ul = _upperBottomDetectorLimit;
                            var ll = _lowerBottomDetectorLimit;
                            // With the detector turned off, both limits are sent as 0.00. The
                            // limit fields themselves keep their values.
                            if (_bottomDetectorActive == 0)
                            {
                                ul = 0.0;
                                ll = 0.0;
                            }

                            // Example with upper 2, lower 1000 and backstep 50: the limit pairs
                            // read 2.00 and 1000.00, and the backstep pair reads 50.0.
                            cmdBottom = cmdBottom + "," +
                                        EKText.UpperDetectorLimitString + "=" + ul.ToString("F2", formatEng) + "," +
                                        EKText.LowerDetectorLimitString + "=" + ll.ToString("F2", formatEng) + "," +
                                        EKText.BottomBackstepString + "=" + _bottomBackstep.ToString("F1", formatEng);
                        }

                        _processingMgr.OpenSubscription(cmdBottom, EchogramDataModel, out bottomCookie);
                        EchogramDataModel.BottomCookie = bottomCookie;

                        if (EchogramDataModel.BottomCookie == 0)
                        {
                            MsgLog.LogDebugMessage("EchogramView failed to subscribe to " + cmdBottom);
                        }

                        // After subscribing, the last valid limits are written as the
                        // PreviousValidValue attribute of each limit parameter under this
                        // channel's processing path. Without a parameter server service this step
                        // is skipped.
                        var parSrv = _serviceProvider.GetService(typeof(IParameterServerDN)) as IParameterServerDN;
                        if (parSrv != null)
                        {
                            int retValue;
                            parSrv.SetAttributeNC_r(_activeDataSource + "/" + EKText.ProcessingMgrString + "/" + _channelId +
                                                    "/" + EKText.ChannelProcessingCommonString + "/" +
                                                    EKText.LowerDetectorLimitString, "PreviousValidValue",
                                _lowerBottomDetectorLimitPrevious, out retValue);
                            parSrv.SetAttributeNC_r(_activeDataSource + "/" + EKText.ProcessingMgrString + "/" + _channelId +
                                                    "/" + EKText.ChannelProcessingCommonString + "/" +
                                                    EKText.UpperDetectorLimitString, "PreviousValidValue",
                                _upperBottomDetectorLimitPrevious, out retValue);
                        }
                    }
                    catch (COMException e)
                    {
                        MsgLog.LogMaintenanceMessage("EchogramView failed to subcribe on " + cmdBottom);
                    }
                    catch (ArgumentException e)
                    {
                        // An ArgumentException is logged only for ordinary echograms. For a sonar
                        // echogram it is passed over without a message.
                        if (EchogramDataModel.SonarEchogram == false)
                        {
                            MsgLog.LogMaintenanceMessage("EchogramView failed to subcribe on " + cmdBottom);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each parameter is initialized and handed to the owner's adder. The change handlers are
        /// attached only after all parameters are registered. EchogramDataModel must be set first,
        /// since its RangeStart and ColorScaleMin parameters are hooked as well. Because the
        /// handlers use +=, a second call would attach each of them twice.
        /// </summary>
        public void AddParametersToOwner(Action<ParameterBase> adder)
        {
            adder(_echogramType.Initialize(
                EKText.EchogramTypeString,
                "Surface, Bottom, Pelagic or Trawl",
                EKText.SurfaceString));

            // The allowed echogram types are joined with the library's value list separator and
            // given as the parameter's value list.
            var valueList = EKText.SurfaceString + ParamAttributes.ValueListSeparator +
                EKText.BottomString + ParamAttributes.ValueListSeparator +
                EKText.PelagicString + ParamAttributes.ValueListSeparator +
                EKText.TrawlString;

            _echogramType.SetAttribute(ParamAttributes.ValueList, valueList);
            _echogramType.SetAttribute(ParamAttributes.Namespace, EKText.EchogramTypeString);

            adder(_echogramExpansion.Initialize(EKText.ExpansionTypeString, "Expansion of echogram (copy or interpolate)",
                EKText.InterpolationString));
            adder(
                _echogramCompression.Initialize(
                    EKText.CompressionTypeString, "Compression of echogram (Mean or Peak)",
                    EKText.MeanString));
            adder(
                _ping2PingFilter.Initialize(
                    EKText.EchogramPingFilterStateString, "Ping to ping filter selection",
                    "Off"));
            adder(_selectedTVG.Initialize(
                EKText.ScatterTypeString, "TVG for selected view",
                EKText.SvString));
            adder(_userTVG.Initialize(
                EKText.TVGFunctionString, "TVG for user defined TVG",
                20.0, 0.0f, 100.0, 20.0));
            adder(
                _bottomTVG.Initialize(
                    EKText.BottomTVGTypeString, "TVG below bottom",
                    EKText.TSString));
            adder(_bottomGain.Initialize(
                EKText.BottomGainString, "Bottom gain adjustment",
                0.0, -30.0, 30.0, 0.0));
            adder(
                _svThreshold.Initialize(
                    EKText.SvThresholdString,
                    "Minimum value for biomass integration",
                    -70.0));
            adder(_colorScaleMinNoTVG.Initialize(
                EKText.ColorMinNoTVGString, "Minimum value of power color scale",
                -110.0, -150.0, 0.0, -110.0));
            adder(_colorScaleMinTVG20.Initialize(
                EKText.ColorMinTVG20String, "Minimum value of 20 log color scale",
                -70.0, -120.0, -20.0, _defaultColorScaleMinTvg20));
            adder(_colorScaleMinTVG40.Initialize(
                EKText.ColorMinTVG40String, "Minimum value of 40 log color scale",
                -50.0, -100.0, 0.0, _defaultColorScaleMinTvg40));
            adder(_colorScaleMinUser.Initialize(
                EKText.ColorMinUserString, "Minimum value of user color scale",
                -70.0, -180.0, 0.0, -70.0));

            // A value of 1 keeps the bottom detector on. A value of 0 zeroes the limits sent on
            // the next open and makes SaveState_r store the previous valid limits.
            adder(_bottomDetectorActive.Initialize("BottomDetectorActive",
                "Turn off bottom detector when set to 0", 1));

            this._selectedTVG.ParameterValueChanged += this.SelectedTVGParameterValueChanged;
            this._bottomTVG.ParameterValueChanged += this.BottomTVGParameterValueChanged;
            this._userTVG.ParameterValueChanged += this.UserTVGParameterValueChanged;
            this._bottomGain.ParameterValueChanged += this.BottomGainParameterValueChanged;
            this._ping2PingFilter.ParameterValueChanged += this.Ping2PingFilterParameterValueChanged;
            this._echogramCompression.ParameterValueChanged += this.EchogramCompressionParameterValueChanged;
            this._echogramExpansion.ParameterValueChanged += this.EchogramExpansionParameterValueChanged;
            EchogramDataModel.RangeStart.ParameterValueChanged += this.RangeStartParameterValueChanged;
            this._colorScaleMinNoTVG.ParameterValueChanged += this.ColorScaleMinNoTVGParameterValueChanged;
            this._colorScaleMinTVG20.ParameterValueChanged += this.ColorScaleMinTVG20ParameterValueChanged;
            this._colorScaleMinTVG40.ParameterValueChanged += this.ColorScaleMinTVG40ParameterValueChanged;
            this._colorScaleMinUser.ParameterValueChanged += this.ColorScaleMinUserParameterValueChanged;
            EchogramDataModel.ColorScaleMin.ParameterValueChanged += this.ColorScaleMinParameterValueChanged;
            this._svThreshold.ParameterValueChanged += this.SvThresholdParameterValueChanged;
            this._bottomDetectorActive.ParameterValueChanged += this.BottomDetectorActiveParameterValueChanged;
        }

        private void SvThresholdParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            // just send the parameter value to biomass. This is only valid to 20log echograms.
            if (_integrationLineCookie != 0 && (_processingMgr != null))
            {
                // The threshold is sent with F2, so -70 becomes -70.00. A failure is only logged
                // as a warning.
                string cmd = EKText.SvThresholdString + "=" + _svThreshold.ToString("F2", CultureInfo.InvariantCulture);
                try
                {
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription for integration line: " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Updates the echo subscription's start and, when an integration line is open, restarts it
        /// from the new start. For the echo subscription, Trawl adds the trawl depth and clamps at
        /// 0. For the integration line, every non-Bottom type clamps at 3, and Trawl adds the depth
        /// first. Example: TrawlDepth 25 and a new start of -30 send 0.00 to the echo subscription
        /// and 3.00 to the integration line. A Bottom echogram passes -30.00 unchanged.
        /// </summary>
        private void RangeStartParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                // Sonar echograms get no range start change on the echo subscription. The
                // integration line part below still runs for them.
                if (EchogramDataModel.SonarEchogram == false)
                {
                    var cmd = EKText.RangeStartString + "=" + args.Value.ToString("F2", CultureInfo.InvariantCulture);
                    if (_echogramType == EKText.TrawlString)
                    {
                        cmd = EKText.RangeStartString + "=" + Math.Max(0, EchogramDataModel.TrawlDepth + args.Value).ToString("F2", CultureInfo.InvariantCulture);
                    }
                    try
                    {
                        _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                    }
                    catch (Exception e)
                    {
                        MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                    }
                }
            }

            if (_integrationLineCookie != 0 && (_processingMgr != null))
            {
                double range = args.Value;
                if (_echogramType != EKText.BottomString)
                {
                    // avoid invalid value exception
                    range = Math.Max(3, args.Value);
                }
                if (_echogramType == EKText.TrawlString)
                {
                    range = Math.Max(3, EchogramDataModel.TrawlDepth + args.Value);
                }

                // The trailing comma lets RestartIntegration append the start state directly after
                // the range pair, so both travel in one command.
                RestartIntegration(EKText.RangeStartString + "=" + range.ToString("F2", CultureInfo.InvariantCulture) + ",");
            }
        }

        /// <summary>
        /// There are three outcomes. A change into a target scatter type reopens through
        /// SetTargetEchogram(true). A change out of one reopens through SetTargetEchogram(false).
        /// Any other change only sends the new scatter fragment to the open subscription. Which
        /// names count as target types is decided by the alternatives holder.
        /// </summary>
        private void SelectedTVGParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            // The model takes every selection, also one that reopens the subscription or sends no
            // command below.
            if (EchogramDataModel != null)
            {
                EchogramDataModel.SelectedTVG = args.Value;
            }
            bool isTargetScatter = _tvgAlternatives.IsTvgTargetType(args.Value);
            // This check also catches a target selection made while no echo subscription exists,
            // such as the call from LoadState_r. In that case the targets subscription is opened
            // rather than changed.
            if (!_targetEchogram || EchogramDataModel.EchoCookie == 0)
            {
                if (isTargetScatter)
                {
                    this.SetTargetEchogram(true, args.Value);
                    return;
                }
            }
            if (_targetEchogram && !isTargetScatter)
            {
                this.SetTargetEchogram(false, args.Value);
                return;
            }


            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                string cmd = EKText.ScatterTypeString + "=";
                // The standalone flag is true, so a User selection also carries the user TVG
                // function pair, because this change command holds no other pair.
                string scatterTypeString = this.SetScatterType(args.Value, true);
                // An identical fragment means the type and the min pixel value are unchanged, so
                // nothing is sent. The call above has still updated the model's live color scale
                // minimum.
                if (_scatterSubscription == scatterTypeString)
                {
                    return;
                }

                _scatterSubscription = scatterTypeString;
                cmd = cmd + scatterTypeString;
                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// TS, Sv and None are sent as they are. User is mapped to the user TVG token followed by
        /// the current user TVG function with F1. Example: User with a TVG of 20 sends the bottom
        /// TVG pair with the user token, then the TVG function pair with 20.0. Any other value is
        /// logged at debug level and not sent.
        /// </summary>
        private void BottomTVGParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.BottomTVGTypeString + "=";
                if (args.Value == EKText.TSString ||
                     args.Value == EKText.SvString ||
                     args.Value == ParameterText.General.NoneString)
                {
                    cmd = cmd + args.Value;
                }
                else if (args.Value == "User")
                {
                    cmd = cmd + EKText.UserTVGString + "," + EKText.TVGFunctionString + "=" + _userTVG.ToString("F1", CultureInfo.InvariantCulture);
                }
                else
                {
                    MsgLog.LogDebugMessage("Unknown BottomTVGType: " + args.Value);
                    return;
                }
                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Nothing is sent unless User is the selected view TVG or the bottom TVG. The value is
        /// sent with F0, so 20.4 goes out as 20, while the open commands use F1.
        /// </summary>
        private void UserTVGParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (_selectedTVG != "User" && _bottomTVG != "User")
            {
                return;
            }

            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.TVGFunctionString + "=" +
                           args.Value.ToString("F0", CultureInfo.InvariantCulture);

                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// The gain is sent rounded to a whole number through F0, so 2.6 becomes 3.
        /// </summary>
        private void BottomGainParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.BottomGainString + "=" +
                          args.Value.ToString("F0", CultureInfo.InvariantCulture);

                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// GetPingFilterStateString turns the filter text into its numeric code. An unknown text
        /// goes out as code 0.
        /// </summary>
        private void Ping2PingFilterParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = this.GetPingFilterStateString(args.Value);

                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Only Mean and Peak are sent. Anything else is logged at debug level and dropped, leaving
        /// the subscription as it was.
        /// </summary>
        private void EchogramCompressionParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.CompressionTypeString + "=";
                if (args.Value == EKText.MeanString || args.Value == EKText.PeakString)
                {
                    cmd = cmd + args.Value;
                }
                else
                {
                    MsgLog.LogDebugMessage("Unknown CompressionType: " + args.Value);
                    return;
                }

                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Only Copy and Interpolation are sent. Anything else is logged at debug level and
        /// dropped.
        /// </summary>
        private void EchogramExpansionParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.ExpansionTypeString + "=";
                if (args.Value == EKText.CopyString || args.Value == EKText.InterpolationString)
                {
                    cmd = cmd + args.Value;
                }
                else
                {
                    MsgLog.LogDebugMessage("Unknown ExpansionType: " + args.Value);
                    return;
                }

                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// The value is copied into the model's live minimum and pushed as the min pixel value only
        /// while the selected TVG belongs to the no-TVG family. The model's per-TVG copy is updated
        /// in every case.
        /// </summary>
        private void ColorScaleMinNoTVGParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (_tvgAlternatives.IsTvgNo(_selectedTVG))
            {
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinNoTVG);
                this.SetEchogramMinPixel();
            }
            EchogramDataModel.ColorScaleMinNoTVG = args.Value;
        }

        /// <summary>
        /// Uses the same pattern for the 20 log scale, then calls Scale20LogChanged when a listener
        /// is assigned.
        /// </summary>
        private void ColorScaleMinTVG20ParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (_tvgAlternatives.IsTvg20(_selectedTVG))
            {
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG20);
                this.SetEchogramMinPixel();
            }
            EchogramDataModel.ColorScaleMinTVG20 = args.Value;

            if (Scale20LogChanged != null)
            {
                Scale20LogChanged();
            }
        }

        /// <summary>
        /// The 40 log scale also serves the targets and mix selections, so any of those three
        /// families makes it the live minimum. Scale40LogChanged is called afterwards when
        /// assigned.
        /// </summary>
        private void ColorScaleMinTVG40ParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (_tvgAlternatives.IsTvg40(_selectedTVG) || _tvgAlternatives.IsTvgTargets(_selectedTVG) || _tvgAlternatives.IsTvgMix(_selectedTVG))
            {
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG40);
                this.SetEchogramMinPixel();
            }
            EchogramDataModel.ColorScaleMinTVG40 = args.Value;

            if (Scale40LogChanged != null)
            {
                Scale40LogChanged();
            }
        }

        /// <summary>
        /// Only updates the live minimum. Unlike the other scales, it stores no per-TVG copy on the
        /// model and raises no callback.
        /// </summary>
        private void ColorScaleMinUserParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if (_tvgAlternatives.IsTvgUser(_selectedTVG))
            {
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinUser);
                this.SetEchogramMinPixel();
            }
        }

        private bool IsSubset(string element, List<string> set)
        {
            return set.Contains(element);
        }

        /// <summary>
        /// Works the other way round from the per-TVG handlers. A change to the model's live
        /// minimum is written into the parameter of the selected TVG's family, then sent as the min
        /// pixel value. Any selection outside the first three lists, such as Sv or School, lands on
        /// the 20 log parameter. Example: with TS selected and a live minimum of -60, the 40 log
        /// parameter is set to -60.
        /// </summary>
        private void ColorScaleMinParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {

			if (IsSubset(_selectedTVG, new List<string>{EKText.PrString, "NoTVG_Generic", ParameterText.HydrographyTVG.NoTGV}))
			{
				_colorScaleMinNoTVG.Set(EchogramDataModel.ColorScaleMin);
			}
			else if (IsSubset(_selectedTVG, new List<string>{EKText.SpAndTSString, "TargetMix", EKText.TSString, "Targets", EKText.SpString, "Fish", ParameterText.HydrographyTVG.Log40TVG}))
			{
				_colorScaleMinTVG40.Set(EchogramDataModel.ColorScaleMin);
			}
			else if (IsSubset(_selectedTVG, new List<string> { EKText.UserTVGString, "User" }))
			{
				_colorScaleMinUser.Set(EchogramDataModel.ColorScaleMin);
			}
			else
			{
				_colorScaleMinTVG20.Set(EchogramDataModel.ColorScaleMin);
			}

            SetEchogramMinPixel();
        }

        /// <summary>
        /// Does nothing before the bottom subscription exists, or for the lower echogram view,
        /// whose bottom command carries no limits. Turning the detector on clears the biomass error
        /// and restarts integration with no extra change. Past the early returns, the new value is
        /// passed to the model whether the detector is on or off.
        /// </summary>
        private void BottomDetectorActiveParameterValueChanged(IntParameter sender, ParameterValueChangedEventArgs<int> args)
        {
            if (_processingMgr == null || EchogramDataModel.BottomCookie == 0)
            {
                return;
            }

            if (ViewName == ScreenManagement2.LowerEchogramString)
            {
                return;
            }

            if (1 == _bottomDetectorActive)
            {
                EchogramDataModel.ClearBiomassError();
                RestartIntegration(null);
            }

            EchogramDataModel.BottomDetectorActive = args.Value;
        }

		/// <summary>
		/// Stores the upper limit from a parameter server change and, when the event carries it,
		/// the PreviousValidValue attribute too. No command is sent here; the stored limits take
		/// effect on the next bottom subscription open.
		/// </summary>
		internal void BdUpperValueChangeEvent(object sender,
			ValueChangeEventArgs args)
		{
			_upperBottomDetectorLimit = (double) args.parameterValue;

			if (args.Attributes.Contains("PreviousValidValue") == true)
				_upperBottomDetectorLimitPrevious = (double) args.Attributes["PreviousValidValue"].Value;
		}

		/// <summary>
		/// Handles the lower limit the same way: it stores the value and the previous valid value
		/// when present, and sends nothing until the next open.
		/// </summary>
		internal void BdLowerValueChangeEvent(object sender,
			ValueChangeEventArgs args)
		{
			_lowerBottomDetectorLimit = (double) args.parameterValue;

			if (args.Attributes.Contains("PreviousValidValue") == true)
				_lowerBottomDetectorLimitPrevious = (double) args.Attributes["PreviousValidValue"].Value;
		}

		/// <summary>
		/// Only the value is stored. Backstep has no previous value and reaches the subscription
		/// only on the next bottom open.
		/// </summary>
		internal void BdBackstepValueChangeEvent(object sender,
			ValueChangeEventArgs args)
		{
			_bottomBackstep = (double) args.parameterValue;
		}


		/// <summary>
		/// For the scientific segment, the 20 log and 40 log scales are widened to -150 to 0. The
		/// holder is told the segment before its DefaultValue is read, so the selected TVG is reset
		/// to the default for this segment.
		/// </summary>
		public void SetMarketSegment(string marketSegment)
        {
            if (marketSegment == OptionsManagerMarketSegments.MarketSegmentScientificString)
            {
                _colorScaleMinTVG20.MinValue = -150;
                _colorScaleMinTVG20.MaxValue = 0;
                _colorScaleMinTVG40.MinValue = -150;
                _colorScaleMinTVG40.MaxValue = 0;
            }

            _tvgAlternatives.SetMarketSegment(marketSegment);
            _selectedTVG.Set(_tvgAlternatives.DefaultValue);
        }

        /// <summary>
        /// Reads each setting from the state storage, falling back to the parameter's current
        /// value, and always returns 0. The selected TVG is applied, and its handler run, before
        /// the echogram type is read. Any subscription it opens therefore uses the echogram type
        /// held before loading.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var ps = new ParamStg(pUnkStateContext);
            _echogramExpansion.Set(ps.GetStrValue(_echogramExpansion.Name, _echogramExpansion));
            _echogramCompression.Set(ps.GetStrValue(_echogramCompression.Name, _echogramCompression));
            _userTVG.Set(ps.GetDoubleValue(_userTVG.Name, _userTVG));
            _bottomTVG.Set(ps.GetStrValue(_bottomTVG.Name, _bottomTVG));
            _bottomGain.Set(ps.GetDoubleValue(_bottomGain.Name, _bottomGain));
            _ping2PingFilter.Set(ps.GetStrValue(_ping2PingFilter.Name, _ping2PingFilter));
            _selectedTVG.Set(ps.GetStrValue(_selectedTVG.Name, _selectedTVG));
            SelectedTVGParameterValueChanged(_selectedTVG, new ParameterValueChangedEventArgs<string>(_selectedTVG,_selectedTVG.Name)); // so that the subscription is set correctly
            this.SetEchogramTypeAccordingTransducerConfig(ps.GetStrValue(_echogramType.Name, _echogramType));
            _colorScaleMinNoTVG.Set(ps.GetDoubleValue(_colorScaleMinNoTVG.Name, _colorScaleMinNoTVG));
            // Unlike the other parameters, these two fall back to the configurable defaults rather
            // than to their current values.
            _colorScaleMinTVG20.Set(ps.GetDoubleValue(_colorScaleMinTVG20.Name, _defaultColorScaleMinTvg20));
            _colorScaleMinTVG40.Set(ps.GetDoubleValue(_colorScaleMinTVG40.Name, _defaultColorScaleMinTvg40));
            _colorScaleMinUser.Set(ps.GetDoubleValue(_colorScaleMinUser.Name, _colorScaleMinUser));
            // The limits load from their own keys rather than from a parameter. The previous valid
            // pair is then reset to the loaded values.
            _lowerBottomDetectorLimit = ps.GetDoubleValue(EKText.LowerDetectorLimitString, _lowerBottomDetectorLimit);
            _upperBottomDetectorLimit = ps.GetDoubleValue(EKText.UpperDetectorLimitString, _upperBottomDetectorLimit);
            _lowerBottomDetectorLimitPrevious = _lowerBottomDetectorLimit;
            _upperBottomDetectorLimitPrevious = _upperBottomDetectorLimit;
            _bottomBackstep = ps.GetDoubleValue(EKText.BottomBackstepString, _bottomBackstep);

            // This preset only serves as the fallback for the read below. With no stored value, a
            // side scan echogram gets 0 and any other type gets 1; a stored value wins either way.
            if (_echogramType.Value == EKText.SideScanString)
            {
                _bottomDetectorActive.Set(0);
            }
            else
            {
                _bottomDetectorActive.Set(1);
            }

            _bottomDetectorActive.Set(ps.GetLongValue(_bottomDetectorActive.Name, _bottomDetectorActive));
        }

        /// <summary>
        /// Writes nothing when the storage is not usable, and still returns 0.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var ps = new ParamStg(pUnkStateContext);
            if (ps.IsOk)
            {
                ps.SetStrValue(_echogramExpansion.Name, _echogramExpansion);
                ps.SetStrValue(_echogramCompression.Name, _echogramCompression);
                ps.SetStrValue(_ping2PingFilter.Name, _ping2PingFilter);
                ps.SetDoubleValue(_userTVG.Name, _userTVG);
                ps.SetStrValue(_bottomTVG.Name, _bottomTVG);
                ps.SetDoubleValue(_bottomGain.Name, _bottomGain);
                ps.SetStrValue(_selectedTVG.Name, _selectedTVG);
                ps.SetStrValue(_echogramType.Name, _echogramType);
                ps.SetDoubleValue(_colorScaleMinNoTVG.Name, _colorScaleMinNoTVG);
                ps.SetDoubleValue(_colorScaleMinTVG20.Name, _colorScaleMinTVG20);
                ps.SetDoubleValue(_colorScaleMinTVG40.Name, _colorScaleMinTVG40);
                ps.SetDoubleValue(_colorScaleMinUser.Name, _colorScaleMinUser);
                // While the detector is off, the previous valid limits are stored instead of the
                // current ones. Loading later restores them as both the current and the previous
                // values.
                if (_bottomDetectorActive == 0)
                {
                    ps.SetDoubleValue(EKText.LowerDetectorLimitString, _lowerBottomDetectorLimitPrevious);
                    ps.SetDoubleValue(EKText.UpperDetectorLimitString, _upperBottomDetectorLimitPrevious);
                }
                else
                {
                    ps.SetDoubleValue(EKText.LowerDetectorLimitString, _lowerBottomDetectorLimit);
                    ps.SetDoubleValue(EKText.UpperDetectorLimitString, _upperBottomDetectorLimit);
                }
                ps.SetDoubleValue(EKText.BottomBackstepString, _bottomBackstep);
                ps.SetLongValue(_bottomDetectorActive.Name, _bottomDetectorActive);
            }
        }

        /// <summary>
        /// Compared with the lower echogram name to decide whether bottom commands carry limits and
        /// whether detector changes are handled.
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// Source of transducer orientation. When it is null or reports no configuration, the
        /// echogram type from state is kept as it is.
        /// </summary>
        public IOwnShipTransducerDepth OwnShip { get; set; }

        /// <summary>
        /// When set, its TS parameter string is appended to the targets echogram command.
        /// </summary>
        public IBackgroundLayerChannel BackgroundLayerChannel { get; set; }

        public string SelectedTVG
        {
            get { return _selectedTVG; }
        }

        /// <summary>
        /// When non-null, it replaces every scatter name passed to SetScatterType, so the
        /// subscription keeps this type whatever TVG is selected. The model's SelectedTVG still
        /// follows the selection.
        /// </summary>
        internal string FixedScatterType { get; set; }

        /// <summary>
        /// A port or starboard transducer forces SideScan, and a bottom-facing transducer turns a
        /// stored SideScan into Surface. Otherwise, or without transducer information, the
        /// requested type is kept. Example: a stored Pelagic on a port transducer becomes SideScan.
        /// A null type leaves the parameter unchanged.
        /// </summary>
        private void SetEchogramTypeAccordingTransducerConfig(string echogramType)
        {
            bool changed = false;
            if (echogramType != null)
            {
                if (OwnShip != null && OwnShip.IsTransducerConfigurationAvailable())
                {
                    var transducer = OwnShip.GetTransducer(_channelId);
                    if (transducer != null && (transducer.Orientation == enumTransducerOrientation.Port.ToString() || transducer.Orientation == enumTransducerOrientation.Starboard.ToString()))
                    {
                        if (echogramType != EKText.SideScanString)
                        {
                            changed = true;
                            _echogramType.Set(EKText.SideScanString);
                        }
                    }
                    else
                    {
                        if (transducer != null && transducer.Orientation == enumTransducerOrientation.Bottom.ToString() && echogramType == EKText.SideScanString)
                        {
                            changed = true;
                            _echogramType.Set(EKText.SurfaceString);
                        }
                    }
                }
                if (changed == false)
                {
                    _echogramType.Set(echogramType);
                }
            }
        }

        public string EchogramType
        {
            get { return _echogramType; }
        }

        internal StringParameter EchogramTypePar
        {
            get { return _echogramType; }
        }

        internal StringParameter SelectedTVGPar
        {
            get { return _selectedTVG; }
        }

        /// <summary>
        /// Must be set before AddParametersToOwner and before any subscription call. It holds the
        /// echo and bottom cookies and the range, trawl depth and color values that the commands
        /// are built from.
        /// </summary>
        public EchogramDataModel EchogramDataModel { get; set; }

        internal double UserTVG
        {
            get { return _userTVG; }
        }

        /// <summary>
        /// Called after the 20 log minimum changes, if assigned; Scale40LogChanged plays the same
        /// role for the 40 log minimum.
        /// </summary>
        public Action Scale20LogChanged { get; set; }

        public Action Scale40LogChanged { get; set; }

        /// <summary>
        /// The setter also updates the parameter's own default. LoadState_r uses the field when no
        /// value is stored.
        /// </summary>
        public double DefaultColorScaleMinTVG20
        {
            get { return _defaultColorScaleMinTvg20; }
            set { _defaultColorScaleMinTvg20 = value; _colorScaleMinTVG20.DefaultValue = value; }
        }

        public double DefaultColorScaleMinTVG40
        {
            get { return _defaultColorScaleMinTvg40; }
            set { _defaultColorScaleMinTvg40 = value; _colorScaleMinTVG40.DefaultValue = value; }
        }

        /// <summary>
        /// Replaces the echo subscription. An open one is closed and its cookie zeroed before the
        /// new command is opened, so a failed open leaves no echo subscription. The targets command
        /// adds the background layer TS parameters and a layer type: Bottom for Bottom echograms,
        /// Pelagic for Pelagic or Trawl. The ordinary command carries the same pairs as the
        /// non-sonar open command, in a different order. Any exception is logged as a warning.
        /// </summary>
        private void SetTargetEchogram(bool target, string scatter)
        {
            try
            {
                // Without a publisher nothing is closed or opened, and _targetEchogram keeps its
                // old value.
                if (_processingMgr == null)
                {
                    return;
                }
                IFormatProvider formatEng = CultureInfo.InvariantCulture;
                if (EchogramDataModel.EchoCookie != 0)
                {
                    _processingMgr.CloseDataSubscription(EchogramDataModel.EchoCookie);
                    EchogramDataModel.EchoCookie = 0;
                }

                double rangeStart = EchogramDataModel.RangeStart;
                if (_echogramType == EKText.TrawlString)
                {
                    rangeStart = rangeStart + EchogramDataModel.TrawlDepth;
                }
                if (target)
                {
                    _scatterSubscription = this.SetScatterType(scatter, false);
                    string bottomTVGType = _bottomTVG;
                    if (bottomTVGType == "User")
                    {
                        bottomTVGType = EKText.UserTVGString;
                    }
                    var cmd = EKText.TargetsEchogramString + "," +
                                    EKText.ChannelIDString + "=" + _channelId + "," +
                                    EKText.ScatterTypeString + "=" + _scatterSubscription + "," +
                                    EKText.RangeString + "=" + EchogramDataModel.Range.ToString("F2", formatEng) + "," +
                                    EKText.RangeStartString + "=" + rangeStart.ToString("F2", formatEng) + "," +
                                    EKText.PixelCountString + "=" + ConstDefines.DATARESOLUTION;
                    cmd = cmd + "," + EKText.BottomTVGTypeString + "=" + bottomTVGType +
                                         "," + EKText.BottomGainString + "=" +
                                         _bottomGain.ToString("F0", formatEng);
                    cmd = cmd + "," +
                                GetPingFilterStateString(_ping2PingFilter) + "," +
                                EKText.TVGFunctionString + "=" + _userTVG.ToString("F1", formatEng);

                    cmd = cmd + "," +
                                EKText.CompressionTypeString + "=" + _echogramCompression + ","
                                + EKText.ExpansionTypeString + "=" + _echogramExpansion;

                    if (BackgroundLayerChannel != null)
                    {
                        cmd = cmd + "," + BackgroundLayerChannel.GetTSParameterString();
                    }

                    if (_echogramType == EKText.BottomString)
                    {
                        cmd = cmd + "," + EKText.EchogramTypeString + "=" + EKText.BottomString + "," +
                            EKText.LayerTypeString + "=" + EKText.BottomString;
                    }
                    else if (_echogramType == EKText.PelagicString ||
                        _echogramType == EKText.TrawlString)
                    {
                        cmd = cmd + "," + EKText.LayerTypeString + "=" + EKText.PelagicString;
                    }

                    int echoCookie;
                    _processingMgr.OpenSubscription(cmd, EchogramDataModel, out echoCookie);
                    EchogramDataModel.EchoCookie = echoCookie;

                    if (EchogramDataModel.EchoCookie == 0)
                    {
                        MsgLog.LogDebugMessage("EchogramView failed to subscribe to " + cmd);
                    }

                    // The flag is set even when the returned cookie is zero, so later selections
                    // are judged against the targets type.
                    _targetEchogram = true;
                }
                else
                {
                    _scatterSubscription = this.SetScatterType(scatter, false);
                    string bottomTVGType = _bottomTVG;
                    if (bottomTVGType == "User")
                    {
                        bottomTVGType = EKText.UserTVGString;
                    }
                    var cmd = EKText.EchogramString + "," +
                                    EKText.ChannelIDString + "=" + _channelId + "," +
                                    EKText.ScatterTypeString + "=" + _scatterSubscription + "," +
                                    EKText.RangeString + "=" + EchogramDataModel.Range.ToString("F2", formatEng) + "," +
                                    EKText.RangeStartString + "=" + rangeStart.ToString("F2", formatEng) + "," +
                                    EKText.PixelCountString + "=" + ConstDefines.DATARESOLUTION;

                    cmd = cmd + "," + EKText.BottomTVGTypeString + "=" + bottomTVGType +
                                 "," + EKText.BottomGainString + "=" +
                                 _bottomGain.ToString("F0", formatEng);

                    cmd = cmd + "," +
                                this.GetPingFilterStateString(_ping2PingFilter) + "," +
                                EKText.TVGFunctionString + "=" + _userTVG.ToString("F1", formatEng);

                    cmd = cmd + "," +
                                EKText.CompressionTypeString + "=" + _echogramCompression + ","
                                + EKText.ExpansionTypeString + "=" + _echogramExpansion;

                    if (_echogramType == EKText.BottomString)
                    {
                        cmd = cmd + "," + EKText.EchogramTypeString + "=" + EKText.BottomString;
                    }

                    int echoCookie;
                    _processingMgr.OpenSubscription(cmd, EchogramDataModel, out echoCookie);
                    EchogramDataModel.EchoCookie = echoCookie;

                    if (EchogramDataModel.EchoCookie == 0)
                    {
                        MsgLog.LogDebugMessage("EchogramView failed to subscribe to " + cmd);
                    }

                    _targetEchogram = false;
                }
            }
            catch (Exception e)
            {
                MsgLog.LogWarningMessage("Echogram caught exception in SetTargetEchogram: " + e.Message);
            }
        }

        /// <summary>
        /// Maps a scatter or TVG name to the subscription's scatter fragment: a type token plus a
        /// min pixel pair taken from the matching color scale parameter. It also copies that
        /// parameter's bounds and value into the model's live minimum. Process chain, the
        /// hydrography 20 log name, Sv and School use the 20 log scale. TS, Targets, Sp, Fish, the
        /// 40 log name and TargetMix use the 40 log scale. Power names use the no-TVG scale, and
        /// User uses its own. Example: Sv with a 20 log minimum of -70 gives the Sv token followed
        /// by a min pixel pair of -70.0.
        /// </summary>
        private string SetScatterType(string scatter, bool standalone)
        {
            if (FixedScatterType != null)
            {
                scatter = FixedScatterType;
            }
            string cmd;
            IFormatProvider formatEng = CultureInfo.InvariantCulture;





            if (IsSubset(scatter, new List<string>{EKText.ProcessChainString}))
            {
                cmd = EKText.SProcessChainString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG20.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinTVG20.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinTVG20.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG20);
            }
            else if (scatter == ParameterText.HydrographyTVG.Log20TVG)
            {
                cmd = EKText.SsString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG20.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinTVG20.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinTVG20.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG20);
            }
            else if (IsSubset(scatter, new List<string>{EKText.SvString, "School"}))
            {
                cmd = EKText.SvString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG20.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinTVG20.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinTVG20.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG20);
            }
            else if (IsSubset(scatter, new List<string>{EKText.TSString, "Targets"}))
            {
                cmd = EKText.TSString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG40.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinTVG40.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinTVG40.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG40);
            }
            else if (IsSubset(scatter, new List<string>{EKText.SpString, ParameterText.HydrographyTVG.Log40TVG, "Fish"}))
            {
                cmd = EKText.SpString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG40.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinTVG40.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinTVG40.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG40);
            }
            else if (IsSubset(scatter, new List<string>{"TargetMix", EKText.SpAndTSString}))
            {
                cmd = EKText.SpAndTSString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG40.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinTVG40.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinTVG40.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinTVG40);
            }
            else if (IsSubset(scatter, new List<string>{EKText.PrString, "NoTVG_Generic", ParameterText.HydrographyTVG.NoTGV}))
            {
                cmd = EKText.PrString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinNoTVG.ToString("F1", formatEng);
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinNoTVG.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinNoTVG.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinNoTVG);
            }
            else if (scatter == "User")
            {
                cmd = EKText.UserTVGString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinUser.ToString("F1", formatEng);
                // The user TVG function pair is added only for change commands. The open commands
                // already carry that pair.
                if (standalone)
                {
                    cmd = cmd + "," + EKText.TVGFunctionString + "=" + _userTVG.ToString("F1", formatEng);
                }
                EchogramDataModel.ColorScaleMin.MinValue = _colorScaleMinUser.MinValue;
                EchogramDataModel.ColorScaleMin.MaxValue = _colorScaleMinUser.MaxValue;
                EchogramDataModel.ColorScaleMin.Set(_colorScaleMinUser);
            }
            else
            {
                // An unknown name falls back to the Sv fragment with the 20 log minimum, but
                // leaves the model's live minimum and its bounds untouched.
                MsgLog.LogDebugMessage("Unknown scatter type: " + scatter);
                cmd = EKText.SvString + "," + EKText.EchogramMinPixelValueString + "=" +
                      _colorScaleMinTVG20.ToString("F1", CultureInfo.InvariantCulture);
            }

            return cmd;
        }

        /// <summary>
        /// Sends stop, then start, to the integration line. A non-null change is prefixed to the
        /// start command, so the new setting and the restart arrive in one command. With null the
        /// prefix is empty. If the stop throws, the start is not sent. Biomass is recalculated on
        /// the model whether or not an integration line is open.
        /// </summary>
        internal void RestartIntegration(string change = null)
        {
            IFormatProvider formatEng = CultureInfo.InvariantCulture;
            if (_integrationLineCookie != 0 && (_processingMgr != null))
            {
                var cmd1 = EKText.StateString + "=" + EKText.StopString;
                var cmd = change + EKText.StateString + "=" + EKText.StartString;

                try
                {
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, cmd1);
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription for integration line: " + cmd + ", " + e.Message);
                }
            }
            this.EchogramDataModel.RecalculateBiomass();
        }

        /// <summary>
        /// Pushes the model's live minimum with F2 to a non-sonar echo subscription, and the 20 log
        /// minimum as the Sv threshold to the integration line. The two sends are independent, and
        /// a failure in one is logged without stopping the other.
        /// </summary>
        private void SetEchogramMinPixel()
        {
            if (EchogramDataModel.EchoCookie != 0 && _processingMgr != null)
            {
                if (EchogramDataModel.SonarEchogram == false)
                {
                    var cmd = EKText.EchogramMinPixelValueString + "=" +
                      EchogramDataModel.ColorScaleMin.ToString("F2", CultureInfo.InvariantCulture);

                    try
                    {
                        _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                    }
                    catch (Exception e)
                    {
                        MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                    }
                }
            }
            if (_integrationLineCookie != 0 && _processingMgr != null)
            {
                var cmd = EKText.SvThresholdString + "=" +
                  _colorScaleMinTVG20.ToString("F2", CultureInfo.InvariantCulture); // integration only applicable to EchogramTvgSv

                try
                {
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription for integration line: " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Changes of 0.1 or less are ignored and not stored. Otherwise the depth is stored, and
        /// for a Trawl echogram the echo start is recomputed as depth plus range start, clamped to
        /// at least 3. Example: with 20.0 stored, 20.05 is ignored. A new depth of 20.2 with range
        /// start -10 sends 10.20, and with range start -25 it sends 3.00. The integration line is
        /// not restarted here.
        /// </summary>
        internal void trawlInfo_OnNewTrawlDepth(double depth)
        {
            if (Math.Abs(depth - EchogramDataModel.TrawlDepth) > 0.1)
            {
                EchogramDataModel.TrawlDepth = depth;
                if (EchogramDataModel.EchoCookie != 0 && _processingMgr != null && EchogramType == EKText.TrawlString)
                {
                    IFormatProvider formatEng = CultureInfo.InvariantCulture;
                    var cmd = EKText.RangeStartString + "=" + Math.Max(3, EchogramDataModel.TrawlDepth + EchogramDataModel.RangeStart).ToString("F2", formatEng);
                    try
                    {
                        _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                    }
                    catch (Exception e)
                    {
                        MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The echo subscription is given Surface for Trawl, Pelagic and SideScan, and the type
        /// itself for Surface and Bottom. The integration line gets a layer type instead. There
        /// Trawl maps to Pelagic, and every other type, SideScan included, is sent unchanged.
        /// </summary>
        public void ChangeEchoTypeSubscriptions()
        {
            if (EchogramDataModel.EchoCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.EchogramTypeString + "=";
                if (_echogramType == EKText.TrawlString || _echogramType == EKText.PelagicString || _echogramType == EKText.SideScanString)
                {
                    cmd = cmd + EKText.SurfaceString;
                }
                else
                {
                    cmd = cmd + _echogramType;
                }
                try
                {
                    _processingMgr.ChangeDataSubscription(EchogramDataModel.EchoCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
            if (_integrationLineCookie != 0 && (_processingMgr != null))
            {
                var cmd = EKText.LayerTypeString + "=";
                if (_echogramType == EKText.TrawlString)
                {
                    cmd = cmd + EKText.PelagicString;
                }
                else
                {
                    cmd = cmd + _echogramType;
                }
                try
                {
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, cmd);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Echogram Integration failed to change subscription : " + cmd + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Each cookie is closed and zeroed so OpenDataSubscriptions can open it again later. The
        /// publisher is dropped in any case, and the handlers that check it send nothing until the
        /// next open.
        /// </summary>
        public void CloseDataSubscriptions()
        {
            if (_processingMgr != null)
            {
                if (_integrationLineCookie != 0)
                {
                    _processingMgr.CloseDataSubscription(_integrationLineCookie);
                    _integrationLineCookie = 0;
                }
                if (EchogramDataModel.EchoCookie != 0)
                {
                    _processingMgr.CloseDataSubscription(EchogramDataModel.EchoCookie);
                    EchogramDataModel.EchoCookie = 0;
                }
                if (EchogramDataModel.BottomCookie != 0)
                {
                    _processingMgr.CloseDataSubscription(EchogramDataModel.BottomCookie);
                    EchogramDataModel.BottomCookie = 0;
                }
            }
            _processingMgr = null;
        }

        /// <summary>
        /// Turns the filter text into the numeric code the subscription takes: Off is 0, 2 of 2 is
        /// 1, 3 of 3 is 2, and 2 of 3 is 3. Any other text, null included, is logged and sent as 0,
        /// the same as Off.
        /// </summary>
        private string GetPingFilterStateString(string state)
        {
            string cmd = EKText.EchogramPingFilterStateString + "=";
            switch (state)
            {
                case "Off":
                    cmd = cmd + "0";
                    break;

                case "2 of 2":
                    cmd = cmd + "1";
                    break;

                case "3 of 3":
                    cmd = cmd + "2";
                    break;

                case "2 of 3":
                    cmd = cmd + "3";
                    break;

                default:
                    {
                        MsgLog.LogDebugMessage("Unknown EchogramPingFilterState: " + state);
                        cmd = cmd + "0";
                        break;
                    }
            }
            return cmd;
        }

        /// <summary>
        /// Only replaces the stored id. Open subscriptions keep the channel they were opened with.
        /// The new id is used on the next open, in the parameter server path and in the transducer
        /// lookup.
        /// </summary>
        public void SetChannelId(string channelId)
        {
            _channelId = channelId;
        }
    }
}
