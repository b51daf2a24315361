/*
 * Groups the weapon settings: range, flying time, sink speed, and depth with an automatic-depth
 * switch. A change event and its On method come with them.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWeaponInfoSettings
    {
        double Range { get; set; }

        double FlyingTime { get; set; }

        double SinkSpeed { get; set; }

        double Depth { get; set; }

        bool DepthAuto { get; set; }

        event EventHandler WeaponInfoSettingsChanged;
        void OnWeaponInfoSettingsChanged();
    }
}
