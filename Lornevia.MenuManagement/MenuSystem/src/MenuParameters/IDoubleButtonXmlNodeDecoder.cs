using System;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The decoder of a number parameter: its engineering unit and its pick list per unit.
    /// </summary>
    public interface IDoubleButtonXmlNodeDecoder
    {
        event Action OnChangedUnit;
        IEngineeringUnit EngineeringUnit { get; }
        ButtonListNode ListNode { get; }
    }
}
