using System;
using System.Xml;
using System.Windows;


namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Frame view model of a dialog: button state, position, size and texts, plus an event for each
    /// button.
    /// </summary>
    public interface IFormViewModel : IFormButtons
    {
        void Help();
        // === Form properties
        ResizeMode ResizeMode { get; set; }
        SizeToContent SizeToContent { get; set; }
        /// <summary>
        /// Here modeless is a bool and the result is a bool, unlike IForm.Activate, which takes an
        /// int and returns a uint.
        /// </summary>
        bool Activate(bool modeless);
        void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects);

        // === button parameters===
        // Visibility
        Visibility OkButtonVisibility { get; set; }
        /// <summary>
        /// The extra button has a visibility, default flag, name and OnExtra event, but no enabled
        /// flag, unlike OK, Apply and Cancel.
        /// </summary>
        Visibility ExtraButtonVisibility { get; set; }
        Visibility ApplyButtonVisibility { get; set; }
        Visibility CancelButtonVisibility { get; set; }
        // position
        FormPosition InitialPosition { get; set; }
        /// <summary>
        /// Left and top position of the form.
        /// </summary>
        double FormLeft { get; set; }
        double FormTop { get; set; }
        // size
        double FormWidth { get; set; }
        double FormHeight { get; set; }
        // default
        bool OkIsDefault { get; set; }
        bool ExtraIsDefault { get; set; }
        bool ApplyIsDefault { get; set; }
        bool CancelIsDefault { get; set; }
        // enabled
        bool ApplyIsEnabled { get; set; }
        bool OkIsEnabled { get; set; }
        bool CancelIsEnabled { get; set; }

        // optional texts
        string OkButtonName { get; set; }
        string ExtraButtonName { get; set; }
        string ApplyButtonName { get; set; }
        string CancelButtonName { get; set; }

        /// <summary>
        /// Launch information passed to the form when it is opened.
        /// </summary>
        string LaunchInfo { get; set; }

        /// <summary>
        /// Called by service provider after having created this object
        /// Provides the form with the save state XML data and sets up the state machine.
        /// </summary>
        /// <param name="menuNode"></param>
        void LoadMenuConfig(XmlNode menuNode);

        /// <summary>
        /// Each button has its own event, and closing raises OnClose apart from OK and Cancel.
        /// </summary>
        event EventHandler OnApply;
        event EventHandler OnOk;
        event EventHandler OnExtra;
        event EventHandler OnCancel;
        event EventHandler OnClose;
    }
}
