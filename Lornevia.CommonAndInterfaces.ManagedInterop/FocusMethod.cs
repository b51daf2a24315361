namespace Lornevia.CommonAndInterfaces.ManagedInterop
{
    /// <summary>
    /// How a transmit beam is focused (the TxFocusX and TxFocusY values of a ping).
    /// </summary>
    public enum FocusMethod
    {
        Directional = 0,
        Defocussed = 1
    }
}
