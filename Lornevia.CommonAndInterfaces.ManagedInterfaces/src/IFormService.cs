/*
 * Launches forms in two ways: by module and namespace, which returns the form, or from a user
 * control XML node with parameter storage, which returns a bool.
 */
using System.Windows;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFormService
    {
        Window ParentWindow { get; }
        IForm2 LaunchForm(string formModuleName, string formNamespace, bool modeless, object[] objects);
        bool LaunchForm(XmlNode userControlXmlNode, IHierarchicalParameterStg parameterStorage, bool modeless, object[] objects);
        IFormViewModel FrameViewModel { get; set;}
        string Group { get; set; }
    }
}
