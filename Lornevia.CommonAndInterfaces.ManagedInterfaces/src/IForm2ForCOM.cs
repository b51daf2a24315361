/*
 * COM-visible form contract that can show the form, initialize it, carry a view model and launch
 * info, and load menu configuration from XML.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The GUID and the IUnknown layout fix the interface's COM identity, so existing COM clients
    /// depend on both staying as they are.
    /// </summary>
    [Guid("BD116EEF-933C-4522-82FE-804425801593")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IForm2ForCOM
    {
        bool Show(bool modeless);
        /// <summary>
        /// Same as the overload above, but also takes an owner Window.
        /// </summary>
        bool Show(Window owner, bool modeless);
        void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects);
        IFormViewModel ViewModel { get; set; }
        string LaunchInfo { get; set; }
        void LoadMenuConfig(XmlNode menuNode);
    }
}
