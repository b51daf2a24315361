/*
 * Exposes native, zero-terminated texts for audio parameters as managed strings. Each static
 * getter reads one pointer from NativeTexts, returns null if that pointer is null, and otherwise
 * decodes the bytes up to the first zero byte into a new string. No state is kept, so every read
 * decodes again and the getters can be called in any order.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	/// <summary>
	/// Holds only static getters, so an instance of the class carries nothing.
	/// </summary>
	public class Audio
	{
		/// <summary>
		/// The member is copied into a local first, so it is read once per call and the null test
		/// and the decode see the same pointer.
		/// </summary>
		public static unsafe string CenterFrequencyString
		{
			get
			{
				sbyte* ptr = NativeTexts.CenterFrequency;
				// new string(sbyte*) decodes with Encoding.Default and stops at the first zero
				// byte; bytes 65, 66, 0 give "AB".
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// A null from NativeTexts.TVGStopRange passes straight through as null; no fallback text
		/// is substituted.
		/// </summary>
		public static unsafe string TVGStopRangeString
		{
			get
			{
				sbyte* ptr = NativeTexts.TVGStopRange;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string AudioOnString
		{
			get
			{
				sbyte* ptr = NativeTexts.AudioOn;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string AudioGainString
		{
			get
			{
				sbyte* ptr = NativeTexts.AudioGain;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string AudioTransmitPulseGainString
		{
			get
			{
				sbyte* ptr = NativeTexts.AudioTransmitPulseGain;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string AudioDelayPercentageString
		{
			get
			{
				sbyte* ptr = NativeTexts.AudioDelayPercentage;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// Each get allocates a fresh string, so reading it repeatedly in a loop decodes each time.
		/// </summary>
		public static unsafe string DynamicProcessingOnString
		{
			get
			{
				sbyte* ptr = NativeTexts.DynamicProcessingOn;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ExpanderThresholdString
		{
			get
			{
				sbyte* ptr = NativeTexts.ExpanderThreshold;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ExpanderRatioString
		{
			get
			{
				sbyte* ptr = NativeTexts.ExpanderRatio;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ExpanderAttackTimeString
		{
			get
			{
				sbyte* ptr = NativeTexts.ExpanderAttackTime;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ExpanderReleaseTimeString
		{
			get
			{
				sbyte* ptr = NativeTexts.ExpanderReleaseTime;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// The four Compressor getters pair with the first four Expander ones (threshold, ratio,
		/// attack, release), and each reads its own NativeTexts member.
		/// </summary>
		public static unsafe string CompressorThresholdString
		{
			get
			{
				sbyte* ptr = NativeTexts.CompressorThreshold;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string CompressorRatioString
		{
			get
			{
				sbyte* ptr = NativeTexts.CompressorRatio;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string CompressorAttackTimeString
		{
			get
			{
				sbyte* ptr = NativeTexts.CompressorAttackTime;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string CompressorReleaseTimeString
		{
			get
			{
				sbyte* ptr = NativeTexts.CompressorReleaseTime;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// Only the Expander group has the two extra texts read here and below; the Compressor
		/// group has no counterparts.
		/// </summary>
		public static unsafe string ExpanderUpsampledSamplingRateString
		{
			get
			{
				sbyte* ptr = NativeTexts.ExpanderUpsampledSamplingRate;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ExpanderLowestAllowableFrequencyString
		{
			get
			{
				sbyte* ptr = NativeTexts.ExpanderLowestAllowableFrequency;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
