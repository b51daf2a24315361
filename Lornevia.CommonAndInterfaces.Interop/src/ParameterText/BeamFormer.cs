namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// Automatically generated texts from F90 file
    /// </summary>
    public class BeamFormer
    {

        /// <summary>
        /// Beamformer
        /// </summary>
        public static unsafe string BeamFormerString
        {
            // A null field means the text table has no entry for this setting, so the getter
            // returns null rather than an empty string. Callers must handle null for every
            // property in this class.
            get
            { return (Module1.ayj == null) ? null : new string(Module1.ayj); }
        }

        /// <summary>
        /// Module id
        /// </summary>
        public static unsafe string ModuleIdString
        {
            // This follows the same pattern as BeamFormerString, reading the field only once for
            // the null test and once for the copy. If the native side can change the pointer
            // between those two reads, load it into a local first.
            get
            { return (Module1.bap == null) ? null : new string(Module1.bap); }
        }

        /// <summary>
        /// Number of modules in x-direction
        /// </summary>
        public static unsafe string NoOfModulesXString
        {
            // Only the pointer is checked, not its contents. A non-null entry that starts with its
            // terminator gives an empty string, not null.
            get
            { return (Module1.bar == null) ? null : new string(Module1.bar); }
        }

        /// <summary>
        /// Number of modules in y-direction
        /// </summary>
        public static unsafe string NoOfModulesYString
        {
            // This pairs with NoOfModulesXString. Keep the two names in step if either field
            // changes.
            get
            { return (Module1.azf == null) ? null : new string(Module1.azf); }
        }

        /// <summary>
        /// Debug
        /// </summary>
        public static unsafe string Debug
        {
            // The property name has no String suffix, unlike its neighbours. Code that finds these
            // texts by name pattern will miss it.
            get
            { return (Module1.ays == null) ? null : new string(Module1.ays); }
        }

        /// <summary>
        /// Processing
        /// </summary>
        public static unsafe string ProcessingString
        {
            get
            { return (Module1.azg == null) ? null : new string(Module1.azg); }
        }

        /// <summary>
        /// Configuration updated
        /// </summary>
        public static unsafe string ConfigurationUpdatedString
        {
            // The unsafe modifier on each property is what allows the pointer field to be read.
            // Removing it makes the class fail to compile, not fail at run time.
            get
            { return (Module1.azs == null) ? null : new string(Module1.azs); }
        }

        /// <summary>
        /// Rx beam configuration updated
        /// </summary>
        public static unsafe string RxBeamConfigurationUpdatedString
        {
            // The Rx properties from here to RxBeamSweepString cover receive-beam settings. Each
            // one maps to exactly one field, and no two properties here share a field.
            get
            { return (Module1.azn == null) ? null : new string(Module1.azn); }
        }

        /// <summary>
        /// Number of Rx beams
        /// </summary>
        public static unsafe string RxNoOfBeamsString
        {
            get
            { return (Module1.ayw == null) ? null : new string(Module1.ayw); }
        }

        /// <summary>
        /// Rx sector axis x
        /// </summary>
        public static unsafe string RxSectorAxisXString
        {
            // The three sector-axis texts are read from separate fields, so a missing y entry
            // still leaves x and z available.
            get
            { return (Module1.azd == null) ? null : new string(Module1.azd); }
        }

        /// <summary>
        /// Rx sector axis y
        /// </summary>
        public static unsafe string RxSectorAxisYString
        {
            get
            { return (Module1.ayb == null) ? null : new string(Module1.ayb); }
        }

        /// <summary>
        /// Rx sector axis z
        /// </summary>
        public static unsafe string RxSectorAxisZString
        {
            get
            { return (Module1.ban == null) ? null : new string(Module1.ban); }
        }

        /// <summary>
        /// Rx frequency
        /// </summary>
        public static unsafe string RxFrequencyString
        {
            get
            { return (Module1.baj == null) ? null : new string(Module1.baj); }
        }

        /// <summary>
        /// Rx beam decimation factor
        /// </summary>
        public static unsafe string RxBeamDecimationFactorString
        {
            get
            { return (Module1.ayr == null) ? null : new string(Module1.ayr); }
        }

        /// <summary>
        /// Rx max beam bandwidth
        /// </summary>
        public static unsafe string RxMaxBeamBandWidthString
        {
            get
            { return (Module1.aym == null) ? null : new string(Module1.aym); }
        }

        /// <summary>
        /// Rx beam weights updated
        /// </summary>
        public static unsafe string RxBeamWeightsUpdatedString
        {
            get
            { return (Module1.azr == null) ? null : new string(Module1.azr); }
        }

        /// <summary>
        /// Number of Rx beam weight sets
        /// </summary>
        public static unsafe string RxNoOfBeamWeightSetsString
        {
            // The weight-set count, row count and column count are separate texts. Their order in
            // this class does not follow the order of the fields.
            get
            { return (Module1.azk == null) ? null : new string(Module1.azk); }
        }

        /// <summary>
        /// Rx weight sets row count
        /// </summary>
        public static unsafe string RxWeightSetsRowCountString
        {
            get
            { return (Module1.ayc == null) ? null : new string(Module1.ayc); }
        }

        /// <summary>
        /// Rx weight sets column count
        /// </summary>
        public static unsafe string RxWeightSetsColumnCountString
        {
            get
            { return (Module1.ayu == null) ? null : new string(Module1.ayu); }
        }

        /// <summary>
        /// Rx beam weight mapping
        /// </summary>
        public static unsafe string RxBeamWeightMappingString
        {
            get
            { return (Module1.azl == null) ? null : new string(Module1.azl); }
        }

        /// <summary>
        /// Rx beam row weight
        /// </summary>
        public static unsafe string RxBeamRowWeightString
        {
            // The row and column weight texts come from different fields than the split-beam row
            // and column weights further down. Do not merge them, even where the displayed words
            // match.
            get
            { return (Module1.bad == null) ? null : new string(Module1.bad); }
        }

        /// <summary>
        /// Rx beam column weight
        /// </summary>
        public static unsafe string RxBeamColWeightString
        {
            get
            { return (Module1.ayq == null) ? null : new string(Module1.ayq); }
        }

        /// <summary>
        /// Rx weight sets
        /// </summary>
        public static unsafe string RxWeightSetsString
        {
            get
            { return (Module1.aze == null) ? null : new string(Module1.aze); }
        }

        /// <summary>
        /// Rx beam pulse form
        /// </summary>
        public static unsafe string RxBeamPulseFormString
        {
            get
            { return (Module1.azu == null) ? null : new string(Module1.azu); }
        }

        /// <summary>
        /// Rx beam slope
        /// </summary>
        public static unsafe string RxBeamSlopeString
        {
            get
            { return (Module1.baw == null) ? null : new string(Module1.baw); }
        }

        /// <summary>
        /// Rx beam pulse duration
        /// </summary>
        public static unsafe string RxBeamPulseDurationString
        {
            get
            { return (Module1.ayf == null) ? null : new string(Module1.ayf); }
        }

        /// <summary>
        /// Rx beam sweep
        /// </summary>
        public static unsafe string RxBeamSweepString
        {
            get
            { return (Module1.ayp == null) ? null : new string(Module1.ayp); }
        }

        /// <summary>
        /// Speed x
        /// </summary>
        public static unsafe string SpeedXString
        {
            // The speed x, y and z texts are independent lookups. A null for one axis says nothing
            // about the others.
            get
            { return (Module1.axy == null) ? null : new string(Module1.axy); }
        }

        /// <summary>
        /// Speed y
        /// </summary>
        public static unsafe string SpeedYString
        {
            get
            { return (Module1.ayl == null) ? null : new string(Module1.ayl); }
        }

        /// <summary>
        /// Speed z
        /// </summary>
        public static unsafe string SpeedZString
        {
            get
            { return (Module1.azv == null) ? null : new string(Module1.azv); }
        }

        /// <summary>
        /// FC factor
        /// </summary>
        public static unsafe string FCFactorString
        {
            get
            { return (Module1.bav == null) ? null : new string(Module1.bav); }
        }

        /// <summary>
        /// Split beam configuration updated
        /// </summary>
        public static unsafe string SplitBeamConfigurationUpdatedString
        {
            // The split-beam properties from here to SplitBeamWeightSetsString mirror the Rx
            // weight properties. Their summaries drop the word Split beam, but the property names
            // keep it.
            get
            { return (Module1.bax == null) ? null : new string(Module1.bax); }
        }

        /// <summary>
        /// Number of split beams
        /// </summary>
        public static unsafe string NoOfSplitBeamsString
        {
            get
            { return (Module1.ayx == null) ? null : new string(Module1.ayx); }
        }

        /// <summary>
        /// Split beam index
        /// </summary>
        public static unsafe string SplitBeamIndexString
        {
            get
            { return (Module1.axz == null) ? null : new string(Module1.axz); }
        }

        /// <summary>
        /// Split beam weights updated
        /// </summary>
        public static unsafe string SplitBeamWeightsUpdatedString
        {
            get
            { return (Module1.ayd == null) ? null : new string(Module1.ayd); }
        }

        /// <summary>
        /// Number of weight sets
        /// </summary>
        public static unsafe string SplitBeamNoOfWeightSetsString
        {
            // The summary reads Number of weight sets. The property belongs to the split-beam
            // group, as its name shows.
            get
            { return (Module1.aye == null) ? null : new string(Module1.aye); }
        }

        /// <summary>
        /// Weight sets row count
        /// </summary>
        public static unsafe string SplitBeamWeightSetsRowCountString
        {
            get
            { return (Module1.bah == null) ? null : new string(Module1.bah); }
        }

        /// <summary>
        /// Weight sets column count
        /// </summary>
        public static unsafe string SplitBeamWeightSetsColumnCountString
        {
            get
            { return (Module1.aza == null) ? null : new string(Module1.aza); }
        }

        /// <summary>
        /// Weight mapping
        /// </summary>
        public static unsafe string SplitBeamWeightMappingString
        {
            get
            { return (Module1.azp == null) ? null : new string(Module1.azp); }
        }

        /// <summary>
        /// Row weight
        /// </summary>
        public static unsafe string SplitBeamRowWeightString
        {
            get
            { return (Module1.azh == null) ? null : new string(Module1.azh); }
        }

        /// <summary>
        /// Column weight
        /// </summary>
        public static unsafe string SplitBeamColumnWeightString
        {
            get
            { return (Module1.baf == null) ? null : new string(Module1.baf); }
        }

        /// <summary>
        /// Weight sets
        /// </summary>
        public static unsafe string SplitBeamWeightSetsString
        {
            get
            { return (Module1.bam == null) ? null : new string(Module1.bam); }
        }

        /// <summary>
        /// Local IP
        /// </summary>
        public static unsafe string LocalIPString
        {
            // This is only the display label for the local IP setting. The address itself does not
            // pass through this class.
            get
            { return (Module1.azq == null) ? null : new string(Module1.azq); }
        }

        /// <summary>
        /// Local port
        /// </summary>
        public static unsafe string LocalPortString
        {
            get
            { return (Module1.axe == null) ? null : new string(Module1.axe); }
        }

        /// <summary>
        /// Remote IP
        /// </summary>
        public static unsafe string RemoteIPString
        {
            get
            { return (Module1.ayi == null) ? null : new string(Module1.ayi); }
        }

        /// <summary>
        /// Remote port
        /// </summary>
        public static unsafe string RemotePortString
        {
            get
            { return (Module1.axr == null) ? null : new string(Module1.axr); }
        }

        /// <summary>
        /// Reinitialize communication
        /// </summary>
        public static unsafe string ReinitializeCommunicationString
        {
            // This is a label text only. Reading it triggers no reinitialization.
            get
            { return (Module1.azj == null) ? null : new string(Module1.azj); }
        }

        /// <summary>
        /// Transducer element count x
        /// </summary>
        public static unsafe string TransducerElementCountXString
        {
            // The element counts for x and y are separate entries, like the module counts near the
            // top.
            get
            { return (Module1.bac == null) ? null : new string(Module1.bac); }
        }

        /// <summary>
        /// Transducer element count y
        /// </summary>
        public static unsafe string TransducerElementCountYString
        {
            get
            { return (Module1.axw == null) ? null : new string(Module1.axw); }
        }

        /// <summary>
        /// Split beam percentage
        /// </summary>
        public static unsafe string SplitBeamPercentageString
        {
            get
            { return (Module1.ayv == null) ? null : new string(Module1.ayv); }
        }

        /// <summary>
        /// Special processing
        /// </summary>
        public static unsafe string SpecialProcessingString
        {
            get
            { return (Module1.bat == null) ? null : new string(Module1.bat); }
        }

        /// <summary>
        /// BITE first sample
        /// </summary>
        public static unsafe string BITEFirstElementSampleString
        {
            // The property names say FirstElementSample, while the summaries say first sample.
            // Callers bind to the property names, so keep them stable.
            get
            { return (Module1.ayk == null) ? null : new string(Module1.ayk); }
        }

        /// <summary>
        /// BITE last sample
        /// </summary>
        public static unsafe string BITELastElementSampleString
        {
            get
            { return (Module1.ayt == null) ? null : new string(Module1.ayt); }
        }

        /// <summary>
        /// BITE decimation factor
        /// </summary>
        public static unsafe string BITEDecimationFactorString
        {
            get
            { return (Module1.azw == null) ? null : new string(Module1.azw); }
        }

        /// <summary>
        /// BITE decimation method
        /// </summary>
        public static unsafe string BITEDecimationMethodString
        {
            get
            { return (Module1.bao == null) ? null : new string(Module1.bao); }
        }

        /// <summary>
        /// BITE windows type
        /// </summary>
        public static unsafe string BITETypeString
        {
            // The summary says windows type, but the property is BITETypeString. Go by the
            // property name when searching.
            get
            { return (Module1.bai == null) ? null : new string(Module1.bai); }
        }

        /// <summary>
        /// BITE port
        /// </summary>
        public static unsafe string BITEPortString
        {
            get
            { return (Module1.baa == null) ? null : new string(Module1.baa); }
        }

        /// <summary>
        /// File IO mode
        /// </summary>
        public static unsafe string FileIOModeString
        {
            // The File IO texts from here to FileIORecordSampleEndString are labels for recording
            // and replay settings. The paths themselves are not held here.
            get
            { return (Module1.azb == null) ? null : new string(Module1.azb); }
        }

        /// <summary>
        /// File IO record path
        /// </summary>
        public static unsafe string FileIORecordPathString
        {
            get
            { return (Module1.azo == null) ? null : new string(Module1.azo); }
        }

        /// <summary>
        /// File IO replay name
        /// </summary>
        public static unsafe string FileIOReplayNameString
        {
            get
            { return (Module1.bau == null) ? null : new string(Module1.bau); }
        }

        /// <summary>
        /// File IO record sample start
        /// </summary>
        public static unsafe string FileIORecordSampleStartString
        {
            get
            { return (Module1.ayz == null) ? null : new string(Module1.ayz); }
        }

        /// <summary>
        /// File IO record sample end
        /// </summary>
        public static unsafe string FileIORecordSampleEndString
        {
            get
            { return (Module1.bae == null) ? null : new string(Module1.bae); }
        }

        /// <summary>
        /// Test tank active
        /// </summary>
        public static unsafe string TestTankActiveString
        {
            // The test-tank texts run to TestTankArrayOrientationString. Along-ship and
            // athwart-ship angles each have their own entry, for both the sphere and the TX beam.
            get
            { return (Module1.ayg == null) ? null : new string(Module1.ayg); }
        }

        /// <summary>
        /// Test tank sphere angle along ship
        /// </summary>
        public static unsafe string TestTankSphereAngleAlongShipString
        {
            get
            { return (Module1.aya == null) ? null : new string(Module1.aya); }
        }

        /// <summary>
        /// Test tank sphere angle athwart ship
        /// </summary>
        public static unsafe string TestTankSphereAngleAthwartShipString
        {
            get
            { return (Module1.bag == null) ? null : new string(Module1.bag); }
        }

        /// <summary>
        /// Test tank sphere distance
        /// </summary>
        public static unsafe string TestTankSphereDistanceString
        {
            get
            { return (Module1.azc == null) ? null : new string(Module1.azc); }
        }

        /// <summary>
        /// Test tank range start
        /// </summary>
        public static unsafe string TestTankRangeStartString
        {
            get
            { return (Module1.azz == null) ? null : new string(Module1.azz); }
        }

        /// <summary>
        /// Test tank range end
        /// </summary>
        public static unsafe string TestTankRangeEndString
        {
            get
            { return (Module1.azx == null) ? null : new string(Module1.azx); }
        }

        /// <summary>
        /// Test tank TX beam angle alongship
        /// </summary>
        public static unsafe string TestTankTXBeamAngleAlongshipString
        {
            get
            { return (Module1.bab == null) ? null : new string(Module1.bab); }
        }

        /// <summary>
        /// Test tank TX beam angle athwartShip
        /// </summary>
        public static unsafe string TestTankTXBeamAngleAthwartShipString
        {
            get
            { return (Module1.ayn == null) ? null : new string(Module1.ayn); }
        }

        /// <summary>
        /// Test tank array orientation
        /// </summary>
        public static unsafe string TestTankArrayOrientationString
        {
            get
            { return (Module1.bas == null) ? null : new string(Module1.bas); }
        }

        /// <summary>
        /// Post startup command
        /// </summary>
        public static unsafe string PostStartupCmdString
        {
            // Returning a label here runs no command.
            get
            { return (Module1.axu == null) ? null : new string(Module1.axu); }
        }

        /// <summary>
        /// CEP: Clear beamformer memory)
        /// </summary>
        public static unsafe string ClearBeamformerMemory
        {
            // The summaries from here on end in a stray closing bracket copied from the table. The
            // property name, not the summary, is the stable key.
            get
            { return (Module1.ayo == null) ? null : new string(Module1.ayo); }
        }

        /// <summary>
        /// CEP: Audio beam)
        /// </summary>
        public static unsafe string AudioBeamString
        {
            get
            { return (Module1.ayh == null) ? null : new string(Module1.ayh); }
        }

        /// <summary>
        /// CEP: Audio volume)
        /// </summary>
        public static unsafe string AudioVolumeString
        {
            get
            { return (Module1.azy == null) ? null : new string(Module1.azy); }
        }

        /// <summary>
        /// CEP: Frequency)
        /// </summary>
        public static unsafe string MatchedFilterFrequencyString
        {
            // The MatchedFilter properties share the CEP prefix in their summaries. Each still
            // reads its own field and can be null on its own.
            get
            { return (Module1.baq == null) ? null : new string(Module1.baq); }
        }

        /// <summary>
        /// CEP: Pulse duration)
        /// </summary>
        public static unsafe string MatchedFilterPulseDurationString
        {
            get
            { return (Module1.ayy == null) ? null : new string(Module1.ayy); }
        }

        /// <summary>
        /// CEP: Pulse form)
        /// </summary>
        public static unsafe string MatchedFilterPulseFormString
        {
            get
            { return (Module1.azm == null) ? null : new string(Module1.azm); }
        }

        /// <summary>
        /// CEP: Sweep rate)
        /// </summary>
        public static unsafe string MatchedFilterSweepRateString
        {
            get
            { return (Module1.azi == null) ? null : new string(Module1.azi); }
        }

        /// <summary>
        /// CEP: Pulse slope)
        /// </summary>
        public static unsafe string MatchedFilterPulseSlopeString
        {
            get
            { return (Module1.axt == null) ? null : new string(Module1.axt); }
        }

        /// <summary>
        /// CEP: Decimation)
        /// </summary>
        public static unsafe string MatchedFilterDecimationString
        {
            get
            { return (Module1.bal == null) ? null : new string(Module1.bal); }
        }

        /// <summary>
        /// CEP: Delay)
        /// </summary>
        public static unsafe string MatchedFilterDelayString
        {
            get
            { return (Module1.axv == null) ? null : new string(Module1.axv); }
        }

        /// <summary>
        /// CEP: 2-beam mapping)
        /// </summary>
        public static unsafe string MatchedFilter2BeamMappingString
        {
            get
            { return (Module1.axx == null) ? null : new string(Module1.axx); }
        }

        /// <summary>
        /// CEP: Send beamformed data to OS)
        /// </summary>
        public static unsafe string SendBeamformedDataToOSString
        {
            get
            { return (Module1.azt == null) ? null : new string(Module1.azt); }
        }

        /// <summary>
        /// CEP: Ping number)
        /// </summary>
        public static unsafe string PingNumberString
        {
            // This is the last entry. Adding a setting means adding a field and a property in the
            // same null-check form, or callers lose the null-for-absent rule.
            get
            { return (Module1.bak == null) ? null : new string(Module1.bak); }
        }
    }
}
