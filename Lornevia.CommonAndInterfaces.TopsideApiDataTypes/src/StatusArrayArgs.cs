using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Event arguments telling that an array of float status values changed.
    /// </summary>
    public class StatusArrayArgs : EventArgs
    {
    }
}
