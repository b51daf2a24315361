/*
 * Simulator command surface: sends ADC state, tolerance, tow body depth and winch commands, each
 * returning a bool, and reports connection and cable length through change events.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICraneAndWinchSimulatorController
    {
        bool SendAdcEnabled(bool enable);
        bool SendAdcTolerance(double tolerance);
        bool SendCurrentDepth(double towBodyDepth);
        bool SendRunWinchCommand(RunWinchCommand runWinch);

        bool IsConnected { get; }
        event ConnectedChangedHandler ConnectedChanged;

        int CableLength { get; }
        event ParameterChangedHandler CableLengthChanged;
    }
}
