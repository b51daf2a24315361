/*
 * Two cable interfaces. One exposes the cable length with its limits, an update event and a lookup
 * of the length at a given time; the other only raises installation transformation updates.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    public interface ICableCounter
    {
        event EventHandler<LengthEventArgs> CableLengthUpdateEvent;
        double CableLengthValue { get; set; }
        double CableLengthMinimum { get; }
        double CableLengthMaximum { get; }

        double GetCableLengthValueByTime(ulong time);
    }

    public interface ICableCounterInstallation
    {
        event EventHandler<TransformationEventArgs> CableInstallationUpdateEvent;
    }
}
