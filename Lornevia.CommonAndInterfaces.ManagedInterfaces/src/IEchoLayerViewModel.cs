/*
 * View model that raises DataReceived when data arrives.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEchoLayerViewModel
    {
        event EventHandler DataReceived;
    }
}
