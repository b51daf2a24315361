/*
 * A button view model that is loaded from XML and subscribes to enable parameters.
 */
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    public interface IMenuButtonViewModel {
        void Load(XmlNode menuItemNode);
        void SubscribeToEnableEvents(IEnableParameters enableParameters);
    }
}
