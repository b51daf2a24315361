/*
 * Declares the controller contract for a display mode and the contract for each element it shows.
 * IModeControl handles channel selection, history tracking, floating windows and parameter changes
 * across channels, and looks up IModeElement instances by channel name. IModeElement carries an
 * element's names, identity, display order and visibility.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IModeControl
    {
        bool SetSelectedChannel(Object newChannel, UInt32 flag);
        bool HistoryTrack(double trackValue, Object sender, bool force);
        int AddFloatingWindow(IModeElement element);
        bool RemoveFloatingWindow(Int32 key, bool selected);
        IParameterProviderDN SelectedEchogram { get; }
        bool ApplyToAllChannels(string parameterName, Object value);

        ITraceView SelectedTraceView { get; }

        ITraceView TraceView { get; }

        IModeElement GetModeElement(string channel);

        void SubscribeToChannelNotifications(INotifyChannelEvents obj);

        void UnsubscribeFromChannelNotifications(INotifyChannelEvents obj);
        /// <summary>
        /// Returns an int rather than the bool of ApplyToAllChannels, so callers of the two must
        /// check their results differently.
        /// </summary>
        int SetWithApplyToAll(string parameterName, Object value);

        int SetToSelectedChannel(string parameterName, Object value);

    }

    public interface IModeElement
    {
        void OpenDialog(string dialogName, Object storage);
        bool PaneViewButtonClick(string id);
        string LongName { set; get; }
        string ShortName { get; }
        bool DisplaySingleOnly { get; }
        Guid Identity { get; }
        bool HistoryTrack(double trackValue, bool force, int count);
        Int32 ViewOrder { get; set; }
        bool Displayed { get; set; }
    }
}
