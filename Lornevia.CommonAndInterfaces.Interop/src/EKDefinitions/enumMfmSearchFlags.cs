using System;

namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Search flags of a ping lookup: search forwards (to newer pings) when the exact one is missing.
    /// </summary>
    [Flags]
    public enum enumMfmSearchFlags : uint
    {
        MFM_SEARCH_DIR_FORWARDS = 1
    }
}
