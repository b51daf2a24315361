/*
 * Adds an IO for a port, and looks up the port of an IO.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IIOForm
    {
        string AddIO(string port);
        string GetPort(string IO);

    }
}
