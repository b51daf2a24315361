/*
 * Exposes parameter label texts that are held as native null-terminated strings in static pointer
 * fields of Module1, converting each one into a managed string on demand. Every property follows
 * one pattern: read the pointer, return null when it is null, and otherwise copy the characters up
 * to the terminator into a new string. Nothing is cached and the class keeps no state, so each
 * read reflects whatever the field points at in that moment, and the properties can be called in
 * any order.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class BeamConfigurationManager
	{
		/// <summary>
		/// The explicit null test matters because the pointer-taking string constructor turns a
		/// null pointer into an empty string; with the test, callers can tell an unset field (null)
		/// from empty text.
		/// </summary>
		public static unsafe string BeamConfigurationManagerString
		{
			get
			{
				// Worked example: if Module1.bpf points at the characters 'B','C','\0','X', the
				// result is "BC" with length 2, and everything after the first terminator is
				// ignored.
				return Module1.bpf == null ? null : new string(Module1.bpf);
			}
		}

		public static unsafe string ConfigurationNamesString
		{
			get
			{
				return Module1.bpj == null ? null : new string(Module1.bpj);
			}
		}

		public static unsafe string ConfigurationNameSelectedString
		{
			get
			{
				return Module1.boz == null ? null : new string(Module1.boz);
			}
		}

		public static unsafe string ConfigurationNameParameterString
		{
			get
			{
				return Module1.bow == null ? null : new string(Module1.bow);
			}
		}

		public static unsafe string ConfigurationDeleteString
		{
			get
			{
				return Module1.bpn == null ? null : new string(Module1.bpn);
			}
		}

		/// <summary>
		/// This getter and ConfigurationDeleteString read separate fields, bpe and bpn, so their
		/// texts are independent and each can be null on its own.
		/// </summary>
		public static unsafe string ConfigurationDeleteUncString
		{
			get
			{
				return Module1.bpe == null ? null : new string(Module1.bpe);
			}
		}

		public static unsafe string ConfigurationRemoveString
		{
			get
			{
				return Module1.bpg == null ? null : new string(Module1.bpg);
			}
		}

		public static unsafe string ConfigurationSaveToFileString
		{
			get
			{
				return Module1.bpb == null ? null : new string(Module1.bpb);
			}
		}

		public static unsafe string ConfigurationNewString
		{
			get
			{
				return Module1.bph == null ? null : new string(Module1.bph);
			}
		}

		public static unsafe string ConfigurationReLoadString
		{
			get
			{
				return Module1.bpq == null ? null : new string(Module1.bpq);
			}
		}

		public static unsafe string ConfigurationReLoadSelectedString
		{
			get
			{
				return Module1.bpc == null ? null : new string(Module1.bpc);
			}
		}

		public static unsafe string TransmitPowerString
		{
			get
			{
				return Module1.bpm == null ? null : new string(Module1.bpm);
			}
		}

		public static unsafe string TransceiverModeString
		{
			get
			{
				return Module1.bpa == null ? null : new string(Module1.bpa);
			}
		}

		public static unsafe string TransducerElementSpacingXString
		{
			get
			{
				return Module1.bou == null ? null : new string(Module1.bou);
			}
		}

		public static unsafe string TransducerElementSpacingYString
		{
			get
			{
				return Module1.bpl == null ? null : new string(Module1.bpl);
			}
		}

		/// <summary>
		/// Module1.bac must address readable memory that ends in a terminator for the whole read,
		/// because the copy scans forward until it finds one.
		/// </summary>
		public static unsafe string TransducerElementCountXString
		{
			get
			{
				return Module1.bac == null ? null : new string(Module1.bac);
			}
		}

		public static unsafe string TransducerElementCountYString
		{
			get
			{
				return Module1.axw == null ? null : new string(Module1.axw);
			}
		}

		public static unsafe string SplitBeamPercentageString
		{
			get
			{
				return Module1.ayv == null ? null : new string(Module1.ayv);
			}
		}

		public static unsafe string ElementSampleFrequencyString
		{
			get
			{
				return Module1.blr == null ? null : new string(Module1.blr);
			}
		}

		public static unsafe string TxGroupSizeString
		{
			get
			{
				return Module1.bpi == null ? null : new string(Module1.bpi);
			}
		}

		public static unsafe string NoBeamsInMbsSectorString
		{
			get
			{
				return Module1.bpd == null ? null : new string(Module1.bpd);
			}
		}

		public static unsafe string MaxNoOfMbsSectorsString
		{
			get
			{
				return Module1.bov == null ? null : new string(Module1.bov);
			}
		}

		public static unsafe string MaxMbsSteeringXString
		{
			get
			{
				return Module1.boy == null ? null : new string(Module1.boy);
			}
		}

		public static unsafe string MinMbsSteeringXString
		{
			get
			{
				return Module1.bpp == null ? null : new string(Module1.bpp);
			}
		}

		public static unsafe string MaxMbsSteeringYString
		{
			get
			{
				return Module1.bpo == null ? null : new string(Module1.bpo);
			}
		}

		public static unsafe string MinMbsSteeringYString
		{
			get
			{
				return Module1.box == null ? null : new string(Module1.box);
			}
		}

		public static unsafe string BlfmBfcSweepPercentString
		{
			get
			{
				return Module1.bpk == null ? null : new string(Module1.bpk);
			}
		}

		/// <summary>
		/// Each call scans and copies the native text again and allocates a fresh string, so a
		/// caller reading this in a loop should store the result locally unless it needs to see
		/// changes between iterations.
		/// </summary>
		public static unsafe string BcNameNotDefinedString
		{
			get
			{
				return Module1.bot == null ? null : new string(Module1.bot);
			}
		}
	}
}
