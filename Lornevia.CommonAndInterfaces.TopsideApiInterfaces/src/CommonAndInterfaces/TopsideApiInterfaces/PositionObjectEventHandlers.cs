using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary> Delegate for highlight position object events. </summary>
    /// <param name="uniqueID">Unique identifier of object</param>
    public delegate void HighlightPositionObjectEventHandler(object sender, uint uniqueID);

    /// <summary> Delegate for de highlight position object events. </summary>
    /// <param name="uniqueID">Unique identifier of object</param>
    public delegate void DeHighlightPositionObjectEventHandler(object sender, uint uniqueID);

    /// <summary> Delegate for track manually events. </summary>
    public delegate void ManualTrackEventHandler(double speed, double heading);

    /// <summary> Delegate for track manually events. </summary>
    public delegate void RemoveManualTrackEventHandler();
}
