using System;

namespace Lornevia.WcfUtilities.Intranet
{
    /// <summary>
    /// Marks a proxy class that ProxyManager creates and connects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceProxyBehaviorAttribute : Attribute
    {
    }
}
