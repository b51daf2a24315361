using System;
using System.Windows.Forms;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Hosts context areas and background views for the menu.
    /// </summary>
    public interface IMenuControl : IToolTip
    {
        // Basis support for maintaining context areas, indirectly manipulating the giant Control Tree
        // Add a context control
        void AddControl(IContextArea contextArea);
        // Remove a context control 
        void RemoveControl(IContextArea contextArea);
        void InsertBackgroundView(Control control);

        Lornevia.CommonAndInterfaces.InteropInterfaces.IStructuredParameterStorageDN RootStateStorage { get; }

        ICursor FocusedControl { get; set;}

        Boolean UseKeyPad { get; }
        XmlDocument MenuDocument { get; }

        /// <summary>
        /// Stores and reads the three-part button for each menu level.
        /// </summary>
        void SetThreePartite(ref ThreePartiteButton threePartite, MenuLevel menuLevel);
        ThreePartiteButton GetThreePartite(MenuLevel menuLevel);

        Boolean MenuLockedOn { get; set; }
        MenuPosition Position { get; set; }

        /// <summary>
        /// Registers a user to be told about menu changes.
        /// </summary>
        void Advice(IMenuUser menuUser);
        Int32 DebugFlag { get; }
    }
}
