/*
 * Defines a lamp group by its group name, its number of lamps and its list of lamp tooltips.
 */
using System.Collections.Generic;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILampGroupDefinition
    {
        LampGroup GroupName { get; }
        int NumberOfLamps { get; }
        List<LampToolTip> LampToolTips { get; }
    }
}
