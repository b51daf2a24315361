/*
 * A WPF UserControl base for a pane that sits inside a parent Panel, can be dragged and resized
 * there, and raises close, rearrange, configure and topmost events for a host to handle.
 * OnApplyTemplate finds the named template parts, attaches their handlers, builds a ButtonBuilder
 * for each button and hooks the parent panel's SizeChanged, and Close detaches these again.
 * Dragging the PaneViewGrid moves the pane through Position, which writes Margin, and the Thumb
 * changes Width and Height. Both keep the pane inside the panel and switch PaneState to Free.
 * Position, size and subclass data go through LoadState_r and SaveState_r on a ParamStg, and
 * PaneOpacity follows a transparency parameter once the protected Initialize has subscribed it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Names that OnApplyTemplate and Close look up with GetTemplateChild; a handler is attached or
    /// detached only for a part that is found with the expected type.
    /// </summary>
    [TemplatePart(Name = "CloseButton", Type = typeof(Button))]
    [TemplatePart(Name = "ReArrangeButton", Type = typeof(Button))]
    [TemplatePart(Name = "ConfigureButton", Type = typeof(Button))]
    [TemplatePart(Name = "PaneViewGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "Thumb", Type = typeof(Grid))]
    [TemplatePart(Name = "Title", Type = typeof(TextBlock))]
    public class PaneViewBase : UserControl, INotifyPropertyChanged, IDisposable, IPersistStateDN, IPaneViewBase
    {
        #region <Private members>
        /// <summary>
        /// Set by the constructors and by the public Initialize, and passed to each ButtonBuilder
        /// in OnApplyTemplate; it is null after the parameterless constructor.
        /// </summary>
        private IServiceProvider _serviceProvider;
        private ButtonBuilder closeButtonBuilder;
        private ButtonBuilder reArrangeButtonBuilder;
        private ButtonBuilder configureButtonBuilder;
        private Grid paneViewGrid;
       
        /// <summary>
        /// True from a left press on PaneViewGrid until the release; MouseMove moves the pane only
        /// while it is set.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Parent panel taken in OnApplyTemplate; dragging and resizing do nothing while it is
        /// null.
        /// </summary>
        private Panel panel;
        /// <summary>
        /// Where the mouse was inside the pane at the press; MouseMove subtracts it so the grabbed
        /// point stays under the cursor.
        /// </summary>
        private Point pointRelativePane;
        
        private TextBlock title;
        /// <summary>
        /// Proxy for the "WindowManager/PaneTransparency" parameter; only the protected
        /// Initialize(IServiceProvider) subscribes it, and Close unsubscribes it.
        /// </summary>
        readonly DoubleParameterProxy _paneTransparency = new DoubleParameterProxy();
        private double _paneOpacity = 0.5;
        /// <summary>
        /// Keeps a title set before the template exists, so OnApplyTemplate can copy it into the
        /// Title TextBlock.
        /// </summary>
        private string startTitle = "";
        private Point position = new Point(0, 0);
        /// <summary>
        /// Set by LoadState_r right after it assigns Position; the next Position assignment is then
        /// discarded once and clears the flag.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Used by ApplyDefaultSize and as the size fallback in LoadState_r.
        /// </summary>
        private Size defaultSize = new Size(220, 120);
        private PaneState paneState;
        /// <summary>
        /// Stored so that the value can be applied to the configure button builder, which only
        /// exists after OnApplyTemplate.
        /// </summary>
        private Visibility configureButtonVisibility = Visibility.Collapsed;
        #endregion
        #region <Public functions>

        public PaneViewBase(IServiceProvider serviceProvider)
        {
            InitializeConstructor(serviceProvider);
        }

        /// <summary>
        /// PaneState is set through its property so ApplyDefaultSize runs: a new pane gets Height
        /// 120, Width 220, MinHeight 60 and MinWidth 110.
        /// </summary>
        private void InitializeConstructor(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider; // Keep a reference to the services
            PaneState = PaneState.Docked;
        }

        public PaneViewBase()
        {
            InitializeConstructor(null);
        }

        #endregion

        #region <Public interface routines>
        /// <summary>
        /// Self initialize special stuff
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="serviceProvider"></param>
        /// <param name="otherObjects"></param>
        public virtual void Initialize(string channel, IServiceProvider serviceProvider, params object[] otherObjects)
        {
            // Only replaces the stored provider; channel and otherObjects are not used here, and
            // the transparency subscription happens in the protected Initialize overload instead.
            _serviceProvider = serviceProvider; // Keep a reference to the services
        }
        /// <summary>
        /// Each event is raised with this pane as argument and only when it has subscribers.
        /// </summary>
        public event SetTopmost OnSetTopmost;
        public event ClosePane OnClosePane;
        public event ReArrangePane OnReArrangePane;
        public event ConfigurePane OnConfigurePane;

        public Boolean BottomAsSource { get; set; }       

        public string Title
        {
            // Before the template is applied the getter returns "" even if a title was set; the
            // value is kept in startTitle.
            get { return title != null ? title.Text : "";}
            set
            {
                if(title != null)
                    title.Text = value;
                startTitle = value;
            }
        }

        public Panel Parent
        {
            get
            {
                // Hides FrameworkElement.Parent with a direct cast, so a parent that is not a
                // Panel throws InvalidCastException; no parent gives null.
                return (Panel)base.Parent;
            }
        }

        public Point Position
        {
            get { return position; }
            // The position is expressed as the left and top Margin, with right and bottom set to
            // 0.
            set 
            {
                if (!loaded)
                {
                    position = value;
                    Margin = new Thickness(position.X, position.Y, 0, 0);
                }
                else
                    loaded = false;
            }
        }

        public bool MultipleInstances { get; set; }

        public string PaneId
        {
            get; set;
        }

        public Size DefaultSize
        {
            get { return defaultSize; }
            // Setting it reapplies the docked size and the minimum size at once.
            set
            {
                defaultSize = value;
                ApplyDefaultSize();
            }
        }

        public PaneState PaneState
        {
            get { return paneState; }
            // Every assignment runs ApplyDefaultSize, even with an unchanged value: Docked resets
            // Height and Width, Free only resets the minimums. Drag and resize set Free on each
            // step.
            set
            {
                paneState = value;
                ApplyDefaultSize();
            }
        }

        /// <summary>
        /// Example: DefaultSize 100x80 while Docked gives Height 110, Width 130, MinHeight 40 and
        /// MinWidth 50.
        /// </summary>
        private void ApplyDefaultSize()
        {
            if (PaneState == PaneState.Docked)
            {
                Height = Math.Max(110, DefaultSize.Height);
                Width = Math.Max(130, DefaultSize.Width);
            }
            MinHeight = DefaultSize.Height/2;
            MinWidth = DefaultSize.Width/2;
        }
        #endregion
        #region <WPF stuff>

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button closeButton = GetChildControl("CloseButton") as Button;
            if (closeButton != null)
                closeButton.Click += closeButton_Click;
            Button reArrangeButton = GetChildControl("ReArrangeButton") as Button;
            if (reArrangeButton != null)
                reArrangeButton.Click += reArrangeButton_Click;
            Button configureButton = GetChildControl("ConfigureButton") as Button;
            if (configureButton != null)
                configureButton.Click += configureButton_Click;
            paneViewGrid = GetChildControl("PaneViewGrid") as Grid;
            if (paneViewGrid != null)
            {
                paneViewGrid.MouseLeftButtonDown += paneViewGrid_MouseLeftButtonDown;
                paneViewGrid.MouseLeftButtonUp += paneViewGrid_MouseLeftButtonUp;
                paneViewGrid.MouseMove += paneViewGrid_MouseMove;
            }
            Thumb thumb = GetChildControl("Thumb") as Thumb;
            if (thumb != null)
                thumb.DragDelta += thumb_DragDelta;
            title = GetChildControl("Title") as TextBlock;
            if (title != null)
                title.Text = startTitle;

            // All three builders get the same screen-relative size and their normal and disabled
            // icon keys; they are created whether or not the button was found.
            closeButtonBuilder = new ButtonBuilder(_serviceProvider, closeButton, WpfScreenMeasure.Dimension(0.023), "PaneIconCloseNormal", "PaneIconCloseDisabled", 1.0);
            reArrangeButtonBuilder = new ButtonBuilder(_serviceProvider, reArrangeButton, WpfScreenMeasure.Dimension(0.023), "PaneIconReArrangeNormal", "PaneIconReArrangeDisabled", 1.0);
            configureButtonBuilder = new ButtonBuilder(_serviceProvider, configureButton, WpfScreenMeasure.Dimension(0.023), "PaneIconConfigureNormal", "PaneIconConfigureDisabled", 1.0);

            // Applies a visibility that may have been set before the builder existed.
            configureButtonBuilder.Visibility = ConfigureButtonVisibility;

            // Clipping hides any part of the pane outside the panel, and SizeChanged pulls the
            // pane back in when the panel shrinks.
            panel = this.Parent;
            if (panel != null)
            {
                panel.ClipToBounds = true;
                if (panel != null)
                {
                    panel.SizeChanged += parentPanel_SizeChanged;
                }
            }
        }

        /// <summary>
        /// Raises the event only while Docked, whereas the rearrange button first forces Docked and
        /// then raises it.
        /// </summary>
        public void ReArrange()
        {
            if (PaneState == PaneState.Docked)
                if (OnReArrangePane != null)
                    OnReArrangePane(this);
        }
        private void parentPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: Margin.Left 300 with ActualWidth 200 and a new panel width 400 gives 500 >
            // 400, so Left becomes 200; with a width of 150 it becomes max(0, -50) = 0. Margin is
            // set directly, so the position field keeps its old value.
            Thickness thickness = new Thickness(Margin.Left, Margin.Top, 0, 0);
            if (Margin.Left + ActualWidth > e.NewSize.Width)
                thickness.Left = Math.Max(0, e.NewSize.Width - ActualWidth);
            if (Margin.Top + ActualHeight > e.NewSize.Height)
                thickness.Top = Math.Max(0, e.NewSize.Height - ActualHeight);
            Margin = thickness;
        }
        private void thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (panel != null)
            {
                // The pane may shrink only while it is above its minimum, but it can always grow.
                // The growth is capped at the panel edge: with panel width 800, Margin.Left 650,
                // ActualWidth 100 and a change of +100, Width is min(200, 150) = 150.
                if (ActualWidth > MinWidth || e.HorizontalChange > 0)
                {
                    Width = Math.Min(ActualWidth + e.HorizontalChange, panel.ActualWidth - Margin.Left);
                    PaneState = PaneState.Free;
                }
                if (ActualHeight > MinHeight || e.VerticalChange > 0)
                {
                    Height = Math.Min(ActualHeight + e.VerticalChange, panel.ActualHeight - Margin.Top);
                    PaneState = PaneState.Free;
                }
            }
        }
        private void paneViewGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                var pointRelativeParent = e.MouseDevice.GetPosition(panel);

                // New top-left equals the mouse in panel coordinates minus the grab offset, then
                // it is clamped. Example: panel width 500, pane width 200, mouse at 450 and grab
                // offset 20 give x = 430; 630 > 500, so x becomes 300. If the pane is wider than
                // the panel, x ends at 0.
                var x = Math.Max(0, pointRelativeParent.X - pointRelativePane.X);
                var y = Math.Max(0, pointRelativeParent.Y - pointRelativePane.Y);

                if (x + ActualWidth > panel.ActualWidth)
                    x -= x + ActualWidth - panel.ActualWidth;
                if (y + ActualHeight > panel.ActualHeight)
                    y -= y + ActualHeight - panel.ActualHeight;
                if (x < 0)
                    x = 0;
                if (y < 0)
                    y = 0;

                // Goes through the Position setter, so the first move after LoadState_r is
                // discarded by the loaded flag.
                Position = new Point(x, y);
                PaneState = PaneState.Free;
            }
        }

        private void paneViewGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragging)
            {
                isDragging = false;
                // Releases the capture taken on the press and restores the arrow cursor.
                Mouse.Capture(null);
                Cursor = Cursors.Arrow;
            }
        }

        private void paneViewGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (panel != null)
            {
                // The Help cursor marks a drag in progress. The grid then captures the mouse so
                // that moves and the release still arrive when the pointer leaves the pane.
                Cursor = Cursors.Help;
                isDragging = true;
                pointRelativePane = e.GetPosition(this);
                // Lets the host bring this pane to the front before the drag starts.
                if (OnSetTopmost != null)
                    OnSetTopmost(this);
                Mouse.Capture(paneViewGrid);
            }
        }

        void configureButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnConfigurePane != null)
                OnConfigurePane(this);
        }
        void reArrangeButton_Click(object sender, RoutedEventArgs e)
        {
            PaneState = PaneState.Docked;
            if (OnReArrangePane != null)
                OnReArrangePane(this);
        }
        void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // The host is told first; Close then detaches the handlers and unsubscribes the
            // transparency parameter.
            if (OnClosePane != null)
                OnClosePane(this);

            Close();
        }

        /// <summary>
        /// Returns null before the template is applied or when the part name is absent.
        /// </summary>
        DependencyObject GetChildControl(string ctrlName)
        {
            return GetTemplateChild(ctrlName);
        }

        public Visibility ConfigureButtonVisibility
        {
            get { return configureButtonVisibility; }
            set
            {
                // Safe to set before OnApplyTemplate; the builder picks up the stored value when
                // it is created.
                configureButtonVisibility = value;
                if (configureButtonBuilder != null)
                    configureButtonBuilder.Visibility = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for bindings, for example on PaneOpacity.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        #region <Private interface routines>

        /// <summary>
        /// Calls GetService directly, so serviceProvider must not be null. The handler and
        /// DataSource are set before Subscribe so that notifications after subscribing are handled.
        /// </summary>
        protected void Initialize(IServiceProvider serviceProvider)
        {
            MsgLog.Initialize(serviceProvider.GetService(typeof(IStatusMessageSink3)));
            _paneTransparency.Server = serviceProvider.GetService(typeof(IParameterServerDN));
            _paneTransparency.Initialize("WindowManager/PaneTransparency");
            _paneTransparency.ValueChangeEvent += PaneTransparency_ValueChangeEvent;
            _paneTransparency.DataSource = "Local";
            _paneTransparency.Subscribe();
        }

        private void PaneTransparency_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only changes that did not originate locally are applied. The value is a transparency
            // percentage: 30 gives an opacity of 1 - 30/100 = 0.7.
            if (!args.IsLocalChange)
            {
                PaneOpacity = 1 - Convert.ToDouble(args.parameterValue)/100;
            }
        }

        public Double PaneOpacity
        {
            get { return _paneOpacity; }
            set
            {
                _paneOpacity = value;
                Notify("PaneOpacity");
            }
        }

        /// <summary>
        /// Detaches what OnApplyTemplate attached and drops the button builders. It is reached from
        /// the close button and from Dispose, so it can run more than once.
        /// </summary>
        protected virtual void Close()
        {
            _paneTransparency.Unsubscribe();

            Button closeButton = GetChildControl("CloseButton") as Button;
            if (closeButton != null)
                closeButton.Click -= closeButton_Click;
            Button reArrangeButton = GetChildControl("ReArrangeButton") as Button;
            if (reArrangeButton != null)
                reArrangeButton.Click -= reArrangeButton_Click;
            Button configureButton = GetChildControl("ConfigureButton") as Button;
            if (configureButton != null)
                configureButton.Click -= configureButton_Click;
            if (paneViewGrid != null)
            {
                paneViewGrid.MouseLeftButtonDown -= paneViewGrid_MouseLeftButtonDown;
                paneViewGrid.MouseLeftButtonUp -= paneViewGrid_MouseLeftButtonUp;
                paneViewGrid.MouseMove -= paneViewGrid_MouseMove;
                paneViewGrid = null;
            }
            Thumb thumb = GetChildControl("Thumb") as Thumb;
            if (thumb != null)
                thumb.DragDelta -= thumb_DragDelta;
            closeButtonBuilder = null;
            reArrangeButtonBuilder = null;
            configureButtonBuilder = null;

            if (panel != null)
            {
                panel.SizeChanged -= parentPanel_SizeChanged;
            }
        }

        /// <summary>
        /// Used by framework to dispose object
        /// </summary>
        public void Dispose()
        {
            // Disposes the DataContext only when it is a PaneViewViewModel, then closes the pane.
            PaneViewViewModel viewModel = DataContext as PaneViewViewModel;

            if (viewModel != null)
                viewModel.Dispose();
            Close();
        }
        #endregion
        #region <Persitent state>
        /// <summary>
        /// Load state
        /// </summary>
        /// <param name="pUnkStateContext"></param>
        /// <param name="persistStateFlag"></param>
        /// <param name="pIUnkClientsEnum"></param>
        /// <param name="result"></param>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // A missing context is reported as -2 before anything is read.
            if (pUnkStateContext == null)
            {
                result = -2;
                return;
            }
            result = 0;
            try
            {

                // Only a clear bit 0 means load; when the bit is set, nothing is read and result
                // stays 0.
                if ((1 & persistStateFlag) == 0) // Load
                {
                    ParamStg rootState = new ParamStg(pUnkStateContext);
                    if (!rootState.IsOk)
                    {
                        result = -2;
                        return;
                    }
                    Position = new Point(rootState.GetDoubleValue("Left", Position.X),
                                                           rootState.GetDoubleValue("Top", Position.Y));
                    // Set after Position, so the next Position assignment is ignored once.
                    loaded = true;
                    // Stored sizes are applied as they are, without the docked floors; missing
                    // entries fall back to DefaultSize.
                    Height = rootState.GetDoubleValue("Height", DefaultSize.Height);
                    Width = rootState.GetDoubleValue("Width", DefaultSize.Width);

                    // Subclasses read their own values and return the final result code, which
                    // starts at 0.
                    result = OnLoadState(rootState, result);
                }
            }
            catch (Exception e)
            {
                // Any exception during loading, including one from a subclass, gives -3 and a
                // debug log entry.
                result = -3;
                MsgLog.LogDebugMessage("PaneViewBase: Exception in LoadState: " + e.Message);
            }
        }
        protected virtual int OnLoadState(ParamStg rootState, int result)
        {
            return result;
        }

        /// <summary>
        /// Save state
        /// </summary>
        /// <param name="pUnkStateContext"></param>
        /// <param name="persistStateFlag"></param>
        /// <param name="pIUnkClientsEnum"></param>
        /// <param name="result"></param>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // There is no null check here; SaveState writes only when the ParamStg reports IsOk.
            result = 0;
            try
            {
                SaveState(new ParamStg(pUnkStateContext));
            }
            catch (Exception e)
            {
                result = -3;
                MsgLog.LogDebugMessage("PaneViewBase: Exception in SaveState:" + e.Message);
            }
        }

        private void SaveState(ParamStg rootState)
        {
            if (rootState.IsOk)
            {
                rootState.SetDoubleValue("Left", Position.X);
                rootState.SetDoubleValue("Top", Position.Y);
                // Size is saved only when ActualHeight exceeds 10, for example not while the pane
                // has never been laid out (0).
                if(ActualHeight > 10)
                {
                    rootState.SetDoubleValue("Height", ActualHeight);
                    rootState.SetDoubleValue("Width", ActualWidth);
                }
                // The return value is ignored, so SaveState_r reports 0 unless an exception
                // occurs.
                OnSaveState(rootState, 0);
            }
        }
        protected virtual int OnSaveState(ParamStg rootState, int result)
        {
            return result;
        }
        #endregion

        /// <summary>
        /// Explicit IPaneViewBase members forward to the FrameworkElement DataContext and
        /// Visibility.
        /// </summary>
        object IPaneViewBase.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        Visibility IPaneViewBase.Visibility
        {
            get { return Visibility; }
            set { Visibility = value; }
        }
    }
}
