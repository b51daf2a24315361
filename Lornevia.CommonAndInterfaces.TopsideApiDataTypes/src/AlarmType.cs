using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
                
namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The explicit numbers are the stored and sent values. Keep existing members at their numbers.
    /// </summary>
    public enum AlarmType
    {
        Track = 0,
        Bottom = 1,
        Object = 2,
        Depth = 3,
        TowBody = 4,
        Winch = 5,
        // The names the alarm managers use, at the numbers of the members above.
        TrackAlarm = Track,
        BottomAlarm = Bottom,
        ObjectAlarm = Object,
        BottomDepthAlarm = Depth,
        CraneAndWinchCable = Winch,
        BottomProfileAlarm = 6,
        Sa = Object
    }
}
