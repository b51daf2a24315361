/*
 * A menu that also positions its button panel, closes context areas, activates flaps by index and
 * looks up XML nodes.
 */
using System.Windows;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuSystem : IMenu, IComponentRunControl
    {
        // Close context controls
        void CloseContextAreas();
        // Position button panel left/right
        MenuPosition Position { get; set; }
        void AdvicePosition(IMenuItemData menuItemData);
        double Width { get; }
        IMenuAdministrator MenuAdministrator { get; set; }
        /// <summary>
        /// Flaps are chosen by an int index.
        /// </summary>
        void ActivateFlap(int flapIndex);
        XmlNode GetNode(string nodeName, string attributeWithValue);
    }
}
