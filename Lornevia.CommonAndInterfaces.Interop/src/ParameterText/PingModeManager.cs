/*
 * Supplies managed copies of ping-mode parameter texts that Module1 keeps as native
 * null-terminated strings, with one static property per pointer field. Each getter tests its field
 * for null and returns null in that case; otherwise it builds a new string from the characters
 * before the terminator. The class has no fields of its own, shares state only through the Module1
 * pointers and needs no call order. A value read once does not follow later changes to the native
 * text, so read the property again when the current text is needed.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class PingModeManager
	{
		/// <summary>
		/// The properties are static, so no instance of PingModeManager is needed, and the unsafe
		/// modifier stays inside the getter, which lets ordinary safe code use the returned string.
		/// </summary>
		public static unsafe string PingModeManagerString
		{
			get
			{
				// A null Module1.bdx yields null rather than an empty string, so test the result
				// for null before calling string methods on it.
				return Module1.bdx == null ? null : new string(Module1.bdx);
			}
		}

		public static unsafe string BearingString
		{
			get
			{
				return Module1.bfy == null ? null : new string(Module1.bfy);
			}
		}

		public static unsafe string BottomProfilingString
		{
			get
			{
				return Module1.bfw == null ? null : new string(Module1.bfw);
			}
		}

		/// <summary>
		/// EnabledString and DisabledString come from separate fields, bff and bfi, and nothing
		/// here ties them together, so one can be null while the other holds text.
		/// </summary>
		public static unsafe string EnabledString
		{
			get
			{
				return Module1.bff == null ? null : new string(Module1.bff);
			}
		}

		public static unsafe string DisabledString
		{
			get
			{
				return Module1.bfi == null ? null : new string(Module1.bfi);
			}
		}

		public static unsafe string CombBandWidthString
		{
			get
			{
				return Module1.bfe == null ? null : new string(Module1.bfe);
			}
		}

		public static unsafe string CombHorizontalBWString
		{
			get
			{
				return Module1.bfm == null ? null : new string(Module1.bfm);
			}
		}

		public static unsafe string CombLengthString
		{
			get
			{
				// Example: the characters 'L','e','n','\0' at Module1.bdv give "Len" with length
				// 3, and the terminator itself is not part of the result.
				return Module1.bdv == null ? null : new string(Module1.bdv);
			}
		}

		public static unsafe string HorizontalBWString
		{
			get
			{
				return Module1.bdk == null ? null : new string(Module1.bdk);
			}
		}

		public static unsafe string HorizontalTxDescriptionString
		{
			get
			{
				return Module1.bev == null ? null : new string(Module1.bev);
			}
		}

		public static unsafe string HorizontalTxWeightingString
		{
			get
			{
				return Module1.bfs == null ? null : new string(Module1.bfs);
			}
		}

		public static unsafe string MatchedFilterChannelNameString
		{
			get
			{
				return Module1.bfn == null ? null : new string(Module1.bfn);
			}
		}

		/// <summary>
		/// This getter and MatchedFilterChannelNameString read different fields, bdl and bfn. The
		/// Array suffix changes nothing in how the text is produced, and both return a single plain
		/// string.
		/// </summary>
		public static unsafe string MatchedFilterChannelNameArrayString
		{
			get
			{
				return Module1.bdl == null ? null : new string(Module1.bdl);
			}
		}

		public static unsafe string MatchedFilterFrequencyString
		{
			get
			{
				return Module1.baq == null ? null : new string(Module1.baq);
			}
		}

		public static unsafe string MatchedFilterPulseDurationString
		{
			get
			{
				return Module1.ayy == null ? null : new string(Module1.ayy);
			}
		}

		public static unsafe string MatchedFilterPulseFormString
		{
			get
			{
				return Module1.azm == null ? null : new string(Module1.azm);
			}
		}

		public static unsafe string MatchedFilterPulseSlopeString
		{
			get
			{
				return Module1.axt == null ? null : new string(Module1.axt);
			}
		}

		public static unsafe string MatchedFilterSweepRateString
		{
			get
			{
				return Module1.azi == null ? null : new string(Module1.azi);
			}
		}

		public static unsafe string NamesOfSelectedRxBeamsString
		{
			get
			{
				return Module1.bes == null ? null : new string(Module1.bes);
			}
		}

		public static unsafe string ParentArrayString
		{
			get
			{
				return Module1.bdz == null ? null : new string(Module1.bdz);
			}
		}

		public static unsafe string Dataset2LocateSonarHeadString
		{
			get
			{
				return Module1.bey == null ? null : new string(Module1.bey);
			}
		}

		public static unsafe string Dataset4ProfilingArrayString
		{
			get
			{
				return Module1.beh == null ? null : new string(Module1.beh);
			}
		}

		/// <summary>
		/// When the native text is unchanged, two calls return distinct string objects with equal
		/// contents, so compare results with Equals or ==, not ReferenceEquals.
		/// </summary>
		public static unsafe string Dataset4TrackingArrayString
		{
			get
			{
				return Module1.bft == null ? null : new string(Module1.bft);
			}
		}

		public static unsafe string Dataset4ObjectAlarmArrayString
		{
			get
			{
				return Module1.bfp == null ? null : new string(Module1.bfp);
			}
		}

		public static unsafe string DatasetNames4DisplayArrayString
		{
			get
			{
				return Module1.bfb == null ? null : new string(Module1.bfb);
			}
		}

		public static unsafe string Dataset4DisplayArrayString
		{
			get
			{
				return Module1.bfv == null ? null : new string(Module1.bfv);
			}
		}

		/// <summary>
		/// Despite the Is prefix, this getter and IsCombCandidateString return text, not a bool, so
		/// a caller that needs a flag must compare or parse the string.
		/// </summary>
		public static unsafe string IsCombString
		{
			get
			{
				return Module1.beb == null ? null : new string(Module1.beb);
			}
		}

		public static unsafe string IsCombCandidateString
		{
			get
			{
				return Module1.bep == null ? null : new string(Module1.bep);
			}
		}

		public static unsafe string ObjectAlarmArraysString
		{
			get
			{
				return Module1.bei == null ? null : new string(Module1.bei);
			}
		}

		/// <summary>
		/// Each of the ping editing getters from here through PingMoveForwardString reads its own
		/// Module1 field. No getter depends on another, so reordering these properties does not
		/// change behaviour.
		/// </summary>
		public static unsafe string PingAddString
		{
			get
			{
				return Module1.bge == null ? null : new string(Module1.bge);
			}
		}

		public static unsafe string PingDeleteString
		{
			get
			{
				return Module1.bds == null ? null : new string(Module1.bds);
			}
		}

		public static unsafe string PingMoveBackString
		{
			get
			{
				return Module1.bdi == null ? null : new string(Module1.bdi);
			}
		}

		public static unsafe string PingMoveForwardString
		{
			get
			{
				return Module1.bdc == null ? null : new string(Module1.bdc);
			}
		}

		public static unsafe string PingAdd2ArrayString
		{
			get
			{
				return Module1.bdt == null ? null : new string(Module1.bdt);
			}
		}

		public static unsafe string PingAddTypeString
		{
			get
			{
				return Module1.bgd == null ? null : new string(Module1.bgd);
			}
		}

		/// <summary>
		/// The SHH and SHV variants read bed and bgc, and their getters have exactly the form of
		/// every other property, so any change to the conversion rule has to be repeated in each of
		/// them.
		/// </summary>
		public static unsafe string PingAddTypeSHHString
		{
			get
			{
				return Module1.bed == null ? null : new string(Module1.bed);
			}
		}

		public static unsafe string PingAddTypeSHVString
		{
			get
			{
				return Module1.bgc == null ? null : new string(Module1.bgc);
			}
		}

		public static unsafe string PingArrayString
		{
			get
			{
				return Module1.bdw == null ? null : new string(Module1.bdw);
			}
		}

		public static unsafe string PingListString
		{
			get
			{
				return Module1.bel == null ? null : new string(Module1.bel);
			}
		}

		public static unsafe string SubPingListString
		{
			get
			{
				return Module1.bdr == null ? null : new string(Module1.bdr);
			}
		}

		/// <summary>
		/// PingNameString (ass) and PingNamesString (bdh) read unrelated fields. The plural getter
		/// still returns one string, not a list, so any splitting into names is left to the caller.
		/// </summary>
		public static unsafe string PingNameString
		{
			get
			{
				return Module1.ass == null ? null : new string(Module1.ass);
			}
		}

		public static unsafe string PingNamesString
		{
			get
			{
				return Module1.bdh == null ? null : new string(Module1.bdh);
			}
		}

		public static unsafe string PingSelectedString
		{
			get
			{
				return Module1.bfd == null ? null : new string(Module1.bfd);
			}
		}

		public static unsafe string PingTypeString
		{
			get
			{
				return Module1.bdo == null ? null : new string(Module1.bdo);
			}
		}

		public static unsafe string PulseBandWidthString
		{
			get
			{
				return Module1.bcy == null ? null : new string(Module1.bcy);
			}
		}

		public static unsafe string PulseTaperingTxArrayString
		{
			get
			{
				return Module1.bdy == null ? null : new string(Module1.bdy);
			}
		}

		/// <summary>
		/// The buffer behind Module1.bfz must stay allocated and terminated until the copy
		/// finishes, because the scan reads it character by character during the call.
		/// </summary>
		public static unsafe string PulseSweepTxArrayString
		{
			get
			{
				return Module1.bfz == null ? null : new string(Module1.bfz);
			}
		}

		public static unsafe string RxBeamsFromPingString
		{
			get
			{
				return Module1.bda == null ? null : new string(Module1.bda);
			}
		}

		public static unsafe string SelectRxFromPingString
		{
			get
			{
				return Module1.bfg == null ? null : new string(Module1.bfg);
			}
		}

		public static unsafe string SelectRxBeamFromArrayString
		{
			get
			{
				return Module1.ben == null ? null : new string(Module1.ben);
			}
		}

		/// <summary>
		/// ShhPingNameSelectedString and ShvPingNameSelectedString draw on bfx and beq. A caller
		/// that needs both makes two separate reads, and the native text may change between them.
		/// </summary>
		public static unsafe string ShhPingNameSelectedString
		{
			get
			{
				return Module1.bfx == null ? null : new string(Module1.bfx);
			}
		}

		public static unsafe string ShvPingNameSelectedString
		{
			get
			{
				return Module1.beq == null ? null : new string(Module1.beq);
			}
		}

		public static unsafe string TaperingString
		{
			get
			{
				return Module1.bcz == null ? null : new string(Module1.bcz);
			}
		}

		public static unsafe string TiltString
		{
			get
			{
				return Module1.ber == null ? null : new string(Module1.ber);
			}
		}

		public static unsafe string TrackerArraysString
		{
			get
			{
				return Module1.bew == null ? null : new string(Module1.bew);
			}
		}

		public static unsafe string AutoTrackInitString
		{
			get
			{
				return Module1.bdb == null ? null : new string(Module1.bdb);
			}
		}

		public static unsafe string TransmitterweightingString
		{
			get
			{
				return Module1.bfa == null ? null : new string(Module1.bfa);
			}
		}

		/// <summary>
		/// The four steering and opening getters for matched filter channels read bee, bfj, bdn and
		/// bgb. The X and Y texts are separate pointers, so either axis can be null independently.
		/// </summary>
		public static unsafe string TxXSteering4MatchedFilterChannelsString
		{
			get
			{
				return Module1.bee == null ? null : new string(Module1.bee);
			}
		}

		public static unsafe string TxYSteering4MatchedFilterChannelsString
		{
			get
			{
				return Module1.bfj == null ? null : new string(Module1.bfj);
			}
		}

		public static unsafe string TxXOpening4MatchedFilterChannelsString
		{
			get
			{
				return Module1.bdn == null ? null : new string(Module1.bdn);
			}
		}

		public static unsafe string TxYOpening4MatchedFilterChannelsString
		{
			get
			{
				return Module1.bgb == null ? null : new string(Module1.bgb);
			}
		}

		public static unsafe string VerticalBWString
		{
			get
			{
				return Module1.bdj == null ? null : new string(Module1.bdj);
			}
		}

		public static unsafe string VerticalTxDescriptionString
		{
			get
			{
				return Module1.bfl == null ? null : new string(Module1.bfl);
			}
		}

		public static unsafe string VerticalTxWeightingString
		{
			get
			{
				return Module1.bdg == null ? null : new string(Module1.bdg);
			}
		}

		/// <summary>
		/// SPString reads Module1.bdu, and like the others it adds no formatting, trimming or
		/// translation to the text.
		/// </summary>
		public static unsafe string SPString
		{
			get
			{
				return Module1.bdu == null ? null : new string(Module1.bdu);
			}
		}

		public static unsafe string RxWeightXString
		{
			get
			{
				return Module1.bdf == null ? null : new string(Module1.bdf);
			}
		}

		public static unsafe string RxWeightYString
		{
			get
			{
				return Module1.bfc == null ? null : new string(Module1.bfc);
			}
		}

		public static unsafe string TxWeightXString
		{
			get
			{
				return Module1.bfu == null ? null : new string(Module1.bfu);
			}
		}

		public static unsafe string TxWeightYString
		{
			get
			{
				return Module1.beg == null ? null : new string(Module1.beg);
			}
		}

		public static unsafe string TxWeightsXArrayString
		{
			get
			{
				return Module1.bde == null ? null : new string(Module1.bde);
			}
		}

		public static unsafe string TxWeightsYArrayString
		{
			get
			{
				return Module1.beo == null ? null : new string(Module1.beo);
			}
		}

		/// <summary>
		/// TVGAString, TVGBString and TVGCString read bez, bfk and bdq, each fetched on its own, so
		/// a null in one does not make the others null.
		/// </summary>
		public static unsafe string TVGAString
		{
			get
			{
				return Module1.bez == null ? null : new string(Module1.bez);
			}
		}

		public static unsafe string TVGBString
		{
			get
			{
				return Module1.bfk == null ? null : new string(Module1.bfk);
			}
		}

		public static unsafe string TVGCString
		{
			get
			{
				return Module1.bdq == null ? null : new string(Module1.bdq);
			}
		}

		/// <summary>
		/// The underscore is part of the property name and callers must spell it exactly; apart
		/// from its field, bek, this getter is identical to the rest.
		/// </summary>
		public static unsafe string RxTilt_BearingString
		{
			get
			{
				return Module1.bek == null ? null : new string(Module1.bek);
			}
		}

		public static unsafe string PingLengthWarningLimitString
		{
			get
			{
				return Module1.bdd == null ? null : new string(Module1.bdd);
			}
		}

		public static unsafe string PingLengthAlarmLimitString
		{
			get
			{
				return Module1.bem == null ? null : new string(Module1.bem);
			}
		}

		/// <summary>
		/// ConfigurationStatusString and StatusTextString read bfo and bfh. Because nothing is
		/// cached, if the native side rewrites that text, the next access returns the new contents.
		/// </summary>
		public static unsafe string ConfigurationStatusString
		{
			get
			{
				return Module1.bfo == null ? null : new string(Module1.bfo);
			}
		}

		public static unsafe string StatusTextString
		{
			get
			{
				return Module1.bfh == null ? null : new string(Module1.bfh);
			}
		}

		public static unsafe string AGCString
		{
			get
			{
				return Module1.bfq == null ? null : new string(Module1.bfq);
			}
		}

		public static unsafe string RCGString
		{
			get
			{
				return Module1.beu == null ? null : new string(Module1.beu);
			}
		}

		public static unsafe string RCGIntString
		{
			get
			{
				return Module1.bec == null ? null : new string(Module1.bec);
			}
		}

		public static unsafe string PulseNameString
		{
			get
			{
				return Module1.bef == null ? null : new string(Module1.bef);
			}
		}

		/// <summary>
		/// These getters only copy text and never write to Module1, so a call has no side effect
		/// beyond allocating the returned string.
		/// </summary>
		public static unsafe string ShowSonarCoverageString
		{
			get
			{
				return Module1.bea == null ? null : new string(Module1.bea);
			}
		}

		public static unsafe string GlobalPingPingFilterString
		{
			get
			{
				return Module1.bga == null ? null : new string(Module1.bga);
			}
		}

		public static unsafe string HcsString
		{
			get
			{
				return Module1.bex == null ? null : new string(Module1.bex);
			}
		}

		public static unsafe string AcsString
		{
			get
			{
				return Module1.bet == null ? null : new string(Module1.bet);
			}
		}

		public static unsafe string AudioBearingString
		{
			get
			{
				return Module1.bdp == null ? null : new string(Module1.bdp);
			}
		}

		public static unsafe string AudioTiltString
		{
			get
			{
				return Module1.bdm == null ? null : new string(Module1.bdm);
			}
		}

		public static unsafe string TxBearingString
		{
			get
			{
				return Module1.bfr == null ? null : new string(Module1.bfr);
			}
		}

		/// <summary>
		/// As in every getter here, the conversion stops at the first null character. A pointer to
		/// an immediate terminator therefore gives an empty string, which differs from the null
		/// returned for a null pointer.
		/// </summary>
		public static unsafe string TxTiltString
		{
			get
			{
				return Module1.bej == null ? null : new string(Module1.bej);
			}
		}
	}
}
