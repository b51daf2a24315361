/*
 * Manages subscribers of external commands and holds primary and secondary port names;
 * SecondaryPortAllowed is read-only and set by the implementation.
 */
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IControlPanelManagerDN
    {
        void Subscribe(IExternalCommandReceiver commandClient);
        void Unsubscribe(IExternalCommandReceiver commandClient);
        string PrimaryPort { get; set; }
        string SecondaryPort { get; set; }
        bool SecondaryPortAllowed { get; }
    }
}
