/*
 * Two small event arguments: one carries a single string, the other a selected ping as text with a
 * comb length. Both keep public setters, so handlers can change them.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class StringEventArgs : EventArgs
    {
        public StringEventArgs(string arg)
        {
            StringArg = arg;
        }

        public string StringArg { get; set; }
    }

    public class SelectedPingArgs : EventArgs
    {
        public SelectedPingArgs(string ping, int comb)
        {
            SelectedPing = ping;
            CombLength = comb;
        }

        public string SelectedPing { get; set; }
        public int CombLength { get; set; }
    }
}
