/*
 * Holds references to parameters handed over through the Set...Provider methods and reads their
 * Value on every property get, so each reading is current at the time of the call. A provider that
 * was never set, or was cleared by Shutdown, reads as 0 for numbers and null for the two source
 * strings. CurrentValues bundles eight of these readings into one new object. The subscriber list
 * is changed only under a lock on the list itself.
 */
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Publishes the environment's current values, read from the parameters Environment hands
    /// it; a value whose parameter is not set (or after Shutdown) reads as 0 or null.
    /// </summary>
    public class EnvironmentPublisher : IEnvironmentPublisherU
    {
        /// <summary>
        /// Also serves as the lock object for Subscribe, Unsubscribe and Shutdown.
        /// </summary>
        private readonly List<IEnvironmentSubscriber> _subscribers = new List<IEnvironmentSubscriber>();
        private DoubleParameterValue _soundVelocity;
        private DoubleParameterValue _soundVelocityAtTransducer;
        private DoubleParameter _soundVelocityAtTransducerProbe;
        private DoubleParameter _acidity;
        private DoubleParameter _salinity;
        private DoubleParameterValue _waterTemperature;
        private DoubleParameterValue _windSpeed;
        private IntParameter _windDirection;
        private DoubleParameter _svTransducerProfileMaxDifference;
        private StringParameter _soundVelocitySource;
        private StringParameter _soundVelocityAtTransducerSource;

        /// <summary>
        /// Calling it again replaces the earlier provider; passing null makes SoundVelocity read 0.
        /// </summary>
        public void SetSoundVelocityProvider(DoubleParameterValue provider)
        {
            _soundVelocity = provider;
        }

        public void SetSoundVelocityAtTransducerProvider(DoubleParameterValue provider)
        {
            _soundVelocityAtTransducer = provider;
        }

        public void SetSoundVelocityAtTransducerProbeProvider(DoubleParameter provider)
        {
            _soundVelocityAtTransducerProbe = provider;
        }

        public void SetAcidityProvider(DoubleParameter provider)
        {
            _acidity = provider;
        }

        public void SetSalinityProvider(DoubleParameter provider)
        {
            _salinity = provider;
        }

        public void SetWaterTemperatureProvider(DoubleParameterValue provider)
        {
            _waterTemperature = provider;
        }

        public void SetWindSpeedProvider(DoubleParameterValue provider)
        {
            _windSpeed = provider;
        }

        public void SetWindDirectionProvider(IntParameter provider)
        {
            _windDirection = provider;
        }

        public void SetSoundVelocitySourceProvider(StringParameter provider)
        {
            _soundVelocitySource = provider;
        }

        public void SetSoundVelocityAtTransducerSourceProvider(StringParameter provider)
        {
            _soundVelocityAtTransducerSource = provider;
        }

        /// <summary>
        /// Drops the parameters and the subscribers.
        /// </summary>
        public void Shutdown()
        {
            // Once these references are cleared, every property falls back to 0 or null; a later
            // Set...Provider call makes that value readable again.
            _soundVelocity = null;
            _soundVelocityAtTransducer = null;
            _soundVelocityAtTransducerProbe = null;
            _acidity = null;
            _salinity = null;
            _waterTemperature = null;
            _windSpeed = null;
            _windDirection = null;
            _svTransducerProfileMaxDifference = null;
            _soundVelocitySource = null;
            _soundVelocityAtTransducerSource = null;
            // Takes the same lock as Subscribe and Unsubscribe, so clearing the list cannot
            // interleave with an add or a remove.
            lock (_subscribers)
            {
                _subscribers.Clear();
            }
        }

        /// <summary>
        /// A missing provider gives 0, so a reading of 0 cannot be told apart from no provider.
        /// </summary>
        public double WindSpeed => _windSpeed?.Value ?? 0;
        public int WindDirection => _windDirection?.Value ?? 0;
        public double SoundVelocity => _soundVelocity?.Value ?? 0;
        public double SoundVelocityAtTransducer => _soundVelocityAtTransducer?.Value ?? 0;
        public double SoundVelocityAtTransducerProbe => _soundVelocityAtTransducerProbe?.Value ?? 0;
        public double WaterTemperature => _waterTemperature?.Value ?? 0;
        public double Salinity => _salinity?.Value ?? 0;
        public double Acidity => _acidity?.Value ?? 0;
        public double SvTransducerProfileMaxDifference => _svTransducerProfileMaxDifference?.Value ?? 0;
        /// <summary>
        /// The source strings have no fallback and are null when no provider is set.
        /// </summary>
        public string SoundVelocitySource => _soundVelocitySource?.Value;
        public string SoundVelocityAtTransducerSource => _soundVelocityAtTransducerSource?.Value;

        public CurrentEnvironmentValues CurrentValues
        {
            get
            {
                // A new object is built on each get, and each property reads its provider once. It
                // leaves out SvTransducerProfileMaxDifference and both source strings.
                return new CurrentEnvironmentValues
                {
                    WindSpeed = WindSpeed,
                    WindDirection = WindDirection,
                    SoundVelocity = SoundVelocity,
                    SoundVelocityAtTransducer = SoundVelocityAtTransducer,
                    SoundVelocityAtTransducerProbe = SoundVelocityAtTransducerProbe,
                    WaterTemperature = WaterTemperature,
                    Salinity = Salinity,
                    Acidity = Acidity
                };
            }
        }

        public void Subscribe(IEnvironmentSubscriber subscriber)
        {
            lock (_subscribers)
            {
                // Null and duplicate subscribers are ignored, so each subscriber appears in the
                // list at most once.
                if (subscriber != null && !_subscribers.Contains(subscriber))
                    _subscribers.Add(subscriber);
            }
        }

        public void Unsubscribe(IEnvironmentSubscriber subscriber)
        {
            lock (_subscribers)
            {
                // Removing a subscriber that is not in the list, or null, leaves the list
                // unchanged.
                _subscribers.Remove(subscriber);
            }
        }
    }
}
