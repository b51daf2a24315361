using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;

using NLog.Config;
using NLog;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;

using Lornevia.MenuManagement;
using Lornevia.CommonAndInterfaces.Interop.DebugManager;
using Lornevia.ScreenManagement.WindowManager.Replay_Line;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility.StructuredStorage;
using Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities;
using MessageType = Lornevia.CommonAndInterfaces.ManagedInterfaces.MessageType;

namespace Lornevia.ScreenManagement.WindowManager
{

    public partial class MainFrame : IComponentInfo, IComponentRunControl, IParameterProviderDN, ILanguageUser, IPersistStateDN, ISkinUser, IWindowManager2, IDataSourceObserver
    {

        #region members
        #region private XmlNode members
        /// <summary> Xml node for MenuControl </summary>
        private XmlNode _nodeMenuControl;
        /// <summary> Xml node for TopLine </summary>
        private XmlNode _nodeTopLine;
        /// <summary> Xml node for BottomLine </summary>
        private XmlNode _nodeBottomLine;
        #endregion

        #region private structured parameter storage
        /// <summary> Persist state storage </summary>
        private ParamStg _rootState;
        /// <summary> Persist state storage </summary>
        private ParamStg _rootDefaultState;
        #endregion

        #region private other
        /// <summary> Skin manager member </summary>
        private ISkinManager _skinManager;
        /// <summary> Language manager </summary>
        private ILanguageManager _languageManager;
        readonly List<ISkinUser> _skinUsers = new List<ISkinUser>(5);
        /// <summary> Component container member </summary>
        private IComponentContainer _componentContainer;
        /// <summary> Debug Manager member </summary>
        private IDebugManager _debugManager;
        ///<summary>Window properties </summary>
        private readonly WindowProperties _windowProperties;
        /// <summary> Hold handle to the mode control </summary>
        private UserControl _modeControl;
        /// <summary> Hold handle to the object that facilitates the menu system </summary>
        private IMenuSystem _menuSystem;
        /// <summary> Hold handle to the top bar object </summary>
        private IMenu _topBar;
        /// <summary> Hold handle to the bootom bar object </summary>
        private IMenu _bottomBar;
        /// <summary> Replacement system cursor </summary>
        private SystemCursor _systemCursor;
        /// <summary> Additional info controls  </summary>
        private readonly List<RunControlWrapper> _objectInfoControls = new List<RunControlWrapper>(5);
        #endregion

        #region other members
        /// <summary> Normalized window position </summary>
        private readonly WindowPosition _normalizedWindowPosition;
        /// <summary> Own parameter support </summary>
        readonly ParameterProvider _paramProv = new ParameterProvider();

        /// <summary> own proxy set </summary>
        ParameterProxySet _paramSet;

        /// <summary> Operation mode parameter proxy </summary>
        readonly StringParameterProxy _parameterOperationMode = new StringParameterProxy();

        /// <summary> Debug output of debug messages enabler </summary>
        readonly IntParameter _debug = new IntParameter();
        /// <summary> Snapshot requested </summary>
        readonly BoolParameter _createSnapShot = new BoolParameter();
        /// <summary> Snapshot requested </summary>
        readonly BoolParameter _openSnapShotFolder = new BoolParameter();
        ///<summary> Snapshot folder </summary>
        readonly StringParameter _snapShotFolder = new StringParameter();
        ///<summary> Snapshot class</summary>
        readonly SnapShot _snapShot = new SnapShot();

        /// <summary> MenuRight member </summary>
        readonly BoolParameter _menuRight = new BoolParameter();
        /// <summary> MenuPinned member </summary>
        readonly BoolParameter _menuPinned = new BoolParameter();
        /// <summary> PushedFunctionKey member </summary>
        readonly StringParameter _pushedFunctionKey = new StringParameter();

        /// <summary>
        /// SA Workspace. This could have been put away in its own file, but this will only be relevant
        /// if we have multiple workspaces in the code, so it will be OK to let it remain here for the moment
        /// </summary>
        readonly StringParameter _workspaceState = new StringParameter();
        readonly BoolParameter _workspaceZoomView = new BoolParameter();
        readonly BoolParameter _workspaceVerticalSliceView = new BoolParameter();
        readonly StringParameter _workspaceName = new StringParameter();

        /// <summary> _operationControlSubscriber </summary>
        private OperationControlSubscriber _operationControlSubscriber = new OperationControlSubscriber();

        /// <summary>
        /// MenuShown position member
        /// </summary>
        private readonly BoolParameter _menuShownRight = new BoolParameter();
        /// <summary> Component margin, to keep parts of object within operator sight at all time</summary>
        private const int HorizontalMargin = 10;
        /// <summary> Persist state flag requesting the default state </summary>
        private const int PersistStateLoadDefault = 1;
        /// <summary> The menu left on delay </summary>
        private int _msMenuLeftOnDelay;
        /// <summary> The menu right on delay </summary>
        private int _msMenuRightOnDelay;
        /// <summary> The menu off delay </summary>
        private int _msMenuOffDelay = 3000;
        /// <summary> MousePos will track where the mouse is </summary>
        private ScreenPosition _mouseInScreenPosition = ScreenPosition.Center;
        /// <summary>
        /// previous mouse position.
        /// </summary>
        private Point _previousMousePoint = new Point(10, 10);
        /// <summary> Is application shutting down? </summary>
        private bool _isStopping;
        /// <summary> Fade menu Timer </summary>
        private readonly DispatcherTimer _menuTimer = new DispatcherTimer();
        /// <summary> 
        /// Holds all of the objects that need to be enumerated, so that they can be tracked down 
        /// and turned into wcf data services
        /// </summary>
        private readonly ArrayList _enumObjects = new ArrayList();

        /// <summary> HOlds ref to formLauncher</summary>
        private FormLauncher _formLauncher;

        /// <summary> Access to WindowManagerState </summary>
        private IHierarchicalParameterStg _windowManagerStateStorage;

        /// <summary> An object that will construct and initialize all our MEF parts </summary>
        private MefBootstrapper _mefBootstrapper;

        /// <summary> Holds the configuration settings used at init</summary>
        private ParamStg _rootConfiguration;

        private List<string> _mefComponentNamesList;
        /// <summary> The encpath used for S57 </summary>
        private string _encPath;
        /// <summary> The timeout value used for ping</summary>
        #endregion
        private int _pingTimeoutValue;

        /// <summary> Old Xml data from original ProductFeatures.Xml </summary>
        private string _encItemsXml = string.Empty;

        private string _screenDumpFolder = "ScreenDumps";

        enum ScreenPosition
        {
            Left,
            Right,
            Center
        }

        /// <summary> Column constants </summary>
        static class OurGrid
        {
            public const int ColumnLeftMenu = 0;
            public const int ColumnWindow = 1;
            public const int ColumnRightMenu = 2;
        }
        #endregion

        #region bootstrap imports
        /// <summary> Import the application's view model locator </summary>
        [Import(typeof(IViewModelLocator))]
        public IViewModelLocator ViewModelLocator
        {
            get
            {
                return (IViewModelLocator)Application.Current.Resources["ViewModelLocator"];
            }
            set
            {
                Application.Current.Resources["ViewModelLocator"] = value;
            }
        }

        /// <summary> Import the layer view model locator </summary>
        [Import(typeof(ILayerViewModelLocator))]
        public ILayerViewModelLocator LayerViewModelLocator
        {
            get
            {
                return (ILayerViewModelLocator)Application.Current.Resources["LayerViewModelLocator"];
            }
            set
            {
                Application.Current.Resources["LayerViewModelLocator"] = value;
            }
        }

        /// <summary> Import the view manager </summary>
        [Import(typeof(IRegionNavigationService), AllowDefault = true)]
        public IRegionNavigationService ViewManager { get; set; }

        /// <summary>
        /// Import the player control viewmodel (the seek dial)
        /// </summary>
        [Import(typeof(IPlayerControlViewModel))]
        public IPlayerControlViewModel PlayerControlViewModel { get; set; }

        [Import(typeof(IMenuAdministrator), AllowDefault = true)]
        public IMenuAdministrator MenuAdministrator { get; set; }

        /// <summary>
        /// Import the FunctionKeyHandler
        /// </summary>
        [Import(typeof(IFunctionKeyHandler), AllowDefault = true)]
        public IFunctionKeyHandler FunctionKeyHandler { get; set; }
        #endregion

        #region properties
        /// <summary> The top bar </summary>
        public ITopBar TopBar
        {
            get { return _topBar as ITopBar; }
        }

        /// <summary> The menu system </summary>
        public IMenuSystem MenuSystem
        {
            get { return _menuSystem; }
        }

        /// <summary> Dispatcher of the main window </summary>
        public Dispatcher MainWindowDispatcher
        {
            get { return Dispatcher; }
        }

        /// <summary> The encpath used for S57 </summary>
        public string EncPath
        {
            get { return _encPath; }
        }

