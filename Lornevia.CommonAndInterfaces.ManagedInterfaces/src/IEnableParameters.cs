/*
 * Enabled flag with an event for changes to enabled parameters.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEnableParameters
    {
        event EnableParametersEventHandler OnEnableParametersChanged;
        bool IsEnabled { get; set; }

    }
}
