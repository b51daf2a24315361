/*
 * A WPF control that draws a scope profile of the latest ping beside an echogram. Each sample
 * becomes a color index; a horizontal line whose length grows with that index is drawn per bitmap
 * row, or a vertical line per column in side-scan mode, into a GDI+ bitmap that is then copied
 * into the WriteableBitmap shown by `image`. SetWindowInfo must come before AcquireServices, which
 * finds the parent echogram and palette. Start subscribes to echogram display parameters, and the
 * returned cookies steer NotifyValueChanged. NotifyDataChanged marshals each ping to the UI thread
 * for OnRender. A tooltip shows the depth under the mouse. Stop and ReleaseServices undo the
 * setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using System.Reflection;
using Lornevia.CommonAndInterfaces.Utility;
using System.Drawing;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.EchoSounderViews.WpfEchogram.Properties;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    public partial class ScopeView : UserControl, IComponentInfo, IComponentRunControl, IScreenWindow, IProcessedDataSubscriber, IPaletteObserver,
        IParameterSubscriber2, IParameterProviderDN, IPersistStateDN, ILanguageUser
    {
        /// <summary>
        /// Localized tooltip labels, reloaded in OnLanguageChanged so later tooltips use the new
        /// language.
        /// </summary>
        private string rangeRelativeSurface = Properties.Resources.RangeRelativeSurface;
        private string rangeRelativeBottom = Properties.Resources.RangeRelativeBottom;
        /// <summary>
        /// Bitmap width in normal mode; in side-scan mode it is used as the fixed bitmap height
        /// instead.
        /// </summary>
        private const int BITMAP_WIDTH = 128;

        #region private declarations
        /// <summary>
        /// Set by SetWindowInfo; AcquireServices needs it to locate the parent echogram overlay, so
        /// it must be set first.
        /// </summary>
        private IChannelWindowInfo _channelWindow;
        private IPaletteManager _paletteManager;
        /// <summary>
        /// Echogram this view registers with in AcquireServices and subscribes parameters from in
        /// Start; null means Start and Stop do nothing.
        /// </summary>
        private IEchogramViewInt _parentEchogram = null;

        /// <summary>
        /// Converts a mouse pixel position to depth for the tooltip; only available when the
        /// overlay is an EchogramView.
        /// </summary>
        private IEchogramWorld2View _parentWorld2View = null;
        /// <summary>
        /// WPF target of the per-render pixel copy from _bitmap; both are recreated together by
        /// InitializeBitmaps.
        /// </summary>
        private WriteableBitmap _writableBitmap;
        private Bitmap _bitmap;
        /// <summary>
        /// Background used to clear the bitmap before each render, taken from the palette in
        /// NotifyPaletteChanged.
        /// </summary>
        private Color _fillColor;
        /// <summary>
        /// Bitmap row count; zero means no bitmap has been sized yet, which ScopeView_Loaded checks
        /// before doing its own first sizing.
        /// </summary>
        private int _lineCount;
        private short[] _pingData;
        /// <summary>
        /// Source samples per bitmap pixel when positive; zero makes OnRender derive the scale from
        /// the bitmap size.
        /// </summary>
        private double _resolution;
        private double _colorMin;
        /// <summary>
        /// Subscription cookies identify which parameter a NotifyValueChanged call carries; zero
        /// means not subscribed, and Stop resets them to zero after closing.
        /// </summary>
        private int _thresholdCookie;
        private int _threshold;
        private int _upwardCookie;
        private bool _upwardLooking;
        private int _colorMinCookie;
        private int _colorSpanCookie;
        /// <summary>
        /// Color span starts at 36, the same value NotifyValueChanged substitutes for spans below
        /// 3.0.
        /// </summary>
        private double _colorSpan = 36;
        private int _echogramTypeCookie;
        private string _echogramType;
        private int _sideScanSideCookie;
        private enumSideScanSide _sideScanSide;
        private readonly ToolTip _scopeTooltip = new ToolTip();
        private readonly System.Windows.Media.TranslateTransform _tooltipTrf = new System.Windows.Media.TranslateTransform();
        /// <summary>
        /// True between ToolTipOpening and ToolTipClosing; mouse moves only rebuild the tooltip
        /// while it is set.
        /// </summary>
        private bool _toolTipActive = false;
        /// <summary>
        /// Mouse position when the tooltip opened; tooltip offsets are measured from it so the
        /// tooltip follows the mouse.
        /// </summary>
        private System.Windows.Point _tooltipPoint;
        /// <summary>
        /// Set when the tooltip opened before any mouse move was seen, so the next move supplies
        /// the anchor point instead.
        /// </summary>
        private bool _ttJustOpen = false;
        private MouseEventArgs _lastEventArgs = null;
        private IEngineeringUnit _depthUnit = null;
        /// <summary>
        /// FileTime of the last tooltip rebuild, in 100-nanosecond units, used to throttle
        /// rebuilds.
        /// </summary>
        private long _lastTtUpdate = 0;
        #endregion

        #region further initialization after the component
        /// <summary>
        /// Pens indexed by color index 0 to 63, rebuilt from each palette color table.
        /// </summary>
        private readonly PenPalette _penPalette = new PenPalette();
        /// <summary>
        /// Holds this view's own parameters; every IParameterProviderDN member forwards to it.
        /// </summary>
        private ParameterProvider paramProv = new ParameterProvider();
        /// <summary>
        /// Values of 1 or more turn on the entering and leaving debug log lines.
        /// </summary>
        private IntParameter debug = new IntParameter();
        /// <summary>
        /// 0 for the surface scope, 1 for the bottom-expansion scope; it selects the overlay index,
        /// the component name and the tooltip label and sign.
        /// </summary>
        private IntParameter bottomExpansion = new IntParameter();

        /// <summary>
        /// Registers both parameters with default 0; the bitmaps are not built here but on the
        /// first size change or load.
        /// </summary>
        public ScopeView()
        {
            InitializeComponent();

            SizeChanged += ScopeView_SizeChanged;
            paramProv.Add(debug.Initialize(ParameterText.General.DebugFlagString, "Enable output of debug messages", 0));
            paramProv.Add(bottomExpansion.Initialize(EKText.EchogramTypeString, "Surface echogram(0) or bottom expansion(1)", 0));
        }

        /// <summary>
        /// Normal mode keeps the width at 128 and uses the control height minus TOPMARGIN as rows,
        /// so a 400-pixel-high control gives 400 - TOPMARGIN rows. Side-scan mode follows the
        /// control width with a fixed 128-pixel height. A nonpositive result keeps the old bitmaps.
        /// </summary>
        private void ScopeView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            int width = BITMAP_WIDTH;
            int height = (int)(e.NewSize.Height - ConstDefines.TOPMARGIN);
            if (_echogramType == EKText.SideScanString)
            {
                // SSN can change both height and width on the fly, keep height fixed at BITMAP_WIDTH
                width = (int)e.NewSize.Width;
                height = BITMAP_WIDTH;
            }
            if (width > 0 && height > 0)
            {
                _lineCount = height;
                InitializeBitmaps(width, height);
                InvalidateVisual();
            }
        }

        private void DebugEntering(string method)
        {
            if (debug.Value >= 1)
                MsgLog.LogDebugMessage("ENTERING " + this.GetType().Name + ": " + method);
        }

        private void DebugLeaving(string method)
        {
            if (debug.Value >= 1)
                MsgLog.LogDebugMessage("LEAVING " + this.GetType().Name + ": " + method);
        }

        /// <summary>
        /// Reads the full 256-entry color table and feeds it through NotifyPaletteChanged as if the
        /// palette manager had sent it; this is how a change of echogram type rebuilds the pens and
        /// background.
        /// </summary>
        private void RefreshPalette()
        {
            if (_paletteManager != null)
            {
                int[] colorTable = new int[256];
                _paletteManager.GetColorTable(ref colorTable);
                NotifyPaletteChanged(colorTable);
            }
        }

        #endregion

        #region IComponentInfo

        protected string ComponentName { get; set; }

        string IComponentInfo.Name 
        {
            get { return ComponentName; }
            set { ComponentName = value; }
        }

        protected string ComponentDescription { get; set; }

        string IComponentInfo.Description 
        {
            get { return ComponentDescription; }
            set { ComponentDescription = value; }
        }

        protected int ComponentId { get; set; }

        int IComponentInfo.Id 
        {
            get { return ComponentId; }
            set { ComponentId = value; }
        }

        System.Collections.IEnumerable IComponentInfo.Children 
        {
            get { return null; }
        }

        object IComponentInfo.GetChildByName(string child)
        {
            // Children is always null here, so there is nothing to search.
            System.Collections.IEnumerable children = ((IComponentInfo)this).Children;
            if (children == null)
                return null;
            foreach (object i in children)
            {
                IComponentInfo tmp = i as IComponentInfo;
                if (tmp != null && tmp.Name == child)
                    return i;
            }
            return null;
        }

        #endregion

        #region IComponentHost

        protected IServiceProvider Integrator { get; set; }

        /// <summary>
        /// Resolves a service from the integrator, returning default(T) before AcquireServices has
        /// set it or after ReleaseServices cleared it.
        /// </summary>
        public T LocateService<T>()
        {
            return Integrator != null ? (T)Integrator.GetService(typeof(T)) : default(T);  
        }

        #endregion

        #region ILoadConfiguration

        protected IHierarchicalParameterStg ConfigStg { get; set; }

        /// <summary>
        /// The storage argument is not read. The first bitmap sizing and tooltip setup run from
        /// ScopeView_Loaded, either at once when the control is already loaded or on its Loaded
        /// event.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);
            if (IsLoaded)
                ScopeView_Loaded(null, new RoutedEventArgs());
            else // wait until it is loaded
                Loaded += ScopeView_Loaded;

            DebugLeaving(MethodBase.GetCurrentMethod().Name);
            return true;
        }

        #endregion

        #region IComonAndInterfaces.ManagedInterfaces.IComponentRunControl Members

        /// <summary>
        /// Order matters: the integrator must be stored before any LocateService call. The language
        /// manager and message log are hooked up first. The parent echogram is then found through
        /// the channel window, this view registers itself with it, and the palette manager is
        /// attached only once. Any exception is logged and reported as false.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);
            try
            {
                Integrator = integrator;
                // subscribe for language changes
                ILanguageManager languageManager = LocateService<ILanguageManager>();
                if (languageManager != null)
                    languageManager.Advice(this);
                if (!MsgLog.IsOk)
                    MsgLog.Initialize(LocateService<IStatusMessageSink3>());

                if (_channelWindow != null)
                {
                    object unk = null;
                    // Overlay index is 1 + bottomExpansion, so the surface scope takes overlay 1
                    // and the bottom scope overlay 2.
                    _channelWindow.GetOverlays(1 + (int)bottomExpansion, out unk);
                    _parentEchogram = unk as IEchogramViewInt;
                    // add this view to the EchogramView
                    int result;
                    // Hands this view to the echogram under the name "ScopeView".
                    _parentEchogram.SetParameter_r("ScopeView", this, out result);
                    EchogramView tmp = unk as EchogramView;
                    if (tmp != null)
                        _parentWorld2View = tmp.World2View;
                }
                else
                {
                    MsgLog.LogDebugMessage("ScopeView failed to connect to echogram.");
                }

                // Depth values in the tooltip are formatted with one decimal place in the
                // configured depth unit.
                _depthUnit = new EngineeringUnit(ParameterText.General.DepthString, integrator, "F1");
                ComponentName = "SurfaceScopeView";
                if ((int)bottomExpansion == 1)
                    ComponentName = "BottomScopeView";
                
                if (_paletteManager == null)
                {
                    IGlobalDisplayCtrl globalDisplay = LocateService<IGlobalDisplayCtrl>();
                    if (globalDisplay != null)
                    {
                        object unk;
                        globalDisplay.GetUnitPtr(ParameterText.ScreenManagement.PaletteString, out unk);
                        _paletteManager = unk as IPaletteManager;
                        if (_paletteManager != null)
                            _paletteManager.Attach(this);
                        // Loads the current colors right away instead of waiting for the first
                        // palette notification; RefreshPalette does nothing if no manager was
                        // found.
                        RefreshPalette();
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("ScopeView failed initialize colors.");
                    }
                }
                DebugLeaving(MethodBase.GetCurrentMethod().Name);
                return true;
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("ScopeView:Exception in AcquireServices " + e.Message);
                DebugLeaving(MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Each subscription also returns the current value, which is passed straight to
        /// NotifyValueChanged so the color scale, threshold, direction, echogram type and side-scan
        /// side are set before the first ping is drawn. The cookie is assigned by the call before
        /// NotifyValueChanged compares against it.
        /// </summary>
        bool IComponentRunControl.Start()
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);

            // start EchosounderView
            if (_parentEchogram != null)
            {
                // check if set
                int result;
                object parameterValue;
                _parentEchogram.SubscribeEx1_r(EKText.ColorScaleMinString, this, out _colorMinCookie,
                    out parameterValue, out result);

                if (result == (int)EKResult.EK_NOERROR)
                    NotifyValueChanged(_colorMinCookie, parameterValue, 0, null);
                _parentEchogram.SubscribeEx1_r(EKText.ColorSpanString, this, out _colorSpanCookie,
                    out parameterValue, out result);
                if (result == (int)EKResult.EK_NOERROR)
                    NotifyValueChanged(_colorSpanCookie, parameterValue, 0, null);

                _parentEchogram.SubscribeEx1_r(EKText.ThresholdIndexString, this, out _thresholdCookie,
                    out parameterValue, out result);
                if (result == (int)EKResult.EK_NOERROR)
                    NotifyValueChanged(_thresholdCookie, parameterValue, 0, null);

                _parentEchogram.SubscribeEx1_r(EKText.UpwardLookingString, this, out _upwardCookie, out parameterValue, out result);
                if (result == (int)EKResult.EK_NOERROR)
                    NotifyValueChanged(_upwardCookie, parameterValue, 0, null);

                _parentEchogram.SubscribeEx1_r(EKText.EchogramTypeString, this, out _echogramTypeCookie, out parameterValue, out result);
                if (result == (int)EKResult.EK_NOERROR)
                    NotifyValueChanged(_echogramTypeCookie, parameterValue, 0, null);

                _parentEchogram.SubscribeEx1_r(EKText.SideScanSideString, this, out _sideScanSideCookie, out parameterValue, out result);
                if (result == (int)EKResult.EK_NOERROR)
                    NotifyValueChanged(_sideScanSideCookie, parameterValue, 0, null);
            }
            DebugLeaving(MethodBase.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// Closes only subscriptions with a nonzero cookie and zeroes each one, so calling Stop
        /// again closes nothing twice.
        /// </summary>
        bool IComponentRunControl.Stop()
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);
            if (_parentEchogram != null)
            {
                int result;
                // unsubscribe
                if (_colorMinCookie != 0)
                {
                    _parentEchogram.CloseSubscriptionEx_r(EKText.ColorScaleMinString, _colorMinCookie, out result);
                    _colorMinCookie = 0;
                }
                if (_colorSpanCookie != 0)
                {
                    _parentEchogram.CloseSubscriptionEx_r(EKText.ColorSpanString, _colorSpanCookie, out result);
                    _colorSpanCookie = 0;
                }
                if (_thresholdCookie != 0)
                {
                    _parentEchogram.CloseSubscriptionEx_r(EKText.ThresholdIndexString, _thresholdCookie, out result);
                    _thresholdCookie = 0;
                }
                if (_upwardCookie != 0)
                {
                    _parentEchogram.CloseSubscriptionEx_r(EKText.UpwardLookingString, _upwardCookie, out result);
                    _upwardCookie = 0;
                }
                if (_echogramTypeCookie != 0)
                {
                    _parentEchogram.CloseSubscriptionEx_r(EKText.EchogramTypeString, _echogramTypeCookie, out result);
                    _echogramTypeCookie = 0;
                }
                if (_sideScanSideCookie != 0)
                {
                    _parentEchogram.CloseSubscriptionEx_r(EKText.SideScanSideString, _sideScanSideCookie, out result);
                    _sideScanSideCookie = 0;
                }
            }
            DebugLeaving(MethodBase.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// Detaches from the palette and language manager and removes the event handlers, including
        /// SizeChanged from the constructor. It then drops the bitmaps and references, after which
        /// OnRender returns early because _bitmap is null.
        /// </summary>
        bool IComponentRunControl.ReleaseServices()
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);
            if (_paletteManager != null)
            {
                _paletteManager.Detach(this);
                _paletteManager = null;
            }
            // release from language change updates
            ILanguageManager languageManager = LocateService<ILanguageManager>();
            if (languageManager != null)
                languageManager.UnAdvice(this);

            ToolTipOpening -= ScopeView_ToolTipOpening;
            ToolTipClosing -= ScopeViewToolTipClosing;
            MouseMove -= ScopeViewMouseMove;
            SizeChanged -= ScopeView_SizeChanged;

            if (_bitmap != null)
                _bitmap.Dispose();
            _bitmap = null;
            _writableBitmap = null;
            _channelWindow = null;
            _parentEchogram = null;
            _parentWorld2View = null;
            _depthUnit = null;

            Integrator = null;
            ConfigStg = null;
            DebugLeaving(MethodBase.GetCurrentMethod().Name);
            return true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Sizes the bitmaps only if SizeChanged has not already done so, capping the row count at
        /// 1000; InitializeBitmaps raises any result below 2 to 2. It then installs the tooltip
        /// with a long show duration and hooks the tooltip and mouse handlers.
        /// </summary>
        private void ScopeView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_lineCount == 0)
            {
                // get the first cut on bitmap size from view size
                double ydiff = 0.5;
                System.Windows.Point p = PointToScreen(new System.Windows.Point(0, 0));
                ydiff = 1.0 - (p.Y % 1.0);
                if (ydiff > 0.9)
                    ydiff -= 1.0;
                _lineCount = (int)Math.Min(1000.0, ActualHeight - ConstDefines.TOPMARGIN);
                InitializeBitmaps(BITMAP_WIDTH, _lineCount);
            }
            // Placeholder content; ScopeView_ToolTipOpening clears it and BuildTooltip replaces
            // it.
            _scopeTooltip.Content = "Under construction";
            ToolTip = _scopeTooltip;
            ToolTipService.SetInitialShowDelay(this, 500);
            ToolTipService.SetShowDuration(this, 1000000);
            ToolTipService.SetBetweenShowDelay(this, 1000);
            ToolTipService.SetShowOnDisabled(this, true);
            ToolTipOpening += ScopeView_ToolTipOpening;
            ToolTipClosing += ScopeViewToolTipClosing;
            MouseMove += ScopeViewMouseMove;
        }

        private void ScopeViewToolTipClosing(object sender, ToolTipEventArgs e)
        {
            _toolTipActive = false;
        }

        /// <summary>
        /// Always stores the last mouse event so a later tooltip opening can anchor at that
        /// position. While the tooltip is open, it rebuilds the tooltip at the new point, first
        /// taking the anchor if the opening could not.
        /// </summary>
        private void ScopeViewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (_toolTipActive)
                {
                    System.Windows.Point p = e.GetPosition(this);
                    if (_ttJustOpen)
                    {
                        _tooltipPoint.X = p.X;
                        _tooltipPoint.Y = p.Y;
                        _ttJustOpen = false;
                    }

                    BuildTooltip(p);
                }
                _lastEventArgs = e;
            }
            catch (Exception e1)
            {
                MsgLog.LogDebugMessage("ScopeView exception constructing tooltip. " + e1.Message);
            }
        }

        /// <summary>
        /// Rebuilds at most once every 0.5 s: 5,000,000 FileTime units of 100 ns each. The
        /// timestamp is updated even when no World2View is available. The depth at the mouse pixel
        /// is shown as is for the surface scope and negated for the bottom scope.
        /// </summary>
        private void BuildTooltip(System.Windows.Point p)
        {
            try
            {
                long thisTime = DateTime.Now.ToFileTime();
                if ((thisTime - _lastTtUpdate) < 5000000) return;
                _lastTtUpdate = thisTime;
                if (_parentWorld2View == null)
                    return;
                int pingQuality;
                // Offsets relative to the anchor make the tooltip move with the mouse instead of
                // staying where it opened.
                _scopeTooltip.HorizontalOffset = p.X - _tooltipPoint.X;
                _scopeTooltip.VerticalOffset = p.Y - _tooltipPoint.Y;
                double dep = _parentWorld2View.Pixel2Depth(p.X, p.Y, 0, out pingQuality);
                if ((int)bottomExpansion == 0)
                    _scopeTooltip.Content = rangeRelativeSurface + ": " + ((IEngineeringUnitDisplayValue)_depthUnit).DisplayValueWithUnit(dep);
                else
                    _scopeTooltip.Content = rangeRelativeBottom + ": " + ((IEngineeringUnitDisplayValue)_depthUnit).DisplayValueWithUnit(-dep);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Exception in ScopeView:BuildTooltip. " + e.Message);
            }
        }

        /// <summary>
        /// Clears content and resets the transform. With a known mouse position it anchors there
        /// and builds at once, subject to the BuildTooltip throttle; otherwise it leaves anchoring
        /// to the next mouse move.
        /// </summary>
        private void ScopeView_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            try
            {
                _toolTipActive = true;
                _scopeTooltip.Content = "";
                _tooltipTrf.X = 0;
                _tooltipTrf.Y = 0;
                _scopeTooltip.RenderTransform = _tooltipTrf;
                if (_lastEventArgs != null)
                {
                    System.Windows.Point p = _lastEventArgs.GetPosition(this);
                    _tooltipPoint.X = p.X;
                    _tooltipPoint.Y = p.Y;
                    BuildTooltip(p);
                }
                else
                {
                    _ttJustOpen = true;
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Exception in ScopeView_ToolTipOpening, " + ex.Message);
            }
        }

        #endregion

        #region IWindowInfo Members

        public void GetWindowInfo(out object ppUnkWI)
        {
            ppUnkWI = _channelWindow;
        }

        public void SetWindowInfo(object pUnkWI)
        {
            _channelWindow = pUnkWI as IChannelWindowInfo;
        }

        #endregion

        #region IProcessedDataSubscriber Members

        /// <summary>
        /// Deserializes the ping structure and copies its samples into a fresh DATARESOLUTION-long
        /// array, so the queued UI-thread call holds its own data. Errors, such as a longer sample
        /// array, are logged and the ping is skipped. The resolution is passed as 0, so OnRender
        /// derives its scale from the bitmap size.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            try
            {
                StructEchogram st = (StructEchogram)RawSerializing.Deserialize(pBuf, typeof(StructEchogram));
                short[] inputData = new short[ConstDefines.DATARESOLUTION];
                st.EchogramElement.CopyTo(inputData, 0);

                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate
                    { ViewUpdated(inputData, 0); return null; }), null);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("ScopeView:Exception in NotifyDataChanged " + e.Message);
            }
        }

        /// <summary>
        /// Only stores the ping and requests a redraw; all drawing happens in OnRender on the UI
        /// thread.
        /// </summary>
        internal void ViewUpdated(short[] inputData, double resolution)
        {
            _pingData = inputData;
            _resolution = resolution;
            InvalidateVisual();
        }

        #endregion

        /// <summary>
        /// Redraws the whole scope from _pingData on every render, then copies the GDI+ pixels into
        /// the WriteableBitmap. Nothing is drawn until both bitmaps exist; with no ping yet, the
        /// bitmap is only cleared to the fill color.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            try
            {
                if (_bitmap == null || _writableBitmap == null || _penPalette == null)
                    return;
                Graphics gr;
                using (gr = Graphics.FromImage(_bitmap))
                {
                    gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    gr.Clear(_fillColor);
                    if (_pingData != null)
                    {
                        int xVal = 0;
                        // Spreads the full sample range over the bitmap rows, or over the columns
                        // in side-scan mode. With 500 rows the scale is (DATARESOLUTION - 1) /
                        // 500, so the top row reads sample 0 and the last row reads close to the
                        // final sample.
                        double scale = (ConstDefines.DATARESOLUTION - 1.0) / _bitmap.Height;
                        if (_echogramType == EKText.SideScanString)
                            scale = (ConstDefines.DATARESOLUTION - 1.0) / _bitmap.Width;
                        // did the echogram provide the resolution?
                        if (_resolution > 0)
                            scale = _resolution;

                        int width = _bitmap.Height;
                        if (_echogramType == EKText.SideScanString)
                            width = _bitmap.Width;

                        // Loops over rows in normal mode and over columns in side-scan mode.
                        for (int ix = 0; ix < width; ix++)
                        {
                            int sourceIndex = (int)(ix * scale);
                            // Upward-looking data and port-side side-scan data are mirrored, so
                            // index 0 reads the last sample.
                            if (_upwardLooking || (_echogramType == EKText.SideScanString && _sideScanSide == enumSideScanSide.eSss_Port))
                                sourceIndex = ConstDefines.DATARESOLUTION - sourceIndex - 1;
                            if (sourceIndex < _pingData.Length)
                            {
                                // Maps the sample in dB onto 64 color steps over the span. With
                                // colorMin -80, span 36 and a sample of -62 dB, (18 * 64 / 36)
                                // gives 32. Values at or below the threshold are not drawn, and
                                // anything above 63 is capped at 63.
                                xVal = (int)((_pingData[sourceIndex] * EchogramConstDefines.EK2DBWCONVERSION - _colorMin) * 64.0 / _colorSpan);
                                if (xVal > _threshold)
                                {
                                    if (xVal > 63)
                                        xVal = 63;
                                    Pen pen = _penPalette.Pen(xVal);
                                    int unusedIndex = ix;
                                    int usedIndex = ix;
                                    int Secondary = 0;
                                    int Primary = (_bitmap.Width * xVal) / 63;
                                    if (_echogramType == EKText.SideScanString)
                                    {
                                        Secondary = ix;
                                        Primary = ix;
                                        // Side-scan mode draws a vertical line in column ix from
                                        // the bottom edge up to Height - Height * xVal / 63; index
                                        // 32 with height 128 reaches y = 63.
                                        usedIndex = _bitmap.Height - (_bitmap.Height * xVal) / 63;
                                        unusedIndex = _bitmap.Height;
                                    }
                                    gr.DrawLine(pen, Secondary, unusedIndex, Primary, usedIndex);

                                }
                            }
                        }
                    }
                }

                // GDI+ Format32bppRgb and WPF Bgr32 share the same 4-byte BGRX layout, so the
                // locked rows are copied byte for byte using the GDI+ stride.
                Rectangle rect = new Rectangle(0, 0, _bitmap.Width, _bitmap.Height);
                System.Drawing.Imaging.BitmapData bmpData = _bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, _bitmap.PixelFormat);
                IntPtr pNative = bmpData.Scan0;
                int numbytes = bmpData.Stride * _bitmap.Height;
                _writableBitmap.WritePixels(new Int32Rect(0, 0, _bitmap.Width, _bitmap.Height), pNative, numbytes, bmpData.Stride);
                _bitmap.UnlockBits(bmpData);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("ScopeView:Exception in ViewUpdate " + e.Message);
            }
            base.OnRender(dc);
        }

        #region IParameterSubscriber Members

        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }

        /// <summary>
        /// Finds the changed parameter by comparing cookies. Each value is cast directly, so a
        /// value of another type throws, is logged, and leaves the field unchanged. Fields are
        /// written on the caller's thread, and the redraw is marshaled to the UI thread.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                if (lCookie == _colorMinCookie)
                {
                    _colorMin = (double)vPar;
                    Dispatcher.InvokeAsynchronouslyIfRequired(InvalidateVisual);
                }
                else if (lCookie == _colorSpanCookie)
                {
                    _colorSpan = (double)vPar;
                    // Spans below 3.0 fall back to 36, keeping the divisor in the color mapping
                    // away from zero and very small values.
                    if (_colorSpan < 3.0)
                        _colorSpan = 36.0;
                    Dispatcher.InvokeAsynchronouslyIfRequired(InvalidateVisual);
                }
                else if (lCookie == _thresholdCookie)
                {
                    _threshold = (int)vPar;
                    Dispatcher.InvokeAsynchronouslyIfRequired(InvalidateVisual);
                }
                else if (lCookie == _upwardCookie)
                {
                    _upwardLooking = (((int)vPar) == 1);
                    Dispatcher.InvokeAsynchronouslyIfRequired(InvalidateVisual);
                }
                else if (lCookie == _echogramTypeCookie)
                {
                    _echogramType = (string)vPar;
                    // Pens and background depend on the echogram type, so the palette is reloaded;
                    // RefreshPalette ends in a redraw. Bitmap dimensions only follow the new type
                    // on the next size change.
                    Dispatcher.InvokeAsynchronouslyIfRequired(RefreshPalette);
                }
                else if (lCookie == _sideScanSideCookie)
                {
                    _sideScanSide = (enumSideScanSide)vPar;
                    Dispatcher.InvokeAsynchronouslyIfRequired(InvalidateVisual);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("ScopeView:Exception in NotifyValueChanged " + e.Message);
            }
        }

        #endregion

        #region IParameterProvider Members

        /// <summary>
        /// Each member of this region forwards to paramProv, so the parameters other components see
        /// are the debug flag and bottomExpansion.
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

        public void FindParameter_r(string parameterName, out object parameter, out int result)
        {
            paramProv.FindParameter_r(parameterName, out parameter, out result);
        }

        /// <summary>
        /// Unlike the other forwarders, this one logs exceptions and reports them as result -3
        /// instead of letting them reach the caller.
        /// </summary>
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            try
            {
                paramProv.SetParameter_r(parameterName, parameterValue, out result);
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("ScopeView:Exception setting " + parameterName + " parameter", e, MessageType.Information);
                result = -3;
            }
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

        #region IPaletteObserver Members

        /// <summary>
        /// Color table entries hold red in the low byte, green in the next and blue in the third;
        /// 0x00336699 gives R 0x99, G 0x66, B 0x33. Entry 202 supplies the background, or palette
        /// index 254 from the manager in side-scan mode. The same color goes to the bitmap fill and
        /// the control Background. The table needs at least 203 entries, and _paletteManager must
        /// be set because GetRgbValues is called on it.
        /// </summary>
        public void NotifyPaletteChanged(int[] saColorTable)
        {
            _penPalette.SetPaletteFromColorTable(saColorTable, _echogramType);
            _fillColor = Color.FromArgb(saColorTable[202] & 0xff, (saColorTable[202] & 0xff00) / 0x100, (saColorTable[202] & 0xff0000) / 0x10000);
            System.Windows.Media.Color wpfColor = new System.Windows.Media.Color();
            wpfColor.R = (byte)(saColorTable[202] & 0xff);
            wpfColor.G = (byte)((saColorTable[202] & 0xff00) / 0x100);
            wpfColor.B = (byte)((saColorTable[202] & 0xff0000) / 0x10000);
            wpfColor.A = 0xff;
            int color = 0;
            _paletteManager.GetRgbValues(254, out color);
            if (_echogramType == EKText.SideScanString)
            {
                wpfColor.R = (byte)(color & 0xff);
                wpfColor.G = (byte)((color & 0xff00) / 0x100);
                wpfColor.B = (byte)((color & 0xff0000) / 0x10000);
                _fillColor = Color.FromArgb(color & 0xff, (color & 0xff00) / 0x100, (color & 0xff0000) / 0x10000);
            }
            Background = new System.Windows.Media.SolidColorBrush(wpfColor);
            InvalidateVisual();
        }

        #endregion

        #region IPersistStateDN Members

        /// <summary>
        /// Restores only the debug flag, using its current value as the default when storage has
        /// none; the result is always no error.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);
            result = (int)EK60Types.EK_NOERROR;

            // get initial parameters
            ParamStg InStg = new ParamStg(pUnkStateContext);
            if (InStg != null)
            {
                debug.Set(InStg.GetLongValue(ParameterText.General.DebugFlagString, (int)debug));
            }
         
            DebugLeaving(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Persists only the debug flag; bottomExpansion is not saved here.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            DebugEntering(MethodBase.GetCurrentMethod().Name);
            result = (int)EK60Types.EK_NOERROR;

            // save initial parameters
            ParamStg InStg = new ParamStg(pUnkStateContext);
            if (InStg != null)
            {
                InStg.SetLongValue(ParameterText.General.DebugFlagString, (int)debug);
            }


            DebugLeaving(MethodBase.GetCurrentMethod().Name);
        }

        #endregion

        /// <summary>
        /// Replaces both bitmaps with matching size and byte layout so OnRender can copy one into
        /// the other, and shows the new WPF bitmap in `image`. Heights below 2 are raised to 2.
        /// </summary>
        private void InitializeBitmaps(int width, int height)
        {
            height = Math.Max(2, height);
            _bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            _writableBitmap = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Bgr32, null);
            image.Source = _writableBitmap;
        }

        #region ILanguageUser

        /// <summary>
        /// Reloads the tooltip labels only when the sender is a language manager; an open tooltip
        /// shows the new text on its next rebuild.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            ILanguageManager lm = sender as ILanguageManager;
            if (lm != null)
            {
                rangeRelativeSurface = Properties.Resources.RangeRelativeSurface;
                rangeRelativeBottom = Properties.Resources.RangeRelativeBottom;
            }
        }
        #endregion
    }
}
