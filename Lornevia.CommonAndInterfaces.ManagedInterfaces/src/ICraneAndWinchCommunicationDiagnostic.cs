/*
 * Starts and stops a diagnostic session and exposes diagnostic parameters with a change event.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICraneAndWinchCommunicationDiagnostic
    {
        void StartDiagnostic();
        void StopDiagnostic();

        event ItemChangedHandler DiagnosticItemChanged;
        IEnumerable<IItemInfo> DiagnosticParameters { get; }
    }
}
