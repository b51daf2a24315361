namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;

    /// <summary>
    /// The markers output of the sounder output manager.
    /// </summary>
    public interface IMarkersOuput
    {
        /// <summary>
        /// The channel number of a channel id.
        /// </summary>
        int GetChannelNr(string thisChannelId);

        /// <summary>
        /// Whether the markers output is active.
        /// </summary>
        bool IsMarkersOutputActive();

        /// <summary>
        /// Sends a marker with a time.
        /// </summary>
        void SendMarker(UInt64 mtime, string markerText);
    }
}
