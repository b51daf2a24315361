/*
 * Internal contract for objects that expose an IStatusMessage3 instance.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.StatusMessageViewer.LoggerHandling
{
    internal interface IStatusMessageContainter
    {
        #region Properties

        IStatusMessage3 StatusMessage3 { get; }
        #endregion
    }
}
