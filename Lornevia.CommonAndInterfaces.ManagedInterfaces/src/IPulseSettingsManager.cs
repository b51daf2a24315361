/*
 * Looks up a pulse setting by range and pulse name, and a pulse name by setting and range. The
 * ranges, names and settings it works over are keyed by range.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public interface IPulseSettingsManager
	{
		IList<Double> PulseSettingRanges { get; }

		IList<String> PulseSettingNames { get; }

		PulseSetting FindPulseSetting(Double range, String pulseName);

		String FindPulseName(PulseSetting pulseSetting, Double range);

		Dictionary<Double, PulseSettingList> PulseSettings { get; }

		String PulseSettingNamesString { get; }
	}
}