        /// <summary> Chart items as xml </summary>
        public string EncItemsXml
        {
            get { return _encItemsXml; }
        }

        /// <summary> The timeout value used for ping </summary>
        public int PingTimeoutValue
        {
            get { return _pingTimeoutValue; }
            private set { _pingTimeoutValue = value; }
        }

        /// <summary> The view control repository of the view manager, if any </summary>
        public IViewControlRepository ViewControlRepository
        {
            get
            {
                var viewManager = ViewManager as IViewManager;
                if (null == viewManager)
                {
                    return null;
                }
                return viewManager.ViewControlRepository;
            }
        }

        /// <summary> The bottom bar </summary>
        public IBottomBarModes BottomBar
        {
            get { return _bottomBar as IBottomBarModes; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the main frame. Just initializes the windowsmanager and window size and subscription for monitors
        /// </summary>
        public MainFrame()
        {
            InitializeComponent();

            // running as wpf
            Progress.IsWpf = true;

            // Initialize your timer
            _menuTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            _menuTimer.Tick += MenuTimerTick;

            // Set the DataContext to indicate who the binding path is relative to
            _windowProperties = new WindowProperties(_paramProv);

            gridEchogram.LayoutUpdated += GridEchogramLayoutUpdated;

            DataContext = _windowProperties;

            // Add window debug and 'create snapshot" commands
            _paramProv.Add(_debug.Initialize("Debug", "Enable output of debug messages", 0));
            _paramProv.Add(_createSnapShot.Initialize("CreateSnapShot", "Create a snapshot of the application screen on file", false));
            _paramProv.Add(_snapShotFolder.Initialize("SnapShotFolder", "Relative path for snapshot image files", ""));
            _paramProv.Add(_pushedFunctionKey.Initialize("PushedFunctionKey", "Last Function Key pushed", ""));
            _paramProv.Add(_openSnapShotFolder.Initialize("OpenSnapShotFolder", "Open folder to view and administrate snapshots", false));

            // Add menu parameters
            _paramProv.Add(_menuRight.Initialize("MenuRight", "Position of pinned menu: right (true), left (false)", true));
            _paramProv.Add(_menuShownRight.Initialize("MenuShownRight", "Position of shown menu: right (true), left (false)", true));
            _paramProv.Add(_menuPinned.Initialize("MenuPinned", "Menu locked on screen (not floating)", true));

            // Add SA Workspace
            _paramProv.Add(_workspaceState.Initialize("WorkspaceState", "SaWorkspace modes: MaximizeNone, MaximizeUpperLeft, MaximizeUpperRight, MaximizeLowerLeft, MaximizeLowerRight", "MaximizeNone"));
            _paramProv.Add(_workspaceZoomView.Initialize("WorkspaceZoomView", "SaWorkspace Zoom view visible", false));
            _paramProv.Add(_workspaceVerticalSliceView.Initialize("WorkspaceVerticalSliceView", "SaWorkspace VerticalSlice view visible", false));

            // Make sure we hook up a value changed event to workspace name
            _paramProv.Add(_workspaceName.Initialize("WorkspaceName", "Switch to workspace name='WorkspaceName'", ""));
            _workspaceName.ParameterValueChanged += OnWorkspaceNameChanged;

            // Instantiate the support for the normalized window position
            _normalizedWindowPosition = new WindowPosition(this);

            // Subscribe for size changes
            SizeChanged += MainFrame_SizeChanged;

            // Load the NLog configuration file, if present.
            string allUserDocumentPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The NLog config path depends on the entry assembly name.
            string appReferenceName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);

            string nlogFile = Path.Combine(allUserDocumentPath, "Lornevia", appReferenceName, @"ConfigSettings\NLog.config");
            if (File.Exists(nlogFile))
            {
                try
                {
                    LoggingConfiguration nlogConfig = new XmlLoggingConfiguration(nlogFile);
                    // Apply config  
                    LogManager.Configuration = nlogConfig;
                }
                catch (Exception ex)
                {
                    // A bad config is logged and the default logging stays.
                    MsgLog.LogErrorMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Create a user control from an assembly and add it to the given panel
        /// </summary>
        /// <param name="assemblyName">Path of the assembly</param>
        /// <param name="namespaceUserControl">Full type name of the user control</param>
        /// <param name="panel">The panel to host the control</param>
        /// <returns>The created control, or null</returns>
        private static UserControl AddUserControl(string assemblyName, string namespaceUserControl, Panel panel)
        {
            var userControl = Instantiator.CreateInstance<UserControl>(assemblyName, namespaceUserControl);
            if (null != userControl)
            {
                panel.Children.Add(userControl);
                return userControl;
            }
            return null;
        }

        /// <summary>
        /// Keep the mode control sized to the echogram grid
        /// </summary>
        private void GridEchogramLayoutUpdated(object sender, EventArgs e)
        {
            if (null != _modeControl)
            {
                _modeControl.Width = gridEchogram.ColumnDefinitions[0].ActualWidth;
                _modeControl.Height = gridEchogram.RowDefinitions[0].ActualHeight;
            }
        }

        /// <summary>
        /// Create skin palette from scratch
        /// </summary>
        private void SetSkin()
        {
            _windowProperties.BackgroundBrush = new SolidColorBrush(ConvertToWpfColor(_skinManager.BackgroundColor));
        }

        /// <summary> Convert a System.Drawing color to a WPF color </summary>
        /// <param name="oldColor"> The old color. </param>
        /// <returns> A Color. </returns>
        private static Color ConvertToWpfColor(System.Drawing.Color oldColor)
        {
            return new Color
            {
                R = oldColor.R,
                G = oldColor.G,
                B = oldColor.B, 
                A = oldColor.A
            };
        }

        /// <summary>
        /// Parameter changed event. This is used to mimic the 
        /// Sa workspace layout found on the Infotainment units
        /// </summary>
        /// <param name="sender">The originator</param>
        /// <param name="args">Value changed event parameters</param>
        private void ParameterOperationModeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (null == args.parameterValue)
            {
                return;
            }

            var operationMode = args.parameterValue as string;
            // Only the replay mode shows the replay line; any other string hides it.
            if (operationMode == ParameterText.SounderOperation.ReplayString)
            {
                ShowReplayLine(true);
            }
            else
            {
                ShowReplayLine(false);
            }
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            var fkeys = new List<Key>
            {
                Key.F1,
                Key.F2,
                Key.F3,
                Key.F4,
                Key.F5,
                Key.F6,
                Key.F7,
                Key.F8,
                Key.F9,
                Key.F10,
                Key.F11,
                Key.F12
            };

            // Function keys are consumed and recorded; F5 also opens the unit dialog.
            if (fkeys.Contains(e.Key))
            {
                // Launch UnitDialog
                if (e.Key.Equals(Key.F5)) 
                {
                    FormLauncher.Launch(ApplicationProperties.ApplicationBinPath + @"\CommonWpfForms.dll", "Lornevia.FormsAndControls.CommonWpfForms.UnitDialog", true, null);
                }

                e.Handled = true;
                _pushedFunctionKey.Value = e.Key.ToString();
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary> Locate a service through the integrator </summary>
        public T LocateService<T>()
        {
            // Returns the default before services are acquired.
            if (null == Integrator)
                return default(T);
            else
                return (T)Integrator.GetService(typeof(T));
        }

        /// <summary> Handler, called on right mouse button down. Ctrl + right click copies the nearest sos name to the clipboard </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // Only the left Ctrl key triggers the copy.
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                ClipboardUtil.CopyNearestWpfSosElement(e.OriginalSource);
            }


            base.OnMouseRightButtonDown(e);
        }
        #endregion

        #region save window position
        /// <summary>
        /// Save the window position
        /// </summary>
        private void SaveWindowPosition()
        {
            // We only save position if the window has a normal visible sizing state
            if (WindowState != WindowState.Normal)
            {
                return;
            }
            
            _normalizedWindowPosition.SavePosition();
        }

        /// <summary>
        /// Called when location is changed
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLocationChanged(EventArgs e)
        {
            SaveWindowPosition();
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// Raised when the size has changed
        /// </summary>
        /// <param name="sender">The <see cref="object"/> sender.</param>
        /// <param name="e">The <see cref="SizeChangeInfo"/> instance containing the event data.</param>
        private void MainFrame_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SaveWindowPosition();
        }
        #endregion

        #region menu functionality

        /// <summary>
        /// Mouse moved outside of window mse to the left to push out the menu
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            SetMenuVisibility(false);
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// mse move to introduce the menu
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            SetMenuVisibility(true);
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Event that is called to check if there is a need to close a context sensitive area
        /// </summary>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            MenuSystem.CloseContextAreas();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Track the mouse position and start the menu timer when the mouse enters a new screen area
        /// </summary>
        /// <param name="readMousePosition">Read the current mouse position, otherwise use the previous one</param>
        private void SetMenuVisibility(bool readMousePosition)
        {
            Point mousePoint = _previousMousePoint;
            if (readMousePosition)
            {
                mousePoint = Mouse.GetPosition(grid);
                _previousMousePoint = mousePoint;
            }
            else if (_previousMousePoint.X > grid.ActualWidth / 2)
            {
                mousePoint.X = grid.ActualWidth - HorizontalMargin - 1;
            }
            else
            {
                mousePoint.X = HorizontalMargin + 1;
            }

            // The band runs from 50 pixels outside the left edge up to HorizontalMargin inside it;
            // for example with a margin of 10, X values from -49 to 10 count as the left edge, so
            // a pointer slightly outside the grid still opens the menu.
            if (mousePoint.X <= HorizontalMargin && mousePoint.X > -50)
            {
                _menuTimer.Interval = new TimeSpan(0, 0, 0, 0, _msMenuLeftOnDelay);
                // The timer is restarted only when the area changes, so continuous movement inside
                // one edge band does not keep postponing the tick; the interval is still updated
                // on every call.
                if (ScreenPosition.Left != _mouseInScreenPosition)
                {
                    _menuTimer.Stop();
                    _mouseInScreenPosition = ScreenPosition.Left;
                    _menuTimer.Start();
                }
            }
            else if (mousePoint.X >= grid.ActualWidth - HorizontalMargin && mousePoint.X < grid.ActualWidth + 50)
            {
                _menuTimer.Interval = new TimeSpan(0, 0, 0, 0, _msMenuRightOnDelay);
                if (ScreenPosition.Right != _mouseInScreenPosition)
                {
                    _menuTimer.Stop();
                    _mouseInScreenPosition = ScreenPosition.Right;
                    _menuTimer.Start();
                }
            }
            else if (ScreenPosition.Center != _mouseInScreenPosition)
            {
                _menuTimer.Interval = new TimeSpan(0, 0, 0, 0, _msMenuOffDelay);
                _menuTimer.Stop();
                _mouseInScreenPosition = ScreenPosition.Center;
                _menuTimer.Start();
            }
        }

        /// <summary>
        /// Show or hide the floating menu depending on the mouse position
        /// </summary>
        private void MenuTimerTick(object sender, EventArgs e)
        {
            // The tick does not stop the timer, so this runs every interval until the area
            // changes; repeated Left or Right ticks re-apply the same floating layout.
            switch (_mouseInScreenPosition)
            {
                case ScreenPosition.Left:
                    SetMenuFloat(true, MenuPosition.Left);
                    break;
                case ScreenPosition.Right:
                    SetMenuFloat(true, MenuPosition.Right);
                    break;
                // The menu is hidden only if the pointer is not over it. For a right-hand menu the
                // X coordinate is mirrored against the grid width before hit-testing the menu
                // control.
                case ScreenPosition.Center:
                    var menuControl = MenuSystem as UserControl;
                    if (null != menuControl && menuControl.Visibility == Visibility.Visible)
                    {
                        Point mousePoint = Mouse.GetPosition(grid);
                        if (MenuPosition.Right == MenuSystem.Position)
                        {
                            mousePoint.X = grid.ActualWidth - mousePoint.X;
                        }
                        if (null == menuControl.InputHitTest(mousePoint))
                        {
                            // The side argument is ignored when hiding; only the visibility
                            // changes and the column layout from the last show is kept.
                            SetMenuFloat(false, MenuPosition.Right);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Show or hide the menu floating over the window
        /// </summary>
        /// <param name="menuFloat">Show the floating menu</param>
        /// <param name="menuPosition">Side of the window</param>
        private void SetMenuFloat(bool menuFloat, MenuPosition menuPosition)
        {
            // A pinned menu keeps its fixed column layout; floating logic must not move it.
            if (_menuPinned.Value)
            {
                return;
            }

            // Queued at Input priority because the timer tick and mouse handlers may fire while
            // layout is in progress; the layout change is applied after the current input is
            // processed.
            MainWindowDispatcher.BeginInvoke(DispatcherPriority.Input, (DispatcherOperationCallback)delegate
            {
                if (MenuPosition.Right == menuPosition)
                {
                    if (menuFloat)
                    {
                        // A floating right menu is overlaid on the window column, spanning two
                        // columns and aligned right, instead of taking width from the echogram.
                        grid.ColumnDefinitions[OurGrid.ColumnRightMenu].Width = new GridLength(0);
                        Grid.SetColumn(panelMenuSystem, OurGrid.ColumnWindow);
                        panelMenuSystem.HorizontalAlignment = HorizontalAlignment.Right;
                        MenuSystem.Position = menuPosition;
                        _menuShownRight.Value = true;
                    }
                }
                else if (menuFloat)
                {
                    // On the left the menu stays in the left column but spans into the window
                    // column, so it overlays the echogram without widening column 0.
                    grid.ColumnDefinitions[OurGrid.ColumnLeftMenu].Width = new GridLength(0);
                    Grid.SetColumn(panelMenuSystem, OurGrid.ColumnLeftMenu);
                    panelMenuSystem.HorizontalAlignment = HorizontalAlignment.Left;
                    MenuSystem.Position = menuPosition;
                    _menuShownRight.Value = false;
                }

                if (menuFloat)
                {
                    Grid.SetColumnSpan(panelMenuSystem, 2);
                    panelMenuSystem.Visibility = Visibility.Visible;
                }
                else if (!_menuPinned.Value)
                {
                    panelMenuSystem.Visibility = Visibility.Hidden;
                }
                return null;
            }, null);
        }

        /// <summary>
        /// Pin the menu on screen, or remove it
        /// </summary>
        /// <param name="on">Menu pinned</param>
        private void SetMenuOn(bool on)
        {
            // Pinned: the replay line spans two columns so it does not run under the menu column;
            // SetMenuRight then picks which two and gives the menu its width.
            if (on)
            {
                Grid.SetColumnSpan(replayLine, 2);
                panelMenuSystem.Visibility = Visibility.Visible;
                SetMenuRight(_menuRight.Value);
                return;
            }

            // Unpinned: both menu columns collapse to zero and the replay line spans the full
            // grid.
            Grid.SetColumnSpan(replayLine, 3);
            panelMenuSystem.Visibility = Visibility.Hidden;
            grid.ColumnDefinitions[OurGrid.ColumnLeftMenu].Width = new GridLength(0);
            grid.ColumnDefinitions[OurGrid.ColumnRightMenu].Width = new GridLength(0);
            Grid.SetColumn(gridEchogram, OurGrid.ColumnWindow);
            Grid.SetColumnSpan(gridEchogram, 1);
        }

        /// <summary>
        /// Place the menu on the right or left side of the window
        /// </summary>
        /// <param name="right">Menu on the right side</param>
        private void SetMenuRight(bool right)
        {
            if (right)
            {
                // With the menu on the right the replay line starts at column 0, which is zero
                // wide, so its span of two covers only the window column.
                Grid.SetColumn(replayLine, OurGrid.ColumnLeftMenu);
                grid.ColumnDefinitions[OurGrid.ColumnLeftMenu].Width = new GridLength(0);
                Grid.SetColumn(panelMenuSystem, OurGrid.ColumnRightMenu);
                if (_menuPinned.Value)
                {
                    // The menu column is only given width when pinned; unpinned, the menu floats
                    // and the column stays zero.
                    grid.ColumnDefinitions[OurGrid.ColumnRightMenu].Width = new GridLength(MenuSystem.Width);
                }
                MenuSystem.Position = MenuPosition.Right;
                panelMenuSystem.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                // With the menu on the left the replay line starts at the window column, spanning
                // it and the zero-wide right column.
                Grid.SetColumn(replayLine, OurGrid.ColumnWindow);
                grid.ColumnDefinitions[OurGrid.ColumnRightMenu].Width = new GridLength(0);
                Grid.SetColumn(panelMenuSystem, OurGrid.ColumnLeftMenu);
                if (_menuPinned.Value)
                {
                    grid.ColumnDefinitions[OurGrid.ColumnLeftMenu].Width = new GridLength(MenuSystem.Width);
                }
                MenuSystem.Position = MenuPosition.Left;
                panelMenuSystem.HorizontalAlignment = HorizontalAlignment.Left;
            }
            // Records the side actually shown, which can differ from the pinned side MenuRight
            // after a float.
            _menuShownRight.Value = right;
        }

        /// <summary>
        /// Common control object double clicked. logo -> toggle windows state
        /// </summary>
        /// <param name="sender">The <see cref="object"/> sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Control_DoubleClick(object sender, RoutedEventArgs e)
        {
            // check if not not just a click event
            if (typeof(Image) == e.OriginalSource.GetType())
            {
                var clickedImage = (Image)e.OriginalSource;
                if (null != clickedImage.Tag)
                {
                    string tag = clickedImage.Tag.ToString();
                    if ("Logo" == tag) // check logo
                    {
                        // Shift or both buttons on the logo opens the components dialog; otherwise
                        // it toggles maximize.
                        if (Keyboard.IsKeyDown(Key.LeftShift) || ((Mouse.LeftButton == MouseButtonState.Pressed) && (Mouse.RightButton == MouseButtonState.Pressed)))
                        {
                            if (null != _debugManager)
                            {
                                _debugManager.ShowComponentsDialog();
                            }
                        }
                        else
                        {
                            WindowState = (WindowState == WindowState.Normal) ? WindowState.Maximized : WindowState.Normal;
                        }
                    }
                }
            }
        }
        #endregion

        #region snapshot and replay line
        /// <summary> Create a snapshot of the window </summary>
        private void MakeSnapshot()
        {
            if (null != _snapShot)
            {
                _snapShot.MakeSnapShot(this);
            }
        }

        /// <summary> Open the snapshot folder </summary>
        private void OpenSnapShotFolder()
        {
            if (null != _snapShot)
            {
                _snapShot.OpenSnapShotFolder();
            }
        }

        /// <summary> Show or collapse the replay line </summary>
        /// <param name="show">Show the replay line</param>
        private void ShowReplayLine(bool show)
        {
            MainWindowDispatcher.BeginInvoke(DispatcherPriority.Input, (DispatcherOperationCallback)delegate
            {
                replayLine.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                return null;
            }, null);
        }

        /// <summary> Fill the bottom bar with mode tabs </summary>
        /// <param name="rawModeList">List of mode names</param>
        private void CreateModeTabs(object rawModeList)
        {
            try
            {
                // Throws when the bottom bar lacks the tab interface; the catch only logs it.
                var modeTabs = (ITabBottomBarModes)(IBottomBarModes)_bottomBar;
                modeTabs.Clear();
                var modeList = rawModeList as List<string>;
                modeTabs.Add(modeList);
                if (null != modeList)
                {
                    // Throws if the list is empty; caught and logged.
                    modeTabs.Select(modeList[0]);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Exception in CreateModetabs " + e.Message);
            }
        }
        #endregion

        #region ISkinUser

        /// <summary>
        /// This method is called to inject methods needed to get skin information
        /// </summary>
        /// <param name="skinManager">The SkinManager</param>
        public void InitializeSkin(ISkinManager skinManager)
        {
            // SetSkin is called directly in AcquireServices
        }

        /// <summary>
        /// This method is called when the active theme changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        public void OnSkinChanged(object sender, EventArgs e)
        {
            // switching to another kind of screen...
            SetSkin();
        }
        #endregion

        #region event handling for buttons

        /// <summary>
        /// Buttons and mode radio buttons in the window
        /// </summary>
        /// <param name="sender">The <see cref="object"/> sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (typeof(Button) == e.OriginalSource.GetType())
            {
                var button = (Button)e.OriginalSource;
                if (null != button.Tag)
                {
                    switch (button.Tag.ToString())
                    {
                        case "MenuOnOff":
                            _menuPinned.Value = !_menuPinned.Value;
                            SetMenuOn(_menuPinned.Value);
                            break;
                        case "CloseApplication":
                            CloseApplication();
                            break;
                        case "NormalizeMaximize":
                            WindowState = (WindowState == WindowState.Normal) ? WindowState.Maximized : WindowState.Normal;
                            break;
                        case "Minimize":
                            WindowState = WindowState.Minimized;
                            break;
                        case "Snapshot":
                            MakeSnapshot();
                            break;
                        case "OpenSnapShotFolder":
                            OpenSnapShotFolder();
                            break;
                    }
                }
            }
            else if (typeof(RadioButton) == e.OriginalSource.GetType())
            {
                var radioButton = (RadioButton)e.OriginalSource;
                if (null != radioButton.Tag)
                {
                    var navigationService = _modeControl as IRegionNavigationService;
                    if (null != navigationService)
                    {
                        var modeInfo = radioButton.Tag as IModeInfo;
                        if (null != modeInfo)
                        {
                            navigationService.NavigateTo(modeInfo.Id);
                        }
                    }
                    else
                    {
                        var parameterProvider = _modeControl as IParameterProviderDN;
                        if (null != parameterProvider)
                        {
                            var modeInfo = radioButton.Tag as IModeInfo;
                            if (null != modeInfo)
                            {
                                int result;
                                parameterProvider.SetParameter_r("SelectedMode", modeInfo.Id, out result);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SA Workspace
        /// </summary>
        private void OnWorkspaceNameChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            InvokeOnUiThread(() => WorkspaceNameChanged(args));
        }

        /// <summary>
        /// Does nothing unless the mode control navigates and the bottom bar has modes.
        /// </summary>
        private void WorkspaceNameChanged(ParameterValueChangedEventArgs<string> args)
        {
            var modeControl = _modeControl as IRegionNavigationService;
            var bottomBar = _bottomBar as IBottomBarModes;
            if (null != modeControl && null != bottomBar)
            {
                modeControl.NavigateTo(args.Value);
                ((ITabBottomBarModes)bottomBar).Select(args.Value);
            }
        }

        /// <summary>
        /// Event handler. Called by subComponentControl.FinalRelease for all events passed through the event interface. Event data handled here.
        /// </summary>
        private void OnStopped()
        {
            // Runs on the dispatcher at Normal priority, since OnStopped can be raised by the
            // on/off service on another thread.
            MainWindowDispatcher.BeginInvoke(DispatcherPriority.Normal, (DispatcherOperationCallback)delegate
            {
                // Guards against running shutdown twice: CloseApplication may call this directly
                // and the on/off service may also raise OnStopped.
                if (!_isStopping)
                {
                    _isStopping = true;
                    _componentContainer.ShutdownComponents();
                    Application.Current.Shutdown();
                }
                return null;
            }, null);
        }

        /// <summary>
        /// Close the application. Shows the power off dialog when the top bar supports shutdown, otherwise stops the system.
        /// </summary>
        public void CloseApplication()
        {
            if (null != _systemCursor)
            {
                _systemCursor.ResetSystemCursor();
            }

            int result = 0;
            var parameterServer = this.LocateService<IParameterServerDN>();
            if (null != parameterServer)
            {
                // Sets the operation mode through the parameter server before shutting down; the
                // number is passed as it stands.
                parameterServer.SetParameterNC_r("Local/OperationControl/OperationMode", 32768, ref result);
            }

            var powerOffForm = new XmlDocument();
            powerOffForm.LoadXml("\r\n                <UserControl controlName='PowerOff' path='WindowManager.dll' namespace='Lornevia.ScreenManagement.WindowManager.PowerOff'>\r\n                    <ViewModel namespace='Lornevia.ScreenManagement.WindowManager.PowerOffViewModel' />\r\n                </UserControl>\r\n            ");

            var topBar = _topBar as ITopBar;
            // When the top bar supports shutdown, the power-off form handles closing and the
            // system is not stopped here.
            if (null != topBar && topBar.HasShutdown)
            {
                FormLauncher.LaunchLorneviaForm(this, powerOffForm, null, false, null, true);
                return;
            }

            Cursor = OurCursors.Processing;
            var onOff = this.LocateService<IOnOff>();
            if (null != onOff)
            {
                // Subscribes before StopSystem so a synchronous completion still reaches
                // OnStopped.
                onOff.OnStopped += OnStopped;
                onOff.StopSystem(true);
                return;
            }
            // Without an on/off service the application shuts down at once.
            OnStopped();
        }
        #endregion

        #region IComponentInfo implementation
        /// <summary> Protected member used by IComponentInfo for the Name property</summary>
        protected string ComponentName
        {
            get;
            set;
        }

        /// <summary> Protected member used by IComponentInfo for the Description property</summary>
        protected string ComponentDescription
        {
            get;
            set;
        }

        /// <summary> Protected member used by IComponentInfo for the Id property</summary>
        protected Int32 ComponentId
        {
            get;
            set;
        }

        /// <summary> Access to the Integrator object referenced through ICompoentLifetime.Initialize and released with ICompoentLifetime.ReleaseInitialize</summary>
        protected IServiceProvider Integrator
        {
            get;
            set;
        }

        /// <summary> Access to the configuration stored structured storage </summary>
        protected IHierarchicalParameterStg ConfigStg {
            get;
            set;
        }

        /// <summary>
        /// Name of the object.
        /// </summary>
        string IComponentInfo.Name
        {
            get { return ComponentName; }
            set { ComponentName = value; }
        }

        /// <summary> Simple Id of the object that can be used for referencing. May be 0 </summary>
        int IComponentInfo.Id
        {
            get { return ComponentId; }
            set { ComponentId = value; }
        }

        /// <summary>
        /// Object description.
        /// </summary>
        string IComponentInfo.Description
        {
            get { return ComponentDescription; }
            set { ComponentDescription = value; }
        }

        /// <summary> IEnumerable access all public sub components (only return sub components otherwise returns null) </summary>
        IEnumerable IComponentInfo.Children
        {
            get { return _enumObjects; }
        }

        /// <summary> Function to enumerate the sub element by specific name or null items no component by name exists.</summary>
        /// <param name="child"> name of the child object to access.</param>
        /// <returns> A reference to the requested child.</returns>
        object IComponentInfo.GetChildByName(string child)
        {
            return (from o in ((IComponentInfo)this).Children.Cast<object>().Select(o => new { o, ci = o as IComponentInfo })
                    where null != o.ci
                    where o.ci.Name == child
                    select o.o).FirstOrDefault();
        }
        #endregion

        #region IComponentRunControl

        /// <summary> Set up basic settings </summary>
        /// <param name="stg"> The configuration storage parameter. </param>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (null == stg)
            {
                throw new NullReferenceException("Input is null in Mainframe:LoadConfiguration");
            }

            // The configuration is kept for AcquireServices, which must run after this method.
            _rootConfiguration = new ParamStg(stg.RawSTG);

            // -1 is the default when the key is missing.
            WpfScreenMeasure.ScreenWidthForced = _rootConfiguration.GetDoubleValue("ScreenWidthForced", -1);
            WpfScreenMeasure.ScreenHeightForced = _rootConfiguration.GetDoubleValue("ScreenHeightForced", -1);

            // Decide if screen is in automatic mode
            _windowProperties.UseScreenBacklight = _rootConfiguration.GetBoolValue("UseScreenBacklight", true);

            var commonContent = ApplicationProperties.ApplicationBinPath + @"\MenuSystem.dll";
            _menuSystem = AddUserControl(commonContent, "Lornevia.MenuManagement.Menu.MenuSystem", panelMenuSystem) as IMenuSystem;
            _topBar = AddUserControl(commonContent, "Lornevia.MenuManagement.TopBar.TopBar", panelTopBar) as IMenu;
            _bottomBar = AddUserControl(commonContent, "Lornevia.MenuManagement.BottomBar.BottomBar", panelBottomBar) as IMenu;

            if (null != _bottomBar)
            {
                _bottomBar.LoadConfiguration(_rootConfiguration.OpenKey("BottomBar") as IHierarchicalParameterStg);
            }
            if (_rootConfiguration.GetBoolValue("ReplaceSystemCursor", false))
            {
                _systemCursor = new SystemCursor();
                _systemCursor.SetSystemCursor(SystemCursor.SkinType.White);
            }

            // EK60/EK80/ES60/ES70 specific configuration

            // These are old MAUA components
            _mefComponentNamesList = GetMefComponentNames(_rootConfiguration);

            // EnterKey returns whether the key exists, so the chart XML stays empty when there is
            // no Chart section.
            if (_rootConfiguration.EnterKey("Chart"))
            {
                _encPath = _rootConfiguration.GetStrValue("EncPath", String.Empty);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<Chart>");
                if (false == String.IsNullOrEmpty(_encPath))
                {
                    // The path is inserted unescaped, so a path containing a double quote would
                    // produce invalid XML.
                    sb.AppendLine(String.Format(@"  <S57 Path=""{0}"" />", _encPath));
                }
                sb.AppendLine(_rootConfiguration.SubStgs2XML("  "));
                sb.Append("</Chart>");
                _encItemsXml = sb.ToString();
                _rootConfiguration.LeaveKey();
            }

            // The return of EnterKey is ignored here; the value is read at whatever level is
            // current if the key is missing, and LeaveKey then leaves the current level.
            _rootConfiguration.EnterKey("PingTimeout");
            _pingTimeoutValue = _rootConfiguration.GetLongValue("PingTimeoutValue", 0);
            _rootConfiguration.LeaveKey();

            _rootConfiguration.EnterKey("Container");
            var menupos = _rootConfiguration.GetStrValue("MenuPosition", "right");
            // Any value other than "left", including a different case, places the menu on the
            // right.
            switch (menupos)
            {
                case "right":
                    _menuRight.Value = true;
                    _menuShownRight.Value = true;
                    break;
                case "left":
                    _menuRight.Value = false;
                    _menuShownRight.Value = false;
                    break;
                default:
                    _menuRight.Value = true;
                    _menuShownRight.Value = true;
                    break;
            }

            // Configured delays override the field defaults; the on delays default to 0 ms, so
            // edge menus open on the next tick.
            _msMenuOffDelay = _rootConfiguration.GetLongValue("msMenuOffDelay", _msMenuOffDelay);
            _msMenuLeftOnDelay = _rootConfiguration.GetLongValue("msMenuLeftOnDelay", _msMenuLeftOnDelay);
            _msMenuRightOnDelay = _rootConfiguration.GetLongValue("msMenuRightOnDelay", _msMenuRightOnDelay);

            var topBar = _topBar as ITopBar;
            if (null != topBar)
            {
                // Append the application instance, if any
                string instanceText = "";
                if (ApplicationProperties.ApplicationInstance != null
                    && ApplicationProperties.ApplicationInstance.Length > 0)
                {
                    // For example an instance "ActiveScreen2" makes the sub text end with "
                    // ActiveScreen2".
                    instanceText += " " + ApplicationProperties.ApplicationInstance;   // => for instance ActiveScreen2
                }

                topBar.ProductSubText = _rootConfiguration.GetStrValue("ProductSubText", "") + instanceText;

                var objC = topBar as IComponentRunControl;
                if (null != objC)
                {
                    objC.LoadConfiguration(_rootConfiguration.OpenKey("TopLine") as IHierarchicalParameterStg);
                }
            }

            ShowReplayLine(_rootConfiguration.GetBoolValue("ReplayLine", false));

            // Create instance for the mode graphic display
            if (_rootConfiguration.EnterKey(ParameterText.ScreenManagement.WindowTypeString))
            {
                string asm = _rootConfiguration.GetStrValue("AssemblyName", "");
                string typ = _rootConfiguration.GetStrValue("AssemblyType", "");

                if (!String.IsNullOrEmpty(asm) && !String.IsNullOrEmpty(typ))
                {
                    // Load assembly and create instance
                    string fullAssemblyPath = Path.GetFullPath(Lornevia.CommonAndInterfaces.Utility.ApplicationProperties.ApplicationBinPath) + @"\" + asm;
                    // Assembly path is the bin folder plus the configured name; LoadFrom throws if
                    // the file is missing, and the exception leaves LoadConfiguration.
                    var assy = Assembly.LoadFrom(fullAssemblyPath);
                    _modeControl = assy.CreateInstance(typ) as UserControl;
                }

                if (null != _modeControl)
                {
                    // Inserted at index 0 so it lies beneath any other children of the echogram
                    // grid.
                    gridEchogram.Children.Insert(0, _modeControl);

                    var runControl = _modeControl as IComponentRunControl;
                    var mp = _modeControl as IParameterProviderDN;
                    if (null != mp)
                    {
                        int res;
                        mp.SetParameter_r("Parent", this, out res);
                    }

                    if (null == runControl)
                    {
                        // The control itself or its DataContext may implement run control; the
                        // control is checked first.
                        runControl = _modeControl.DataContext as IComponentRunControl;
                    }
                    if (null != runControl)
                    {
                        runControl.LoadConfiguration(_rootConfiguration);
                        _objectInfoControls.Add(new RunControlWrapper(null, runControl));
                    }
                    _enumObjects.Add(_modeControl);
                }
                _rootConfiguration.LeaveKey();
            }
            return true;
        }

        private List<string> GetMefComponentNames(ParamStg rootConfiguration)
        {
            rootConfiguration.EnterKey("MefComponents");
            List<string> mefComponentsNames = new List<string>();
            // Reads consecutive keys named Component; the loop stops at the first key with any
            // other name, so later Component keys after a different key are skipped.
            for (string key = rootConfiguration.GetFirstKey(); key == "Component"; key = rootConfiguration.GetNextKey())
            {
                // Enters through the field rather than the parameter; both refer to the same
                // storage when called from LoadConfiguration.
                _rootConfiguration.EnterKey(key);
                string relativePath = _rootConfiguration.GetStrValue("RelativePath", String.Empty);
                if (!String.IsNullOrEmpty(relativePath))
                {
                    mefComponentsNames.Add(relativePath);
                }
                rootConfiguration.LeaveKey();
            }
            rootConfiguration.LeaveKey();

            return mefComponentsNames;
        }

        /// <summary>
        /// Initialize the window from the configuration, after the services are acquired
        /// </summary>
        /// <param name="rootConfiguration">The configuration storage</param>
        private void Initialize(ParamStg rootConfiguration)
        {
            _windowProperties.ProductName = rootConfiguration.GetStrValue("ProductNameLetters", "ES");
            _windowProperties.ProductNumber = rootConfiguration.GetStrValue("ProductNameDigits", "50");
            panelMenuSystem.Visibility = Visibility.Visible;
            _screenDumpFolder = rootConfiguration.GetStrValue("ScreenDumpFolder", _screenDumpFolder);

            rootConfiguration.EnterKey(ParameterText.ScreenManagement.MenuColumnString);
            IComponentRunControl menuRunControl = MenuSystem;
            if (null != menuRunControl)
            {
                menuRunControl.LoadConfiguration(rootConfiguration);
            }
            else
            {
                MsgLog.LogDebugMessage("Failed to get the IObjectRunControl interface for the menuSystem");
            }
            rootConfiguration.LeaveKey();

            // Only used when no assembly was configured, so the view manager from MEF becomes the
            // mode control; it is only available after AcquireServices has run the bootstrapper.
            var windowType = new ParamStg(rootConfiguration.OpenKey(ParameterText.ScreenManagement.WindowTypeString));
            if (windowType.IsOk)
            {
                string asm = windowType.GetStrValue("AssemblyName", "");
                string typ = windowType.GetStrValue("AssemblyType", "");
                if (string.IsNullOrEmpty(asm) || string.IsNullOrEmpty(typ))
                {
                    _modeControl = ViewManager as UserControl;
                    if (null != _modeControl)
                    {
                        gridEchogram.Children.Insert(0, _modeControl);

                        var runControl = _modeControl.DataContext as IComponentRunControl;
                        var mp = _modeControl as IParameterProviderDN;
                        if (null != mp)
                        {
                            int res;
                            mp.SetParameter_r("Parent", this, out res);
                        }

                        if (null == runControl)
                        {
                            runControl = _modeControl as IComponentRunControl;
                        }
                        if (null != runControl)
                        {
                            runControl.LoadConfiguration(windowType);
                            _objectInfoControls.Add(new RunControlWrapper(null, runControl));

                            var part = runControl as IPartRunControl;
                            if (null != part)
                            {
                                IParamStg state = _rootState;
                                if (null != state)
                                {
                                    var partState = state.OpenKey(part.PartName) as IParamStg;
                                    if (null != partState)
                                    {
                                        part.LoadState(partState, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // These four are listed as children after the mode control and view manager.
            _enumObjects.Add(_topBar);
            _enumObjects.Add(_bottomBar);
            _enumObjects.Add(replayLine.DataContext);
            _enumObjects.Add(MenuSystem);
        }

        /// <summary>
        /// This method is called to acquire all required Infra services
        /// </summary>
        /// <param name="integrator">The interface to the aquire service / query service object</param>
        public bool AcquireServices(IServiceProvider integrator)
        {
            if (null == integrator)
            {
                throw new NullReferenceException("Input is null in Mainframe:AcquireServices");
            }

            try
            {
                Integrator = integrator;
                _componentContainer = (IComponentContainer)Integrator;
                var serviceLocator = new ServiceLocator(integrator);

                // Initialize logging engines
                MsgLog.Initialize(this.LocateService<IStatusMessageSink3>());
                MessageUtilities.Initialize(this.LocateService<IStatusMessageLogger>());
                EngineeringUnitHelper.Initialize(integrator);

                // The bootstrapper and MEF imports exist only when the window type section is
                // present; otherwise ViewManager and PlayerControlViewModel stay null.
                if (_rootConfiguration.EnterKey(ParameterText.ScreenManagement.WindowTypeString))
                {
                    // Construct and initialize all parts imported using MEF bootstrapper.
                    _mefBootstrapper = new MefBootstrapper(_mefComponentNamesList);
                    MefPartInitializer.InitializeParts(_mefBootstrapper, Integrator);

                    // AssembleComponents fills the imports of this object, including the view
                    // model locators stored in application resources.
                    _mefBootstrapper.AssembleComponents(this);
                    _mefBootstrapper.RegisterServices(Integrator);

                    if (null != ViewManager)
                        _enumObjects.Add(ViewManager);

                    if (_modeControl == null)
                    {
                        string asm = _rootConfiguration.GetStrValue("AssemblyName", "");
                        string typ = _rootConfiguration.GetStrValue("AssemblyType", "");

                        if (string.IsNullOrEmpty(asm) || string.IsNullOrEmpty(typ))
                        {
                            _modeControl = ViewManager as UserControl;
                        }
                    }
                    _rootConfiguration.LeaveKey();
                }

                // This should be done at the correct spot in time. (_modeControl.DataContext will be set in the next line of code)
                // If we later load modecontrol differently then this needs to change.
                var source = _modeControl as IPaneViewSource;
                // FishSpecies is exported only when the mode control is a pane view source and MEF
                // has run.
                if ((null != source) && (null != _mefBootstrapper))
                {
                    _mefBootstrapper.AddExportedValue<IFishSpecies>((IFishSpecies)source.FishSpecies);
                }

                // To Integrate players seek dial
                if (null != PlayerControlViewModel)
                {
                    replayLine.Player.DataContext = PlayerControlViewModel;
                    replayLine.DataContext = new ReplayLineViewModel(PlayerControlViewModel, MainWindowDispatcher);

                    if (_rootConfiguration.EnterKey(ParameterText.ScreenManagement.ReplayLineString))
                    {
                        var obj = replayLine.DataContext as IComponentRunControl;
                        // Throws if the replay view model does not implement run control; the
                        // outer catch then fails AcquireServices.
                        obj.LoadConfiguration(_rootConfiguration);
                        _rootConfiguration.LeaveKey();
                    }

                    _objectInfoControls.Add(new RunControlWrapper(null, replayLine.DataContext as IComponentRunControl));
                }

                string menuFile = _rootConfiguration.GetStrValue("MenuFile", "Menu.dll");
                var doc = MenuInit.Load(ApplicationProperties.ApplicationBinPath, menuFile);
                _nodeMenuControl = doc.SelectSingleNode("SOS/MenuControl");
                _nodeTopLine = doc.SelectSingleNode("SOS/TopLine");
                _nodeBottomLine = doc.SelectSingleNode("SOS/BottomLine");
                // The top bar acquires services before Load, since Load uses them.
                IComponentRunControl topBarRunControl = _topBar;
                if (null != topBarRunControl)
                {
                    topBarRunControl.AcquireServices(Integrator);
                }
                _topBar.Load(_nodeTopLine, serviceLocator);

                // Define the snapshot folder
                var installationInfo = (IInstallationInfo3) integrator;
                string dir = installationInfo.ApplicationDocumentsRootCatalog;
                _screenDumpFolder = _rootConfiguration.GetStrValue("ScreenDumpFolder", _screenDumpFolder);
                string snapShotFolder = dir + @"\" + _screenDumpFolder;
                int result;
                SetParameter_r("SnapShotFolder", snapShotFolder, out result);

                _debugManager = this.LocateService<IDebugManager>();

                _skinManager = this.LocateService<ISkinManager>();
                if (null != _skinManager)
                {
                    _skinManager.Advice(this);
                    if (_systemCursor != null)
                        _systemCursor.MakeSkinSubscription(_skinManager);
                    SetSkin();
                }
                _languageManager = this.LocateService<ILanguageManager>();
                if (null != _languageManager)
                {
                    _languageManager.Advice(this);
                }

                // Skin users get a null manager when the skin service is missing.
                _skinUsers.ForEach(s => s.InitializeSkin(_skinManager));

                IComponentRunControl menuRunControl = MenuSystem;
                if (null != menuRunControl)
                {
                    _objectInfoControls.Add(new RunControlWrapper(null, menuRunControl));
                }
                // Menu administrator
                MenuSystem.MenuAdministrator = MenuAdministrator;

               ((IMenu)MenuSystem).Load(_nodeMenuControl, serviceLocator);
                _bottomBar.Load(_nodeBottomLine, serviceLocator);

                // Runs after MEF, skin and menus are set up, because it relies on ViewManager and
                // MenuSystem.
                Initialize(_rootConfiguration);

                // Includes controls added by LoadConfiguration, the replay line, the menu system
                // and Initialize.
                foreach (var info in _objectInfoControls)
                {
                    info.AcquireServices(Integrator);
                }

                var oc = integrator.GetService(typeof(IOperationControl)) as IOperationControl;
                if (null != oc)
                {
                    // Polls first to get the current mode, then subscribes, then applies it once
                    // so the replay line matches at start.
                    _operationControlSubscriber.Poll(oc);
                    _operationControlSubscriber.OperationModeChangedEvent += OperationControlSubscriber_OperationModeChangedEvent;
                    oc.SubscribeOperationControlInfo(_operationControlSubscriber);
                    OperationControlSubscriber_OperationModeChangedEvent(null, new EventArgs());
                }
                else // EVO/ES60 Local/ActiveScreen2 etc, will trigger NotifyActiveSourceChanged
                {
                    // This is really old, but deals with what the replayline should be
                    NotifyActiveSourceChanged("Local");
                    IDataSourceManager dsManager = serviceLocator.LocateService(typeof(IDataSourceManager)) as IDataSourceManager;
                    if (null != dsManager)
                    {
                        // expected to call NotifyActiveSourceChanged when data source changes
                        dsManager.AddDataSourceObserver(this);
                    }
                }

                // DeactivationScreenViewModel
                var deact = DeactivationScreen.DataContext as DeactivationScreenViewModel;
                if (null != deact)
                {
                    deact.AcquireServices(integrator);
                }

                // Initialize function key handling
                FunctionKeyHandler?.LoadConfiguration((IHierarchicalParameterStg)_rootConfiguration.RAWSTG, Integrator);

                // Add keyhook for SA Workspace sync
                Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;

                return true;
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("MainFrame: Exception in AcquireServices: ", e, MessageType.Error, true);
            }
            return false;
        }

        private void OperationControlSubscriber_OperationModeChangedEvent(object sender, EventArgs e)
        {
            TopsideOperationMode mode = _operationControlSubscriber.OperationMode;

            if (mode == TopsideOperationMode.Replay)
            {
                ShowReplayLine(true);
            }
            else
            {
                ShowReplayLine(false);
            }
        }

        /// <summary>
        /// Subscribe to the operation mode of the active data source
        /// </summary>
        /// <param name="bstrServerApplication">Name of the server application</param>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            try
            {
                // First call creates and hooks the proxy set once; later calls unsubscribe from
                // the previous source before subscribing to the new one.
                if (null == _paramSet)
                {
                    _paramSet = new ParameterProxySet(this.LocateService<IParameterServerDN>());
                    string operationControlPath = EKText.SounderOperationControlString + "/";
                    _paramSet.Add(_parameterOperationMode.Initialize(operationControlPath + EKText.MainOperationString));
                    _parameterOperationMode.ValueChangeEvent += ParameterOperationModeValueChangeEvent;
                }
                else if (_paramSet.IsValid())
                {
                    _paramSet.Unsubscribe();
                }
                _paramSet.Subscribe(bstrServerApplication);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Failed in MenuManager.NotifyActiveSourceChanged: " + e);
            }
        }

        /// <summary> Just say hello </summary>
        bool IComponentRunControl.Start()
        {
            try
            {
                // Launched objects could be launched before aquire services - so make sure we have at least one
                MakeFormLauncher();

                foreach (var info in _objectInfoControls)
                {
                    try
                    {
                        info.Start();
                    }
                    catch (Exception e)
                    {
                        string message = string.Format("Error starting subcomponent : {0}", info.Name);
                        MsgLog.LogExMessage(message, e, MessageType.Critical, true);
                    }
                }

                // Apply the pinned menu state
                SetMenuOn(_menuPinned.Value);

                Title = ApplicationProperties.ApplicationName; 

                // Shown after subcomponents start and the pinned menu is applied.
                Show();

                // Indicate that the view creation is done 
                if (this.ViewManager is IViewManager)
                    (this.ViewManager as IViewManager).ApplicationShown();

                // System is ready to allow operators to work
                IOnOffServiceProxy onOffProxy = this.LocateService<IOnOffServiceProxy>();
                if (null != onOffProxy)
                {
                    onOffProxy.SetSystemReadyState(SystemReadyState.Active);
                }
                else // call directly on object
                {
                    var onOffManager = Integrator.GetService(typeof(IOnOffManager)) as IOnOffManager;
                    if (null != onOffManager)
                    {
                        onOffManager.SetSystemReadyState(SystemReadyState.Active);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("MainFrame: Exception in Start: ", e, MessageType.Error, true);
                return false;
            }
        }

        /// <summary> Start FormLauncher if not done before </summary>
        private void MakeFormLauncher()
        {
            if ((null != _windowManagerStateStorage) && (null == _formLauncher) && (null != Integrator))
                _formLauncher = new FormLauncher(Integrator, _windowManagerStateStorage.Clone("FormLauncher"));
        }

        /// <summary> Just say bye </summary>
        bool IComponentRunControl.Stop()
        {
            foreach (var info in _objectInfoControls)
            {
                info.Stop();
            }

            FunctionKeyHandler ?.ReleaseServices();

            return true;
        }

        /// <summary> Just say bye </summary>
        bool IComponentRunControl.ReleaseServices()
        {
            var deact = DeactivationScreen.DataContext as DeactivationScreenViewModel;
            if (null != deact)
            {
             deact.ReleaseServices();
            }
           
            // enough said
            foreach (var info in _objectInfoControls)
            {
                info.ReleaseServices();
            }
            
            return true;
        }
        #endregion

        #region IParameterProviderDN

        /// <summary>The default retainedbehaviour is not verified nor converted (which is the normal way of doing stuff)</summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="attributeName">The string attribute name.</param>
        /// <param name="attributeValue">The object attribute value.</param>
        /// <param name="result">The int result.</param>
        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            _paramProv.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
        }

        /// <summary>
        /// Serialize parameter definition
        /// </summary>
        /// <param name="parameterName">The parameter name.</param>
        /// <param name="storage">Where to put the serialized info.</param>
        /// <param name="result">The result, as in  0 - succeeded; -1 - parameter not found; -2 - query interface of structured storage failed; -3 - exception.</param>
        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            _paramProv.SerializeParameterInfo_r(parameterName, storage, out result);
        }

        /// <summary>
        /// The real getter
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="parameterValue">The object parameter value.</param>
        /// <param name="result">The int result.</param>
        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            _paramProv.GetParameter_r(parameterName, out parameterValue, out result);
        }

        /// <summary>
        /// The thing that the client uses to subscribe for 
        /// updates, note the methodname!
        /// parameterValue is the prevous value of the parameter, note that this can be null if attribut zeroPlaceholder is false
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="notificationCallback">The object notification callback.</param>
        /// <param name="cookie">The int cookie.</param>
        /// <param name="parameterValue">The object parameter value.</param>
        /// <param name="result">The int result.</param>
        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            _paramProv.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
        }

        /// <summary>
        /// The method to iterate.. yes the bad old way using a reference!
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="result">The int result.</param>
        public void GetNextParameter_r(out string parameterName, out int result)
        {
            _paramProv.GetNextParameter_r(out parameterName, out result);
        }

        /// <summary>
        /// Set a value on a given time (for simulations or post processing)
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="parameterValue">The object parameter value.</param>
        /// <param name="time">The ulong time.</param>
        /// <param name="result">The int result.</param>
        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            _paramProv.SetParameterByTime_r(parameterName, parameterValue, time, out result);
        }

        /// <summary>
        /// Close a subscription
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="cookie">The int cookie.</param>
        /// <param name="result">The int result.</param>
        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            _paramProv.CloseSubscriptionEx_r(parameterName, cookie, out result);
        }

        /// <summary>
        /// This returns an attribute of the parameter.
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="attributeName">The string attribute name.</param>
        /// <param name="attribute">The object attribute.</param>
        /// <param name="result">The int result.</param>
        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            _paramProv.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
        }

        /// <summary>
        /// Get the number of parameters
        /// </summary>
        /// <param name="count">The int count.</param>
        /// <param name="result">The int result.</param>
        public void GetParameterCount_r(out int count, out int result)
        {
            _paramProv.GetParameterCount_r(out count, out result);
        }

        /// <summary>
        /// Need this for building of WDS structures
        /// </summary>
        /// <param name="enumerator">The object enumerator.</param>
        /// <param name="result">The int result.</param>
        public void EnumParameters_r(out object enumerator, out int result)
        {
            _paramProv.EnumParameters_r(out enumerator, out result);
        }

        /// <summary>
        /// Post processing using property extensions
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="time">The ulong time.</param>
        /// <param name="parameterValue">The object parameter value.</param>
        /// <param name="result">The int result.</param>
        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            _paramProv.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }

        /// <summary>
        /// Check if the parameter exists.
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="parameter">The object parameter.</param>
        /// <param name="result">The int result.</param>
        public void FindParameter_r(string parameterName, out object parameter, out int result)
        {
            _paramProv.FindParameter_r(parameterName, out parameter, out result);
        }

        /// <summary>
        /// Set the value.
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="parameterValue">The object storage.</param>
        /// <param name="result">The int result.</param>
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            try
            {
                // ModeList does not return early, so the list is also stored in the provider after
                // the tabs are rebuilt.
                if (parameterName == "ModeList")
                    InvokeOnUiThread(() => CreateModeTabs(parameterValue));

                // CreateSnapShot and OpenSnapShotFolder act as commands: they return before the
                // value reaches the provider, so the stored parameter keeps its previous value and
                // the action runs again on every set.
                if (parameterName == "CreateSnapShot")
                {
                    InvokeOnUiThread(MakeSnapshot);
                    result = 0;
                    return;
                }

                if (parameterName == "OpenSnapShotFolder")
                {
                    InvokeOnUiThread(OpenSnapShotFolder);
                    result = 0;
                    return;
                }

                // The folder is pushed to the snapshot object synchronously, before the provider
                // copy is updated, so a snapshot taken right after the call already uses the new
                // folder.
                if (parameterName == "SnapShotFolder" && _snapShot != null)
                    _snapShot.Folder = Convert.ToString(parameterValue);

                if (parameterName == "MenuRight")
                {
                    // MenuRight and MenuPinned arrive as integers; a cast of a non-int boxed value
                    // throws and is reported as result -3. Any non-zero value counts as true, so 2
                    // and 1 both pin the menu.
                    var menuRight = (int)parameterValue != 0;
                    InvokeOnUiThread(() => SetMenuRight(menuRight));
                }

                if (parameterName == "MenuPinned")
                {
                    var isPinned = ((int) parameterValue != 0);
                    // The pinned flag is set synchronously before SetMenuOn runs on the UI thread,
                    // so a SetMenuFloat queued in between already sees the new pinned state and
                    // returns early.
                    _menuPinned.Value = isPinned;
                    InvokeOnUiThread(() => SetMenuOn(isPinned));
                }

                result = 0;

                // The value is stored into the provider on the UI thread after result has been set
                // to 0, so a failure inside the provider is not reflected in the returned result,
                // and subscribers are notified asynchronously.
                InvokeOnUiThread(() =>
                {
                    int res;
                    _paramProv.SetParameter_r(parameterName, parameterValue, out res);
                });
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("Exception setting " + parameterName + " parameter", e, MessageType.Error, false);
                result = -3;
            }
        }

        private void InvokeOnUiThread(Action action)
        {
            MainWindowDispatcher.InvokeAsynchronouslyIfRequired(action);
        }

        /// <summary>
        /// Old type update, passing own cookie
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="notificationCallback">The object notification callback.</param>
        /// <param name="cookie">The int cookie.</param>
        /// <param name="result">The int result.</param>
        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            _paramProv.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
        }

        /// <summary>
        /// Start the parameter iteration
        /// </summary>
        /// <param name="parameterName">The string parameter name.</param>
        /// <param name="result">The int result.</param>
        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            _paramProv.GetFirstParameter_r(out parameterName, out result);
        }

        /// <summary>
        /// Get error information from the object
        /// </summary>
        /// <param name="info">The string info.</param>
        public void GetErrorInformation(out string info)
        {
            _paramProv.GetErrorInformation(out info);
        }
        #endregion

        /// <summary>
        /// Event that is called when the current language is changed
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="e">EventArgs that hold the event information.</param>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
        }

        /// <summary> Load the persisted state </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            try
            {

                // Default state and user state are handled separately; only user state sets
                // WindowState and menu flags.
                if (0 != (PersistStateLoadDefault & persistStateFlag))
                {
                    _rootDefaultState = new ParamStg(pUnkStateContext);

                    // The aggregate result is discarded, so only the later LoadState_r results
                    // reach result.
                    _objectInfoControls.Aggregate(result, (current, control) =>
                         // A mode control? (It is is a mode control..)
                         PersistStateUtil.LoadPersistState(_rootDefaultState.OpenKey(control.Name), control.Control, persistStateFlag, pIUnkClientsEnum, current));

                    ((IPersistStateDN)_topBar).LoadState_r(_rootDefaultState.OpenKey(((IObjectInfo)_topBar).Name), persistStateFlag, pIUnkClientsEnum, out result);

                    ((IPersistStateDN)_bottomBar).LoadState_r(_rootDefaultState.OpenKey(((IObjectInfo)_bottomBar).Name), persistStateFlag, pIUnkClientsEnum, out result);

                    // just take the size!
                    _windowProperties.LoadState_r(_rootDefaultState.OpenKey(_windowProperties.Name), persistStateFlag, pIUnkClientsEnum, out result);
                }
                else
                {
                    _rootState = new ParamStg(pUnkStateContext);
                    // Fix the replay line; without MEF's player control it has no view model of its own
                    // (it inherits the window's DataContext)
                    if (replayLine.DataContext is ReplayLineViewModel && null != _rootState)
                    {
                        var ms = _rootState.OpenKey("MenuSystem") as IParamStg;
                        if (null != ms)
                        {
                            ms.EnterKey("MainMenu");
                            ms.EnterKey("ReplayDialog");
                            ((ReplayLineViewModel) replayLine.DataContext).StateStorage = ms;
                        }
                    }

                    _windowManagerStateStorage = _rootState;
                    MakeFormLauncher();

                    _normalizedWindowPosition.LoadState(_rootState);

                    // Maximized is the default when nothing is saved.
                    WindowState = (WindowState)_rootState.GetLongValue("WindowState", (int)WindowState.Maximized);

                    // The saved position is only applied to a normal window, matching
                    // SaveWindowPosition which saves only in the Normal state.
                    if (WindowState == WindowState.Normal)
                    {
                        _normalizedWindowPosition.LoadPosition();
                    }
                    _menuRight.Value = _rootState.GetBoolValue("MenuPosition", _menuRight.Value);

                    _menuPinned.Value = _rootState.GetBoolValue("MenuOn", _menuPinned.Value);

                    foreach (var control in _objectInfoControls)
                    {
                        var key = control.Name;
                        if (null != key)
                        {
                            var ps = pUnkStateContext as IStructuredParameterStorage2;
                            if (null != ps)
                            {
                                var stg = ps.OpenKey(key) as IStructuredParameterStorage2;
                                if (null != stg)
                                {
                                    result = PersistStateUtil.LoadPersistState(stg, control.Control, persistStateFlag, pIUnkClientsEnum, result);
                                }
                            }
                        }
                        else
                        {
                            // A control without a name loads from the root storage.
                            result = PersistStateUtil.LoadPersistState(pUnkStateContext, control.Control, persistStateFlag, pIUnkClientsEnum, result);
                        }
                    }
                    ((IPersistStateDN)_topBar).LoadState_r(_rootState.OpenKey(((IObjectInfo)_topBar).Name), persistStateFlag, pIUnkClientsEnum, out result);

                    ((IPersistStateDN)_bottomBar).LoadState_r(_rootState.OpenKey(((IObjectInfo)_bottomBar).Name), persistStateFlag, pIUnkClientsEnum, out result);

                    _windowProperties.LoadState_r(_rootState.OpenKey(_windowProperties.Name), persistStateFlag, pIUnkClientsEnum, out result);

                    // Activation screen
                    if (null != ViewManager && null != _modeControl)
                    {
                        var part = _modeControl.DataContext as IPartRunControl ?? _modeControl as IPartRunControl;
                        if (null != part)
                        {
                            var ps = pUnkStateContext as IStructuredParameterStorage2;
                            if (null != ps)
                            {
                                var stg = ps.OpenKey(part.PartName) as IStructuredParameterStorage2;
                                if (null != stg)
                                {
                                    part.LoadState((IParamStg)stg, 0 != (PersistStateLoadDefault & persistStateFlag));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result = -3;
                MsgLog.LogDebugMessage("MainFrame: Exception in LoadState: " + e.Message);
            }
        }

        /// <summary> Save the state </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            try
            {
                // Replaces the stored root state with the storage being saved to.
                _rootState = new ParamStg(pUnkStateContext);
                // altered by ReplayLine!
                _rootState.SetBoolValue("MenuOn", _menuPinned.Value);
                _rootState.SetBoolValue("MenuPosition", _menuRight.Value);

                _normalizedWindowPosition.SaveState(_rootState);

                _rootState.SetLongValue("WindowState", (int)WindowState);

                foreach (var control in _objectInfoControls)
                {
                    var key = control.Name;
                    // OBS! We used to skip name=null, but now we handle that as start of branch... AcquireServices works with names as explained in AbstractInitAccess, but apparently some earlier work with empty name - so we changed LoadState and SaveState here...
                    if (null != key)
                    {
                        var pkg = pUnkStateContext as IStructuredParameterStorage2;
                        if (null != pkg)
                        {
                            var stg = pkg.OpenKey(key) as IStructuredParameterStorage2;
                            if (null != stg)
                            {
                                result = PersistStateUtil.SavePersistState(stg, control.Control, persistStateFlag, pIUnkClientsEnum, result);
                            }
                        }
                    }
                    else // results in place of each other! We don't save by index, but by name...
                    {
                        result = PersistStateUtil.SavePersistState(pUnkStateContext, control.Control, persistStateFlag, pIUnkClientsEnum, result);
                    }
                }

                ((IPersistStateDN)_topBar).SaveState_r(_rootState.OpenKey(((IObjectInfo)_topBar).Name), persistStateFlag, pIUnkClientsEnum, out result);

                ((IPersistStateDN)_bottomBar).SaveState_r(_rootState.OpenKey(((IObjectInfo)_bottomBar).Name), persistStateFlag, pIUnkClientsEnum, out result);

                // Save the size!
                _windowProperties.SaveState_r(_rootState.OpenKey(_windowProperties.Name), persistStateFlag, pIUnkClientsEnum, out result);

                if (null != ViewManager)
                {
                    // Throws if ViewManager is set but there is no mode control; the exception
                    // results in -3.
                    var part = _modeControl.DataContext as IPartRunControl;
                    if (null != part)
                    {
                        var pkg = pUnkStateContext as IStructuredParameterStorage2;
                        if (null != pkg)
                        {
                            var stg = pkg.OpenKey(part.PartName) as IStructuredParameterStorage2;
                            if (null != stg)
                            {
                                part.SaveState((IParamStg)stg);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result = -3;
                MsgLog.LogDebugMessage("MainFrame: Exception in SaveState:" + e.Message);
            }
        }
    }
}
