namespace Lornevia.FormsAndControls.CommonWpfControls.Text
{
    using System.ComponentModel;

    /// <summary>
    /// The values a ValueField shows, as a view model binds them.
    /// </summary>
    public interface IValueFieldViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        void RaisePropertyChanged(string propName);

        ValueFieldState ValueFieldState { get; set; }
        ValueAvailability ValueAvailability { get; set; }
        double Value { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
        string Unit { get; set; }
    }
}
