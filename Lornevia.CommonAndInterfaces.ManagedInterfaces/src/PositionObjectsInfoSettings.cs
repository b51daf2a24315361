/*
 * Shared MEF export holding target visibility and track history length, one instance per container
 * for every importer. Assigning properties raises nothing, so callers invoke
 * OnPositionObjectsInfoSettingsChanged, which copies the delegate before its null check.
 */
using System;
using System.ComponentModel.Composition;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [Export(typeof(IPositionObjectsInfoSettings))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PositionObjectsInfoSettings : IPositionObjectsInfoSettings
    {
        public PositionObjectVisibilityAttribute TargetSetting { get; set; }
        public event EventHandler PositionObjectsInfoSettingsChanged;
        public uint TrackHistoryLength { get; set; }

        public void OnPositionObjectsInfoSettingsChanged()
        {
            var handler = PositionObjectsInfoSettingsChanged;
            if (handler != null) handler(this, new EventArgs());
        }
    }
}
