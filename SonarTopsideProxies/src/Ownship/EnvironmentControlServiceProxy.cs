/*
 * Client-side access to the environment service: each member forwards to Service, and a failed
 * call marks the service faulted, logs the error message and returns a fallback value instead of
 * throwing. Profiles cross the boundary through SoundVelocityProfileConverter, which turns an
 * IProfileData into the service struct going out and wraps service profiles coming back. Server
 * pushes arrive on EnvironmentControlServiceCallback, which calls FireSoundVelocityProfileChanged
 * to raise the SoundVelocityProfileChanged event.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.Ownship
{
    /// <summary>
    /// Proxy that provides access to environment data.
    /// </summary>
    [ServiceProxyBehavior]
    public class EnvironmentControlServiceProxy : IntranetProxyBase<Lornevia.TopsideApiContracts.OwnShip.IEnvironmentControlService>, IEnvironmentControl
    {
        /// <summary>
        /// A new callback is created on every ConnectToServer and points back at this proxy. The
        /// field keeps it referenced while the connection is in use.
        /// </summary>
        private EnvironmentControlServiceCallback _callback;

        public override void Shutdown()
        {
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            // The callback is built before Initialize receives it, so notifications that arrive
            // right after connecting already have a proxy to reach.
            Initialize(_callback = new EnvironmentControlServiceCallback(this), baseAddress);
        }

        public void UpdateActiveProfileFromDecoder(IProfileData decoder)
        {
            try
            {
                // Conversion happens inside the try, so a decoder the converter cannot handle is
                // logged and marks the service faulted, the same as a failed service call.
                var svpConverter = new SoundVelocityProfileConverter(decoder);
                var svpStruct = svpConverter.svpStruct();
                Service.UpdateActiveProfileFromDecoder(svpStruct);
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage("UpdateActiveProfileFromDecoder failed: " + e.Message);
            }
        }

        public IProfileData ActiveProfile
        {
            get
            {
                try
                {
                    // The service profile is wrapped so callers see it as IProfileData.
                    return new SoundVelocityProfileConverter(Service.ActiveProfile);
                }
                catch (Exception e)
                {
                    SetServiceFaulted();
                    LogMessage("Getting ActiveProfile failed: " + e.Message);
                }
                // This line is reached only after a failure, so callers must handle null.
                return null;
            }
        }

        public string SoundVelocityDataSource
        {
            get
            {
                try
                {
                    return Service.SoundVelocityDataSource;
                }
                catch (Exception e)
                {
                    SetServiceFaulted();
                    LogMessage("Getting SoundVelocityDataSource failed: " + e.Message);
                }
                // On failure an empty string comes back, which callers cannot tell apart from a
                // service that really returns an empty string.
                return string.Empty;
            }
            // Failures are logged and swallowed, so the caller is not told that the value was not
            // applied.
            set
            {
                try
                {
                    Service.SoundVelocityDataSource = value;
                }
                catch (Exception e)
                {
                    SetServiceFaulted();
                    LogMessage("Setting SoundVelocityDataSource failed: " + e.Message);
                }
            }
        }

        public string AvailableSoundVelocityDataSources
        {
            get
            {
                try
                {
                    return Service.AvailableSoundVelocityDataSources;
                }
                catch (Exception e)
                {
                    SetServiceFaulted();
                    LogMessage("Getting AvailableSoundVelocityDataSources failed: " + e.Message);
                }
                return string.Empty;
            }
        }

        public ManualSetting ManualSoundVelocity
        {
            get
            {
                try
                {
                    return Service.ManualSoundVelocity;
                }
                catch (Exception e)
                {
                    SetServiceFaulted();
                    LogMessage("Getting ManualSoundVelocity failed: " + e.Message);
                }
                // A default ManualSetting stands in for the service value after a failure.
                return new ManualSetting();
            }
            set
            {
                try
                {
                    Service.ManualSoundVelocity = value;
                }
                catch (Exception e)
                {
                    SetServiceFaulted();
                    LogMessage("Setting ManualSoundVelocity failed: " + e.Message);
                }
            }
        }

        public void DiscardSoundVelocityProfile()
        {
            try
            {
                Service.DiscardSoundVelocityProfile();
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage("DiscardSoundVelocityProfile failed: " + e.Message);
            }
        }

        /// <summary>
        /// This value is held only in this proxy; neither accessor talks to the service.
        /// </summary>
        public bool SoundVelocityCorrectionsEnabled { get; set; }

        public event SoundVelocityProfileChangedDelegate SoundVelocityProfileChanged;

        /// <summary>
        /// The callback calls this on each server notification. Each call wraps the struct in a new
        /// converter, so handlers receive IProfileData. With no handlers attached, the notification
        /// is dropped.
        /// </summary>
        internal void FireSoundVelocityProfileChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment.SoundVelocityProfile soundVelocityProfile)
        {
            if (SoundVelocityProfileChanged != null)
                SoundVelocityProfileChanged(new SoundVelocityProfileConverter(soundVelocityProfile));
        }
    }
}
