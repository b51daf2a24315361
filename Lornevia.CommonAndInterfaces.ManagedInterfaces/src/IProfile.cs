/*
 * Extends profile data with lookups of sound velocity, temperature, conductivity and salinity at a
 * requested depth.
 */
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IProfile : IProfileData
    {
        double SoundVelocityAt(double requestDepth);

        double TemperatureAt(double requestDepth);

        double ConductivityAt(double requestDepth);

        double SalinityAt(double requestDepth);
    }
}
