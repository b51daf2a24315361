using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.CommonAndInterfaces.Utility.Forms
{
    /// <summary>
    /// The form service a form hands to its view models: the form's window, its frame view model
    /// and the group, and the launching of further forms owned by that window. A page's service
    /// wraps the page's control and shares its form's frame view model.
    /// </summary>
    public class FormService : IFormService
    {
        private readonly IFormService _parentService;
        private readonly Window _parentWindow;
        private readonly UserControl _control;
        private IFormViewModel _frameViewModel;
        private string _group;

        public FormService(Window parentWindow)
        {
            _parentWindow = parentWindow;
        }

        /// <summary>
        /// The page keeps the group its form's service has when the page is made.
        /// </summary>
        public FormService(IFormService parentService, UserControl control)
        {
            _parentService = parentService;
            _control = control;
            _group = parentService != null ? parentService.Group : null;
        }

        /// <summary>
        /// The form's window; for a page, the window that holds the page's control.
        /// </summary>
        public Window ParentWindow
        {
            get
            {
                if (_parentWindow != null)
                {
                    return _parentWindow;
                }
                Window window = _control != null ? Window.GetWindow(_control) : null;
                return window ?? (_parentService != null ? _parentService.ParentWindow : null);
            }
        }

        public IFormViewModel FrameViewModel
        {
            get { return _parentService != null ? _parentService.FrameViewModel : _frameViewModel; }
            set
            {
                if (_parentService != null)
                {
                    _parentService.FrameViewModel = value;
                }
                else
                {
                    _frameViewModel = value;
                }
            }
        }

        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// Makes the form from its assembly (a bare file name is taken from the bin folder), initializes it
        /// with the frame's services and shows it owned by this form's window.
        /// </summary>
        public IForm2 LaunchForm(string formModuleName, string formNamespace, bool modeless, object[] objects)
        {
            string path = System.IO.Path.IsPathRooted(formModuleName) ? formModuleName : System.IO.Path.Combine(ApplicationProperties.ApplicationBinPath, formModuleName);
            var form = Instantiator.CreateInstance<IForm2>(path, formNamespace);
            if (form != null)
            {
                var frame = FrameViewModel as FormViewModel;
                form.Initialize(frame != null ? frame.ServiceProvider : null, null, objects);
                form.Show(ParentWindow, modeless);
            }
            return form;
        }

        /// <summary>
        /// Shows the UserControl node in the generic form with the frame's services, owned by this form's window.
        /// </summary>
        public bool LaunchForm(XmlNode userControlXmlNode, IHierarchicalParameterStg parameterStorage, bool modeless, object[] objects)
        {
            if (userControlXmlNode == null)
            {
                return false;
            }
            var formDocument = new XmlDocument();
            formDocument.AppendChild(formDocument.ImportNode(userControlXmlNode, true));
            var frame = FrameViewModel as FormViewModel;
            FormLauncher.LaunchLorneviaForm(frame != null ? frame.ServiceProvider : null, ParentWindow, formDocument, parameterStorage, modeless, objects, false);
            return true;
        }
    }
}
