/*
 * Holds a wiggle view and signals when one is created.
 */
using System;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWiggleDisplay
    {
        event EventHandler WiggleViewCreated;

        IWiggleView WiggleView { get; set; }
    }
}
