/*
 * Holds the shared list of chart feature names and reports each change both as PropertyChanged for
 * ChartFeatures and as ChartFeaturesChanged. Edits to the list reach the handler below, while
 * SetChartFeatures swaps in a new list, moves the collection-changed subscription to it and raises
 * both events once itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Collections.Specialized;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ViewManagement.ViewUtilities
{
    [Export(typeof(IChartFeatures))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ChartFeatureSettings : IChartFeatures, INotifyPropertyChanged
    {
        public ChartFeatureSettings()
        {
            _chartFeatures = new ObservableCollection<string>();
            _chartFeatures.CollectionChanged += _chartFeatures_CollectionChanged;
        }

        private ObservableCollection<string> _chartFeatures;
        public ReadOnlyCollection<string> ChartFeatures
        {
            get
            {
                // Each read wraps the current list in a new read-only view; a view obtained
                // earlier stays tied to the list it wrapped, so after SetChartFeatures it no
                // longer shows the current features.
                return new ReadOnlyCollection<string>(_chartFeatures);
            }
        }

        public void SetChartFeatures(IList<string> visibleFeatures)
        {
            // Unhooking before the swap keeps the discarded list from raising events for this
            // object.
            _chartFeatures.CollectionChanged -= _chartFeatures_CollectionChanged;
            _chartFeatures = new ObservableCollection<string>(visibleFeatures);
            _chartFeatures.CollectionChanged += _chartFeatures_CollectionChanged;

            OnPropertyChanged("ChartFeatures");
            OnChartFeaturesChanged();
        }

        private void _chartFeatures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ChartFeatures");
            OnChartFeaturesChanged();
        }

        public event EventHandler ChartFeaturesChanged;
        public void OnChartFeaturesChanged()
        {
            if (ChartFeaturesChanged != null)
            {
                ChartFeaturesChanged(this, EventArgs.Empty);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
