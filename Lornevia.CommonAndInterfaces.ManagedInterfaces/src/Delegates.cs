/*
 * Declares callback signatures shared by the interfaces: element resizes with a WPF Size, a
 * parameter enable flag, a named function-key value and heating-element status changes.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Windows;

    public delegate void ElementSizeChangedHandler(object sender, Size newSize);

    public delegate void EnableParametersEventHandler(bool isEnabled);

    public delegate void FunctionKeyDelegate(string name, double value);

    public delegate void HeatingElementStatusChangedHandler(HeatingElementStatusEventArgs heatingElementStatus);
}
