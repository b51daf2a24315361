namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICommandLineInterpreter
    {
        /// <summary>
        /// Gets the lexical analysis based on the input command and returns what "OnTriggerEvent" command should be.
        /// </summary>
        /// <param name="inputCommand">The input command.</param>
        string GetCommand(string inputCommand);
    }
}
