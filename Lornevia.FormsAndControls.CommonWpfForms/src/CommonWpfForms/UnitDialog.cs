/*
 * Builds a small XML menu description at construction that points the generic form at the units
 * view and view model of this same assembly, then hands it to LoadMenuConfig.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.Utility.Forms;
using Lornevia.FormsAndControls.CommonWpfForms.GeneralForms;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// The units dialog (F5 in the main frame): the generic form showing the units page.
    /// </summary>
    public class UnitDialog : LorneviaForm
    {
        public UnitDialog()
        {
            string assembly = typeof(UnitDialog).Assembly.Location;
            var menuNode = new XmlDocument();
            menuNode.LoadXml("<UserControl controlName=\"Units\"><ViewModel/></UserControl>");
            XmlElement control = menuNode.DocumentElement;
            // The assembly path and type names are read from the loaded types, so the XML always
            // names the assembly the form itself lives in.
            control.SetAttribute("path", assembly);
            // The outer element gets the view's type name, and its first child, the ViewModel
            // element, gets the view model's.
            control.SetAttribute("namespace", typeof(Units.UnitsView).FullName);
            ((XmlElement)control.FirstChild).SetAttribute("namespace", typeof(Units.UnitsViewModel).FullName);
            LoadMenuConfig(control);
        }
    }
}
