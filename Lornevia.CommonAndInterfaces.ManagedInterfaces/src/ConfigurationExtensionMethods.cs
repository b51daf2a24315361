/*
 * Extension methods that count, locate and compare receive beams and ping settings by walking a
 * transceiver configuration's fans and their beam arrays. Some counts and lookups sum over all
 * fans, while others use only the first fan. Name lookups fall back to index 0 or the first beam
 * when nothing matches. The two DetectChanges methods build lists of changed field names, and the
 * transceiver version calls the ping version once per ping.
 */
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public static class ConfigurationExtensionMethods
	{
		/// <summary>
		/// When generateBeamsForAllFans is false, only the first fan counts: fans with 3 and 5
		/// beams give 8 when true and 3 when false.
		/// </summary>
		public static int GetRxBeamCount(this TransceiverConfig config, bool generateBeamsForAllFans)
		{
			return generateBeamsForAllFans
					   ? config.RxConfig.Fans.Sum(fanConfig => fanConfig.RxBeams.Length)
					   : config.RxConfig.Fans[0].RxBeams.Length;
		}

		/// <summary>
		/// Gives the same total as GetRxBeamCount with generateBeamsForAllFans set to true.
		/// </summary>
		public static int GetFanChannelCount(this TransceiverConfig config)
		{
			return config.RxConfig.Fans.Sum(fanConfig => fanConfig.RxBeams.Length);
		}

		/// <summary>
		/// Sums the per-fan results of GetSplitBeamCount across all fans.
		/// </summary>
		public static int GetRxSplitBeamCount(this TransceiverConfig config)
		{
			return config.RxConfig.Fans.Sum(fanConfig => fanConfig.GetSplitBeamCount());
		}

		/// <summary>
		/// Treats the beams of all fans as one flat sequence in fan order: with fans of 3 and 5
		/// beams, index 4 is the second beam of the second fan. An index past the end, or a
		/// negative one, never matches and yields default(RxBeamConfig).
		/// </summary>
		public static RxBeamConfig GetRxBeamConfigByIndex(this TransceiverConfig config, int index)
		{
			int trueBeamCounter = 0;

			foreach (var fan in config.RxConfig.Fans)
			{
				foreach (var beam in fan.RxBeams)
				{
					if (trueBeamCounter == index)
						return beam;
					trueBeamCounter++;
				}
			}
			return default(RxBeamConfig);
		}

		public static bool ContainsBeam(this TransceiverConfig config, string theBeamName)
		{
			// True when any beam in any fan has exactly this name, compared with ordinal string
			// equality.
			return config.RxConfig.Fans.Any(fanConfig => fanConfig.RxBeams.Any(rxBeamConfig => rxBeamConfig.BeamName == theBeamName));
		}

		public static bool ContainsBeam(this FanConfig config, string theBeamName)
		{
			return config.RxBeams.Any(rxBeamConfig => rxBeamConfig.BeamName == theBeamName);
		}

		/// <summary>
		/// If several beams share the name, the first one in array order is returned.
		/// </summary>
		public static RxBeamConfig GetRxBeamConfigByName(this FanConfig config, string theName)
		{
			foreach (RxBeamConfig rxBeam in config.RxBeams)
				if (rxBeam.BeamName == theName)
					return rxBeam;

			//If not found, return the first element
			return config.RxBeams[0];
		}

		/// <summary>
		/// A result of 0 means either that the first beam matched or that no beam matched.
		/// </summary>
		public static int GetRxBeamIndexInFanByName(this FanConfig config, string theName)
		{
			for (int i = 0; i < config.RxBeams.Count(); i++)
			{
				if (config.RxBeams[i].BeamName == theName)
					return i;
			}
			//If not found, return the first element
			return 0;
		}

		public static int GetSplitBeamCount(this FanConfig config)
		{
			// Compares the integer BeamType field against TSBeamType.SplitBeam cast to int.
			return config.RxBeams.Count(rxBeamConfig => rxBeamConfig.BeamType == (int)TSBeamType.SplitBeam);
		}

		/// <summary>
		/// Detect changed in one TxPingConfiguration
		/// Remember to update this when something is added / removed to the TxPingConfiguration structure
		/// </summary>
		public static System.Collections.Generic.List<string> DetectChanges(this TxPingConfig current, TxPingConfig theOther)
		{
			// Each differing field adds its own name in the fixed order below, so an empty list
			// means all fourteen compared fields are equal.
			var changedParameters = new System.Collections.Generic.List<string>();
			if (current.SteeringX != theOther.SteeringX) { changedParameters.Add("SteeringX"); };
			if (current.SteeringY != theOther.SteeringY) { changedParameters.Add("SteeringY"); };
			if (current.Frequency != theOther.Frequency) { changedParameters.Add("Frequency"); };
			if (current.PulseDuration != theOther.PulseDuration) { changedParameters.Add("PulseDuration"); };
			if (current.PulseForm != theOther.PulseForm) { changedParameters.Add("PulseForm"); };
			if (current.PulseSweep != theOther.PulseSweep) { changedParameters.Add("PulseSweep"); };
			if (current.FocusX != theOther.FocusX) { changedParameters.Add("FocusX"); };
			if (current.FocusY != theOther.FocusY) { changedParameters.Add("FocusY"); };
			if (current.BeamWidthX != theOther.BeamWidthX) { changedParameters.Add("BeamWidthX"); };
			if (current.BeamWidthY != theOther.BeamWidthY) { changedParameters.Add("BeamWidthY"); };
			if (current.TxAmplitude != theOther.TxAmplitude) { changedParameters.Add("TxAmplitude"); };
			if (current.TxVoltage != theOther.TxVoltage) { changedParameters.Add("TxVoltage"); };
			if (current.Decimation != theOther.Decimation) { changedParameters.Add("Decimation"); };
			if (current.Range != theOther.Range) { changedParameters.Add("Range"); };

			return changedParameters;
		}

		/// <summary>
		/// Detect changed in one TransceiverConfiguration
		/// Remember to update this when something is added / removed to the TransceiverConfiguration structure
		/// </summary>
		public static System.Collections.Generic.List<string> DetectChanges(this TransceiverConfig current, TransceiverConfig theOther)
		{
			var changedParameters = new System.Collections.Generic.List<string>();

			// Per-ping settings are compared only when both sides have the same ping count. A
			// differing count adds a single NoOfPings entry.
			if (current.TxConfig.NoOfPings == theOther.TxConfig.NoOfPings)
			{
				// The loop is bounded by NoOfPings rather than by array length, so both TxPings
				// arrays must hold at least NoOfPings entries.
				for (int i = 0; i < current.TxConfig.NoOfPings; i++)
				{
					// Ping-level names carry no ping index, so a name repeats once per differing
					// ping: if pings 0 and 2 differ in frequency, "Frequency" appears twice.
					var changes = current.TxConfig.TxPings[i].DetectChanges(theOther.TxConfig.TxPings[i]);
					if (changes != null && changes.Count > 0)
						changedParameters.AddRange(changes);
				}
			}
			else { changedParameters.Add("NoOfPings"); }

			// Only the first fan's NoiseFilter is compared.
			if (current.RxConfig.Fans[0].NoiseFilter != theOther.RxConfig.Fans[0].NoiseFilter) { changedParameters.Add("NoiseFilter"); };
			if (current.RxConfig.AudioBeamIndex != theOther.RxConfig.AudioBeamIndex) { changedParameters.Add("AudioBeamIndex"); };
			
			return changedParameters;
		}
	}
}
