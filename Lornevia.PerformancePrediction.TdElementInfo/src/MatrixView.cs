/*
 * Shows one value per transducer element as a coloured grid of rectangles inside a Windows Forms
 * control, using BITE data delivered by an element data reception object. AcquireServices must run
 * first to find the parameter server, the remote application prefix and the communication object.
 * Start then subscribes to the transceiver list, or builds the BITE parameter set at once when
 * locally activated, and registers for data so DataReceived is called. SetInfo from the owning
 * page switches the BITE mode, sample window and scaling, and writes processing, sample type and
 * decimation back to the server. Incoming amplitude or phase frames are copied into sampleArray
 * together with statistics, and the next paint rebuilds an 8-bit indexed bitmap through
 * ElementNumber and one of three palettes. Stop reverses the subscriptions and must come before
 * ReleaseServices.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Summary description for MatrixView.
    /// </summary>
    public class MatrixView : System.Windows.Forms.UserControl, IObjectRunControl, IParameterSubscriber2, IBiteCommunication, IObjectInfo
    {
        /// <summary>
        /// Designer container that owns toolTip1, so disposing it in Dispose also releases the
        /// tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // Vertical scale offsets
        private const int pictureBoxStartOffsetX                   = 40;   // When drawing machine coordinates the top left corner the picturebox is placed at these offsets
        /// <summary>
        /// Top gap between the control and the picture box; the axis labels, the empty-data cross
        /// and the rotated "Height" text are all placed relative to the two start offsets.
        /// </summary>
        private const int pictureBoxStartOffsetY                   = 10;
        /// <summary>
        /// Right margin. OnSize subtracts both horizontal offsets, so a 700-pixel wide control
        /// leaves 650 pixels before the grid cap is applied.
        /// </summary>
        private const int pictureBoxStopOffsetX                    = 10;   // picturebox width = WindowWidth - pictureBoxStartOffsetX - pictureBoxStopOffsetX
        /// <summary>
        /// Bottom margin reserved under the picture box for the scrollbar, the element index labels
        /// and the three or four info lines that DrawCoordinateSystem writes.
        /// </summary>
        private const int pictureBoxStopOffsetY                    = 135;  // picturebox height = WindowHeigh - pictureBoxStartOffsetY - pictureBoxStopOffsetY or
                                                                           // other dependent on the number elements received and the number of element pixels per element
        private const int hScrollBarStartOffsetY                   = 2;
        /// <summary>
        /// Text under the picture box starts at pictureBoxStartOffsetY + box height +
        /// hScrollBarStartOffsetY + hScrollBarHeight + elementTextStartOffsetY; with a 300-pixel
        /// box that is 10 + 300 + 2 + 17 + 5 = 334.
        /// </summary>
        private const int hScrollBarHeight                         = 17;
        private const int elementTextStartOffsetY                  = 5;
        /// <summary>
        /// The info lines start one font height plus infoTextStartOffsetY below the element labels,
        /// and each later line is one font height plus infoTextsSpacingY lower.
        /// </summary>
        private const int infoTextStartOffsetY                     = 5;
        private const int infoTextsSpacingY                        = 5;

        // BITE parameters to be sent to HP, MP or NTR during drawing of received data
        private SpecialProcessingType specialProcessing;
        /// <summary>
        /// Current BITE mode as last set through SetInfo("BiteMode"); Stop resets it to None.
        /// </summary>
        private BITEModeType bITEMode;
        private ElementSampleMethodType elementSampleMethod;
        private DecimationMethodType decimationMethod;
        /// <summary>
        /// Sample window sent to the server by CalculateBITEParameters: first sample startSample,
        /// decimation factor sampleRange, last sample startSample + sampleRange - 1.
        /// </summary>
        private int startSample;
        private int sampleRange;

        // Used if locally active
        private Double2LevelConverter.ScaleMethodType scaleMethod;
        /// <summary>
        /// Leftmost grid column drawn. It is copied from the scrollbar value whenever the bitmap is
        /// rebuilt and is reused by the axis labels and the mouse tooltip, so both follow the last
        /// drawn bitmap and not the live scrollbar.
        /// </summary>
        private int firstElementShownH;

        // Attributes locally generated
        private Double2LevelConverter.ScaleMethodType scaleMethodShown;
        /// <summary>
        /// Palette choice; DrawMatrixBitMap treats any value other than Color256 or Color64 as
        /// grey.
        /// </summary>
        private ScaleColorType scaleColor;
        /// <summary>
        /// Manual limits take effect while autoScale is false; DrawMatrixBitMap replaces them when
        /// the minimum is not positive under a logarithmic scale or is not below the maximum.
        /// </summary>
        private double manualScaleMin;
        private double manualScaleMax;

        // Used for drawing
        private Bitmap m_bmBScan;
        /// <summary>
        /// Palettes are built once in the constructor and swapped onto the bitmap at the end of
        /// each rebuild.
        /// </summary>
        private ColorPalette m_cpGreyBScan;
        private ColorPalette m_cpColor64BScan;
        private ColorPalette m_cpColor256BScan;
        private PictureBox pictureBox1;
        private HScrollBar hScrollBar1;
        /// <summary>
        /// Dirty flag. Data, scale, scroll and size changes set it, and the end of a completed
        /// DrawMatrixBitMap clears it, so OnPaint rebuilds the bitmap only after one of those
        /// changes.
        /// </summary>
        private bool drawNewBitmap = true;
        /// <summary>
        /// Pixel size of one grid cell; these also convert mouse positions back to cells and set
        /// the scrollbar step in OnSize.
        /// </summary>
        private int elementWidthPixels = 15;
        private int elementHeightPixels = 30;
        /// <summary>
        /// Grid columns and rows. ElementNumber_ValueChangeEvent fills columns from ElementNumberY
        /// and rows from ElementNumberX; until then the grid is 40 by 20.
        /// </summary>
        private int tdElementHorizontal = 40;
        private int tdElementVertical = 20;
        /// <summary>
        /// Number of columns touched by the last bitmap rebuild, partial last column included; the
        /// last-element label reads it.
        /// </summary>
        private int noOfElementsShownH = 40;
        /// <summary>
        /// Scale range actually used for the last bitmap, shown in the info text; kept apart from
        /// the manual limits because DrawMatrixBitMap may replace those.
        /// </summary>
        private double scaleMinShown = 0.1;
        private double scaleMaxShown = 1.0;
        private bool autoScale = true;

        // Application specific stuff
        private IParameterServerDN paramServer;
        /// <summary>
        /// When true the BITE parameters are bound to the local beam-former and NTR paths and no
        /// transceiver subscription is made; when false they are bound under the transceiver
        /// manager path of the chosen transceiver.
        /// </summary>
        private bool locallyActivated;
        /// <summary>
        /// Nonzero while the transceiver list subscription is open. StartSubscription and
        /// CloseSubscription test it against zero, and NotifyValueChanged compares incoming cookies
        /// with it.
        /// </summary>
        private int subscribeTransceiverCookie;
        /// <summary>
        /// Owner queried for the communication object and told through "MatrixActive" when the BITE
        /// mode changes; stays null when the constructor argument does not implement IInformation.
        /// </summary>
        private IInformation topLevelManager;
        private ElementDataReception communicationObject;
        private MatrixTabPage parentPage;
        /// <summary>
        /// Latest displayed frame, indexed f[element, sample]. It is null until a frame arrives
        /// while BITE processing is on, and is dropped again when data arrives under Normal
        /// processing.
        /// </summary>
        private ElementAmplitudeData sampleArray;
        /// <summary>
        /// Statistics of the latest frame. Zeros are counted apart and excluded from the minimum
        /// and the average; the average holds a running sum until AddSamplesToArray divides it.
        /// </summary>
        private int zeroValuesReceived;
        private int nonZeroValuesReceived;
        private double smallestNonZeroValueReceived;
        private double largestValueReceived;
        private double averageValueReceived;

        /// <summary>
        /// Largest dB step between neighbouring cells, with -1 as the element when no pair was
        /// compared.
        /// </summary>
        private double maximumDeviationValue;
        private int maximumDeviationElement = -1;

        // Remote admins
        private string serverApplicationPrefix = "Local";
        /// <summary>
        /// Transceiver name picked in NotifyValueChanged; used to build the remote BITE parameter
        /// paths.
        /// </summary>
        private string transceiver = "";

        // BITE Parameters
        private IntParameterProxy BITEFirstElementSample = new IntParameterProxy();
        private IntParameterProxy BITELastElementSample = new IntParameterProxy();
        private IntParameterProxy BITEDecimationMethod = new IntParameterProxy();
        private IntParameterProxy BITEDecimationFactor = new IntParameterProxy();
        private IntParameterProxy SpecialProcessing = new IntParameterProxy();
        private IntParameterProxy BITEPort = new IntParameterProxy();
        private IntParameterProxy ElementSampleMethod = new IntParameterProxy();
        private IntParameterProxy ElementNumberX = new IntParameterProxy();
        private IntParameterProxy ElementNumberY = new IntParameterProxy();

        /// <summary>
        /// Remote mode binds the double test signal proxies and local mode the float ones; SetInfo
        /// writes to whichever reports IsValid, trying the double one first.
        /// </summary>
        private DoubleParameterProxy TestSignalAmplitude = new DoubleParameterProxy();
        private FloatParameterProxy  TestSignalAmplitudeF = new FloatParameterProxy();
        private DoubleParameterProxy TestSignalFrequency = new DoubleParameterProxy();
        private FloatParameterProxy  TestSignalFrequencyF = new FloatParameterProxy();
        /// <summary>
        /// Transmit pulse value, forwarded to the parent page when it changes and written from
        /// SetInfo.
        /// </summary>
        private IntParameterProxy    txVoltageCurrent = new IntParameterProxy();
        /// <summary>
        /// In remote mode it holds the fixed value "ME70" without a server binding; in local mode
        /// it is bound to the NTR system name. ElementNumber, CardNumber and the phase reference
        /// element branch on it.
        /// </summary>
        private StringParameterProxy systemName = new StringParameterProxy();

        /// <summary>
        /// Remote processes names
        /// </summary>
        public string PreferredTransceiver { get; set; }

        private ToolTip toolTip1;
        /// <summary>
        /// Rebuilt from scratch by each AddBiteParameters call and discarded by
        /// RemoveBiteParameters.
        /// </summary>
        private ParameterProxySet paramSet;
        /// <summary>
        /// Returned through the IObjectInfo Name property.
        /// </summary>
        private string name = "MatrixView";     // Default name
        private string description;
        private int iD;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="TopLevel">Our parent</param>
        /// <param name="tabPage"></param>
        /// <param name="BITEMode"></param>
        /// <param name="StartSample"></param>
        /// <param name="SampleRange"></param>
        /// <param name="DecimationMethod"></param>
        /// <param name="AutoScale"></param>
        /// <param name="ManualScaleMin"></param>
        /// <param name="ManualScaleMax"></param>
        /// <param name="ScaleMethod"></param>
        /// <param name="ScaleColor"></param>
        /// <param name="ElementWidthPixels"></param>
        /// <param name="ElementHeightPixels"></param>
        /// <param name="local"></param>
        public MatrixView(object TopLevel, object tabPage, BITEModeType BITEMode, int StartSample, int SampleRange,
            DecimationMethodType DecimationMethod, bool AutoScale, double ManualScaleMin, double ManualScaleMax, 
            Double2LevelConverter.ScaleMethodType ScaleMethod, ScaleColorType ScaleColor,
            int ElementWidthPixels, int ElementHeightPixels, bool local)
        {
            // TopLevel is optional: an object that does not implement IInformation leaves
            // topLevelManager null, and AcquireServices then finds no communication object.
            if (TopLevel is IInformation)
            {
                topLevelManager = (IInformation)TopLevel;
            }
            locallyActivated = local;
            // Direct cast: tabPage has to be a MatrixTabPage or null, other types throw
            // InvalidCastException here.
            parentPage = (MatrixTabPage)tabPage;
            bITEMode = BITEMode;
            // Processing starts as Normal whatever BITEMode is passed, so no BITE data is
            // requested until SetInfo("BiteMode") selects a BITE mode.
            specialProcessing = SpecialProcessingType.Normal;
            elementSampleMethod = ElementSampleMethodType.Amplitude;
            startSample = StartSample;
            sampleRange = SampleRange;
            autoScale = AutoScale;
            manualScaleMin = ManualScaleMin;
            manualScaleMax = ManualScaleMax;
            scaleMethod = ScaleMethod;
            scaleColor = ScaleColor;
            decimationMethod = DecimationMethod;
            elementWidthPixels = ElementWidthPixels;
            elementHeightPixels = ElementHeightPixels;
            // Designer setup runs before the palettes because each palette helper creates a bitmap
            // sized from this.Width and this.Height just to obtain a palette object.
            InitializeComponent();
            MakeColor256Palette();
            MakeColor64Palette();
            MakeGreyPalette();
        }

        #region Cleaning up
        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MatrixView));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // hScrollBar1
            // 
            resources.ApplyResources(this.hScrollBar1, "hScrollBar1");
            this.hScrollBar1.Maximum = 799;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // MatrixView
            // 
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "MatrixView";
            resources.ApplyResources(this, "$this");
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.SizeChanged += new System.EventHandler(this.OnSize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion #region Designer generated code

        #region IObjectRunControl


        /// <summary>
        /// Start subscriptions 
        /// </summary>
        public void Start()
        {
            // Both subscriptions rely on AcquireServices having run; without paramServer or
            // communicationObject the remote parameter subscription and the data subscription are
            // skipped.
            StartSubscription();
            StartDataSubscription();
        }

        /// <summary>
        /// Load configuration
        /// </summary>
        /// <param name="pUnkConfigManager"></param>
        public void LoadConfiguration(object pUnkConfigManager)
        {
        }

         /// <summary>
        /// Release any ref. to server data
        /// </summary>
        public void ReleaseServices()
        {
            // Drops the parameter server reference; CloseSubscription needs it, so Stop has to run
            // before this for the transceiver subscription to be closed.
            paramServer = null;
        }

        /// <summary>
        /// Close the subscription and clear parameter set
        /// </summary>
        public void Stop()
        {
            // BITE is switched off and Normal is pushed to the server before the parameter set
            // that carries SpecialProcessing is discarded by RemoveBiteParameters.
            specialProcessing = SpecialProcessingType.Normal;
            bITEMode = BITEModeType.None;
            if (SpecialProcessing.IsValid())
            {
                SpecialProcessing.Set(specialProcessing);
            }
            // Closes the transceiver subscription first, then leaves the communication object's
            // receiver list, then tears down the parameter set.
            CloseSubscription();
            CloseDataSubscription();
            RemoveBiteParameters();
        }

        /// <summary>
        /// An attribute on the parent SubscriptionObject has change value
        /// </summary>
        /// <param name="lCookie"></param>
        /// <param name="bstrAttribName"></param>
        /// <param name="vAttribValue"></param>
        /// <param name="pIUnkParam"></param>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
            // not used
        }

        #endregion

        #region IParameterSubscriber

        /// <summary>
        /// A subscribed for parameter has changed value
        /// </summary>
        /// <param name="lCookie"></param>
        /// <param name="vPar"></param>
        /// <param name="dwlTime"></param>
        /// <param name="pIUnkParam"></param>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            // Only the transceiver list subscription is handled; callbacks with other cookies are
            // ignored.
            if (lCookie == subscribeTransceiverCookie)
            {
                // vPar has to be a string array here; another type makes the cast throw out of
                // this callback.
                string[] activeTransceivers = (string[])vPar;
                bool foundTransceiver = false;
                // Takes the first listed name that is one of the six accepted names and, when
                // PreferredTransceiver is set, either equals it or matches one of the alias pairs.
                // Example: preferred "SN90" with the list {"SHH", "SN_TS_H"} skips "SHH" and
                // selects "SN_TS_H".
                for (int i = 0; i < activeTransceivers.Length; i++)
                {
                    if (activeTransceivers[i] == "MBESTransceiver" || activeTransceivers[i] == "SMSTransceiver" ||
                        activeTransceivers[i] == "SHH" || activeTransceivers[i] == "SHV" || 
                        activeTransceivers[i] == "SN_TS_H" || activeTransceivers[i] == "STTBH")  // These are the expected systems...
                    {
                        //EcoInfo bound transceiver?
                        if (string.IsNullOrEmpty(PreferredTransceiver))     // EcoInfoManager not implied
                        {
                            foundTransceiver = true;
                            transceiver = activeTransceivers[i];
                            break;
                        }
                        //it is, check identity
                        if (PreferredTransceiver == activeTransceivers[i] ||
                            (PreferredTransceiver == "SHV" && activeTransceivers[i] == "SN_TS_H") ||
                            (PreferredTransceiver == "SN90" && activeTransceivers[i] == "SN_TS_H") ||
                            (PreferredTransceiver == "SS2030" && activeTransceivers[i] == "STTBH")
                            )
                        {
                            foundTransceiver = true;
                            transceiver = activeTransceivers[i];
                            break;
                        }

                    }
                }
                // A list change that still has a suitable transceiver rebuilds the parameter set
                // for it and resends the processing mode and sample type; no suitable transceiver
                // tears the set down.
                if (foundTransceiver)
                {
                    AddBiteParameters();
                    InitiateBiteParameters();
                }
                else
                {
                    MsgLog.LogDebugMessage("TDElementInfo::NotifyValueChanged. NOT found transceiver!!!");
                    RemoveBiteParameters();
                }
            }

        }
        #endregion


        /// <summary>
        /// Acquire references needed from server data
        /// </summary>
        /// <param name="pUnkRunContext"></param>
        public void AcquireServices(object pUnkRunContext)
        {
            // Errors are logged and swallowed, so fields assigned before a failure keep their new
            // values and the rest stay as they were.
            try
            {
                if (pUnkRunContext != null)
                {
                    ServiceLocator sLocator = new ServiceLocator(pUnkRunContext);
                    paramServer = sLocator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
                    IDataSourceManager dataSourceManager = ServiceLocator.LocateService<IDataSourceManager>(pUnkRunContext);
                    if (dataSourceManager != null)
                    {
                        IRemoteApplication remoteApplication = dataSourceManager.ActiveDataSource as IRemoteApplication;
                        if(remoteApplication != null)
                        {
                            // A remote data source roots the subscriptions at its unique name
                            // instead of "Local".
                            serverApplicationPrefix = remoteApplication.UniqueName;
                        }
                    }
                }

                if (topLevelManager != null)
                {
                    object pUnkElementDataReception;
                    // The owner is asked for "CommunicationObject"; the result has to be an
                    // ElementDataReception, otherwise the cast throws and the exception is logged.
                    topLevelManager.GetInfo("CommunicationObject", out pUnkElementDataReception);
                    if (pUnkElementDataReception != null)
                    {
                        communicationObject = (ElementDataReception)pUnkElementDataReception;
                    }
                }

            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in AcquireServices" + e.Message);
            }

        }

        /// <summary>
        /// Get data from parent passed on subscription to received data
        /// </summary>
        /// <param name="DataSource"></param>
        public void DataReceived(object DataSource)
        {
            // Under Normal processing the frame is discarded and the stored one cleared, so the
            // next repaint shows the empty cross.
            if (specialProcessing == SpecialProcessingType.Normal)
            {
                if (sampleArray != null)
                {
                    sampleArray = null;
                }
                return;
            }

            // Amplitude frames are stored as they arrive; complex frames are turned into phase in
            // degrees by AddComplexSamplesToArray.
            if (DataSource is ElementAmplitudeData)
            {
                ElementAmplitudeData tmp = DataSource as ElementAmplitudeData;
                if (tmp != null)
                {
                    AddSamplesToArray(tmp);
                }
            }
            if (DataSource is ElementComplexData)
            {
                AddComplexSamplesToArray(DataSource);
            }
        }

        /// <summary>
        /// Start data subscription
        /// </summary>
        private void StartSubscription()
        {
            try
            {
                // A locally activated view builds its parameter set immediately; a remote view
                // waits until NotifyValueChanged reports a suitable transceiver.
                if (locallyActivated)
                {
                    AddBiteParameters();
                    InitiateBiteParameters();
                }
                else if (paramServer != null)
                {
                    
                    string appRoot = serverApplicationPrefix + "/";

                    // This subscription is just to handle transceiver changes.
                        if (subscribeTransceiverCookie == 0)
                        {
                            int subscribeFailures = 4;
                            string transceiverMgrPath = appRoot +
                                                        EKText.TransceiverMgrString + "/" + EKText.TransceiversString;

                            // Passing this makes the server call NotifyValueChanged with the
                            // cookie stored here whenever the transceiver list changes.
                            paramServer.Subscribe_r(transceiverMgrPath, this, out subscribeTransceiverCookie, out subscribeFailures);
                        }
                    
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in StartSubscription" + e.Message);
            }
        }

        /// <summary>
        /// Close data subscription
        /// </summary>
        private void CloseSubscription()
        {
            try
            {
                // Requires paramServer; resetting the cookie to zero lets a later
                // StartSubscription subscribe again.
                if (paramServer != null)
                {
                    int closeFailures = 4;
                    string appRoot = serverApplicationPrefix + "/";

                    if (subscribeTransceiverCookie != 0)
                    {
                        string transceiverMgrPath = appRoot +
                            EKText.TransceiverMgrString + "/" + EKText.TransceiversString;

                        paramServer.CloseSubscriptionNC_r(transceiverMgrPath, subscribeTransceiverCookie, out closeFailures);
                        subscribeTransceiverCookie = 0;
                    }
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in CloseSubscription" + e.Message);
            }
        }
        /// <summary>
        /// Subscribe to parent object data
        /// </summary>
        private void StartDataSubscription()
        {
            try
            {
                // Registers this view with the communication object, which then calls DataReceived
                // with each frame.
                if (communicationObject != null)
                {
                    communicationObject.Subscribe(this);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in StartDataSubscription" + e.Message);
            }
        }

        /// <summary>
        /// Close data subscription
        /// </summary>
        private void CloseDataSubscription()
        {
            try
            {
                if (communicationObject != null)
                {
                    communicationObject.Unsubscribe(this);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in CloseDataSubscription" + e.Message);
            }
        }

        /// <summary>
        /// Add the bite parameters we are interested in to the parameter set
        /// </summary>
        private void AddBiteParameters()
        {
            try
            {
                // A new set is made on every call; an existing one is terminated first, in the
                // same way RemoveBiteParameters does.
                if (paramSet == null)
                {
                    paramSet = new ParameterProxySet(paramServer);
                }
                else    // In case of local / remote change etc.
                {
                    paramSet.Terminate();
                    paramSet = null;
                    paramSet = new ParameterProxySet(paramServer);
                }
                if (!locallyActivated)
                {
                    string biteObjectRoot = EKText.TransceiverMgrString + "/" + transceiver + "/";
                    paramSet.Add(BITEFirstElementSample.Initialize(biteObjectRoot + ParameterText.BeamFormer.BITEFirstElementSampleString));
                    paramSet.Add(BITELastElementSample.Initialize(biteObjectRoot + ParameterText.BeamFormer.BITELastElementSampleString));
                    paramSet.Add(BITEDecimationMethod.Initialize(biteObjectRoot + ParameterText.BeamFormer.BITEDecimationMethodString));
                    paramSet.Add(BITEDecimationFactor.Initialize(biteObjectRoot + ParameterText.BeamFormer.BITEDecimationFactorString));
                    paramSet.Add(SpecialProcessing.Initialize(biteObjectRoot + ParameterText.BeamFormer.SpecialProcessingString));
                    paramSet.Add(ElementSampleMethod.Initialize(biteObjectRoot + ParameterText.BeamFormer.BITETypeString));
                    paramSet.Add(BITEPort.Initialize(biteObjectRoot + ParameterText.BeamFormer.BITEPortString));

                    paramSet.Add(ElementNumberX.Initialize(biteObjectRoot + ParameterText.NTR.WeightSetsX_ElementCountString));
                    paramSet.Add(ElementNumberY.Initialize(biteObjectRoot + ParameterText.NTR.WeightSetsY_ElementCountString));
                    paramSet.Add(TestSignalAmplitude.Initialize(biteObjectRoot + ParameterText.NTR.BITETestSignalAmplitudeString));
                    paramSet.Add(TestSignalFrequency.Initialize(biteObjectRoot + ParameterText.NTR.BITETestSignalFrequencyString));
                    paramSet.Add(txVoltageCurrent.Initialize(biteObjectRoot + ParameterText.NTR.BITETxVoltageCurrentString));

                    // Remote mode fixes the system name instead of reading it, which selects the
                    // "ME70" branches in CardNumber and in the phase reference choice.
                    systemName.SetValue("ME70");
                }
                else
                {
                    // Local paths are split between the beam former (sample window, processing,
                    // sample type) and the NTR manager (element counts, test signal, transmit
                    // pulse, system name); BITEPort is not bound in this mode.
                    string BFTPath = ParameterText.BeamFormer.BeamFormerString + "/";
                    string NTRPath = ParameterText.NTR.NTRCommunicationManagerString + "/";

                    paramSet.Add(BITEFirstElementSample.Initialize(BFTPath + ParameterText.BeamFormer.BITEFirstElementSampleString));
                    paramSet.Add(BITELastElementSample.Initialize(BFTPath + ParameterText.BeamFormer.BITELastElementSampleString));
                    paramSet.Add(BITEDecimationMethod.Initialize(BFTPath + ParameterText.BeamFormer.BITEDecimationMethodString));
                    paramSet.Add(BITEDecimationFactor.Initialize(BFTPath + ParameterText.BeamFormer.BITEDecimationFactorString));
                    paramSet.Add(SpecialProcessing.Initialize(BFTPath + ParameterText.BeamFormer.SpecialProcessingString));
                    paramSet.Add(ElementSampleMethod.Initialize(BFTPath + ParameterText.BeamFormer.BITETypeString));

                    paramSet.Add(ElementNumberX.Initialize(NTRPath + ParameterText.NTR.WeightSetsX_ElementCountString));
                    paramSet.Add(ElementNumberY.Initialize(NTRPath + ParameterText.NTR.WeightSetsY_ElementCountString));
                    paramSet.Add(TestSignalAmplitudeF.Initialize(NTRPath + ParameterText.NTR.BITETestSignalAmplitudeString));
                    paramSet.Add(TestSignalFrequencyF.Initialize(NTRPath + ParameterText.NTR.BITETestSignalFrequencyString));
                    paramSet.Add(txVoltageCurrent.Initialize(NTRPath + ParameterText.NTR.BITETxVoltageCurrentString));
                    paramSet.Add(systemName.Initialize(NTRPath + ParameterText.NTR.SystemNameString));

                    // The parent page hears about test signal changes in local mode; the double
                    // proxies bound in remote mode get no handler.
                    TestSignalAmplitudeF.ValueChangeEvent += TestSignalAmplitudeF_ValueChangeEvent;
                    systemName.ValueChangeEvent += systemName_ValueChangeEvent;
                }
                // These six handlers have empty bodies; the port, element count and transmit pulse
                // handlers below are the ones that act.
                BITEFirstElementSample.ValueChangeEvent += new ValueChangeEventHandler(this.BITEFirstElementSampleChanged);
                BITELastElementSample.ValueChangeEvent += new ValueChangeEventHandler(this.BITELastElementSampleChanged);
                BITEDecimationMethod.ValueChangeEvent += new ValueChangeEventHandler(this.BITEDecimationMethodChanged);
                BITEDecimationFactor.ValueChangeEvent += new ValueChangeEventHandler(this.BITEDecimationFactorChanged);
                SpecialProcessing.ValueChangeEvent += new ValueChangeEventHandler(this.SpecialProcessingChanged);
                ElementSampleMethod.ValueChangeEvent += new ValueChangeEventHandler(this.ElementSampleMethodChanged);
                if (!locallyActivated)
                {
                    BITEPort.ValueChangeEvent += BITEPort_ValueChangeEvent;
                }

                ElementNumberX.ValueChangeEvent += ElementNumber_ValueChangeEvent;
                ElementNumberY.ValueChangeEvent += ElementNumber_ValueChangeEvent;
                txVoltageCurrent.ValueChangeEvent += txVoltageCurrent_ValueChangeEvent;

                // Subscribing comes last, after every proxy is added and every handler attached.
                paramSet.Subscribe(serverApplicationPrefix);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in AddBiteParameters" + e.Message);
            }
        }

        /// <summary>
        /// Tells the communication object which port to receive BITE data on; attached in remote
        /// mode.
        /// </summary>
        private void BITEPort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (communicationObject != null)
            {
                communicationObject.BITEReceivePort = BITEPort.GetValue();
            }
        }

        /// <summary>
        ///  Remember to call CalculateBITEParameters() later 
        /// </summary>
        private void InitiateBiteParameters()
        {
            // Pushes the current processing mode and sample type after the set is rebuilt; the
            // sample window goes out separately through CalculateBITEParameters, for example on
            // the next SetInfo or resize.
            try
            {
                SpecialProcessing.Set(specialProcessing);
                ElementSampleMethod.Set(elementSampleMethod);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in InitiateBiteParameters" + e.Message);
            }
        }

        /// <summary>
        /// The signal that coordinates are valid...
        /// </summary>
        private void CalculateBITEParameters()
        {
            try
            {
                // Nothing is sent while BITE is off.
                if (specialProcessing == SpecialProcessingType.Normal)
                {
                    return;
                }
                if (communicationObject != null)
                {
                    // Clears the amplitude reception state in the communication object before a
                    // new window is sent.
                    communicationObject.ResetAmplitudeSamplesReception();
                }
                if (BITEFirstElementSample.IsValid())
                {
                    BITEFirstElementSample.Set(startSample);
                }
                if (BITEDecimationFactor.IsValid())
                {
                    BITEDecimationFactor.Set(sampleRange);
                }
                if (BITELastElementSample.IsValid())
                {
                    // Example: startSample 100 and sampleRange 8 send first sample 100, decimation
                    // factor 8 and last sample 107, so the decimation factor equals the window
                    // length.
                    BITELastElementSample.Set(startSample + sampleRange - 1);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("MatrixView: Exception in CalculateBITEParameters" + e.Message);
            }
        }
        
        /// <summary>
        /// Initialize the parameter set
        /// </summary>
        private void RemoveBiteParameters()
        {
            // Safe to call repeatedly: a null set is skipped.
            if (paramSet != null)
            {
                paramSet.Terminate();
                paramSet = null;    // This closes all server subscriptions and releases server objects
            }
        }

        /// <summary>
        /// Handle incoming amplitude data
        /// </summary>
        /// <param name="o"></param>
        private void AddSamplesToArray(Object o)
        {
            // An existing array is refilled through Set, otherwise a copy is made.
            // NumberOfElements is set to the count actually received so drawing and tooltips treat
            // later elements as empty.
            ElementAmplitudeData EAdata = o as ElementAmplitudeData;
            if (EAdata != null)
            {
                if (sampleArray != null)
                {
                    sampleArray.Set(EAdata);
                }
                else
                {
                    sampleArray = new ElementAmplitudeData(EAdata);
                }
                sampleArray.NumberOfElements = EAdata.ElementsReceived;
                // Statistics are rebuilt over every element and sample. Example: values {0, 0.2,
                // 0.5} give one zero, two non-zeros, minimum 0.2, maximum 0.5 and a sum of 0.7
                // that becomes an average of 0.35.
                zeroValuesReceived = 0;
                nonZeroValuesReceived = 0;
                smallestNonZeroValueReceived = 0;
                largestValueReceived = 0;
                averageValueReceived = 0;
                for (int i = 0; i < sampleArray.NumberOfElements; i++)
                {
                    for (int j = 0; j < sampleArray.NoOfSamples; j++)
                    {
                        double tmp = (double)sampleArray.f[i, j];
                        if (tmp == 0.0)
                        {
                            zeroValuesReceived++;
                        }
                        else
                        {
                            nonZeroValuesReceived++;
                            // A minimum of 0.0 means "not set yet", so the first non-zero value is
                            // taken whatever its sign.
                            if ((tmp < smallestNonZeroValueReceived) || (smallestNonZeroValueReceived == 0.0))
                            {
                                smallestNonZeroValueReceived = tmp;
                            }
                            if (tmp > largestValueReceived)
                            {
                                largestValueReceived = tmp;
                            }
                            averageValueReceived += tmp;
                        }
                    }
                }
                // Deviation uses sampleArray and the grid size, not the statistics, so it can run
                // before the average is divided.
                CalculateDeviation();
                if (nonZeroValuesReceived > 0)
                {
                    // Average over non-zero values; with none it stays 0.
                    averageValueReceived = averageValueReceived / (double)nonZeroValuesReceived;
                }
                // Invalidate leads to OnPaint, which rebuilds the bitmap because the flag is set.
                drawNewBitmap = true;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Converts complex element data, indexed f[element, 0 = real / 1 = imaginary, sample],
        /// into phase in degrees relative to a reference element's first sample, stored in
        /// sampleArray.f[element, sample].
        /// </summary>
        private void AddComplexSamplesToArray(Object o)
        {
            ElementComplexData ECdata = o as ElementComplexData;
            if(ECdata != null)
            {
                if (sampleArray != null)
                {
                    sampleArray.Reset();
                }
                else
                {
                    sampleArray = new ElementAmplitudeData();                    
                }

                // The array dimensions come from the complex frame, since Reset or the new empty
                // array gives no shape of its own.
                sampleArray.ElementsReceived = ECdata.ElementsReceived;
                sampleArray.NoOfSamples = ECdata.NoOfSamples;
                sampleArray.DecimationFactor = ECdata.DecimationFactor;
                sampleArray.FirstElementSample = ECdata.FirstElementSample;
                sampleArray.NumberOfElements = ECdata.ElementsReceived;
                zeroValuesReceived = 0;
                nonZeroValuesReceived = 0;
                smallestNonZeroValueReceived = 0;
                // The average and the deviation fields keep their previous values on this path.
                largestValueReceived = 0;
                // Here is good place to fix alignment towards first element in first sample as reference
                int refElement = 0;
                if (systemName.GetValue() == "ME70")
                {
                    // "ME70" uses a reference near the middle: 320 elements and 20 rows give 320 /
                    // 2 + 20 / 2 = element 170. Other systems use element 0.
                    refElement = sampleArray.NumberOfElements / 2 + tdElementVertical / 2;
                }
                double realRef = ECdata.f[refElement, 0, 0];
                double imagRef = ECdata.f[refElement, 1, 0];
                // Atan2 returns radians in the range -π to π, so the reference phase needs no
                // wrapping.
                double phaseRef = Math.Atan2(imagRef, realRef);
                double radians2Degrees = 180.0 / Math.PI;
                for (int i = 0; i < sampleArray.NoOfSamples; i++)
                {
                    for (int j = 0; j < sampleArray.NumberOfElements; j++)
                    {
                        // The outer loop walks samples and the inner loop elements.
                        double realValue = ECdata.f[j, 0, i];
                        double imagValue = ECdata.f[j, 1, i];
                        // A cell with zero real and imaginary parts is counted as zero and its
                        // sampleArray.f entry is not written.
                        if ((realValue == 0.0) && (imagValue == 0.0))
                        {
                            zeroValuesReceived++;
                        }
                        else
                        {
                            // Phase difference converted to degrees; it can lie between -360 and
                            // 360 before wrapping.
                            double tmpRefShifted = radians2Degrees * (Math.Atan2(imagValue, realValue) - phaseRef);
                            // Wraps back into -180 to 180: a phase of 170° against a reference of
                            // -170° gives 340°, stored as -20°.
                            if (tmpRefShifted > 180.0)
                            {
                                tmpRefShifted = tmpRefShifted - 360.0;
                            }
                            if (tmpRefShifted < -180.0)
                            {
                                tmpRefShifted = tmpRefShifted + 360.0;
                            }
                            sampleArray.f[j,i] = (float)tmpRefShifted;
                            nonZeroValuesReceived++;
                            // Phases are signed, so the minimum uses 0.0 as "unset"; the maximum
                            // also starts at 0.0, so a frame of only negative phases leaves it at
                            // 0.
                            if ((tmpRefShifted < smallestNonZeroValueReceived) || (smallestNonZeroValueReceived == 0.0))
                            {
                                smallestNonZeroValueReceived = tmpRefShifted;
                            }
                            if (tmpRefShifted > largestValueReceived)
                            {
                                largestValueReceived = tmpRefShifted;
                            }
                        }
                    }
                }
                drawNewBitmap = true;
                this.Invalidate();
            }
        }

        /// <summary>
        /// A subscribed for BITE parameter have changed value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void BITEFirstElementSampleChanged(Object sender, ValueChangeEventArgs args)
        {
            // We don't use it
        }

        /// <summary>
        /// A subscribed for BITE parameter have changed value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void BITELastElementSampleChanged(Object sender, ValueChangeEventArgs args)
        {
            // We don't use it
        }

        /// <summary>
        /// A subscribed for BITE parameter have changed value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void BITEDecimationMethodChanged(Object sender, ValueChangeEventArgs args)
        {
            // We don't use it
        }

        /// <summary>
        /// A subscribed for BITE parameter have changed value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void BITEDecimationFactorChanged(Object sender, ValueChangeEventArgs args)
        {
            // We don't use it
        }

        /// <summary>
        /// A subscribed for BITE parameter have changed value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void SpecialProcessingChanged(Object sender, ValueChangeEventArgs args)
        {
            // We don't use it
        }

        /// <summary>
        /// A subscribed for BITE parameter have changed value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void ElementSampleMethodChanged(Object sender, ValueChangeEventArgs args)
        {
            // We don't use it
        }

        #region IObjectInfo
     
        /// <summary>
        /// IObjectInfo members with no backing object return null or zero.
        /// </summary>
        public object Owner
        {
            get { return null; }
        }

        public string CLSID
        {
            get { return null; }
        }

        /// <summary>
        /// Dispatches on InfoType. o has to hold the type each branch unboxes (int, double, bool or
        /// the enum), otherwise the cast throws out of SetInfo.
        /// </summary>
        public void SetInfo(string InfoType, object o)
        {
            if (InfoType == "BiteMode")
            {
                bITEMode = (BITEModeType)o;
                // ElementAmplitude turns BITE on with amplitude samples and Average decimation,
                // and tells the owner that the matrix is active.
                if (bITEMode == BITEModeType.ElementAmplitude)
                {
                    specialProcessing = SpecialProcessingType.NormalAndBITE;
                    elementSampleMethod = ElementSampleMethodType.Amplitude;
                    decimationMethod = DecimationMethodType.Average;
                    // Local indicator that we shall show spec.info
                    if (topLevelManager != null) topLevelManager.SetInfo("MatrixActive", bITEMode);
                }
                else if (bITEMode == BITEModeType.ElementPhase)
                {
                    specialProcessing = SpecialProcessingType.NormalAndBITE;
                    elementSampleMethod = ElementSampleMethodType.Complex;
                    decimationMethod = DecimationMethodType.Single;
                    // Local indicator that we shall show spec.info
                    if (topLevelManager != null) topLevelManager.SetInfo("MatrixActive", bITEMode);
                }
                else
                {
                    // Any other mode turns BITE processing off.
                    specialProcessing = SpecialProcessingType.Normal;
                    elementSampleMethod = ElementSampleMethodType.Amplitude;
                    decimationMethod = DecimationMethodType.Average;
                    // Local indicator that we shall show spec.info
                    if (topLevelManager != null) topLevelManager.SetInfo("MatrixActive", bITEMode);
                }
                // The sample window goes out before the mode parameters; when the new mode is
                // Normal CalculateBITEParameters returns at once and only the three mode values
                // are written.
                CalculateBITEParameters();
                if (SpecialProcessing.IsValid())
                {
                    SpecialProcessing.Set(specialProcessing);
                }
                if (ElementSampleMethod.IsValid())
                {
                    ElementSampleMethod.Set(elementSampleMethod);
                }
                if (BITEDecimationMethod.IsValid())
                {
                    BITEDecimationMethod.Set(decimationMethod);
                }
            }
            else if (InfoType == "StartSample")
            {
                // A new window start is sent to the server and the bitmap redrawn.
                startSample = (int)o;
                CalculateBITEParameters();
                drawNewBitmap = true;
                this.Invalidate();
            }
            else if (InfoType == "SampleRange")
            {
                sampleRange = (int)o;
                CalculateBITEParameters();
                drawNewBitmap = true;
                this.Invalidate();
            }
            else if (InfoType == Lornevia.CommonAndInterfaces.Interop.ParameterText.NTR.BITETestSignalAmplitudeString)
            {
                // The amplitude goes to whichever proxy is bound, double in remote mode and float
                // in local mode; the float path needs o to be a boxed double.
                if (TestSignalAmplitude.IsValid())
                {
                    TestSignalAmplitude.Set(o);
                }
                else if (TestSignalAmplitudeF.IsValid())
                {
                    TestSignalAmplitudeF.Set((float)((double)o));
                }
            }
            else if (InfoType == Lornevia.CommonAndInterfaces.Interop.ParameterText.NTR.BITETestSignalFrequencyString)
            {
                if (TestSignalFrequency.IsValid())
                {
                    TestSignalFrequency.Set(o);
                }
                else if (TestSignalFrequencyF.IsValid())
                {
                    TestSignalFrequencyF.Set((float)((double)o));
                }
            }
            else if(InfoType == Lornevia.CommonAndInterfaces.Interop.ParameterText.NTR.BITETxVoltageCurrentString)
            {
                if(txVoltageCurrent.IsValid())
                {
                    // Transmit pulse uses the SetValue, HasChanged and AcceptChanges calls instead
                    // of Set.
                    txVoltageCurrent.SetValue((int)o);
                    if(txVoltageCurrent.HasChanged())
                    {
                        txVoltageCurrent.AcceptChanges();
                    }
                }
            }
            else if (InfoType == "ScaleMode")
            {
                // true selects automatic scaling from the frame's minimum and maximum.
                autoScale = (bool)o;
                drawNewBitmap = true;
                this.Invalidate();
            }
            else if (InfoType == "ManualScaleMin")
            {
                manualScaleMin = (double)o;
                // Manual limits redraw while manual scaling is in effect; otherwise they are
                // stored for later use.
                if (!autoScale)
                {
                    drawNewBitmap = true;
                    this.Invalidate();
                }
            }
            else if (InfoType == "ManualScaleMax")
            {
                manualScaleMax = (double)o;
                if (!autoScale)
                {
                    drawNewBitmap = true;
                    this.Invalidate();
                }
            }
            else if (InfoType == "ScaleMethod")
            {
                scaleMethod = (Double2LevelConverter.ScaleMethodType)o;
                drawNewBitmap = true;
                this.Invalidate();
            }
            else if (InfoType == "ScaleColor")
            {
                scaleColor = (ScaleColorType)o;
                drawNewBitmap = true;
                this.Invalidate();
            }
            else if (InfoType == "ElementWidthPixels")
            {
                // A cell size change goes through OnSize, which resizes the picture box and
                // scrollbar and redraws; OnSize ignores its arguments, so nulls are accepted.
                elementWidthPixels = (int)o;
                OnSize(null, null);
                return;
            }
            else if (InfoType == "ElementHeightPixels")
            {
                elementHeightPixels = (int)o;
                OnSize(null, null);
                return;
            }
            else
            {
                // Unknown keys are logged and otherwise ignored.
                MsgLog.LogDebugMessage("MatrixView.SetInfo(" + InfoType + "): Unknown parameter!");
            }
        }

        private void ElementNumber_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Terminated notifications come from the set being torn down and leave the grid size
            // unchanged.
            if(args.changeType == ChangeType.Terminated)
            {
                return;
            }
            // Columns come from the Y count and rows from the X count; the picture box keeps its
            // size until the next OnSize.
            tdElementHorizontal = ElementNumberY.GetValue();
            tdElementVertical = ElementNumberX.GetValue();
        }

        private void txVoltageCurrent_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Terminated notifications are skipped so a set being torn down does not update the
            // page.
            if(args.changeType == ChangeType.Terminated)
            {
                return;
            }
            
            if (parentPage != null)
            {
                // Forwards the current transmit pulse value to the parent page.
                parentPage.SetTransmitPulse(txVoltageCurrent.GetValue());
            }
            
        }

        private void TestSignalAmplitudeF_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Terminated)
            {
                return;
            }
            // Amplitude changes trigger the update, and the frequency proxy is read alongside so
            // the page gets both values.
            if (parentPage != null)
            {
                parentPage.SetTestSignal(TestSignalAmplitudeF.GetValue(), TestSignalFrequencyF.GetValue());
            }
        }

        private void systemName_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // We don't need it     
        }

        public object MetaObject
        {
            get { return null; }
        }

        public int SubObjectsCount
        {
            get { return 0; }
        }

        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public int ID
        {
            get
            {
                return iD;
            }
            set
            {
                iD = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Overriden Paint method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPaint(Object sender, PaintEventArgs e)
        {
            // Rebuilds the bitmap if dirty and writes the axis texts on the control; with no data
            // it hides the picture box and draws a white crossed rectangle in its place.
            if (drawNewBitmap)
            {
                DrawMatrixBitMap();
            }
            DrawCoordinateSystem(e);
            if((sampleArray == null) || (sampleArray.NoOfSamples <= 0))
            {
                // With a zero-size picture box no cross is drawn and the code falls through to
                // make the box visible.
                if (pictureBox1.Height > 0 && pictureBox1.Width > 0)
                {
                    pictureBox1.Visible = false;
                    Graphics g = e.Graphics;
                    Pen pen1 = new Pen(Color.White);
                    pen1.Width = 2;
                    // Corners sit one pixel inside the picture box area, whose top left is at (40,
                    // 10) on the control.
                    Point topLeft = new Point(pictureBoxStartOffsetX + 1, pictureBoxStartOffsetY + 1);
                    Point topRight = new Point(pictureBoxStartOffsetX + pictureBox1.Width - 1, pictureBoxStartOffsetY + 1);
                    Point bottomRight = new Point(pictureBoxStartOffsetX + pictureBox1.Width - 1, pictureBoxStartOffsetY + pictureBox1.Height - 1);
                    Point bottomLeft = new Point(pictureBoxStartOffsetX + 1, pictureBoxStartOffsetY + pictureBox1.Height - 1);
                    g.DrawLine(pen1, topLeft, bottomRight);
                    g.DrawLine(pen1, topRight, bottomLeft);
                    g.DrawLine(pen1, topLeft, topRight);
                    g.DrawLine(pen1, topRight, bottomRight);
                    g.DrawLine(pen1, bottomRight, bottomLeft);
                    g.DrawLine(pen1, bottomLeft, topLeft);              
                    return;
                }
            }
            pictureBox1.Visible = true;
        }

        private void DrawCoordinateSystem(PaintEventArgs e)
        {
            try
            {
                // Without data or with a zero-size picture box no text is drawn, leaving the cross
                // from OnPaint alone.
                if ((sampleArray == null) || (sampleArray.NoOfSamples <= 0) || (pictureBox1.Height <= 0) || (pictureBox1.Width <= 0))
                {
                    return;
                }
                Graphics g = e.Graphics;
                string s;
                SizeF sf;
                PointF p;

                Font stdFont = Control.DefaultFont;
                SolidBrush stdText = new SolidBrush(Control.DefaultForeColor);
                
                // first drawn element
                s = firstElementShownH.ToString();
                // The first column label sits under the scrollbar at the left edge of the picture
                // box.
                p = new PointF((float)pictureBoxStartOffsetX, (float)(pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + elementTextStartOffsetY));
                g.DrawString(s, stdFont, stdText, p);

                // number of elements shown
                s = "Width";
                sf = g.MeasureString(s, stdFont);
                // "Width" is centred under the box by subtracting its measured width from the box
                // width and halving.
                p = new PointF((float)(pictureBoxStartOffsetX + (pictureBox1.Width - (int)sf.Width) / 2),
                    (float)(pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + elementTextStartOffsetY));
                g.DrawString(s, stdFont, stdText, p);

                // last drawned element
                int last = firstElementShownH + noOfElementsShownH - 1;
                if (last == tdElementHorizontal)
                {
                    last--;
                }
                s = last.ToString();
                sf = g.MeasureString(s, stdFont);
                p = new PointF((float)(pictureBoxStartOffsetX+pictureBox1.Width - (int)sf.Width), 
                    (float)(pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + elementTextStartOffsetY));
                g.DrawString(s, stdFont, stdText, p);
                
                // Number of elements tall
                int elements = (pictureBox1.Height + elementHeightPixels - 2) / elementHeightPixels;
                s = (elements - 1).ToString();
                sf = g.MeasureString(s, stdFont);
                p = new PointF((pictureBoxStartOffsetX - sf.Width) / 2, pictureBoxStartOffsetY);
                g.DrawString(s, stdFont, stdText, p);
                
                // Text '0' at bottom
                s = "0";
                sf = g.MeasureString(s, stdFont);
                p = new PointF((pictureBoxStartOffsetX - sf.Width) / 2, pictureBoxStartOffsetY + pictureBox1.Height - stdFont.GetHeight());
                g.DrawString(s, stdFont, stdText, p);
                
                // Rotated Y-axis unit description
                s = "Height";
                sf = g.MeasureString(s, stdFont);
                // After the 90° rotation the point's x becomes the vertical position and its
                // negated y the horizontal one, which centres the word along the box in the left
                // margin.
                p = new PointF(pictureBoxStartOffsetY + (pictureBox1.Height - sf.Width) / 2, - (pictureBoxStartOffsetX + stdFont.GetHeight()) / 2);
                g.RotateTransform(90.0f);
                g.DrawString(s, stdFont, stdText, p);
                // The rotation is undone so the following strings are drawn upright.
                g.RotateTransform(-90.0f);

                // dB values are appended to limits above zero; zero or negative limits are printed
                // without them.
                s = (scaleMethodShown == Double2LevelConverter.ScaleMethodType.Logarithmic ? "Logarithmic" : "Linear")
                    + " scale from " + scaleMinShown.ToString("g3") + 
                    (scaleMinShown > 0.0 ? " (" + Double2LevelConverter.dB(scaleMinShown).ToString("f2") + " dB)" : "")
                        + " to " + scaleMaxShown.ToString("g3") +
                    (scaleMaxShown > 0.0 ? " (" + Double2LevelConverter.dB(scaleMaxShown).ToString("f2") + " dB)" : "");
                p = new PointF(pictureBoxStartOffsetX, pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + elementTextStartOffsetY + stdFont.GetHeight() + infoTextStartOffsetY);
                g.DrawString(s, stdFont, stdText, p);

                s = ("Min.non-zero:" + smallestNonZeroValueReceived.ToString("g3") +
                    (smallestNonZeroValueReceived > 0 ? " (" + Double2LevelConverter.dB(smallestNonZeroValueReceived).ToString("f2") + " dB)" : "") +
                    " Max.:" + largestValueReceived.ToString("g3") +
                    (largestValueReceived > 0 ? " (" + Double2LevelConverter.dB(largestValueReceived).ToString("f2") + " dB)" : "") +
                    " Non-zeroes:" + nonZeroValuesReceived.ToString() +
                    " Zeroes:" + zeroValuesReceived.ToString());
                p = new PointF(p.X, p.Y + stdFont.GetHeight() + infoTextsSpacingY);
                g.DrawString(s, stdFont, stdText, p);

                // Deviation is reported in logarithmic mode, matching CalculateDeviation, which
                // skips the work under a linear scale.
                if (scaleMethod == Double2LevelConverter.ScaleMethodType.Logarithmic)
                {
                    s = "Max. deviation between neighbor elements: " + maximumDeviationValue.ToString("f2") + 
                        "dB. Element " + maximumDeviationElement.ToString();
                    p = new PointF(p.X, p.Y + stdFont.GetHeight() + infoTextsSpacingY);
                    g.DrawString(s, stdFont, stdText, p);
                }

                s = "Average signal level: " + averageValueReceived.ToString("g3") + "V.";
                if(!locallyActivated)
                {
                    // Remote mode adds 162 to the dB value of the average for the noise equivalent
                    // figure.
                    s += "Noise equivalent " + (Double2LevelConverter.dB(averageValueReceived)+162).ToString("f1") + "dB rel 1μPa/√Hz)";
                }
                p = new PointF(p.X, p.Y + stdFont.GetHeight() + infoTextsSpacingY);
                g.DrawString(s, stdFont, stdText, p);
            }
            catch
            {}
        }
        #endregion
        #region Drawing helper functions
        /// <summary>
        /// Chooses the scale range, maps the first sample of each element to a level from 0 to 255,
        /// writes the 8-bit indexed bitmap from the bottom row up, applies the palette and hands
        /// the bitmap to the picture box.
        /// </summary>
        private unsafe void DrawMatrixBitMap()
        {
            try
            {
                if ((sampleArray == null) || (sampleArray.NoOfSamples <= 0) || (pictureBox1.Height <= 0) || (pictureBox1.Width <= 0))
                {
                    return;
                }
                scaleMethodShown = scaleMethod;
                // Manual limits are used as given when min is below max and either min is positive
                // or the scale is linear; for example 0.01 to 2.
                if (!autoScale && 
                    (manualScaleMin > 0.0 || scaleMethodShown == Double2LevelConverter.ScaleMethodType.Linear) &&
                    manualScaleMin < manualScaleMax)
                {
                    scaleMinShown = manualScaleMin;
                    scaleMaxShown = manualScaleMax;
                }
                else if (!autoScale && manualScaleMin <= 0.0)
                {
                    scaleMinShown = float.Epsilon; // don't have a abs smaller than this for logarithmic scale...
                    if (manualScaleMin < manualScaleMax)
                    {
                        scaleMaxShown = manualScaleMax;
                    }
                    else
                    {
                        scaleMaxShown = 1.0;
                    }
                }
                else if (!autoScale && manualScaleMin >= manualScaleMax)
                {
                    scaleMinShown = manualScaleMin;
                    scaleMaxShown = manualScaleMin * 1000.0;
                }
                else if (nonZeroValuesReceived == 0)
                {
                    scaleMinShown = 0.1;
                    scaleMaxShown = 1.0;
                }
                else if (smallestNonZeroValueReceived == largestValueReceived)
                {
                    scaleMinShown = (largestValueReceived / 10.0);
                    scaleMaxShown = (largestValueReceived * 10.0);
                }
                else
                {
                    // Otherwise the automatic range runs from the smallest non-zero value to the
                    // largest value of the frame.
                    scaleMinShown = smallestNonZeroValueReceived;
                    scaleMaxShown = largestValueReceived;
                }

                // 256 levels match the 256 entries of the 8-bit palette, so a level can be stored
                // directly as a pixel byte.
                Double2LevelConverter dalc = new Double2LevelConverter(scaleMethodShown, 256, scaleMinShown, scaleMaxShown);

                // The bitmap is created again when the picture box size changes and reused
                // otherwise.
                if (m_bmBScan == null || m_bmBScan.Height != pictureBox1.Height || m_bmBScan.Width != pictureBox1.Width)
                {
                    m_bmBScan = new Bitmap(pictureBox1.Width, pictureBox1.Height, PixelFormat.Format8bppIndexed);
                }

                Size pictureBoxSize = new Size(pictureBox1.Width, pictureBox1.Height);
                Point pictureBoxPoint = new Point(0, 0);
                Rectangle pictureBoxRectangle = new Rectangle(pictureBoxPoint, pictureBoxSize);

                BitmapData bmData = m_bmBScan.LockBits(pictureBoxRectangle, ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);

                // Pixels are written through a raw pointer into the locked bits; the row offset
                // uses Stride because rows can be padded beyond the width.
                byte* pPixel = (byte*)bmData.Scan0.ToPointer();

                firstElementShownH = hScrollBar1.Value;
                // y counts up from the picture bottom and the row index written is Height - y - 1,
                // so element row 0 is drawn at the bottom. Each element row covers
                // elementHeightPixels rows, and rows past the box height are clipped.
                for (int elementV = 0, y = 0; (y < pictureBox1.Height) && (elementV < tdElementVertical); elementV++)
                {
                    for (int j = 0; j < elementHeightPixels && y < pictureBox1.Height; j++, y++)
                    {
                        int elementH = firstElementShownH;
                        // Recounted for each pixel row; it ends as the number of columns touched,
                        // partial last column included: width 200 with 15-pixel columns gives 14.
                        noOfElementsShownH = 0;
                        for (int x = 0; x < pictureBox1.Width; noOfElementsShownH++, elementH++)
                        {
                            byte c = 0;
                            int elementNumber = ElementNumber(elementH, elementV);
                            // Cells without a received element keep level 0, the first palette
                            // entry.
                            if (elementNumber >= 0 && elementNumber < sampleArray.NumberOfElements)
                            {
                                // Only sample 0 of each element is drawn.
                                c = (byte)dalc.Level((double)(sampleArray.f[elementNumber, 0]));
                            }
                            for (int k = 0; k < elementWidthPixels && x < pictureBox1.Width; k++, x++)
                            {
                                pPixel[(pictureBox1.Height - y - 1) * bmData.Stride + x] = c;
                            }
                        }
                    }
                }

                // The palette is chosen at every rebuild, so a ScaleColor change takes effect with
                // the next redraw.
                if (scaleColor == ScaleColorType.Color256)
                {
                    m_bmBScan.Palette = m_cpColor256BScan;
                }
                else if (scaleColor == ScaleColorType.Color64)
                {
                    m_bmBScan.Palette = m_cpColor64BScan;
                }
                else
                {
                    m_bmBScan.Palette = m_cpGreyBScan;
                }

                m_bmBScan.UnlockBits(bmData);
                pictureBox1.BackgroundImage = null;
                pictureBox1.BackgroundImage = m_bmBScan;
                // The flag is cleared here; after an early return or a swallowed exception it
                // stays set and the next paint tries again.
                drawNewBitmap = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a grid cell (column, row) to an element index, with a layout chosen by system name.
        /// </summary>
        private int ElementNumber(int elementH, int elementV)
        {
            if (systemName.GetValue() == "SP90")
            {
                // "SP90" counts from the far end: with 40 columns and 20 rows, column 2 row 3
                // gives (40 - 2) * 20 - 4 = 756, and column 0 row 0 gives 799.
                int elementNumber = (tdElementHorizontal - elementH) * tdElementVertical - (elementV + 1);
                return elementNumber;
            }
            else if (systemName.GetValue() == "SH90")
            {
                // "SH90" with a 32-element grid is plain column-major; otherwise rows are reversed
                // within each column: column 2 row 3 with 20 rows gives 2 * 20 + 16 = 56.
                if ((tdElementHorizontal * tdElementVertical) == 32)
                {
                    return elementH * tdElementVertical + elementV;
                }
                else
                {
                    int elementNumber = (elementH) * tdElementVertical + (tdElementVertical - elementV - 1);
                    return elementNumber;
                }
            }
            else
            {
                // Default layout is column-major: column 2 row 3 with 20 rows gives 43.
                int elementNumber = elementH * tdElementVertical + elementV;
                return elementNumber;
            }
        }

        /// <summary>
        /// Converts an element index into the card number shown in the tooltip, with rules chosen
        /// by system name and grid size.
        /// </summary>
        private int CardNumber(int element)
        {
            if (systemName.GetValue() == "SP90")
            {
                // "SP90": with 20 rows, element 100 gives 7 - 100 / 80 = 6.
                int kortnr = 7 - (element / (4 * tdElementVertical));
                return kortnr;
            }
            else if (systemName.GetValue() == "SH90")
            {
                if (tdElementHorizontal * tdElementVertical == 32)
                {
                    return 0;
                }
                else
                {
                    int kortnr = 0;
                    // "SH90" above 32 elements: element 100 gives (11 - 1) % 8 * 2 + (3 % 2) = 4 +
                    // 1 = 5.
                    kortnr = (11 - element / 60) % 8 * 2 + ((element / 30) % 2);
                    return kortnr;
                }
            }
            else if (systemName.GetValue() == "ME70" && tdElementVertical == 16)
            {
                int kortnr = 0;
                // "ME70" with 16 rows uses the row within the column: element 37 gives 7 - (37 %
                // 16) / 2 = 7 - 2 = 5.
                kortnr = 7 - (element % tdElementVertical) / 2;
                return kortnr;
            }
            else if (systemName.GetValue() == "ME70" && tdElementVertical == 12 && tdElementHorizontal == 32)
            {
                // "ME70" with 12 rows and 32 columns counts from the top of the 384 elements:
                // element 0 gives 383 / 32 = 11 and element 383 gives 0.
                int kortnr = ((tdElementVertical * tdElementHorizontal) - element - 1) / 32;
                return kortnr;
            }
            else
            {
                // Integer operators evaluate left to right: with 20 rows, element 500 gives 500 /
                // 20 / 8 * 20 / 4 = 25 / 8 * 20 / 4 = 15, plus (500 % 20) / 4 = 0.
                int kortnr = element / tdElementVertical / 8 * tdElementVertical / 4;
                kortnr += (element % tdElementVertical / 4);
                return kortnr;
            }
        }

        /// <summary>
        /// Called when window size changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSize(Object sender, EventArgs e)
        {
            // Adjust the picturebox
            pictureBox1.Location = new Point(pictureBoxStartOffsetX, pictureBoxStartOffsetY);
            // Available size after the margins, capped at the full grid. A 700x500 control gives
            // 650x355; 40 columns of 15 pixels need 600, so the width becomes 600 and the
            // scrollbar is disabled.
            int width = this.Width - pictureBoxStartOffsetX - pictureBoxStopOffsetX;
            int height = this.Height - pictureBoxStartOffsetY - pictureBoxStopOffsetY;
            bool hscrollVisible = true;
            if (width >= (tdElementHorizontal * elementWidthPixels))
            {
                width = tdElementHorizontal * elementWidthPixels;
                hscrollVisible = false;
            }
            // Height is capped but there is no vertical scrolling; rows that do not fit are
            // clipped in DrawMatrixBitMap.
            if (height >= (tdElementVertical * elementHeightPixels))
            {
                height = tdElementVertical * elementHeightPixels;
            }
            pictureBox1.Width = width;
            pictureBox1.Height = height;
            // Adjust horizontal scrollbar
            hScrollBar1.Location = new Point(pictureBoxStartOffsetX, pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY);
            hScrollBar1.Size = new Size(width, hScrollBarHeight);
            // Every resize scrolls back to the first column.
            hScrollBar1.Value = 0;
            if (hscrollVisible)
            {
                hScrollBar1.Enabled = true;
                // Width 450 with 15-pixel columns shows 30 of 40 and hides 10; 10 / 5 = 2 gives
                // LargeChange 2 and Maximum 10 + 2 - 1 = 11, so the value can reach 10, because a
                // WinForms scrollbar stops at Maximum - LargeChange + 1.
                int barsShown = width / elementWidthPixels;
                int ElementsNotVisible = tdElementHorizontal - barsShown;
                if (ElementsNotVisible / 5 < 2)
                {
                    hScrollBar1.LargeChange = 2;
                }
                else
                {
                    hScrollBar1.LargeChange = ElementsNotVisible / 5;
                }
                hScrollBar1.Maximum = ElementsNotVisible + hScrollBar1.LargeChange - 1;
            }
            else
            {
                hScrollBar1.Maximum = 799;
                hScrollBar1.Enabled = false;
            }
            // Resends the sample window if BITE is active and forces a bitmap rebuild at the new
            // size.
            CalculateBITEParameters();
            drawNewBitmap = true;
            this.Invalidate();
        }

        #region Color palettes for drawing
        /// <summary>
        /// Builds 256 entries in three bands: black to blue (0-84), blue through green (85-169) and
        /// green through yellow to red (170-255); the middle band reuses the value 40 of
        /// pictureBoxStartOffsetX as its starting red and green.
        /// </summary>
        private void MakeColor256Palette()
        {
            int startColor = 0;
            int endColor = 85;
            int stopColor = 170;
            Bitmap m_bm = new Bitmap(this.Width, this.Height, PixelFormat.Format8bppIndexed);
            m_cpColor256BScan = m_bm.Palette;
            for (int i = startColor; i < endColor; i++)
            {
                m_cpColor256BScan.Entries[i] = Color.FromArgb(i / 2, i / 2, i * 3);
            }
            for (int i = endColor; i < stopColor; i++)
            {
                // Entry 85 is (40, 40, 255) and green rises by 3 per entry, capped at 255, while
                // blue falls by 3.
                m_cpColor256BScan.Entries[i] = Color.FromArgb(pictureBoxStartOffsetX + (i - endColor) / 2, Math.Min(255, pictureBoxStartOffsetX + (i - endColor) * 3), 255 - (i - endColor) * 3);
            }
            for (int i = stopColor; i < (256 - startColor); i++)
            {
                // Entry 170 is (80, 255, 0) and entry 255 is (255, 0, 0); red is capped at 255.
                m_cpColor256BScan.Entries[i] = Color.FromArgb(Math.Min(255, (80 + (i - stopColor) * 3)), 255 - (i - stopColor) * 3, 0);
            }
        }

        /// <summary>
        /// Same three bands with boundaries 84 and 168, but each colour fills four consecutive
        /// entries, giving 64 distinct colours; entries 4 to 7 all get (2, 2, 12).
        /// </summary>
        private void MakeColor64Palette()
        {
            int startColor = 0;
            int endColor = 84;
            int stopColor = 168;
            Bitmap m_bm = new Bitmap(this.Width, this.Height, PixelFormat.Format8bppIndexed);
            m_cpColor64BScan = m_bm.Palette;
            for (int i = startColor; i < endColor; i += 4)
            {
                m_cpColor64BScan.Entries[i] = Color.FromArgb(i / 2, i / 2, i * 3);
                m_cpColor64BScan.Entries[i + 1] = Color.FromArgb(i / 2, i / 2, i * 3);
                m_cpColor64BScan.Entries[i + 2] = Color.FromArgb(i / 2, i / 2, i * 3);
                m_cpColor64BScan.Entries[i + 3] = Color.FromArgb(i / 2, i / 2, i * 3);
            }
            for (int i = endColor; i < stopColor; i += 4)
            {
                m_cpColor64BScan.Entries[i] = Color.FromArgb(pictureBoxStartOffsetX + (i - endColor) / 2, Math.Min(255, pictureBoxStartOffsetX + (i - endColor) * 3), 255 - (i - endColor) * 3);
                m_cpColor64BScan.Entries[i + 1] = Color.FromArgb(pictureBoxStartOffsetX + (i - endColor) / 2, Math.Min(255, pictureBoxStartOffsetX + (i - endColor) * 3), 255 - (i - endColor) * 3);
                m_cpColor64BScan.Entries[i + 2] = Color.FromArgb(pictureBoxStartOffsetX + (i - endColor) / 2, Math.Min(255, pictureBoxStartOffsetX + (i - endColor) * 3), 255 - (i - endColor) * 3);
                m_cpColor64BScan.Entries[i + 3] = Color.FromArgb(pictureBoxStartOffsetX + (i - endColor) / 2, Math.Min(255, pictureBoxStartOffsetX + (i - endColor) * 3), 255 - (i - endColor) * 3);
            }
            for (int i = stopColor; i < (256 - startColor); i += 4)
            {
                m_cpColor64BScan.Entries[i] = Color.FromArgb(Math.Min(255, (80 + (i - stopColor) * 3)), 255 - (i - stopColor) * 3, 0);
                m_cpColor64BScan.Entries[i + 1] = Color.FromArgb(Math.Min(255, (80 + (i - stopColor) * 3)), 255 - (i - stopColor) * 3, 0);
                m_cpColor64BScan.Entries[i + 2] = Color.FromArgb(Math.Min(255, (80 + (i - stopColor) * 3)), 255 - (i - stopColor) * 3, 0);
                m_cpColor64BScan.Entries[i + 3] = Color.FromArgb(Math.Min(255, (80 + (i - stopColor) * 3)), 255 - (i - stopColor) * 3, 0);
            }
        }

        /// <summary>
        /// Grey ramp where entry i is (i, i, i), so level 0 is black and 255 white.
        /// </summary>
        private void MakeGreyPalette()
        {
            Bitmap m_bm = new Bitmap(this.Width, this.Height, PixelFormat.Format8bppIndexed);
            m_cpGreyBScan = m_bm.Palette;
            for (int i = 0; i < 256; i++)
            {
                m_cpGreyBScan.Entries[i] = Color.FromArgb(i, i, i);
            }
        }
        #endregion

        /// <summary>
        /// Reverses the drawing mapping: with height 600 and 30-pixel rows, mouse y 10 gives row
        /// (600 - 10 - 1) / 30 = 19; x 47 with 15-pixel columns and first column 5 gives column 8.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (sampleArray != null)
            {
                int elementV = (pictureBox1.Height - e.Y - 1) / elementHeightPixels;
                int elementH = firstElementShownH + e.X / elementWidthPixels;
                int elementNumber = ElementNumber(elementH, elementV);

                // The row is checked against the grid and the element number against the received
                // elements; anything else shows "<Empty>".
                if (elementV >= 0 && elementV < tdElementVertical && elementNumber >= 0 && elementNumber < sampleArray.NumberOfElements)
                {
                    // The tooltip shows sample 0, the same value the cell colour comes from.
                    float value = sampleArray.f[elementNumber, 0];
                    int card = CardNumber(elementNumber);
                    if (locallyActivated)
                    {
                        toolTip1.SetToolTip(this.pictureBox1, "Element:" + elementNumber.ToString() + " Card:" + card.ToString() + " Value:" + value.ToString() + (value > 0 ? " (" + Double2LevelConverter.dB(value).ToString("f2") + " dB)" : ""));
                    }
                    else
                    {
                        // Remote mode adds the same +162 dB figure as the average line in
                        // DrawCoordinateSystem.
                        toolTip1.SetToolTip(this.pictureBox1, "Element:" + elementNumber.ToString() + " Card:" + card.ToString() + " Value:" + value.ToString() + (value > 0 ? " (" + Double2LevelConverter.dB(value).ToString("f2") + " dB) (" + (Double2LevelConverter.dB(value) + 162).ToString("f1") + "dB rel 1μPa/√Hz)" : ""));
                    }
                }
                else
                {
                    toolTip1.SetToolTip(this.pictureBox1, "<Empty>");
                }
            }
        }

        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            // The scroll position itself is read in DrawMatrixBitMap, so the handler just marks
            // the bitmap dirty.
            drawNewBitmap = true;
            this.Invalidate();
        }

        /// <summary>
        /// Finds the largest dB step between a positive element and any of its up to eight positive
        /// grid neighbours, recording the centre element of the first pair that reaches that
        /// maximum in grid order.
        /// </summary>
        private void CalculateDeviation()
        {
            // Under a linear scale the result stays 0 and element -1, which the info text does not
            // show in that mode.
            maximumDeviationValue = 0.0;
            maximumDeviationElement = -1;
            if (scaleMethod == Double2LevelConverter.ScaleMethodType.Linear)
            {
                return;
            }

            // Converts elements 0 to columns * rows - 1 to dB up front; sampleArray has to hold at
            // least that many elements.
            double[] array = new double[tdElementHorizontal * tdElementVertical];
            for (int i = 0; i < (tdElementHorizontal * tdElementVertical); i++)
            {
                array[i] = Double2LevelConverter.dB(sampleArray.f[i, 0]);
            }
            for (int ii = 0; ii < tdElementHorizontal; ii++)
            {
                for (int jj = 0; jj < tdElementVertical; jj++)
                {
                    int i = ElementNumber(ii, jj);
                    // Elements with a value of zero or less are skipped both as centre and as
                    // neighbour, so their dB values never enter the comparison.
                    if (sampleArray.f[i, 0] > 0)
                    {
                        // Left
                        if (ii > 0)
                        {
                            int j = ElementNumber(ii - 1, jj);
                            // Neighbours at -20 dB and -26 dB give a step of 6.00 dB; a later pair
                            // replaces it only with a strictly larger step.
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Right
                        if (ii < tdElementHorizontal - 1)
                        {
                            int j = ElementNumber(ii + 1, jj);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Up
                        if (jj > 0)
                        {
                            int j = ElementNumber(ii, jj - 1);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Down
                        if (jj < tdElementVertical - 1)
                        {
                            int j = ElementNumber(ii, jj + 1);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Up-Left
                        if (ii > 0 && jj > 0)
                        {
                            int j = ElementNumber(ii - 1, jj - 1);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Up-Right
                        if (ii < tdElementHorizontal - 1 && jj > 0)
                        {
                            int j = ElementNumber(ii + 1, jj - 1);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Down-Left
                        if (ii > 0 && jj < tdElementVertical - 1)
                        {
                            int j = ElementNumber(ii - 1, jj + 1);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                        // Down-Right
                        if (ii < tdElementHorizontal - 1 && jj < tdElementVertical - 1)
                        {
                            int j = ElementNumber(ii + 1, jj + 1);
                            if (Math.Abs(array[i] - array[j]) > maximumDeviationValue && sampleArray.f[j, 0] > 0)
                            {
                                maximumDeviationValue = Math.Abs(array[i] - array[j]);
                                maximumDeviationElement = i;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
