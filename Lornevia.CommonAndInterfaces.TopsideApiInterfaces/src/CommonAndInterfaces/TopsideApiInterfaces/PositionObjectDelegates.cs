using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Delegate for Position object data events. </summary>
    /// <param name="positionObjectDataEventArgs"> The Position object data information. </param>
    public delegate void PositionObjectDataEventHandler(IPositionObject positionObjectDataEventArgs);

    /// <summary> Delegate for the changes of priority target </summary>
    /// <param name="newPriorityTarget"> the new priority target </param>
    public delegate void PriorityTargetChangedEvent(IPositionObject newPriorityTarget);
}
