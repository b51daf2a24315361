/*
 * Receives a named command with an untyped parameter.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IExternalCommandReceiver
    {
        void NotifyNewCommand(string theCommand, object theParameter);
    }
}
