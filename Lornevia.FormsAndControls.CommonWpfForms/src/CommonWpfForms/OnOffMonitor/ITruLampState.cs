/*
 * Minimal lamp contract with a single settable on/off state.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    public interface ITruLampState
	{
        #region Properties
        bool IsOn { get; set; }
        #endregion
    }
}
