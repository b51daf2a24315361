/*
 * Raises events when a new calculation or a new view starts.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface IIntegrationControlClient {
        event EventHandler<StartEventArgs> NewCalculateStart;
        event EventHandler<StartEventArgs> NewViewStart;
    }
}
