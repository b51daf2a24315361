using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Event arguments telling that an array of string status values changed.
    /// </summary>
    public class StatusStringArrayArgs : EventArgs
    {
    }
}
