/*
 * Sends commands to a settable server and port. One overload returns a string, the other a
 * ServiceCommandResult with the message as an out parameter. allowedToFail defaults to false.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISocketUtilities
    {
        string ServerName { get; set; }
        int Port { get; set; }
        string SendCommand(string command, bool allowedToFail = false);
        ServiceCommandResult SendCommand(string command, out string message, bool allowedToFail = false);
    }
}
