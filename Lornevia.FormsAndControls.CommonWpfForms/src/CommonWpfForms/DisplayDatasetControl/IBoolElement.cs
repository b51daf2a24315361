/*
 * Bindable boolean element with a fixed ViewType, a settable Value, and property-change
 * notification.
 */
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.DisplayDatasetControl
{
    public interface IBoolElement : INotifyPropertyChanged
    {
        ViewType ViewType { get; }
        bool Value { get; set; }
    }
}
