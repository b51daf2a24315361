using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    #region SelectedViewChangedEventArgs
    /// <summary>
    /// Fields are public, so handlers may change them; PreviousView may be null on the first
    /// selection.
    /// </summary>
    public class SelectedViewChangedEventArgs : EventArgs
    {
        public IPaneViewSource CurrentView;
        public IPaneViewSource PreviousView;
    }
    #endregion

    /// <summary>
    /// Interface for models that supports EchoviewLibViews.
    /// </summary>
    public interface ISingleChannel
    {
        /// <summary>
        /// Get the currently selected viewsource
        /// </summary>
        IPaneViewSource GetSelectedView();

        /// <summary>
        /// Get the current mode
        /// </summary>
        IModeElement ModeElement { get; }

        /// <summary>
        /// The user selected another channel
        /// </summary>
        event EventHandler<SelectedViewChangedEventArgs> ViewSelectionChanged;
    }
}
