using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Tells the engine's managed host which class of this assembly is the bootstrapper application.
[assembly: BootstrapperApplication(typeof(CustomBA.CustomBootstrapperApplication))]
