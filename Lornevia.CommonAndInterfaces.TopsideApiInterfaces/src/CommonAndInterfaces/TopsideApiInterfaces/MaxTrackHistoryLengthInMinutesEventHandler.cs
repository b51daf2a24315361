namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;

    /// <summary> Delegate for maximum track length in minutes change. </summary>
    /// <param name="minutes">New maximum track length in minutes.</param>
    public delegate void MaxTrackHistoryLengthInMinutesEventHandler(uint minutes);
}
