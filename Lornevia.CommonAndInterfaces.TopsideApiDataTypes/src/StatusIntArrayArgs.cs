using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Event arguments telling that an array of integer status values changed.
    /// </summary>
    public class StatusIntArrayArgs : EventArgs
    {
    }
}
