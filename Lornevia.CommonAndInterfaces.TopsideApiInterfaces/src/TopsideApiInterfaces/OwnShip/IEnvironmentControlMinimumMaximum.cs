/*
 * Gives the range for the manual sound velocity value.
 */
namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    public interface IEnvironmentControlMinimumMaximum
    {
        double ManualSoundVelocityMinimum { get; }
        double ManualSoundVelocityMaximum { get; }
    }
}
