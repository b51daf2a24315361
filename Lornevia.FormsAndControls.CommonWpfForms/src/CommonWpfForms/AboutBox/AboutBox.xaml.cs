/*
 * Builds an About dialog. ApplicationResources takes a name from the running Application's type
 * name and uses it to load the icon, a resource manager for string lookups, the logo name and
 * height, and a Company choice. AboutBox hands one of these to AboutBoxViewModel, and on a button
 * click opens MoreInfo with the view model's version strings. Version rows come from a static
 * registry that RegisterVersionInfo fills before the view model is built. The application version,
 * version text, data folder and product text are filled in AcquireServices from the service
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;

namespace Lornevia.FormsAndControls.CommonWpfForms.AboutBox
{
	public class ApplicationResources
	{
		private readonly System.Resources.ResourceManager _resourceManager;
		public ApplicationResources()
		{
			// Unless overridden, ToString gives the application's full type name, so
			// "A.B.Name.App" splits into four parts and index 2, "Name", is used below. With two
			// or fewer parts the constructor returns early, leaving the icon and manager null and
			// TheCompany at its first enum value.
			var appName = Application.Current.ToString().Split('.');

			if (appName.Length <= 2)
				return;

			var name = appName[2];

			// A failure to load the icon is only logged, and ApplicationIcon stays null.
			var applicationIconUriString = "pack://application:,,,/" + name + ";Component/Resources/App.ico";
			var applicationIconUri = new Uri(applicationIconUriString, UriKind.RelativeOrAbsolute);
			try
			{
				ApplicationIcon = BitmapFrame.Create(applicationIconUri);
			}
			catch (Exception ex)
			{
				MsgLog.LogExMessage(@"Could not create application icon " + applicationIconUriString, ex, MessageType.Error);
			}

			// The base name is built from the same part and resolved against the entry assembly;
			// if construction fails, the manager stays null and every lookup returns its default.
			var resourceManagerName = "Lornevia.ApplicationManagement." + name + ".Properties.Resources";
			try
			{
				var asm = System.Reflection.Assembly.GetEntryAssembly();
				_resourceManager = new System.Resources.ResourceManager(resourceManagerName, asm);
			}
			catch (Exception ex)
			{
				MsgLog.LogExMessage(@"Could not create recource manager for namespace: " + resourceManagerName, ex, MessageType.Error);
			}
			// The company is chosen from the logo name; without resources the default
			// "LorneviaLogo" selects Lornevia.
			TheCompany = GetApplicationString(@"Logo", "LorneviaLogo").Contains("Lormemex") ? Company.LormemexMaritime : Company.Lornevia;
		}

		public Company TheCompany { get; private set; }

		public ImageSource ApplicationIcon { get; private set; }

		/// <summary>
		/// Returns defaultText when there is no manager, when the resource set is missing, or when
		/// GetString returns null for the key.
		/// </summary>
		public string GetApplicationString(string key, string defaultText)
		{
			string applicationString = null;

			if (_resourceManager != null)
			{
				try
				{
					applicationString = _resourceManager.GetString(key);
				}
				catch (System.Resources.MissingManifestResourceException)
				{
					// If the string is missing, then use the default text
					return defaultText;
				}
			}
			return applicationString ?? defaultText;
		}

		/// <summary>
		/// The Logo string is a drawing name, optionally followed by ';' and a height. Only the
		/// text before the first ';' is used here, so "Name;45" gives drawing "Name".
		/// </summary>
		public DrawingImage Logo
		{
			get
			{
				var svgLogoString = GetApplicationString("Logo", "LorneviaLogo");

				var svgLogos = svgLogoString.Split(';');

				return WpfResources.GetDrawingImage(svgLogos[0]);
			}
		}

		public double LogoHeight
		{
			get
			{
				// "Name;45" gives 45, while "Name" alone or three or more parts give 30; the
				// default already carries ";30", so a missing resource also gives 30.
				var svgLogoString = GetApplicationString("Logo", "LorneviaLogo;30");

				var svgLogos = svgLogoString.Split(';');
				if (svgLogos.Length == 2)
				{
					return Convert.ToDouble(svgLogos[1]);
				}
				return 30;
			}
		}

		public enum Company
		{
			Lornevia,
			LormemexMaritime
		}

	}
	/// <summary>
	/// Interaction logic for AboutBox.xaml
	/// </summary>
	public partial class AboutBox
	{
		private readonly ApplicationResources _applicationResources = new ApplicationResources();

		public AboutBox()
		{
			InitializeComponent();
			ViewModel = new AboutBoxViewModel(_applicationResources);
			formBottomLine.Content = ViewModel;
			HelpButtonVisibility = Visibility.Visible;
			imageApplication.Source = _applicationResources.ApplicationIcon;
		}

		/// <summary>
		/// Shows the processing cursor on the clicked control while ModuleInfo runs on the UI
		/// thread, then restores the previous cursor.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Control;
			if (button != null)
			{
				var cursor = button.Cursor;
				button.Cursor = OurCursors.Processing;
				ModuleInfo();
				button.Cursor = cursor;
			}
		}

		/// <summary>
		/// If either view model is not of the expected type, the dialog is created but never shown.
		/// </summary>
		private void ModuleInfo()
		{
			//Instantiate the window (dialog)
			var dialog = new MoreInfo();
			var moreInfoModel = dialog.ViewModel as MoreInfoViewModel;
			var versionInfoModel = ViewModel as AboutBoxViewModel;

			if (versionInfoModel != null && moreInfoModel != null)
			{
				moreInfoModel.MoreInfo(versionInfoModel.ApplicationVersion, versionInfoModel.VersionInfo,
				                       versionInfoModel.ApplicationDataFolder);
				dialog.Show(this);
			}
		}
	}

	public class AboutBoxViewModel : FormViewModel
	{
		public class VersionItem
		{

			public VersionItem(string versionInfo, string version)
			{
				VersionInfo = versionInfo;
				Version = version;
			}

			public string VersionInfo { get; set; }

			public string Version { get; set; }
		}

		private System.Windows.Visibility _versionListVisibility = Visibility.Collapsed;

		public Visibility VersionListVisibility
		{
			get { return _versionListVisibility; }
			set
			{
				_versionListVisibility = value;
				Notify("VersionListVisibility");
			}
		}

		/// <summary>
		/// This is static, so every AboutBoxViewModel shares one list; each constructor clears it
		/// and refills it from Versions.
		/// </summary>
		private static ObservableCollection<VersionItem> _versionItems = new ObservableCollection<VersionItem>();

		public ObservableCollection<VersionItem> VersionItems
		{
			get { return _versionItems; }
			set
			{
				_versionItems = value;
				Notify("VersionItems");
			}
		}

		/// <summary>
		/// Entries stay for the life of the process and are copied into VersionItems only when a
		/// view model is constructed, so later registrations appear in the next dialog.
		/// </summary>
		private static readonly Dictionary<string, VersionItem> Versions = new Dictionary<string, VersionItem>();

		/// <summary>
		/// The first call for a key adds a row even when translatedVersionInfo is null. Later calls
		/// update both text and version only when translatedVersionInfo is non-null; otherwise the
		/// row, version included, is left unchanged.
		/// </summary>
		public static void RegisterVersionInfo(string key, string translatedVersionInfo, string version)
		{
			if (Versions.ContainsKey(key))
			{
				var versionItem = Versions[key];
				if (translatedVersionInfo != null)
				{
					if (versionItem != null)
					{
						versionItem.VersionInfo = translatedVersionInfo;
						versionItem.Version = version;
					}
				}
			}
			else
			{
				var versionItem = new VersionItem(translatedVersionInfo, version);
				Versions.Add(key, versionItem);
			}
		}

		private string _version = string.Empty;

		public string ApplicationVersion
		{
			get { return _version; }
			set
			{
				_version = value;
				Notify("ApplicationVersion");
			}
		}

		private string _versionInfo = string.Empty;

		public string VersionInfo
		{
			get { return _versionInfo; }
			set
			{
				_versionInfo = value ?? "";
				Notify("VersionInfo");
			}
		}

		// a local aplication folder to in which user files can be stored
		public string ApplicationDataFolder { get; set; }

		private string _visitUrl = "www.lornevia.example";

		public string VisitUrl
		{
			get { return _visitUrl; }
			set
			{
				_visitUrl = value;
				Notify("VisitUrl");
			}
		}

		private string _productInformation = "For more information about this and other Lornevia products, visit www.lornevia.example";

		public string ProductInformation
		{
			get { return _productInformation; }
			set
			{
				_productInformation = value;
				Notify("ProductInformation");
			}
		}

		private DrawingImage _logo;

		private readonly ApplicationResources _applicationResources;
		
		public DrawingImage Logo
		{
			get { return _logo; }
			set
			{
				_logo = value;
				Notify("Logo");
			}
		}

		private double _logoHeight = 30;
		public double LogoHeight
		{
			get { return _logoHeight; }
			set
			{
				_logoHeight = value;
				Notify("LogoHeight");
			}
		}

		private const string ApplicationDate = "";

		/// <summary>
		/// Without resources the logo stays null and the height stays 30. Only the Cancel button
		/// stays visible, relabelled with the close text.
		/// </summary>
		public AboutBoxViewModel(ApplicationResources applicationResources)
		{
			ApplicationDataFolder = "";

			_applicationResources = applicationResources;

			if (_applicationResources != null)
			{
				Logo = _applicationResources.Logo;
				LogoHeight = _applicationResources.LogoHeight;
			}

			ApplyButtonVisibility = Visibility.Collapsed;
			OkButtonVisibility = Visibility.Collapsed;

			CancelButtonName = Resources.CloseButton;
			HelpId = "About";

			_versionItems.Clear();
			if (Versions.Count > 0)
			{
				VersionListVisibility = Visibility.Visible;
				foreach (var versionInfo in Versions.Values)
				{
					VersionItems.Add(versionInfo);
				}
			}
			else
				VersionListVisibility = Visibility.Collapsed;

			FormWidth = 500;
			SizeToContent = SizeToContent.Height;
		}

		protected override void AcquireServices(System.IServiceProvider serviceProvider, object[] parameters)
		{
			// This runs only for an IComponentIntegrator2, and the direct cast that follows
			// assumes the same object also implements IInstallationInfo2; otherwise the version
			// and product strings keep their initial values.
			var componentIntegrator = serviceProvider as IComponentIntegrator2;
			if (componentIntegrator != null)
			{
				var installationInfo = (IInstallationInfo2) componentIntegrator;
				ApplicationDataFolder = installationInfo.ApplicationDataRootCatalog;

				object prm;
				componentIntegrator.GetGlobalConfiguration(out prm);

				var iStructured = prm as IStructuredParameterStorage;
				if (iStructured != null)
				{
					try
					{
						var appAssembly = System.Reflection.Assembly.GetEntryAssembly();
						//The application’s assembly must reference
						//the component source module containing this class
						var appName = appAssembly.GetName().Name;
						var appVersion = appAssembly.GetName().Version;
						if (appAssembly.Location != null)
						{
							var appTs = new System.IO.FileInfo(appAssembly.Location).LastWriteTime;
							if (appVersion.MinorRevision == 0)
							{
								ApplicationVersion = @"" + appName + " Version " + appVersion.Major + "." + appVersion.Minor + "." + appVersion.Build + "";
								VersionInfo = iStructured.GetStrValue("VersionInfo" + "") + " " + appTs.ToLongDateString();
							}
							else
							{
								ApplicationVersion = @"" + appName + " Version " + appVersion + "";
								VersionInfo = iStructured.GetStrValue("VersionInfo" + "") + " " + appTs.ToLongDateString();
							}
						}
					}
					catch (Exception ex)
					{
						// Any failure is logged, and the earlier values of ApplicationVersion and
						// VersionInfo are kept.
						MsgLog.LogExMessage(@"Could not find Version and VersionInfo information.", ex);
					}
				}
				// The default branch uses the same text as the first case.
				switch (_applicationResources.TheCompany)
				{
					case ApplicationResources.Company.Lornevia:
						ProductInformation = LanguageManagement.LanguageTexts.Properties.Resources.ProductInformationLornevia_AboutBox;
						break;
					case ApplicationResources.Company.LormemexMaritime:
						ProductInformation = LanguageManagement.LanguageTexts.Properties.Resources.ProductInformationLormemex_AboutBox;
						break;
					default:
						ProductInformation = LanguageManagement.LanguageTexts.Properties.Resources.ProductInformationLornevia_AboutBox;
						break;
				}
			}
			base.AcquireServices(serviceProvider, parameters);
		}
	}
}
