/*
 * Default factory the on/off view model uses to build its lamp groups and lamps. It passes the
 * language manager on to each new object and sets the group's LampGroup type right after the group
 * is built.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    class TruOnOffStateViewModelFactory : ITruOnOffStateViewModelFactory
    {
        public ITruLampGroup CreateTruLampGroup(LampGroup lampGroupName, ILanguageManager languageManager)
        {
            return new TruLampGroup(languageManager){LampGroup = lampGroupName};
        }

        public ITruLampState CreateTruLampState(LampToolTip lampToolTip, ILanguageManager languageManager)
        {
            return new TruLampState(lampToolTip, languageManager);
        }
    }
}
