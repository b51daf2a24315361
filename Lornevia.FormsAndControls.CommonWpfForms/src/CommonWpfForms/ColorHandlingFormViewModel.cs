/*
 * Edits a set of display color settings: the selected palette, echo color, optional side-scan echo
 * color and a 12-or-64 color count, each bound to an address under the PaletteManager path and
 * subscribed as one parameter set. AcquireServices reads the options manager to decide the
 * side-scan and S-curve visibility, and InitializeParameters then reads that side-scan visibility
 * when it registers parameters. For the sonar product group, a palette unit is fetched from the
 * display control, its "ColorScheme" is read into SelectedSonarPalette, and AcceptChanges writes
 * it back. Operator edits enable Apply through the value-change handlers.
 */
using System.Collections.ObjectModel;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.ConfigurationManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using System;
using System.Windows;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
	public class ColorHandlingFormViewModel : FormViewModel
	{
		#region Fields

		/// <summary>
		/// Index into SonarPalettes, so 0 is Weak and 3 is Linear; it is written to the palette
		/// unit as "ColorScheme".
		/// </summary>
		private int _selectedSonarPalette;
		private bool _scurveEnabled;
		/// <summary>
		/// True means 64 colors; Color12 is its negation, so exactly one of the two flags is true.
		/// </summary>
		private bool color64;
		private IOptionsManager _optionManager;
		private IConfigurableItem _paletteManager;
		private Visibility _sideScanVisibility = Visibility.Collapsed;

		private readonly WpfStringParameter palette = new WpfStringParameter();
		private readonly WpfStringParameter echoColor = new WpfStringParameter();
		private readonly WpfStringParameter sideScanEchoColor = new WpfStringParameter();
		private readonly IntParameterProxy noOfColors = new IntParameterProxy();

		/// <summary>
		/// Color12Visibility has no initializer, so it starts as Visible (the enum's default); only
		/// the sonar product group swaps it for the S-curve controls.
		/// </summary>
		public Visibility ScurveVisibility { get; private set; } = Visibility.Collapsed;
		#endregion

		#region Constructor

		public ColorHandlingFormViewModel()
		{
			HelpId = "ColorHandling";
			AcceptCursor = OurCursors.Processing;
		}

		#endregion

		#region Properties

		public WpfStringParameter SelectedPalette
		{
			get
			{
				return palette;
			}
		}

		public WpfStringParameter SelectedEchoColor
		{
			get
			{
				return echoColor;
			}
		}

		public bool Color64
		{
			get
			{
				return color64;
			}
			// Setting true writes 64 to the count even when the flag is already true; setting
			// false leaves the count alone, because the Color12 setter writes 12.
			set
			{
				if (value)
				{
					noOfColors.SetValue(64);
				}
				if (value == color64)
				{
					return;
				}
				color64 = value;
				Notify("Color12");
				Notify("Color64");
			}
		}

		public bool Color12
		{
			get
			{
				return !color64;
			}
			set
			{
				if (value)
				{
					noOfColors.SetValue(12);
				}
				// Equality here means the flags disagree with the request; e.g. color64 true and
				// Color12 set true gives color64 false, and both names are notified.
				if (value == color64)
				{
					color64 = !value;
					Notify("Color12");
					Notify("Color64");
				}
			}
		}

		public WpfStringParameter SelectedSideScanEchoColor
		{
			get
			{
				return sideScanEchoColor;
			}
		}

		public Visibility SideScanVisibility { get { return _sideScanVisibility; } }

		/// <summary>
		/// Builds a new collection on every read; the position of each name is the value stored in
		/// SelectedSonarPalette.
		/// </summary>
		public ObservableCollection<string> SonarPalettes { get { return new ObservableCollection<string> { "Weak", "Normal", "Strong", "Linear" }; } }

		public int SelectedSonarPalette
		{
			get { return _selectedSonarPalette; }
			set
			{
				// Apply is enabled on every assignment, even one that repeats the current value.
				_selectedSonarPalette = value;
				ApplyIsEnabled = true;
				Notify("SelectedSonarPalette");
			}
		}

		public bool ScurveEnabled
		{
			get
			{
				return _scurveEnabled;
			}
			set
			{
				_scurveEnabled = value;
				Notify("ScurveEnabled");
			}
		}

		public Visibility Color12Visibility
		{
			get;
			private set;
		}

		#endregion

		#region Base class function overrides

		protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
		{
			_optionManager = serviceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;
			if (_optionManager != null)
			{
				_sideScanVisibility = Visibility.Collapsed;
				if (_optionManager.RequestOptionState(EKText.SideScanString))
				{
					_sideScanVisibility = Visibility.Visible;
				}
				if (_optionManager.ProductGroupId == ParameterText.OptionsManagerProductGroupIds.ProductGroupSonarString)
				{
					ScurveVisibility = Visibility.Visible;
					Color12Visibility = Visibility.Collapsed;
				}
			}

			// The palette unit is only fetched for the sonar group; otherwise _paletteManager
			// stays null and AcceptChanges skips the "ColorScheme" write.
			if (ScurveVisibility == Visibility.Visible)
			{
				IGlobalDisplayCtrl paletteControl = serviceProvider.GetService(typeof(IGlobalDisplayCtrl)) as IGlobalDisplayCtrl;

				if (paletteControl != null)
				{
					object unknown;
					paletteControl.GetUnitPtr("Palette", out unknown);
					_paletteManager = unknown as IConfigurableItem;

					if (_paletteManager != null)
					{
						// The cast requires GetParameter to return a boxed int.
						_selectedSonarPalette = (int)_paletteManager.GetParameter("ColorScheme");
					}
				}
			}
			base.AcquireServices(serviceProvider, parameters);
		}

		protected override bool AcceptChanges()
		{
			if (_paletteManager != null && ScurveVisibility == Visibility.Visible)
			{
				// The sonar palette is written before the base class accepts the subscribed
				// parameters.
				_paletteManager.SetParameter("ColorScheme", _selectedSonarPalette);
			}
			return base.AcceptChanges();
		}

		protected override void ReleaseServices()
		{
			// After release, AcceptChanges no longer writes "ColorScheme".
			_paletteManager = null;
			base.ReleaseServices();
		}

		protected override void InitializeParameters()
		{
			string paletteAddress = ParameterText.ScreenManagement.GlobalDisplayCtrlString + @"/PaletteManager/";
			ParameterSet.Add(SelectedPalette.Initialize(paletteAddress + "Selected" + ParameterText.ScreenManagement.PaletteString));
			ParameterSet.Add(SelectedEchoColor.Initialize(paletteAddress + EKText.ColorScaleString));
			// If side scan is not visible, this parameter is never registered, though its handler
			// is still attached below.
			if (SideScanVisibility == Visibility.Visible)
			{
				ParameterSet.Add(SelectedSideScanEchoColor.Initialize(paletteAddress + EKText.SideScanString));
			}
			ParameterSet.Add(noOfColors.Initialize(paletteAddress + EKText.NoOfColorsString));

			SelectedPalette.ValueChangeEvent += combo_ValueChangeEvent;
			SelectedEchoColor.ValueChangeEvent += echoColor_ValueChangeEvent;
			noOfColors.ValueChangeEvent += noOfColors_ValueChangeEvent;
			SelectedSideScanEchoColor.ValueChangeEvent += combo_ValueChangeEvent;

			ParameterSet.Subscribe(ServerApplicationPrefix);
		}

		private void noOfColors_ValueChangeEvent(object sender, ValueChangeEventArgs args)
		{
			// Keeps the radio flags in step with the count; any value other than 64 selects
			// Color12 without writing a count back.
			Color64 = (int)args.parameterValue == 64;
			// Only operator changes enable Apply, so updates of any other change type refresh the
			// view without marking it dirty.
			if (args.changeType == ChangeType.OperatorChange)
			{
				ApplyIsEnabled = true;
			}
		}

		private void combo_ValueChangeEvent(object sender, ValueChangeEventArgs args)
		{
			if (args.changeType == ChangeType.OperatorChange)
			{
				ApplyIsEnabled = true;
			}
		}
		private void echoColor_ValueChangeEvent(object sender, ValueChangeEventArgs args)
		{

			if (args.changeType == ChangeType.OperatorChange)
			{
				ApplyIsEnabled = true;
			}
			// The S-curve is enabled only for these two echo color values and disabled for any
			// other.
			if (args.parameterValue.ToString() == "SonarColours_ColourPalette" || args.parameterValue.ToString() == "GrayScale_ColourPalette")
			{
				ScurveEnabled = true;

			}
			else
			{
				ScurveEnabled = false;
			}
		}
		#endregion
	}
}
