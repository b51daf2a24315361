using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Call OnPositionObjectsInfoSettingsChanged after changing settings to raise the change event;
    /// setting a property alone does not raise it.
    /// </summary>
    public interface IPositionObjectsInfoSettings
    {
        PositionObjectVisibilityAttribute TargetSetting { get; set; }
        uint TrackHistoryLength { get; set; }

        event EventHandler PositionObjectsInfoSettingsChanged;

        void OnPositionObjectsInfoSettingsChanged();
    }
}
