/*
 * Describes menu entries as plain data: each has an assembly path, a namespace and an XML node for
 * its view and its view model, plus nested sub-items. A static factory builds a view and a view
 * model from those attributes, unless a preset static instance is set, in which case that instance
 * is returned instead.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;
using GalaSoft.MvvmLight.Command;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
    public class AssemblyAttributes
    {
        public string Path { get; set; }
        public string Namespace { get; set; }
        public XmlNode Node { get; set; }
    }

    public class MenuItem
    {
        /// <summary>
        /// Readonly and created per item, so callers add sub-items to the list rather than
        /// replacing it.
        /// </summary>
        private readonly IList<MenuItem> _subMenuItems = new List<MenuItem>();

        public string Name { get; set; }
        public string NameTranslated { get; set; }
        public bool AutoInstantiate { get; set; }
        public AssemblyAttributes UserControlAttributes { get; set; }
        public AssemblyAttributes ViewModelAttributes { get; set; }

        public IList<MenuItem> SubMenuItems
        {
            get { return _subMenuItems; }
        }

    }

    public static class OptionsFormFactory{
        /// <summary>
        /// When non-null, these two static fields replace creation for every later call, so all
        /// callers share one instance.
        /// </summary>
        public static UserControl optionsFormView;
        public static IFormControlViewModel optionsFormViewModel;
        public static UserControl MakeView(MenuItemViewModel menuItemViewModel){
            // The bin path and the relative path are joined with a forward slash.
            return optionsFormView ?? Instantiator.CreateInstance<UserControl>(ApplicationProperties.ApplicationBinPath + "/" + menuItemViewModel.UserControlAttributes.Path, menuItemViewModel.UserControlAttributes.Namespace);
        }
        public static IFormControlViewModel MakeViewModel(MenuItemViewModel menuItemViewModel, IFormService formService, UserControl view){
            return optionsFormViewModel ?? Instantiator.CreateInstance<IFormControlViewModel>(ApplicationProperties.ApplicationBinPath + "/" + menuItemViewModel.ViewModelAttributes.Path, menuItemViewModel.ViewModelAttributes.Namespace, new FormService(formService,view));
        }
    }

	/// <summary>
	/// Pairs a created view with its view model under a group name.
	/// </summary>
	public class ViewViewModel
	{
		public UserControl View { get; set; }
		public IFormControlViewModel ViewModel { get; set; }
		public string Group { get; set; }
	}
}
