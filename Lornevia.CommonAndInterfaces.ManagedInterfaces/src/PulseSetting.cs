using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// A pulse with duration, bandwidth and type. Its values are readonly after construction.
	/// </summary>
	public class PulseSetting
	{
		public readonly double PulseDuration;
		public readonly double PulseBandwidth;
		public readonly string PulseType;
	
		public PulseSetting(double duration, double bandwidth, string pulseType)
		{
			PulseDuration = duration;
			PulseBandwidth = bandwidth;
			PulseType = pulseType;
		}

		/// <summary>
		/// More or less equal pulse duration, bandwidth and pulse type
		/// </summary>
		/// <param name="b">Our setting gets compared to this</param>
		public bool AreSettingEqual(PulseSetting b)
		{
			// Uses a strict plus or minus 1% window relative to b. Example: with b at 1.0 ms,
			// durations from 0.99 to 1.01 ms exclusive match. With negative durations nothing
			// matches. The check is not symmetric at the edges.
			if (PulseType == b.PulseType &&
				PulseDuration > 0.99 * b.PulseDuration && PulseDuration < 1.01 * b.PulseDuration)
			{
				// For CW pulses bandwidth is ignored, so only type and duration must match.
				if (PulseType == "CW")
				{
					return true;
				}
				if (PulseBandwidth < 1.01 * b.PulseBandwidth && PulseBandwidth > 0.99 * b.PulseBandwidth)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Class for holding a list of pulse settings, with name/index and value pair
	/// </summary>
	public class PulseSettingList : Dictionary<string, PulseSetting>
	{
		public PulseSettingList()
		{

		}
	}
}
