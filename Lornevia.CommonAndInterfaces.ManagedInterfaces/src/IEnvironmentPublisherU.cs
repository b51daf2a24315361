/*
 * COM-visible counterpart of IEnvironmentPublisher that returns the same environment values as
 * plain doubles, ints and strings instead of IParamValue wrappers. It keeps the same current
 * values snapshot, profile difference and source names, and the same subscriber registration.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("4DCDBAE5-3C54-41A8-973B-6B8893656C65")]
    public interface IEnvironmentPublisherU
    {
        double WindSpeed { get; }
        int WindDirection { get; }
        double SoundVelocity { get; }
        double SoundVelocityAtTransducer { get; }
        double SoundVelocityAtTransducerProbe { get; }
        double WaterTemperature { get; }
        double Salinity { get; }
        double Acidity { get; }
        CurrentEnvironmentValues CurrentValues { get; }

        double SvTransducerProfileMaxDifference { get; }
        string SoundVelocitySource { get; }
        string SoundVelocityAtTransducerSource { get; }

        void Subscribe(IEnvironmentSubscriber subscriber);
        void Unsubscribe(IEnvironmentSubscriber subscriber);
    }
}
