/*
 * Exposes the visible chart features as a read-only collection that is set from a list through
 * SetChartFeatures. It offers both a dedicated change event and INotifyPropertyChanged.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface IChartFeatures:System.ComponentModel.INotifyPropertyChanged
    {
        ReadOnlyCollection<string> ChartFeatures { get; }

        void SetChartFeatures(IList<string> visibleFeatures);

        event EventHandler ChartFeaturesChanged;
        void OnChartFeaturesChanged();
    }
}
