/*
 * Factory contract that builds lamp groups and lamp states, each given a language manager.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    public interface ITruOnOffStateViewModelFactory
	{
        ITruLampGroup CreateTruLampGroup(LampGroup lampGroupName, ILanguageManager languageManager);
        ITruLampState CreateTruLampState(LampToolTip lampToolTip, ILanguageManager languageManager);
    }
}
