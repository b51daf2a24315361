/*
 * Entry point that logs the raw arguments, parses them into a CommandLineInterpreter, builds a
 * RegistryBrowser from it and returns the code from its Run. Argument parsing and path checks
 * happen in the two constructors, so bad input throws out of Main before Run starts.
 */
using System;
using System.Text;
using RegistryStoreRestore;

namespace RegistryStoreRestore
{
    internal class ApplicationMain
    {
        private const bool Stop = false;
        private static CommandLineInterpreter _commandLine;
        private static RegistryBrowser _registryBrowser;

        [STAThread]
        private static int Main(string[] args)
        {
            RegistryBrowser.OutputMessage("Entered the RegistryStoreRestore utility", Stop);

            // Echoes the arguments space-separated after the label, e.g. "Arguments:
            // s:C:\defs\app.xml out:D:\save".
            var output = new StringBuilder(256);
            output.Append("Arguments:");
            foreach (string arg in args)
            {
                output.Append(" " + arg);
            }

            RegistryBrowser.OutputMessage(output.ToString(), Stop);

            RegistryBrowser.OutputMessage("Begin CommandLineIntepreter", Stop);
            _commandLine = new CommandLineInterpreter(args);
            _registryBrowser = new RegistryBrowser(_commandLine);
            return _registryBrowser.Run();
        }
    }
}
