using System;
using System.Windows;
using Lornevia.ApplicationManagement.LorneviaApplication;
using Lornevia.CommonAndInterfaces.Utility;
using RegistryStoreRestore;

namespace Lornevia.ApplicationManagement.SonarOperator
{
    /// <summary>
    /// The operator program: makes the WPF application, launches the components of its
    /// configuration (MainFrame, the last of them, shows itself when it starts) and runs the
    /// application until MainFrame shuts it down.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            var application = new Application();
            var applicationArguments = new ApplicationArguments
            {
                ApplicationName = "SonarOperator",
                ConfigurationFile = "SonarOperator.xml",
                DynamicConfigurationFile = "SonarOperatorDynamic.xml",
                CommonAppDataFolder = "Lornevia",
                RootRegistryPath = @"Software\Lornevia\SonarOperator"
            };
            var launcher = new SosComponentLauncher(applicationArguments, new CommandLineInterpreter(args));
            // The components' state, which the core's state manager would load: none is saved, so each
            // component (MainFrame's form launcher among them) starts from an empty state.
            launcher.LoadState(XmlStructuredStorage.CreateEmpty());
            return application.Run();
        }
    }
}
