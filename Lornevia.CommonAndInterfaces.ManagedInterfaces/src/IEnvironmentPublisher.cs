/*
 * Publishes environment values: wind speed and direction, sound velocity in general and at the
 * transducer and its probe, water temperature, salinity and acidity. Each value is wrapped as
 * IParamValue, alongside a current values snapshot and source names. Subscribers register and
 * unregister.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEnvironmentPublisher
    {
        IParamValue<Double> WindSpeed { get; }
        IParamValue<Int32> WindDirection { get; }
        IParamValue<Double> SoundVelocity { get; }
        IParamValue<Double> SoundVelocityAtTransducer { get; }
        IParamValue<Double> SoundVelocityAtTransducerProbe { get; }
        IParamValue<Double> WaterTemperature { get; }
        IParamValue<Double> Salinity { get; }
        IParamValue<Double> Acidity { get; }
        CurrentEnvironmentValues CurrentValues { get; }

        IParamValue<Double> SvTransducerProfileMaxDifference { get; }
        IParamValue<string> SoundVelocitySource { get; }
        IParamValue<string> SoundVelocityAtTransducerSource { get; }

        void Subscribe(IEnvironmentSubscriber subscriber);
        void Unsubscribe(IEnvironmentSubscriber subscriber);
    }
}
