/*
 * Registers a display element under a name together with an array of associated items.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IActiveViewController
    {
        void RegisterView(IDisplayElement sectorElement, string name, object[] items);
    }
}
