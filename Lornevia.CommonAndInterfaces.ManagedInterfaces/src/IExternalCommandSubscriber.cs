/*
 * Exposes the external commands it handles, keyed by string.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IExternalCommandSubscriber 
    {
        Dictionary<string, ExternalCommand> Commands { get; }
    }
}
