/*
 * Carries the voltage, the amplitude and the dB level of a high-voltage change.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IHighVoltageChangeEventArgs
    {
        double VoltageLevel { get; }
        double AmplitudeLevel { get; }
        string DbLevel { get; }
    }
}
