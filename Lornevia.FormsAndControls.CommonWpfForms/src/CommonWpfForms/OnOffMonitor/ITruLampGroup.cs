/*
 * Contract for a lamp group tied to a LampGroup value: lamps are added, then switched on or off by
 * index, all together, or below or equal to an index.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    public interface ITruLampGroup
	{
        #region Methods
        LampGroup LampGroup { get; }
        void AddLamp(ITruLampState truLampState);

        void TurnOnLamp(int lampIndex, bool on);

        void TurnOnAll(bool on);

        void TurnOnBelowOrEqual(int lampIndex, bool actualIdOn);
        
		#endregion
	}
}
