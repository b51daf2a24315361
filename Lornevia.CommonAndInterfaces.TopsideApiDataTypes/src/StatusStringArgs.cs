using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Event arguments telling that a string status value changed.
    /// </summary>
    public class StatusStringArgs : EventArgs
    {
    }
}
