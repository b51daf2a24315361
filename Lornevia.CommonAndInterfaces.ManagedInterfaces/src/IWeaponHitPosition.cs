/*
 * Holds a weapon hit latitude and longitude, with a change event and its On method.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWeaponHitPosition
    {
        double Latitude { get; set; }
        double Longitude { get; set; }

        event EventHandler WeaponHitPositionChanged;

        void OnWeaponHitPositionChanged();
    }
}
