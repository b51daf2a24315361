/*
 * Hosts LicenceInputFormViewModel as a licence entry dialog, forwarding every IInputForm property
 * and the parsing call to it by casting ViewModel, which the constructor sets. A button starts the
 * system on-screen keyboard, and closing the form asks that process to close its window. Show
 * turns the nullable dialog result into a bool.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
	/// <summary>
	/// Interaction logic for LicenceInputForm.xaml
	/// </summary>
	public partial class LicenceInputForm : FormBase2, IInputForm
	{
		#region Fields

		/// <summary>
		/// Holds only the most recently started keyboard process; each click replaces the
		/// reference.
		/// </summary>
		private Process _oskProcess;

		#endregion

		#region Constructor

		public LicenceInputForm()
		{
			InitializeComponent();
			ViewModel = new LicenceInputFormViewModel();
			formBottomLine.Content = ViewModel;
			HelpButtonVisibility = Visibility.Collapsed;

			// Puts initial focus on the text box within the input grid's focus scope.
			FocusManager.SetFocusedElement(InputGrid, TextBox);
		}

		#endregion

		#region GUI event handlers

		private void OSK_Click(object sender, RoutedEventArgs e)
		{
			_oskProcess = ProcessUtilities.RunApplication(Environment.SystemDirectory + "\\osk.exe", "", ProcessWindowStyle.Normal, false);
			// Focus is restored to the text box so keys sent by the on-screen keyboard land in it.
			FocusManager.SetFocusedElement(InputGrid, TextBox);
		}

		public string ParseLicenceString(string inputString)
		{

			return ((LicenceInputFormViewModel)ViewModel).ParseLicenceString(inputString);
		}

		#endregion

		#region Base class overrides

		protected override void OnClosed(EventArgs e)
		{
			// CloseMainWindow asks the keyboard to close rather than killing it, and is skipped if
			// it already exited.
			if (_oskProcess != null && !_oskProcess.HasExited)
			{
				_oskProcess.CloseMainWindow();
			}
			base.OnClosed(e);
		}
		#endregion

		#region IInputForm interface

		public string InputCaption
		{
			get { return ((LicenceInputFormViewModel)ViewModel).InputCaption; }
			set { ((LicenceInputFormViewModel)ViewModel).InputCaption = value; }
		}

		public string InputLabel
		{
			get { return ((LicenceInputFormViewModel)ViewModel).InputLabel; }
			set { ((LicenceInputFormViewModel)ViewModel).InputLabel = value; }
		}

		public string InputString
		{
			get { return ((LicenceInputFormViewModel)ViewModel).InputString; }
			set { ((LicenceInputFormViewModel)ViewModel).InputString = value; }
		}

		public Visibility KeyboardVisibility
		{
			get
			{
				return ((LicenceInputFormViewModel)ViewModel).KeyboardVisibility;
			}
			set
			{
				((LicenceInputFormViewModel)ViewModel).KeyboardVisibility = value;
			}
		}

		public bool Show(Window owner, bool modeless)
		{
			bool? dialogResult = base.Show(owner, modeless);

			// A null result and a false result both count as not accepted; only true returns true.
			if (dialogResult == null)
			{
				return false;
			}
			if (dialogResult == false)
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
