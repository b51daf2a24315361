namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Shared numeric constants; these are mutable statics, so any assignment changes them for
    /// every user in the process.
    /// </summary>
    public struct EchogramConstDefines
    {
        public static double EK2DBWCONVERSION = 0.011758984;

        public static double NmiFactor = 4.307959424e+07;

        /// <summary>
        /// Pings kept per buffer; larger values cost memory and copy time for every ping.
        /// </summary>
        public static int PingBufferLength = 3000; // length storaged in sharedPingdata
        // control ram/cpy time. Only 200 needed for display + 12% deg margin
    }
}
