/*
 * Flags that combine; for example, On | Text | History is 0x07.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [Flags]
    public enum PositionObjectVisibilityAttribute
    {
        Off = 0x00,
        On = 0x01,
        Text = 0x02,
        History = 0x04,
        SpeedVector = 0x08    
    }
}
