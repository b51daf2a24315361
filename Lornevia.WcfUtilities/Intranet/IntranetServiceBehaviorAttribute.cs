using System;

namespace Lornevia.WcfUtilities.Intranet
{
    /// <summary>
    /// Marks a service class that ServiceManager opens on the intranet (net.tcp). A discoverable
    /// service is also announced and answers discovery probes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IntranetServiceBehaviorAttribute : Attribute
    {
        public bool Discoverable { get; set; }
    }
}
