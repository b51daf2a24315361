/*
 * Reads a CTD profile from a file. ProfileValid, mean salinity and the Has flags describe what was
 * read, and SoundSpeedProfile holds the sound speeds.
 */
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICtdFileDecoder : IProfileData
    {
        bool ReadProfile(string filename);
        bool ProfileValid { get; }
        double MeanSalinity { get; }

        double[] SoundSpeedProfile { get; }
        bool HasSoundVelocity { get; }
        bool HasTemperature { get; }
        bool HasSalinity { get; }
        bool HasDensity { get; }
        bool HasConductivity { get; }
    }
}
