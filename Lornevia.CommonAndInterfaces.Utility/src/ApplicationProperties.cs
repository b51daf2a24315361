using System;
using System.IO;
using System.Reflection;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Where the running application lives and what it is: set by SosComponentLauncher at start,
    /// read by the components.
    /// </summary>
    public static class ApplicationProperties
    {
        /// <summary>
        /// The folder of the program's assemblies; components load their siblings from it.
        /// </summary>
        public static string ApplicationBinPath
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        /// <summary>
        /// The installation root that holds the bin folder and the &lt;AppName&gt;_Settings
        /// folders; the bin folder's parent unless set.
        /// </summary>
        public static string ApplicationRootPath { get; set; } = Path.GetDirectoryName(ApplicationBinPath);

        public static string ApplicationDataRootPath { get; set; }

        public static string ApplicationDocumentsRootDir { get; set; }

        public static string ConfigSettingsRootPath { get; set; }

        public static string ApplicationName { get; set; }

        public static string ApplicationInstance { get; set; }

        public static string ProductGroupId { get; set; }

        public static string MarketSegment { get; set; }

        /// <summary>
        /// Start time as a Windows file time (UTC).
        /// </summary>
        public static long ApplicationStart { get; set; }

        /// <summary>
        /// The "Version" value of the configuration's SystemInfo key; null without one.
        /// </summary>
        public static string ApplicationVersion { get; private set; }

        public static void SetApplicationVersion(IParamStg systemInfo)
        {
            ApplicationVersion = systemInfo == null ? null : systemInfo.GetStrValue("Version", null);
        }
    }
}
