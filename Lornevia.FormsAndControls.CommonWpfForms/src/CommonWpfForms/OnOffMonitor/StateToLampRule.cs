/*
 * Holds the lamp settings for one TRU id: the lamp group it targets and whether that group's lamps
 * are set in sequence. It also holds an optional fixed sub id and the on/off value for a single
 * lamp. The setters are internal, so only this assembly can change a rule after it is built.
 */
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    public class StateToLampRule
    {
        public StateToLampRule(LampGroup lampGroup, bool subItemsInSequence, int? subId, bool turnIdOn)
        {
            LampGroup = lampGroup;
            SubItemsInSequence = subItemsInSequence;
            SubId = subId;
            TurnIdOn = turnIdOn;
        }
        public LampGroup LampGroup { get; internal set; }
        public bool SubItemsInSequence { get; internal set; }
        public int? SubId { get; internal set; }
        public bool TurnIdOn { get; internal set; }
    }
}
