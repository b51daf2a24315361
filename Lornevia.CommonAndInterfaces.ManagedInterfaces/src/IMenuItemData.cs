using System;
using System.Linq;
using System.Xml;
using System.Windows.Media;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Data behind a menu button: its value, stepping, command, icons and sub items.
    /// </summary>
    public interface IMenuItemData
    {
        // items affecting all views - used by buttons
        event BlinkChanged OnBlinkChanged;

        // construct object from xml - used by factory
        void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight);

        // handle multiple clicks - used by buttons
        Boolean Increment(Accelerate accelerate);
        Boolean Decrement(Accelerate accelerate);
        /// <summary>
        /// A null value text is the default argument.
        /// </summary>
        Boolean SetValue(String valueText = null);
        String GetValue();

        // Handle command value - used by buttons
        void DoCommand();

        /// <summary>
        /// Handler that follows changes of menu position.
        /// </summary>
        void OnMenuPositionChanged(object sender, System.EventArgs e);
        // Inform the object of someone interested in receiving change event notification regarding value changes (valid or invalid) - used by controller
        void Advice(IParameterValidationUser parameterValidationUser);


        Boolean CanClose { get; set; }
        Boolean CanScroll { get; }

        DrawingImage LeftButtonIconNormal { get; set; }

        DrawingImage CenterButtonIconNormal { get; set; }

        DrawingImage RightButtonIconNormal { get; set; }

        double ItemHeight { get; set; }

        XmlNodeList SubMenuItems { get; }

        // Set statestorage for proper referencing - used by factory
        IParamStg StateStorage { get; set; }
        // Set locator for proper referencing - used by factory
        IServiceLocator Locator { get; set; }

        /// <summary>
        /// Tells whether the item has a context area.
        /// </summary>
        Boolean HasContext { get; }
    }
}
