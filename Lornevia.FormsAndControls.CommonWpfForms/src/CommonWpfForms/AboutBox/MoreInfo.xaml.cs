/*
 * Creates the extra-information dialog, giving its view model this window's Dispatcher and showing
 * it in the bottom line.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms.AboutBox
{
	/// <summary>
	/// Interaction logic for MoreInfo.xaml
	/// </summary>
	public partial class MoreInfo
	{
		public MoreInfo()
		{
			InitializeComponent();
			ViewModel = new MoreInfoViewModel(Dispatcher);
			formBottomLine.Content = ViewModel;
		}
	}
}
