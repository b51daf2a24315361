using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    // I COM ggr og derfor vil jeg det skal virke også fra un managed applikasjon.

    [ComVisible(true),
     Guid("B974D6BF-6D56-4F9A-995F-5D4F2A7281E2"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProgressForm 
    {
        /// <summary>
        /// minimum and maximum set the range that SetValue is reported within.
        /// </summary>
        void ShowProgress(string title, int minimum, int maximum);
        void CloseProgress();
        void SetValue(int value);
        /// <summary>
        /// While indeterminate, values set through SetValue are not shown as progress.
        /// </summary>
        void SetIndeterminate(bool indeterminate);
    }
}
