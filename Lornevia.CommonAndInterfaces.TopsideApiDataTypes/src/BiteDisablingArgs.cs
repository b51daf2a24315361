using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Event arguments telling that BITE elements, modules or boards were disabled.
    /// </summary>
    public class BiteDisablingArgs : EventArgs
    {
    }
}
