/*
 * Gives a custom-drawn WPF window its behaviour: it links the template's title bar, caption
 * buttons, edge and corner resize rectangles, and the help, apply, cancel and OK buttons to window
 * actions. OnApplyTemplate looks up the named template parts, hooks their events and creates icon
 * builders for the caption buttons. The visibility properties store their values in backing
 * fields, so a value set before the template exists is applied once the part is found. Activate
 * restores the saved position and size, lets a subclass veto the display, then shows the form
 * through DisplayForm. OnClosing saves the geometry again and releases services, and resizing is
 * handed to the system through a window message sent to the native handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;


using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility;
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Interop;


namespace Lornevia.FormsAndControls.CommonWpfControls.FormBase
{
	[TemplatePart(Name="PART_CloseButton", Type=typeof(Button))]
	[TemplatePart(Name="PART_MinimizeButton", Type=typeof(Button))]
	[TemplatePart(Name="PART_MaximizeButton", Type=typeof(Button))]
	[TemplatePart(Name="PART_NResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_SResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_EResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_WResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_NWResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_NEResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_SWResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_SEResizer", Type=typeof(Rectangle))]
	[TemplatePart(Name="PART_TitleBar", Type=typeof(Grid))]
	[TemplatePart(Name = "HelpButton", Type = typeof(Button))]
	[TemplatePart(Name = "CancelButton", Type = typeof(Button))]
	[TemplatePart(Name = "OkButton", Type = typeof(Button))]
	[TemplatePart(Name = "ApplyButton", Type = typeof(Button))]
	[TemplatePart(Name = "BottomGrid", Type = typeof(Grid))]
	public partial class FormBase : Window, IForm, IPersistState, INotifyPropertyChanged
	{ 
		//Member Variables...
    	private WindowInteropHelper _interopHelper;


		/// <summary>
		/// Passed to the help manager when the help button is clicked; it stays empty unless a
		/// subclass sets it.
		/// </summary>
		protected string helpID = String.Empty;

		/// <summary>
		/// Minimize and maximize start collapsed while the other buttons start visible; these
		/// fields hold the requested visibility until the matching template part exists.
		/// </summary>
		private Visibility m_minimizeButtonVisibility = Visibility.Collapsed;
		private Visibility m_maximizeButtonVisibility = Visibility.Collapsed;
		/// <summary>
		/// When this is null, the help button does nothing; InternalReleaseSevices sets it back to
		/// null on close.
		/// </summary>
		protected IHelpMgr helpManager = null;

		// Data Members
		private Button closeButton;
		private Button minimizeButton;
		private Button normalizeMaximizeButton;

		private Visibility m_closeButtonVisibility = Visibility.Visible;

        private Button helpButton;
        private Button applyButton;
        private Button cancelButton;
        private Button okButton;

        /// <summary>
        /// These builders stay null until OnApplyTemplate runs, so ToggleMaximize can only work
        /// after the template has been applied.
        /// </summary>
        private ButtonBuilder helpButtonBuilder = null;
        private ButtonBuilder closeButtonBuilder = null;
		private ButtonBuilder minimizeButtonBuilder = null;
        private ButtonBuilder normalizeMaximizeButtonBuilder = null;

        private Visibility m_helpButtonVisibility = Visibility.Visible;
        private Visibility m_applyButtonVisibility = Visibility.Visible;
        private Visibility m_cancelButtonVisibility = Visibility.Visible;
        private Visibility m_okButtonVisibility = Visibility.Visible;

		static FormBase()
		{
			// Makes WPF look up the theme style keyed by FormBase instead of Window's, so the
			// template with the PART_ names is applied.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FormBase), new FrameworkPropertyMetadata(typeof(FormBase)));
		}

		// Properties	
		private double titleHeight = 35;

		private DoubleParameterProxy formBrightness = new DoubleParameterProxy();
		
		/// <summary>
		/// The setter raises PropertyChanged so that template bindings follow the new height; the
		/// initial 35 is replaced in OnApplyTemplate.
		/// </summary>
		public double TitleHeight
		{
			get
			{
				return titleHeight;
			}
			set 
			{ 
				titleHeight = value;
				Notify("TitleHeight");
			}
		}

		private double screenCurtainOpacity;
		/// <summary>
		/// Set from the brightness handler at the end of the class, through
		/// ScreenBrightness.ConvertBrightnessToCurtainOpacity.
		/// </summary>
		public double ScreenCurtainOpacity
		{
			get { return screenCurtainOpacity; }
			set
			{
				screenCurtainOpacity = value;
				Notify("ScreenCurtainOpacity");
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Created here because the resize handlers read its Handle, and they can only fire
			// once the template parts have been hooked below.
			_interopHelper = new WindowInteropHelper(this);
			// Must run before the builders are created, because it fills the button fields they
			// receive; a missing part gives its builder a null button.
			AttachToVisualTree();
		    
		    // The builders receive titleHeight as it stands at this point, before the reassignment
		    // below.
		    helpButtonBuilder = new ButtonBuilder(serviceProvider, helpButton, titleHeight, "FormIconHelpNormal", "FormIconHelpDisabled");
		    closeButtonBuilder = new ButtonBuilder(serviceProvider, closeButton, titleHeight, "FormIconCloseNormal", "FormIconCloseDisabled");
            minimizeButtonBuilder = new ButtonBuilder(serviceProvider, minimizeButton, titleHeight, "FormIconMinimizeNormal", "FormIconMinimizeDisabled");
            // The keys "maximize" and "normalize" are the ones ToggleMaximize selects by, so the
            // two must stay in step.
            normalizeMaximizeButtonBuilder = new ButtonBuilder(serviceProvider, normalizeMaximizeButton, TitleHeight, new IconSet("maximize", "FormIconMaximizeNormal", "FormIconMaximizeDisabled"), new IconSet("normalize", "FormIconNormalizeNormal", "FormIconNormalizeDisabled"));

		    TitleHeight = WpfScreenMeasure.Dimension(0.03);
		    // Template bindings resolve against the form itself, which is why TitleHeight and
		    // ScreenCurtainOpacity raise change notifications.
		    DataContext = this;
		}


		/// <summary>
		/// Each part is optional; a name that is missing or of another type gives null and is
		/// skipped.
		/// </summary>
		private void AttachToVisualTree()
		{
			closeButton = GetChildControl("PART_CloseButton") as Button;
			if (closeButton != null)
			{
				// A local null DataContext stops the button from inheriting the form, which
				// becomes the DataContext at the end of OnApplyTemplate.
				closeButton.DataContext = null;
				// Applies any visibility that was set through the property before the template
				// existed.
				closeButton.Visibility = m_closeButtonVisibility;
				closeButton.Click += OnCloseButtonClick;
			}

			minimizeButton = GetChildControl("PART_MinimizeButton") as Button;
			if (minimizeButton != null)
			{
				minimizeButton.DataContext = null;
			    minimizeButton.Visibility = m_minimizeButtonVisibility;
				minimizeButton.Click += OnMinimizeButtonClick;
			}

			normalizeMaximizeButton = GetChildControl("PART_MaximizeButton") as Button;
			if (normalizeMaximizeButton != null)
			{
				normalizeMaximizeButton.DataContext = null;
				normalizeMaximizeButton.Visibility = m_maximizeButtonVisibility;
				normalizeMaximizeButton.Click += OnMaximizeButtonClick;
  			}

            // ResizeMode is checked only here, so changing it after the template is applied
            // neither adds nor removes the grip handlers.
            if (ResizeMode != ResizeMode.NoResize)
            {
                Rectangle part = GetChildControl("PART_SResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeSouth;
                }

                part = GetChildControl("PART_NResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeNorth;
                }

                part = GetChildControl("PART_EResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeEast;
                }

                part = GetChildControl("PART_WResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeWest;
                }

                part = GetChildControl("PART_SEResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeSouthEast;
                }

                part = GetChildControl("PART_SWResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeSouthWest;
                }

                part = GetChildControl("PART_NEResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeNorthEast;
                }

                part = GetChildControl("PART_NWResizer") as Rectangle;

                if (part != null)
                {
                    part.MouseDown += OnSizeNorthWest;
                }
            }

    		Grid titleBarGrid = GetChildControl("PART_TitleBar") as Grid;

			if (titleBarGrid != null)
			{
				// Only the left button is hooked, which matches the requirement of DragMove in the
				// handler.
				titleBarGrid.MouseLeftButtonDown += new MouseButtonEventHandler(OnTitleBarMouseDown);
			}



            helpButton = GetChildControl("HelpButton") as Button;
            if (helpButton != null)
            {
                helpButton.DataContext = null;
                helpButton.Visibility = m_helpButtonVisibility;
                helpButton.Click += new RoutedEventHandler(helpButton_Click);
            }

            applyButton = GetChildControl("ApplyButton") as Button;
            if (applyButton != null)
            {
                applyButton.Visibility = m_applyButtonVisibility;
                applyButton.Click += new RoutedEventHandler(applyButton_Click);
            }

            cancelButton = GetChildControl("CancelButton") as Button;
            if (cancelButton != null)
            {
                cancelButton.Visibility = m_cancelButtonVisibility;
                cancelButton.Click += new RoutedEventHandler(cancelButton_Click);
            }

            okButton = GetChildControl("OkButton") as Button;
            if (okButton != null)
            {
                okButton.Visibility = m_okButtonVisibility;
                okButton.Click += new RoutedEventHandler(okButton_Click);
            }

            // Runs after all three dialog button fields have been filled, because it reads their
            // Visibility.
            CheckForBottomLineVisibility();
		}


        /// <summary>
        /// Hides the bottom grid only when apply, cancel and OK are all Collapsed; for example,
        /// with OK Hidden and the others Collapsed, the grid stays visible because Hidden is not
        /// Collapsed.
        /// </summary>
        void CheckForBottomLineVisibility()
        {
            Grid bottomGrid = GetChildControl("BottomGrid") as Grid;
            if (bottomGrid == null)
                return;

            if (Visibility.Collapsed == applyButton.Visibility
                && Visibility.Collapsed == cancelButton.Visibility
                && Visibility.Collapsed == okButton.Visibility)
            {
                bottomGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                bottomGrid.Visibility = Visibility.Visible;
            }
        }


		#region Button handlers

		/// <summary>
		/// The default returns false. OK closes the form only when this returns false, and Apply
		/// ignores the result, so a subclass that returns true keeps the form open after OK.
		/// </summary>
		protected virtual bool AcceptChanges()
		{
			return false;
		}

		/// <summary>
		/// Always stores the value, so it survives until the button appears, and applies it
		/// immediately when the button already exists.
		/// </summary>
		private void SetVisibility(ref Button button, ref Visibility buttonVisibility, Visibility value)
		{
			buttonVisibility = value;
			if (button != null)
			{
				button.Visibility = buttonVisibility;
			}
		}

		/// <summary>
		/// Reads back from the live button when there is one and copies that into the field, so a
		/// change made directly on the button is what the property reports.
		/// </summary>
		private Visibility GetVisibility(Button button, ref Visibility buttonVisibility)
		{
			if (button != null)
			{
				buttonVisibility = button.Visibility;
			}

			return buttonVisibility;
		}

		public Visibility CloseButtonVisibility
		{
			get
			{
				return GetVisibility(closeButton, ref m_closeButtonVisibility);
			}
			set
			{
				SetVisibility(ref closeButton, ref m_closeButtonVisibility, value);
			}
		}

		public Visibility MinimizeButtonVisibility
		{
			get
			{
				return GetVisibility(minimizeButton, ref m_minimizeButtonVisibility);
			}
			set
			{
				SetVisibility(ref minimizeButton, ref m_minimizeButtonVisibility, value);
			}
		}

		public Visibility MaximizeButtonVisibility
		{
			get
			{
				return GetVisibility(normalizeMaximizeButton, ref m_maximizeButtonVisibility);
			}
			set
			{
				SetVisibility(ref normalizeMaximizeButton, ref m_maximizeButtonVisibility, value);
			}
		}


        public Visibility HelpButtonVisibility
        {
            get
            {
                return GetVisibility(helpButton, ref m_helpButtonVisibility);
            }
            set
            {
                SetVisibility(ref helpButton, ref m_helpButtonVisibility, value);
            }
        }

        /// <summary>
        /// The apply, cancel and OK setters re-evaluate the bottom grid after each change, so
        /// hiding the last visible one collapses the bar.
        /// </summary>
        public Visibility ApplyButtonVisibility
        {
            get
            {
                return GetVisibility(applyButton, ref m_applyButtonVisibility);
            }
            set
            {
                SetVisibility(ref applyButton, ref m_applyButtonVisibility, value);
                CheckForBottomLineVisibility();
            }
        }

        public Visibility CancelButtonVisibility
        {
            get
            {
                return GetVisibility(cancelButton, ref m_cancelButtonVisibility);
            }
            set
            {
                SetVisibility(ref cancelButton, ref m_cancelButtonVisibility, value);
                CheckForBottomLineVisibility();
            }
        }

        public Visibility OkButtonVisibility
        {
            get
            {
                return GetVisibility(okButton, ref m_okButtonVisibility);
            }
            set
            {
                SetVisibility(ref okButton, ref m_okButtonVisibility, value);
                CheckForBottomLineVisibility();
            }
        }



        /// <summary>
        /// Shows help for helpID with this form as the owner context.
        /// </summary>
        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            if (helpManager != null)
            {
                helpManager.ShowHelp(this, helpID);
            }
        }

        private void applyButton_Click(object sender, RoutedEventArgs e)
        {
            AcceptChanges();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing only when AcceptChanges returns false lets a subclass keep the form open, for
        /// example after a failed validation.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (!AcceptChanges())
            {
                Close();
            }
        }

        #endregion

		#region Event Handlers...

		private void OnMaximizeButtonClick(object sender, RoutedEventArgs e)
		{
		    ToggleMaximize();
		}

		/// <summary>
		/// Flips between Maximized and Normal, then shows the icon for the opposite action. A
		/// minimized form is not Maximized, so it becomes Maximized and the "normalize" icon is
		/// selected.
		/// </summary>
		private void ToggleMaximize()
		{
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

		    switch (WindowState)
		    {
		        case WindowState.Normal:
		            normalizeMaximizeButtonBuilder.SelectIconSet("maximize");
		            break;
		        case WindowState.Maximized:
		            normalizeMaximizeButtonBuilder.SelectIconSet("normalize");
		            break;
		    }
		}

		/// <summary>
		/// A double-click toggles maximize only on a resizable form; otherwise, including a
		/// double-click on a fixed-size form, the click starts a window drag.
		/// </summary>
		private void OnTitleBarMouseDown(object sender, MouseButtonEventArgs e)
		{
            if (ResizeMode != ResizeMode.NoResize && e.ClickCount == 2)
			{
                ToggleMaximize();
                return;
			}

            DragMove();
		}

        /// <summary>
        /// Every grip handler passes the native handle that was captured in OnApplyTemplate
        /// together with its direction.
        /// </summary>
        private void OnSizeSouth(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.South);
        }

        private void OnSizeNorth(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.North);
        }

        private void OnSizeEast(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.East);
        }

        private void OnSizeWest(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.West);
        }

        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.NorthWest);
        }

        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.NorthEast);
        }

        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.SouthEast);
        }

        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e)
        {
            DragSize(_interopHelper.Handle, SizingAction.SouthWest);
        }

		#endregion

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// SC_SIZE is sent as the wParam of WM_SYSCOMMAND, with the direction added to it.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_SIZE = 0xF000;

        /// <summary>
        /// Each value is added to SC_SIZE to form the command; for example, NorthEast (5) gives
        /// 0xF005 and SouthEast (8) gives 0xF008.
        /// </summary>
        public enum SizingAction
        {
            North = 3,
            South = 6,
            East = 2,
            West = 1,
            NorthEast = 5,
            NorthWest = 4,
            SouthEast = 8,
            SouthWest = 7
        }

        /// <summary>
        /// Acts only while the left button is still down, so a press that is already released by
        /// the time the handler runs starts no sizing. SendMessage blocks until the window
        /// procedure has handled the command.
        /// </summary>
        private void DragSize(IntPtr handle, SizingAction sizingAction)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                SendMessage(handle, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)sizingAction), IntPtr.Zero);
                //This is necessary otherwise the application acts as the mouse button is still depressed.
                SendMessage(handle, 0x0202, IntPtr.Zero, IntPtr.Zero);
            }
        }

		/// <summary>
		/// GetTemplateChild returns null for a name the template does not define, and every caller
		/// checks for that.
		/// </summary>
		private DependencyObject GetChildControl(string ctrlName)
		{
			return this.GetTemplateChild(ctrlName);
		}


		#region Utility functions...

		//Utility Functions...
		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
		{
		    WindowState = WindowState.Minimized;
		}

		/// <summary>
		/// The subclass's ReleaseServices runs first, while the service fields are still set, and
		/// the references are cleared afterwards.
		/// </summary>
		private void InternalReleaseSevices()
		{
			ReleaseServices();
		    integrator = null;
			parameterServer = null;
			storage = null;
		    helpManager = null;
		}

		/// <summary>
		/// The default does nothing and gives subclasses a place to obtain their services.
		/// </summary>
		protected virtual void AcquireServices(IServiceProvider serviceProvider, params object[] parameters) {}

		protected virtual void ReleaseServices()
		{
		}

		/// <summary>
		/// Returning false makes Activate return 2 without showing the form.
		/// </summary>
		protected virtual bool NotifyActivating(int mode)
		{
			return true;
		}



		/// <summary>
		/// ShowDialog returns a nullable bool: true maps to 0, while false or null maps to 2. The
		/// default shows the form modally whatever mode Activate received.
		/// </summary>
		virtual protected uint DisplayForm()
		{
			return ShowDialog() == true ? 0u : 2u;
		}


		#endregion

		// Implementation of IForm ...

		protected int activationMode;
		
	    protected IComponentIntegrator integrator;
		protected IParameterServerDN parameterServer; 

		protected IServiceProvider serviceProvider;
		protected IHierarchicalParameterStg storage;

		/// <summary>
		/// The order is: remember the mode, restore geometry, ask the subclass, attach the owner,
		/// then display.
		/// </summary>
		public uint Activate(int lModeless)
		{
			try
			{
				activationMode = lModeless;

				if (storage != null)
				{
                    // Restores geometry before NotifyActivating, so a subclass sees the saved
                    // position and size and can still change them.
                    LoadState(storage, false, null);
				}

				if (!NotifyActivating(activationMode))
				{
					return 2;
				}

			    // The owner is attached only when a main window exists and is loaded, which keeps
			    // the form tied to it when shown.
			    if(Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
				{
			        Owner = Application.Current.MainWindow;
				}

			    return this.DisplayForm();
			}
			catch (Exception)
			{
			}

			// An exception anywhere above ends here with 2, the same code DisplayForm gives
			// for a dialog that was not accepted.
			return 2;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The Closing event is raised first. A handler that cancels the close keeps the
			// services and skips the save.
			base.OnClosing(e);
			if (e.Cancel)
			{
				return;
			}

            if (storage != null){
			    SaveState(storage, false, null);
			}

		    InternalReleaseSevices();
		}

		// Implementation of IPersistState...
		public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
		{
			// A context that is not an IParamStg is ignored. Any exception is swallowed, so a
			// failed load leaves the current geometry in place.
			try
			{
				IParamStg pp = pUnkStateContext as IParamStg;

				if (pp != null)
				{

					Left = pp.GetDoubleValue("Left", Left);
					Top = pp.GetDoubleValue("Top", Top);
					// Size is restored only for resizable forms, which matches what SaveState
					// writes.
					if (ResizeMode != ResizeMode.NoResize)
					{
						Height = GetSizeValue(pp, "Height", Height);
						Width = GetSizeValue(pp, "Width", Width);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A negative stored value becomes NaN, which WPF treats as automatic sizing; for example,
		/// a stored -1 restores Height as NaN.
		/// </summary>
		private double GetSizeValue(IParamStg pp, string name, double defaultValue)
		{
			double value = pp.GetDoubleValue(name, defaultValue);

			return (value < 0) ? Double.NaN : value;
		}

		/// <summary>
		/// Like LoadState, this ignores contexts of another type and swallows any exception.
		/// </summary>
		public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
		{
			try
			{
				IParamStg pp = pUnkStateContext as IParamStg;

				if (pp != null)
				{
					pp.SetDoubleValue("Left", Left);
					pp.SetDoubleValue("Top", Top);
					if (ResizeMode != ResizeMode.NoResize)
					{
						// ActualHeight and ActualWidth are saved instead of Height and Width, so a
						// form that sizes to its content still stores concrete numbers.
						pp.SetDoubleValue("Height", ActualHeight);
						pp.SetDoubleValue("Width", ActualWidth);
					}
				}
			}
			catch (Exception)
			{
			}
		}


		// INotifyPropertyChanged ...

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Reads the event once per check; with no subscribers, nothing is raised.
		/// </summary>
		protected void Notify(String propName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}

        void formBrightness_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.EthernetGUIChange) { return; }
            ScreenCurtainOpacity = ScreenBrightness.ConvertBrightnessToCurtainOpacity(Convert.ToDouble(args.parameterValue));
        }
	}
}
