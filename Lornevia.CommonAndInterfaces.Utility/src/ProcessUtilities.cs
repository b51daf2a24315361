using System;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Starts other programs (the on-screen keyboard, the file explorer).
    /// </summary>
    public static class ProcessUtilities
    {
        /// <summary>
        /// Starts the program with the given arguments and window style. Returns the process, or
        /// null when it could not be started (the failure is logged as a warning).
        /// </summary>
        public static Process RunApplication(string fileName, string arguments, ProcessWindowStyle windowStyle, bool useShellExecute = false)
        {
            try
            {
                var startInfo = new ProcessStartInfo(fileName, arguments)
                {
                    WindowStyle = windowStyle,
                    UseShellExecute = useShellExecute
                };
                return Process.Start(startInfo);
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("RunApplication failed: " + fileName + " " + arguments, e, MessageType.Warning);
                return null;
            }
        }

        /// <summary>
        /// The Windows folder, ending with a backslash.
        /// </summary>
        public static string WindowsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\";
        }
    }
}
