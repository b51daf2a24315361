/*
 * Ties together the weapon settings, the predicted target position and the hit position, and
 * exposes a read-only time to target.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWeaponModeManager
    {
        IWeaponInfoSettings WeaponInfoSettings { get; set; }

        IPredictedTargetPosition PredictedTargetPosition { get; set; }

        IWeaponHitPosition WeaponHitPosition { get; set; }

        double TimeToTarget { get; }
    }
}
