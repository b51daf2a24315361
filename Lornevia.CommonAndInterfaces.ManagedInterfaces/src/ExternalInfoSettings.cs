/*
 * Shared MEF export holding the visibility settings for targets, markers, borders and breaklines,
 * and areas. CreationPolicy.Shared gives one instance per container, so every importer reads the
 * same settings. Assigning properties raises nothing, so callers call
 * OnExternalInfoSettingsChanged afterwards.
 */
using System;
using System.ComponentModel.Composition;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [Export(typeof(IExternalInfoSettings))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExternalInfoSettings : IExternalInfoSettings
    {
        public PositionObjectVisibilityAttribute TargetSetting { get; set; }
        public PositionObjectVisibilityAttribute MarkerSetting { get; set; }
        public PositionObjectVisibilityAttribute BorderAndBreaklineSetting { get; set; }
        public PositionObjectVisibilityAttribute AreaSetting { get; set; }
        public event EventHandler ExternalInfoSettingsChanged;

        public void OnExternalInfoSettingsChanged()
        {
            // The delegate is copied first so that a subscriber detaching between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = ExternalInfoSettingsChanged;
            if (handler != null) handler(this, new EventArgs());
        }
    }
}
