/*
 * Holds visibility settings for targets, markers, borders with breaklines, and areas, with a
 * change event raised through OnExternalInfoSettingsChanged.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IExternalInfoSettings
    {
        PositionObjectVisibilityAttribute TargetSetting { get; set; }
        PositionObjectVisibilityAttribute MarkerSetting { get; set; }
        PositionObjectVisibilityAttribute BorderAndBreaklineSetting { get; set; }
        PositionObjectVisibilityAttribute AreaSetting { get; set; }

        event EventHandler ExternalInfoSettingsChanged;
        void OnExternalInfoSettingsChanged();
    }
}
