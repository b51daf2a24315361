/*
 * Gives a WCF service control a readable name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWcfServiceControl
    {
        string Name { get; }
    }
}
