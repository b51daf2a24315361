/*
 * Starts the components named in the configuration through SosComponentLauncher, then blocks the
 * main thread on a ManualResetEvent until Ctrl+C or the end of standard input sets it. After that
 * it asks the component manager to shut the components down and returns 0. If the launcher has no
 * ComponentManager, it writes an error and returns 1 without waiting.
 */
using System;
using System.Threading;
using Lornevia.ApplicationManagement.LorneviaApplication;
using Lornevia.WcfUtilities;
using RegistryStoreRestore;

namespace Lornevia.ApplicationManagement.SonarServer
{
    /// <summary>
    /// The server program: launches the components of its configuration, runs until standard input
    /// ends or Ctrl+C, then shuts them down.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Before the components open the WCF services, whose listeners hold pool threads under Mono.
            WcfUtilitiesModule.RaisePoolThreads();
            var applicationArguments = new ApplicationArguments
            {
                ApplicationName = "SonarServer",
                ConfigurationFile = "SonarServer.xml",
                DynamicConfigurationFile = "SonarServerDynamic.xml",
                CommonAppDataFolder = "Lornevia",
                RootRegistryPath = @"Software\Lornevia\SonarServer"
            };
            var launcher = new SosComponentLauncher(applicationArguments, new CommandLineInterpreter(args));
            if (launcher.ComponentManager == null)
            {
                Console.Error.WriteLine("SonarServer: ComponentManager.dll could not be loaded");
                return 1;
            }

            Console.WriteLine("SonarServer started: end the input (Ctrl+D) or press Ctrl+C to stop");
            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the key press keeps the process alive, so the shutdown after WaitOne
                // still runs.
                e.Cancel = true;
                stopped.Set();
            };
            var inputReader = new Thread(() =>
            {
                // Lines read here are thrown away; ReadLine returns null only when the input ends,
                // as with Ctrl+D or a closed pipe.
                while (Console.In.ReadLine() != null)
                {
                }
                stopped.Set();
            });
            // A background thread does not hold the process open, so after Ctrl+C, Main can return
            // while this thread still waits in ReadLine.
            inputReader.IsBackground = true;
            inputReader.Start();
            // Either signal may set the event first; setting it a second time does no harm.
            stopped.WaitOne();

            launcher.ComponentManager.ShutdownComponents();
            Console.WriteLine("SonarServer stopped");
            return 0;
        }
    }
}
