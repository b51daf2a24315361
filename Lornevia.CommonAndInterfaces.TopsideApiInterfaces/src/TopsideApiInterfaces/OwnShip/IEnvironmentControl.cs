/*
 * Contract for the active sound velocity profile. A profile supplied as IProfileData becomes
 * ActiveProfile and is announced through SoundVelocityProfileChanged, and the data source and a
 * manual value can also be chosen.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    /// <summary>
    /// Handlers receive the profile object itself, the same type that ActiveProfile returns.
    /// </summary>
    public delegate void SoundVelocityProfileChangedDelegate(IProfileData soundVelocityProfile);

    public interface IEnvironmentControl
    {
        /// <summary>
        /// updates ActiveProfile object from decoder and initiates SoundVelocityProfileChanged event
        /// </summary>
        /// <param name="decoder"></param>
        void UpdateActiveProfileFromDecoder(IProfileData decoder);
        
        IProfileData ActiveProfile { get; }

        event SoundVelocityProfileChangedDelegate SoundVelocityProfileChanged;

        string SoundVelocityDataSource { get; set; }

        /// <summary>
        /// Available sources come as a single string, not a collection.
        /// </summary>
        string AvailableSoundVelocityDataSources { get; }

        ManualSetting ManualSoundVelocity { get; set; }

        void DiscardSoundVelocityProfile();

        bool SoundVelocityCorrectionsEnabled { get; }
    }
}
