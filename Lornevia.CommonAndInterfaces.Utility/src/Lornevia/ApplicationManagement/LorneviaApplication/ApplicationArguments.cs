namespace Lornevia.ApplicationManagement.LorneviaApplication
{
    /// <summary>
    /// What a program tells SosComponentLauncher about itself: its name and instance, its
    /// configuration files, and where its data and settings are kept.
    /// </summary>
    public class ApplicationArguments
    {
        public string ApplicationName { get; set; }

        public string ApplicationInstance { get; set; }

        /// <summary>
        /// The configuration file in the &lt;ApplicationName&gt;_Settings folder of the installation.
        /// </summary>
        public string ConfigurationFile { get; set; }

        /// <summary>
        /// The configuration file that keeps the settings changed at run time, under the common
        /// application data folder; none when empty.
        /// </summary>
        public string DynamicConfigurationFile { get; set; }

        public string CommonAppDataFolder { get; set; }

        public string ProductGroupId { get; set; }

        public string MarketSegment { get; set; }

        public string ParentProduct { get; set; }

        public string RootRegistryPath { get; set; }
    }
}
