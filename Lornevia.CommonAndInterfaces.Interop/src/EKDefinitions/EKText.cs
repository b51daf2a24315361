/*
 * Turns several hundred native texts into managed strings, one read-only static property per text,
 * each backed by a pointer member of NativeTexts with a matching name. Every getter takes the same
 * path. It tests the pointer for null and returns null in that case. Otherwise it builds a new
 * string from the characters up to the first null character. The unsafe modifier is needed because
 * these getters dereference pointers. Nothing is cached and no state is shared among the
 * properties, so they can be read in any order and each read allocates a fresh string.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// This class contains definitions for some common strings used inside the whole system.
    /// </summary>
    public static class EKText
    {
        /// <summary>
        /// Null for a null NativeTexts.ApplicationName pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ApplicationNameString
        {
            get
            {

                return NativeTexts.ApplicationName == null ? null : new string(NativeTexts.ApplicationName);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.BI60 on each read; nothing is cached.
        /// </summary>
        public static unsafe string BI60String
        {
            get
            {

                return NativeTexts.BI60 == null ? null : new string(NativeTexts.BI60);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MBES returns a distinct object.
        /// </summary>
        public static unsafe string MBESString
        {
            get
            {

                return NativeTexts.MBES == null ? null : new string(NativeTexts.MBES);
            }
        }

        /// <summary>
        /// NativeTexts.MBS pointing straight at a null character gives an empty string, not null.
        /// </summary>
        public static unsafe string MBSString
        {
            get
            {

                return NativeTexts.MBS == null ? null : new string(NativeTexts.MBS);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.OwnShip never reach the result.
        /// </summary>
        public static unsafe string OwnShipString
        {
            get
            {

                return NativeTexts.OwnShip == null ? null : new string(NativeTexts.OwnShip);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.EnvironmentData is a null pointer.
        /// </summary>
        public static unsafe string EnvironmentDataString
        {
            get
            {

                return NativeTexts.EnvironmentData == null ? null : new string(NativeTexts.EnvironmentData);
            }
        }

        /// <summary>
        /// NativeTexts.SounderOutputManager is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string SounderOutputManagerString
        {
            get
            {

                return NativeTexts.SounderOutputManager == null ? null : new string(NativeTexts.SounderOutputManager);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SounderStorageManager at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string SounderStorageManagerString
        {
            get
            {

                return NativeTexts.SounderStorageManager == null ? null : new string(NativeTexts.SounderStorageManager);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TransceiverMgr pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TransceiverMgrString
        {
            get
            {

                return NativeTexts.TransceiverMgr == null ? null : new string(NativeTexts.TransceiverMgr);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TransceiverInstallationMgr on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string TransceiverInstallationMgrString
        {
            get
            {

                return NativeTexts.TransceiverInstallationMgr == null ? null : new string(NativeTexts.TransceiverInstallationMgr);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SounderOperationControl returns a distinct
        /// object.
        /// </summary>
        public static unsafe string SounderOperationControlString
        {
            get
            {

                return NativeTexts.SounderOperationControl == null ? null : new string(NativeTexts.SounderOperationControl);
            }
        }

        /// <summary>
        /// NativeTexts.SensorIOControl pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string SensorIOControlString
        {
            get
            {

                return NativeTexts.SensorIOControl == null ? null : new string(NativeTexts.SensorIOControl);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Synchroniser never reach the result.
        /// </summary>
        public static unsafe string SynchroniserString
        {
            get
            {

                return NativeTexts.Synchroniser == null ? null : new string(NativeTexts.Synchroniser);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.CalculationManager is a null
        /// pointer.
        /// </summary>
        public static unsafe string CalculationManagerString
        {
            get
            {

                return NativeTexts.CalculationManager == null ? null : new string(NativeTexts.CalculationManager);
            }
        }

        /// <summary>
        /// NativeTexts.RemoteCommandDispatcher is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string RemoteCommandDispatcherString
        {
            get
            {

                return NativeTexts.RemoteCommandDispatcher == null ? null : new string(NativeTexts.RemoteCommandDispatcher);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SensorDataSubscriptionManager at X, Y, null gives the two-character
        /// string XY.
        /// </summary>
        public static unsafe string SensorDataSubscriptionManagerString
        {
            get
            {

                return NativeTexts.SensorDataSubscriptionManager == null ? null : new string(NativeTexts.SensorDataSubscriptionManager);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SounderColorControl pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string SounderColorControlString
        {
            get
            {

                return NativeTexts.SounderColorControl == null ? null : new string(NativeTexts.SounderColorControl);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SurveyManager on each read; nothing is cached.
        /// </summary>
        public static unsafe string SurveyManagerString
        {
            get
            {

                return NativeTexts.SurveyManager == null ? null : new string(NativeTexts.SurveyManager);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ProcessingMgr returns a distinct object.
        /// </summary>
        public static unsafe string ProcessingMgrString
        {
            get
            {

                return NativeTexts.ProcessingMgr == null ? null : new string(NativeTexts.ProcessingMgr);
            }
        }

        /// <summary>
        /// NativeTexts.AnnotationManager pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string AnnotationManagerString
        {
            get
            {

                return NativeTexts.AnnotationManager == null ? null : new string(NativeTexts.AnnotationManager);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.FishingGearManager never reach the result.
        /// </summary>
        public static unsafe string FishingGearManagerString
        {
            get
            {

                return NativeTexts.FishingGearManager == null ? null : new string(NativeTexts.FishingGearManager);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.WBTChannelProcessing is a null
        /// pointer.
        /// </summary>
        public static unsafe string WBTChannelProcessingString
        {
            get
            {

                return NativeTexts.WBTChannelProcessing == null ? null : new string(NativeTexts.WBTChannelProcessing);
            }
        }

        /// <summary>
        /// NativeTexts.WBTProcessingComponent is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string WBTProcessingComponentString
        {
            get
            {

                return NativeTexts.WBTProcessingComponent == null ? null : new string(NativeTexts.WBTProcessingComponent);
            }
        }

        /// <summary>
        /// Example: NativeTexts.FrequencyTSData at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string FrequencyTSDataString
        {
            get
            {

                return NativeTexts.FrequencyTSData == null ? null : new string(NativeTexts.FrequencyTSData);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.FrequencySvData pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string FrequencySvDataString
        {
            get
            {

                return NativeTexts.FrequencySvData == null ? null : new string(NativeTexts.FrequencySvData);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SvUpperDepthLimit on each read; nothing is cached.
        /// </summary>
        public static unsafe string SvUpperDepthLimitString
        {
            get
            {

                return NativeTexts.SvUpperDepthLimit == null ? null : new string(NativeTexts.SvUpperDepthLimit);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SvLowerDepthLimit returns a distinct object.
        /// </summary>
        public static unsafe string SvLowerDepthLimitString
        {
            get
            {

                return NativeTexts.SvLowerDepthLimit == null ? null : new string(NativeTexts.SvLowerDepthLimit);
            }
        }

        /// <summary>
        /// NativeTexts.SvBinOverlap pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string SvBinOverlapString
        {
            get
            {

                return NativeTexts.SvBinOverlap == null ? null : new string(NativeTexts.SvBinOverlap);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TracePeakSampleIndex never reach the
        /// result.
        /// </summary>
        public static unsafe string TracePeakSampleIndexString
        {
            get
            {

                return NativeTexts.TracePeakSampleIndex == null ? null : new string(NativeTexts.TracePeakSampleIndex);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SensorProvider is a null pointer.
        /// </summary>
        public static unsafe string SensorProviderString
        {
            get
            {

                return NativeTexts.SensorProvider == null ? null : new string(NativeTexts.SensorProvider);
            }
        }

        /// <summary>
        /// NativeTexts.PortProvider is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string PortProviderString
        {
            get
            {

                return NativeTexts.PortProvider == null ? null : new string(NativeTexts.PortProvider);
            }
        }

        /// <summary>
        /// Example: NativeTexts.PingTime at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string PingTimeString
        {
            get
            {

                return NativeTexts.PingTime == null ? null : new string(NativeTexts.PingTime);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.PingNumber pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string PingNumberString
        {
            get
            {

                return NativeTexts.PingNumber == null ? null : new string(NativeTexts.PingNumber);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Time on each read; nothing is cached.
        /// </summary>
        public static unsafe string TimeString
        {
            get
            {

                return NativeTexts.Time == null ? null : new string(NativeTexts.Time);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.AbsorptionCoefficient returns a distinct
        /// object.
        /// </summary>
        public static unsafe string AbsorptionCoefficientString
        {
            get
            {

                return NativeTexts.AbsorptionCoefficient == null ? null : new string(NativeTexts.AbsorptionCoefficient);
            }
        }

        /// <summary>
        /// NativeTexts.Acidity pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string AcidityString
        {
            get
            {

                return NativeTexts.Acidity == null ? null : new string(NativeTexts.Acidity);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SeaWater never reach the result.
        /// </summary>
        public static unsafe string SeaWaterString
        {
            get
            {

                return NativeTexts.SeaWater == null ? null : new string(NativeTexts.SeaWater);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Latitude is a null pointer.
        /// </summary>
        public static unsafe string LatitudeString
        {
            get
            {

                return NativeTexts.Latitude == null ? null : new string(NativeTexts.Latitude);
            }
        }

        /// <summary>
        /// NativeTexts.Longitude is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string LongitudeString
        {
            get
            {

                return NativeTexts.Longitude == null ? null : new string(NativeTexts.Longitude);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Position at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string PositionString
        {
            get
            {

                return NativeTexts.Position == null ? null : new string(NativeTexts.Position);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.PositionSentence pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string PositionSentenceString
        {
            get
            {

                return NativeTexts.PositionSentence == null ? null : new string(NativeTexts.PositionSentence);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Salinity on each read; nothing is cached.
        /// </summary>
        public static unsafe string SalinityString
        {
            get
            {

                return NativeTexts.Salinity == null ? null : new string(NativeTexts.Salinity);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SoundSpeed returns a distinct object.
        /// </summary>
        public static unsafe string SoundSpeedString
        {
            get
            {

                return NativeTexts.SoundSpeed == null ? null : new string(NativeTexts.SoundSpeed);
            }
        }

        /// <summary>
        /// NativeTexts.SoundVelocity pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string SoundVelocityString
        {
            get
            {

                return NativeTexts.SoundVelocity == null ? null : new string(NativeTexts.SoundVelocity);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SoundVelocitySource never reach the
        /// result.
        /// </summary>
        public static unsafe string SoundVelocitySourceString
        {
            get
            {

                return NativeTexts.SoundVelocitySource == null ? null : new string(NativeTexts.SoundVelocitySource);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SoundVelocityTransducerSource is a
        /// null pointer.
        /// </summary>
        public static unsafe string SoundVelocityTransducerSourceString
        {
            get
            {

                return NativeTexts.SoundVelocityTransducerSource == null ? null : new string(NativeTexts.SoundVelocityTransducerSource);
            }
        }

        /// <summary>
        /// NativeTexts.SVTransducerProfileMaxDifference is read at call time, so later changes show
        /// on the next read.
        /// </summary>
        public static unsafe string SVTransducerProfileMaxDifferenceString
        {
            get
            {

                return NativeTexts.SVTransducerProfileMaxDifference == null ? null : new string(NativeTexts.SVTransducerProfileMaxDifference);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SoundVelocitySourceManual at X, Y, null gives the two-character
        /// string XY.
        /// </summary>
        public static unsafe string SoundVelocitySourceManualString
        {
            get
            {

                return NativeTexts.SoundVelocitySourceManual == null ? null : new string(NativeTexts.SoundVelocitySourceManual);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SoundVelocitySourceCalculated pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string SoundVelocitySourceCalculatedString
        {
            get
            {

                return NativeTexts.SoundVelocitySourceCalculated == null ? null : new string(NativeTexts.SoundVelocitySourceCalculated);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SoundVelocityTransducer on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string SoundVelocityTransducerString
        {
            get
            {

                return NativeTexts.SoundVelocityTransducer == null ? null : new string(NativeTexts.SoundVelocityTransducer);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SoundVelocityProfile returns a distinct
        /// object.
        /// </summary>
        public static unsafe string SoundVelocityProfileString
        {
            get
            {

                return NativeTexts.SoundVelocityProfile == null ? null : new string(NativeTexts.SoundVelocityProfile);
            }
        }

        /// <summary>
        /// NativeTexts.SoundVelocityProfileFileName pointing straight at a null character gives an
        /// empty string, not null.
        /// </summary>
        public static unsafe string SoundVelocityProfileFileNameString
        {
            get
            {

                return NativeTexts.SoundVelocityProfileFileName == null ? null : new string(NativeTexts.SoundVelocityProfileFileName);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SoundVelocityProfileLiveRecording never
        /// reach the result.
        /// </summary>
        public static unsafe string SoundVelocityProfileLiveRecordingString
        {
            get
            {

                return NativeTexts.SoundVelocityProfileLiveRecording == null ? null : new string(NativeTexts.SoundVelocityProfileLiveRecording);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.RealTimeSoundVelocityTransducer is a
        /// null pointer.
        /// </summary>
        public static unsafe string RealTimeSoundVelocityTransducerString
        {
            get
            {

                return NativeTexts.RealTimeSoundVelocityTransducer == null ? null : new string(NativeTexts.RealTimeSoundVelocityTransducer);
            }
        }

        /// <summary>
        /// NativeTexts.Speed is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SpeedString
        {
            get
            {

                return NativeTexts.Speed == null ? null : new string(NativeTexts.Speed);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Temperature at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string TemperatureString
        {
            get
            {

                return NativeTexts.Temperature == null ? null : new string(NativeTexts.Temperature);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TemperatureSource pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TemperatureSourceString
        {
            get
            {

                return NativeTexts.TemperatureSource == null ? null : new string(NativeTexts.TemperatureSource);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.VesselDistance on each read; nothing is cached.
        /// </summary>
        public static unsafe string VesselDistanceString
        {
            get
            {

                return NativeTexts.VesselDistance == null ? null : new string(NativeTexts.VesselDistance);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.DepthForCalculations returns a distinct
        /// object.
        /// </summary>
        public static unsafe string DepthForCalculationsString
        {
            get
            {

                return NativeTexts.DepthForCalculations == null ? null : new string(NativeTexts.DepthForCalculations);
            }
        }

        /// <summary>
        /// NativeTexts.LatitudeForCalculations pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string LatitudeForCalculationsString
        {
            get
            {

                return NativeTexts.LatitudeForCalculations == null ? null : new string(NativeTexts.LatitudeForCalculations);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Depth never reach the result.
        /// </summary>
        public static unsafe string DepthString
        {
            get
            {

                return NativeTexts.Depth == null ? null : new string(NativeTexts.Depth);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.WaterQuality is a null pointer.
        /// </summary>
        public static unsafe string WaterQualityString
        {
            get
            {

                return NativeTexts.WaterQuality == null ? null : new string(NativeTexts.WaterQuality);
            }
        }

        /// <summary>
        /// NativeTexts.Heave is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string HeaveString
        {
            get
            {

                return NativeTexts.Heave == null ? null : new string(NativeTexts.Heave);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Roll at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string RollString
        {
            get
            {

                return NativeTexts.Roll == null ? null : new string(NativeTexts.Roll);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Pitch pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string PitchString
        {
            get
            {

                return NativeTexts.Pitch == null ? null : new string(NativeTexts.Pitch);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TrawlOpening on each read; nothing is cached.
        /// </summary>
        public static unsafe string TrawlOpeningString
        {
            get
            {

                return NativeTexts.TrawlOpening == null ? null : new string(NativeTexts.TrawlOpening);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.TrawlUpperDepth returns a distinct object.
        /// </summary>
        public static unsafe string TrawlUpperDepthString
        {
            get
            {

                return NativeTexts.TrawlUpperDepth == null ? null : new string(NativeTexts.TrawlUpperDepth);
            }
        }

        /// <summary>
        /// NativeTexts.TrawlOpeningValid pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string TrawlOpeningValidString
        {
            get
            {

                return NativeTexts.TrawlOpeningValid == null ? null : new string(NativeTexts.TrawlOpeningValid);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TrawlUpperDepthValid never reach the
        /// result.
        /// </summary>
        public static unsafe string TrawlUpperDepthValidString
        {
            get
            {

                return NativeTexts.TrawlUpperDepthValid == null ? null : new string(NativeTexts.TrawlUpperDepthValid);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Stabilisation is a null pointer.
        /// </summary>
        public static unsafe string StabilisationString
        {
            get
            {

                return NativeTexts.Stabilisation == null ? null : new string(NativeTexts.Stabilisation);
            }
        }

        /// <summary>
        /// NativeTexts.MotionBinary is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string MotionBinaryString
        {
            get
            {

                return NativeTexts.MotionBinary == null ? null : new string(NativeTexts.MotionBinary);
            }
        }

        /// <summary>
        /// Example: NativeTexts.MotionAscii at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string MotionAsciiString
        {
            get
            {

                return NativeTexts.MotionAscii == null ? null : new string(NativeTexts.MotionAscii);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.GPT_Transceiver pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string GPT_TransceiverString
        {
            get
            {

                return NativeTexts.GPT_Transceiver == null ? null : new string(NativeTexts.GPT_Transceiver);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.InstalledTransceivers on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string InstalledTransceiversString
        {
            get
            {

                return NativeTexts.InstalledTransceivers == null ? null : new string(NativeTexts.InstalledTransceivers);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.InstalledTransducers returns a distinct
        /// object.
        /// </summary>
        public static unsafe string InstalledTransducersString
        {
            get
            {

                return NativeTexts.InstalledTransducers == null ? null : new string(NativeTexts.InstalledTransducers);
            }
        }

        /// <summary>
        /// NativeTexts.Multiplexing pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string MultiplexingString
        {
            get
            {

                return NativeTexts.Multiplexing == null ? null : new string(NativeTexts.Multiplexing);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.MultiplexingMaxChangesPerSecond never
        /// reach the result.
        /// </summary>
        public static unsafe string MultiplexingMaxChangesPerSecondString
        {
            get
            {

                return NativeTexts.MultiplexingMaxChangesPerSecond == null ? null : new string(NativeTexts.MultiplexingMaxChangesPerSecond);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.PingStatus is a null pointer.
        /// </summary>
        public static unsafe string PingStatusString
        {
            get
            {

                return NativeTexts.PingStatus == null ? null : new string(NativeTexts.PingStatus);
            }
        }

        /// <summary>
        /// NativeTexts.ExternalTrig is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ExternalTrigString
        {
            get
            {

                return NativeTexts.ExternalTrig == null ? null : new string(NativeTexts.ExternalTrig);
            }
        }

        /// <summary>
        /// Example: NativeTexts.RequiredDutyCycleDelay at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string RequiredDutyCycleDelayString
        {
            get
            {

                return NativeTexts.RequiredDutyCycleDelay == null ? null : new string(NativeTexts.RequiredDutyCycleDelay);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Transceivers pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TransceiversString
        {
            get
            {

                return NativeTexts.Transceivers == null ? null : new string(NativeTexts.Transceivers);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TransceiverNumber on each read; nothing is cached.
        /// </summary>
        public static unsafe string TransceiverNumberString
        {
            get
            {

                return NativeTexts.TransceiverNumber == null ? null : new string(NativeTexts.TransceiverNumber);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.TransceiverMotionSensorSource returns a
        /// distinct object.
        /// </summary>
        public static unsafe string TransceiverMotionSensorSourceString
        {
            get
            {

                return NativeTexts.TransceiverMotionSensorSource == null ? null : new string(NativeTexts.TransceiverMotionSensorSource);
            }
        }

        /// <summary>
        /// NativeTexts.TransceiverDistanceSensorSource pointing straight at a null character gives
        /// an empty string, not null.
        /// </summary>
        public static unsafe string TransceiverDistanceSensorSourceString
        {
            get
            {

                return NativeTexts.TransceiverDistanceSensorSource == null ? null : new string(NativeTexts.TransceiverDistanceSensorSource);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TransceiverTemperatureSensorSource never
        /// reach the result.
        /// </summary>
        public static unsafe string TransceiverTemperatureSensorSourceString
        {
            get
            {

                return NativeTexts.TransceiverTemperatureSensorSource == null ? null : new string(NativeTexts.TransceiverTemperatureSensorSource);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TimeBias is a null pointer.
        /// </summary>
        public static unsafe string TimeBiasString
        {
            get
            {

                return NativeTexts.TimeBias == null ? null : new string(NativeTexts.TimeBias);
            }
        }

        /// <summary>
        /// NativeTexts.HeaveVoltageSensitivity is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string HeaveVoltageSensitivityString
        {
            get
            {

                return NativeTexts.HeaveVoltageSensitivity == null ? null : new string(NativeTexts.HeaveVoltageSensitivity);
            }
        }

        /// <summary>
        /// Example: NativeTexts.HeaveVoltageOffset at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string HeaveVoltageOffsetString
        {
            get
            {

                return NativeTexts.HeaveVoltageOffset == null ? null : new string(NativeTexts.HeaveVoltageOffset);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.RollVoltageSensitivity pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string RollVoltageSensitivityString
        {
            get
            {

                return NativeTexts.RollVoltageSensitivity == null ? null : new string(NativeTexts.RollVoltageSensitivity);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.RollVoltageOffset on each read; nothing is cached.
        /// </summary>
        public static unsafe string RollVoltageOffsetString
        {
            get
            {

                return NativeTexts.RollVoltageOffset == null ? null : new string(NativeTexts.RollVoltageOffset);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.PitchVoltageSensitivity returns a distinct
        /// object.
        /// </summary>
        public static unsafe string PitchVoltageSensitivityString
        {
            get
            {

                return NativeTexts.PitchVoltageSensitivity == null ? null : new string(NativeTexts.PitchVoltageSensitivity);
            }
        }

        /// <summary>
        /// NativeTexts.PitchVoltageOffset pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string PitchVoltageOffsetString
        {
            get
            {

                return NativeTexts.PitchVoltageOffset == null ? null : new string(NativeTexts.PitchVoltageOffset);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.CheckTransceiverSoftwareVersion never
        /// reach the result.
        /// </summary>
        public static unsafe string CheckTransceiverSoftwareVersionString
        {
            get
            {

                return NativeTexts.CheckTransceiverSoftwareVersion == null ? null : new string(NativeTexts.CheckTransceiverSoftwareVersion);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SBT is a null pointer.
        /// </summary>
        public static unsafe string SBTString
        {
            get
            {

                return NativeTexts.SBT == null ? null : new string(NativeTexts.SBT);
            }
        }

        /// <summary>
        /// NativeTexts.WBT is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string WBTString
        {
            get
            {

                return NativeTexts.WBT == null ? null : new string(NativeTexts.WBT);
            }
        }

        /// <summary>
        /// Example: NativeTexts.WBTHighPower at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string WBTHighPowerString
        {
            get
            {

                return NativeTexts.WBTHighPower == null ? null : new string(NativeTexts.WBTHighPower);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.WBTLowFrequency pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string WBTLowFrequencyString
        {
            get
            {

                return NativeTexts.WBTLowFrequency == null ? null : new string(NativeTexts.WBTLowFrequency);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.WBTMini on each read; nothing is cached.
        /// </summary>
        public static unsafe string WBTMiniString
        {
            get
            {

                return NativeTexts.WBTMini == null ? null : new string(NativeTexts.WBTMini);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.WBTTube returns a distinct object.
        /// </summary>
        public static unsafe string WBTTubeString
        {
            get
            {

                return NativeTexts.WBTTube == null ? null : new string(NativeTexts.WBTTube);
            }
        }

        /// <summary>
        /// NativeTexts.WBTWbat pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string WBTWbatString
        {
            get
            {

                return NativeTexts.WBTWbat == null ? null : new string(NativeTexts.WBTWbat);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.GPT never reach the result.
        /// </summary>
        public static unsafe string GPTString
        {
            get
            {

                return NativeTexts.GPT == null ? null : new string(NativeTexts.GPT);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Octopus is a null pointer.
        /// </summary>
        public static unsafe string OctopusString
        {
            get
            {

                return NativeTexts.Octopus == null ? null : new string(NativeTexts.Octopus);
            }
        }

        /// <summary>
        /// NativeTexts.TIB is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string TIBString
        {
            get
            {

                return NativeTexts.TIB == null ? null : new string(NativeTexts.TIB);
            }
        }

        /// <summary>
        /// Example: NativeTexts.TOPASTemp at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string TOPASTempString
        {
            get
            {

                return NativeTexts.TOPASTemp == null ? null : new string(NativeTexts.TOPASTemp);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.IPAddress pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string IPAddressString
        {
            get
            {

                return NativeTexts.IPAddress == null ? null : new string(NativeTexts.IPAddress);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.EthernetAddress on each read; nothing is cached.
        /// </summary>
        public static unsafe string EthernetAddressString
        {
            get
            {

                return NativeTexts.EthernetAddress == null ? null : new string(NativeTexts.EthernetAddress);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MultiplexerActiveChannel returns a distinct
        /// object.
        /// </summary>
        public static unsafe string MultiplexerActiveChannelString
        {
            get
            {

                return NativeTexts.MultiplexerActiveChannel == null ? null : new string(NativeTexts.MultiplexerActiveChannel);
            }
        }

        /// <summary>
        /// NativeTexts.TransceiverSoftwareVersion pointing straight at a null character gives an
        /// empty string, not null.
        /// </summary>
        public static unsafe string TransceiverSoftwareVersionString
        {
            get
            {

                return NativeTexts.TransceiverSoftwareVersion == null ? null : new string(NativeTexts.TransceiverSoftwareVersion);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Version never reach the result.
        /// </summary>
        public static unsafe string VersionString
        {
            get
            {

                return NativeTexts.Version == null ? null : new string(NativeTexts.Version);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.MarketSegment is a null pointer.
        /// </summary>
        public static unsafe string MarketSegmentString
        {
            get
            {

                return NativeTexts.MarketSegment == null ? null : new string(NativeTexts.MarketSegment);
            }
        }

        /// <summary>
        /// NativeTexts.Impedance is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ImpedanceString
        {
            get
            {

                return NativeTexts.Impedance == null ? null : new string(NativeTexts.Impedance);
            }
        }

        /// <summary>
        /// Example: NativeTexts.VoltageFactor at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string VoltageFactorString
        {
            get
            {

                return NativeTexts.VoltageFactor == null ? null : new string(NativeTexts.VoltageFactor);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.MaxSampleDelay pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string MaxSampleDelayString
        {
            get
            {

                return NativeTexts.MaxSampleDelay == null ? null : new string(NativeTexts.MaxSampleDelay);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TransceiverActive on each read; nothing is cached.
        /// </summary>
        public static unsafe string TransceiverActiveString
        {
            get
            {

                return NativeTexts.TransceiverActive == null ? null : new string(NativeTexts.TransceiverActive);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SerialNumber returns a distinct object.
        /// </summary>
        public static unsafe string SerialNumberString
        {
            get
            {

                return NativeTexts.SerialNumber == null ? null : new string(NativeTexts.SerialNumber);
            }
        }

        /// <summary>
        /// NativeTexts.TransceiverType pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string TransceiverTypeString
        {
            get
            {

                return NativeTexts.TransceiverType == null ? null : new string(NativeTexts.TransceiverType);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TransceiverName never reach the result.
        /// </summary>
        public static unsafe string TransceiverNameString
        {
            get
            {

                return NativeTexts.TransceiverName == null ? null : new string(NativeTexts.TransceiverName);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Replay is a null pointer.
        /// </summary>
        public static unsafe string ReplayString
        {
            get
            {

                return NativeTexts.Replay == null ? null : new string(NativeTexts.Replay);
            }
        }

        /// <summary>
        /// NativeTexts.ReplayFileName is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ReplayFileNameString
        {
            get
            {

                return NativeTexts.ReplayFileName == null ? null : new string(NativeTexts.ReplayFileName);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ReplayFileList at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ReplayFileListString
        {
            get
            {

                return NativeTexts.ReplayFileList == null ? null : new string(NativeTexts.ReplayFileList);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ReplaySounderName pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ReplaySounderNameString
        {
            get
            {

                return NativeTexts.ReplaySounderName == null ? null : new string(NativeTexts.ReplaySounderName);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ReplaySurveyName on each read; nothing is cached.
        /// </summary>
        public static unsafe string ReplaySurveyNameString
        {
            get
            {

                return NativeTexts.ReplaySurveyName == null ? null : new string(NativeTexts.ReplaySurveyName);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ReplayTransectionName returns a distinct
        /// object.
        /// </summary>
        public static unsafe string ReplayTransectionNameString
        {
            get
            {

                return NativeTexts.ReplayTransectionName == null ? null : new string(NativeTexts.ReplayTransectionName);
            }
        }

        /// <summary>
        /// NativeTexts.ReplayFileVersion pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string ReplayFileVersionString
        {
            get
            {

                return NativeTexts.ReplayFileVersion == null ? null : new string(NativeTexts.ReplayFileVersion);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ReplayFileCreateTime never reach the
        /// result.
        /// </summary>
        public static unsafe string ReplayFileCreateTimeString
        {
            get
            {

                return NativeTexts.ReplayFileCreateTime == null ? null : new string(NativeTexts.ReplayFileCreateTime);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ReplayFileSize is a null pointer.
        /// </summary>
        public static unsafe string ReplayFileSizeString
        {
            get
            {

                return NativeTexts.ReplayFileSize == null ? null : new string(NativeTexts.ReplayFileSize);
            }
        }

        /// <summary>
        /// NativeTexts.ReplayFileOffset is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string ReplayFileOffsetString
        {
            get
            {

                return NativeTexts.ReplayFileOffset == null ? null : new string(NativeTexts.ReplayFileOffset);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ReplayMoreData at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ReplayMoreDataString
        {
            get
            {

                return NativeTexts.ReplayMoreData == null ? null : new string(NativeTexts.ReplayMoreData);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ReplayExecutePingFinished pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string ReplayExecutePingFinishedString
        {
            get
            {

                return NativeTexts.ReplayExecutePingFinished == null ? null : new string(NativeTexts.ReplayExecutePingFinished);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ReplayFileFinished on each read; nothing is cached.
        /// </summary>
        public static unsafe string ReplayFileFinishedString
        {
            get
            {

                return NativeTexts.ReplayFileFinished == null ? null : new string(NativeTexts.ReplayFileFinished);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Transducer returns a distinct object.
        /// </summary>
        public static unsafe string TransducerString
        {
            get
            {

                return NativeTexts.Transducer == null ? null : new string(NativeTexts.Transducer);
            }
        }

        /// <summary>
        /// NativeTexts.TransducerName pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string TransducerNameString
        {
            get
            {

                return NativeTexts.TransducerName == null ? null : new string(NativeTexts.TransducerName);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TransducerType never reach the result.
        /// </summary>
        public static unsafe string TransducerTypeString
        {
            get
            {

                return NativeTexts.TransducerType == null ? null : new string(NativeTexts.TransducerType);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ArticleNumber is a null pointer.
        /// </summary>
        public static unsafe string ArticleNumberString
        {
            get
            {

                return NativeTexts.ArticleNumber == null ? null : new string(NativeTexts.ArticleNumber);
            }
        }

        /// <summary>
        /// NativeTexts.AngleSensitivityAlongship is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string AngleSensitivityAlongshipString
        {
            get
            {

                return NativeTexts.AngleSensitivityAlongship == null ? null : new string(NativeTexts.AngleSensitivityAlongship);
            }
        }

        /// <summary>
        /// Example: NativeTexts.AngleSensitivityAthwartship at X, Y, null gives the two-character
        /// string XY.
        /// </summary>
        public static unsafe string AngleSensitivityAthwartshipString
        {
            get
            {

                return NativeTexts.AngleSensitivityAthwartship == null ? null : new string(NativeTexts.AngleSensitivityAthwartship);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.AngleSensitivityAlongshipScaling pointer; else a copy up to
        /// its terminator.
        /// </summary>
        public static unsafe string AngleSensitivityAlongshipScalingString
        {
            get
            {

                return NativeTexts.AngleSensitivityAlongshipScaling == null ? null : new string(NativeTexts.AngleSensitivityAlongshipScaling);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.AngleSensitivityAthwartshipScaling on each read;
        /// nothing is cached.
        /// </summary>
        public static unsafe string AngleSensitivityAthwartshipScalingString
        {
            get
            {

                return NativeTexts.AngleSensitivityAthwartshipScaling == null ? null : new string(NativeTexts.AngleSensitivityAthwartshipScaling);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.AngleOffsetAlongship returns a distinct
        /// object.
        /// </summary>
        public static unsafe string AngleOffsetAlongshipString
        {
            get
            {

                return NativeTexts.AngleOffsetAlongship == null ? null : new string(NativeTexts.AngleOffsetAlongship);
            }
        }

        /// <summary>
        /// NativeTexts.AngleOffsetAthwartship pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string AngleOffsetAthwartshipString
        {
            get
            {

                return NativeTexts.AngleOffsetAthwartship == null ? null : new string(NativeTexts.AngleOffsetAthwartship);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BandWidth never reach the result.
        /// </summary>
        public static unsafe string BandWidthString
        {
            get
            {

                return NativeTexts.BandWidth == null ? null : new string(NativeTexts.BandWidth);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.BandWidthTable is a null pointer.
        /// </summary>
        public static unsafe string BandWidthTableString
        {
            get
            {

                return NativeTexts.BandWidthTable == null ? null : new string(NativeTexts.BandWidthTable);
            }
        }

        /// <summary>
        /// NativeTexts.BeamCompensationX is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string BeamCompensationXString
        {
            get
            {

                return NativeTexts.BeamCompensationX == null ? null : new string(NativeTexts.BeamCompensationX);
            }
        }

        /// <summary>
        /// Example: NativeTexts.BeamCompensationY at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string BeamCompensationYString
        {
            get
            {

                return NativeTexts.BeamCompensationY == null ? null : new string(NativeTexts.BeamCompensationY);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.BeamId pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string BeamIdString
        {
            get
            {

                return NativeTexts.BeamId == null ? null : new string(NativeTexts.BeamId);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.BeamWeightX on each read; nothing is cached.
        /// </summary>
        public static unsafe string BeamWeightXString
        {
            get
            {

                return NativeTexts.BeamWeightX == null ? null : new string(NativeTexts.BeamWeightX);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.BeamWeightY returns a distinct object.
        /// </summary>
        public static unsafe string BeamWeightYString
        {
            get
            {

                return NativeTexts.BeamWeightY == null ? null : new string(NativeTexts.BeamWeightY);
            }
        }

        /// <summary>
        /// NativeTexts.BeamType pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string BeamTypeString
        {
            get
            {

                return NativeTexts.BeamType == null ? null : new string(NativeTexts.BeamType);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BeamWidthAlongship never reach the result.
        /// </summary>
        public static unsafe string BeamWidthAlongshipString
        {
            get
            {

                return NativeTexts.BeamWidthAlongship == null ? null : new string(NativeTexts.BeamWidthAlongship);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.BeamWidthAthwartship is a null
        /// pointer.
        /// </summary>
        public static unsafe string BeamWidthAthwartshipString
        {
            get
            {

                return NativeTexts.BeamWidthAthwartship == null ? null : new string(NativeTexts.BeamWidthAthwartship);
            }
        }

        /// <summary>
        /// NativeTexts.ChannelIdLong is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ChannelIdLongString
        {
            get
            {

                return NativeTexts.ChannelIdLong == null ? null : new string(NativeTexts.ChannelIdLong);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Channels at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ChannelsString
        {
            get
            {

                return NativeTexts.Channels == null ? null : new string(NativeTexts.Channels);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ChannelIdShort pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ChannelIdShortString
        {
            get
            {

                return NativeTexts.ChannelIdShort == null ? null : new string(NativeTexts.ChannelIdShort);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ChannelMode on each read; nothing is cached.
        /// </summary>
        public static unsafe string ChannelModeString
        {
            get
            {

                return NativeTexts.ChannelMode == null ? null : new string(NativeTexts.ChannelMode);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ChannelModeTable returns a distinct object.
        /// </summary>
        public static unsafe string ChannelModeTableString
        {
            get
            {

                return NativeTexts.ChannelModeTable == null ? null : new string(NativeTexts.ChannelModeTable);
            }
        }

        /// <summary>
        /// NativeTexts.Delay pointing straight at a null character gives an empty string, not null.
        /// </summary>
        public static unsafe string DelayString
        {
            get
            {

                return NativeTexts.Delay == null ? null : new string(NativeTexts.Delay);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.DirectionX never reach the result.
        /// </summary>
        public static unsafe string DirectionXString
        {
            get
            {

                return NativeTexts.DirectionX == null ? null : new string(NativeTexts.DirectionX);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.DirectionY is a null pointer.
        /// </summary>
        public static unsafe string DirectionYString
        {
            get
            {

                return NativeTexts.DirectionY == null ? null : new string(NativeTexts.DirectionY);
            }
        }

        /// <summary>
        /// NativeTexts.DirectionZ is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string DirectionZString
        {
            get
            {

                return NativeTexts.DirectionZ == null ? null : new string(NativeTexts.DirectionZ);
            }
        }

        /// <summary>
        /// Example: NativeTexts.EquivalentBeamAngle at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string EquivalentBeamAngleString
        {
            get
            {

                return NativeTexts.EquivalentBeamAngle == null ? null : new string(NativeTexts.EquivalentBeamAngle);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Frequency pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string FrequencyString
        {
            get
            {

                return NativeTexts.Frequency == null ? null : new string(NativeTexts.Frequency);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.FrequencyTable on each read; nothing is cached.
        /// </summary>
        public static unsafe string FrequencyTableString
        {
            get
            {

                return NativeTexts.FrequencyTable == null ? null : new string(NativeTexts.FrequencyTable);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.FrequencyMinimum returns a distinct object.
        /// </summary>
        public static unsafe string FrequencyMinimumString
        {
            get
            {

                return NativeTexts.FrequencyMinimum == null ? null : new string(NativeTexts.FrequencyMinimum);
            }
        }

        /// <summary>
        /// NativeTexts.FrequencyMaximum pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string FrequencyMaximumString
        {
            get
            {

                return NativeTexts.FrequencyMaximum == null ? null : new string(NativeTexts.FrequencyMaximum);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.FrequencyStart never reach the result.
        /// </summary>
        public static unsafe string FrequencyStartString
        {
            get
            {

                return NativeTexts.FrequencyStart == null ? null : new string(NativeTexts.FrequencyStart);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.FrequencyEnd is a null pointer.
        /// </summary>
        public static unsafe string FrequencyEndString
        {
            get
            {

                return NativeTexts.FrequencyEnd == null ? null : new string(NativeTexts.FrequencyEnd);
            }
        }

        /// <summary>
        /// NativeTexts.Gain is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string GainString
        {
            get
            {

                return NativeTexts.Gain == null ? null : new string(NativeTexts.Gain);
            }
        }

        /// <summary>
        /// Example: NativeTexts.GainTable at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string GainTableString
        {
            get
            {

                return NativeTexts.GainTable == null ? null : new string(NativeTexts.GainTable);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.MaxTxPowerTransceiver pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string MaxTxPowerTransceiverString
        {
            get
            {

                return NativeTexts.MaxTxPowerTransceiver == null ? null : new string(NativeTexts.MaxTxPowerTransceiver);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.MaxTxPowerTransducer on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string MaxTxPowerTransducerString
        {
            get
            {

                return NativeTexts.MaxTxPowerTransducer == null ? null : new string(NativeTexts.MaxTxPowerTransducer);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MaxNoOfSamples returns a distinct object.
        /// </summary>
        public static unsafe string MaxNoOfSamplesString
        {
            get
            {

                return NativeTexts.MaxNoOfSamples == null ? null : new string(NativeTexts.MaxNoOfSamples);
            }
        }

        /// <summary>
        /// NativeTexts.PulseForm pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string PulseFormString
        {
            get
            {

                return NativeTexts.PulseForm == null ? null : new string(NativeTexts.PulseForm);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.PulseLength never reach the result.
        /// </summary>
        public static unsafe string PulseLengthString
        {
            get
            {

                return NativeTexts.PulseLength == null ? null : new string(NativeTexts.PulseLength);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.PulseLengthTable is a null pointer.
        /// </summary>
        public static unsafe string PulseLengthTableString
        {
            get
            {

                return NativeTexts.PulseLengthTable == null ? null : new string(NativeTexts.PulseLengthTable);
            }
        }

        /// <summary>
        /// NativeTexts.PulseLengthAuto is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string PulseLengthAutoString
        {
            get
            {

                return NativeTexts.PulseLengthAuto == null ? null : new string(NativeTexts.PulseLengthAuto);
            }
        }

        /// <summary>
        /// Example: NativeTexts.PulseDuration at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string PulseDurationString
        {
            get
            {

                return NativeTexts.PulseDuration == null ? null : new string(NativeTexts.PulseDuration);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.PulseDurationTable pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string PulseDurationTableString
        {
            get
            {

                return NativeTexts.PulseDurationTable == null ? null : new string(NativeTexts.PulseDurationTable);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.PulseDurationFM on each read; nothing is cached.
        /// </summary>
        public static unsafe string PulseDurationFMString
        {
            get
            {

                return NativeTexts.PulseDurationFM == null ? null : new string(NativeTexts.PulseDurationFM);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.PulseDurationFMTable returns a distinct
        /// object.
        /// </summary>
        public static unsafe string PulseDurationFMTableString
        {
            get
            {

                return NativeTexts.PulseDurationFMTable == null ? null : new string(NativeTexts.PulseDurationFMTable);
            }
        }

        /// <summary>
        /// NativeTexts.PulseDurationAuto pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string PulseDurationAutoString
        {
            get
            {

                return NativeTexts.PulseDurationAuto == null ? null : new string(NativeTexts.PulseDurationAuto);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SaCorrection never reach the result.
        /// </summary>
        public static unsafe string SaCorrectionString
        {
            get
            {

                return NativeTexts.SaCorrection == null ? null : new string(NativeTexts.SaCorrection);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SaCorrectionTable is a null pointer.
        /// </summary>
        public static unsafe string SaCorrectionTableString
        {
            get
            {

                return NativeTexts.SaCorrectionTable == null ? null : new string(NativeTexts.SaCorrectionTable);
            }
        }

        /// <summary>
        /// NativeTexts.SampleInterval is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SampleIntervalString
        {
            get
            {

                return NativeTexts.SampleInterval == null ? null : new string(NativeTexts.SampleInterval);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SampleIntervalTable at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string SampleIntervalTableString
        {
            get
            {

                return NativeTexts.SampleIntervalTable == null ? null : new string(NativeTexts.SampleIntervalTable);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SourceLevel pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SourceLevelString
        {
            get
            {

                return NativeTexts.SourceLevel == null ? null : new string(NativeTexts.SourceLevel);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SplitBeamType on each read; nothing is cached.
        /// </summary>
        public static unsafe string SplitBeamTypeString
        {
            get
            {

                return NativeTexts.SplitBeamType == null ? null : new string(NativeTexts.SplitBeamType);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.TrListPath returns a distinct object.
        /// </summary>
        public static unsafe string TrListPathString
        {
            get
            {

                return NativeTexts.TrListPath == null ? null : new string(NativeTexts.TrListPath);
            }
        }

        /// <summary>
        /// NativeTexts.TransmitAmplitude pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string TransmitAmplitudeString
        {
            get
            {

                return NativeTexts.TransmitAmplitude == null ? null : new string(NativeTexts.TransmitAmplitude);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TransmitDirectivityIndex never reach the
        /// result.
        /// </summary>
        public static unsafe string TransmitDirectivityIndexString
        {
            get
            {

                return NativeTexts.TransmitDirectivityIndex == null ? null : new string(NativeTexts.TransmitDirectivityIndex);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TransmitPower is a null pointer.
        /// </summary>
        public static unsafe string TransmitPowerString
        {
            get
            {

                return NativeTexts.TransmitPower == null ? null : new string(NativeTexts.TransmitPower);
            }
        }

        /// <summary>
        /// NativeTexts.TransmitPowerTable is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string TransmitPowerTableString
        {
            get
            {

                return NativeTexts.TransmitPowerTable == null ? null : new string(NativeTexts.TransmitPowerTable);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SubscriptionsFinished at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string SubscriptionsFinishedString
        {
            get
            {

                return NativeTexts.SubscriptionsFinished == null ? null : new string(NativeTexts.SubscriptionsFinished);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SubscriptionsStarted pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string SubscriptionsStartedString
        {
            get
            {

                return NativeTexts.SubscriptionsStarted == null ? null : new string(NativeTexts.SubscriptionsStarted);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.DirectivityDropAt2XBeamWidth on each read; nothing
        /// is cached.
        /// </summary>
        public static unsafe string DirectivityDropAt2XBeamWidthString
        {
            get
            {

                return NativeTexts.DirectivityDropAt2XBeamWidth == null ? null : new string(NativeTexts.DirectivityDropAt2XBeamWidth);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Slope returns a distinct object.
        /// </summary>
        public static unsafe string SlopeString
        {
            get
            {

                return NativeTexts.Slope == null ? null : new string(NativeTexts.Slope);
            }
        }

        /// <summary>
        /// NativeTexts.Ramping pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string RampingString
        {
            get
            {

                return NativeTexts.Ramping == null ? null : new string(NativeTexts.Ramping);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Sweep never reach the result.
        /// </summary>
        public static unsafe string SweepString
        {
            get
            {

                return NativeTexts.Sweep == null ? null : new string(NativeTexts.Sweep);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.NoiseFilter is a null pointer.
        /// </summary>
        public static unsafe string NoiseFilterString
        {
            get
            {

                return NativeTexts.NoiseFilter == null ? null : new string(NativeTexts.NoiseFilter);
            }
        }

        /// <summary>
        /// NativeTexts.VerticalBeamWidth is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string VerticalBeamWidthString
        {
            get
            {

                return NativeTexts.VerticalBeamWidth == null ? null : new string(NativeTexts.VerticalBeamWidth);
            }
        }

        /// <summary>
        /// Example: NativeTexts.FilterCoefficients at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string FilterCoefficientsString
        {
            get
            {

                return NativeTexts.FilterCoefficients == null ? null : new string(NativeTexts.FilterCoefficients);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.FilterCoefficientsStage1 pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string FilterCoefficientsStage1String
        {
            get
            {

                return NativeTexts.FilterCoefficientsStage1 == null ? null : new string(NativeTexts.FilterCoefficientsStage1);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.FilterCoefficientsStage2 on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string FilterCoefficientsStage2String
        {
            get
            {

                return NativeTexts.FilterCoefficientsStage2 == null ? null : new string(NativeTexts.FilterCoefficientsStage2);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.FilterDecimationFactorStage1 returns a
        /// distinct object.
        /// </summary>
        public static unsafe string FilterDecimationFactorStage1String
        {
            get
            {

                return NativeTexts.FilterDecimationFactorStage1 == null ? null : new string(NativeTexts.FilterDecimationFactorStage1);
            }
        }

        /// <summary>
        /// NativeTexts.FilterDecimationFactorStage2 pointing straight at a null character gives an
        /// empty string, not null.
        /// </summary>
        public static unsafe string FilterDecimationFactorStage2String
        {
            get
            {

                return NativeTexts.FilterDecimationFactorStage2 == null ? null : new string(NativeTexts.FilterDecimationFactorStage2);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.FilterType never reach the result.
        /// </summary>
        public static unsafe string FilterTypeString
        {
            get
            {

                return NativeTexts.FilterType == null ? null : new string(NativeTexts.FilterType);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.HWChannelConfiguration is a null
        /// pointer.
        /// </summary>
        public static unsafe string HWChannelConfigurationString
        {
            get
            {

                return NativeTexts.HWChannelConfiguration == null ? null : new string(NativeTexts.HWChannelConfiguration);
            }
        }

        /// <summary>
        /// NativeTexts.Phase is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string PhaseString
        {
            get
            {

                return NativeTexts.Phase == null ? null : new string(NativeTexts.Phase);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Waveform at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string WaveformString
        {
            get
            {

                return NativeTexts.Waveform == null ? null : new string(NativeTexts.Waveform);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.CorrelationMethod pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string CorrelationMethodString
        {
            get
            {

                return NativeTexts.CorrelationMethod == null ? null : new string(NativeTexts.CorrelationMethod);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.NumberOfCycles on each read; nothing is cached.
        /// </summary>
        public static unsafe string NumberOfCyclesString
        {
            get
            {

                return NativeTexts.NumberOfCycles == null ? null : new string(NativeTexts.NumberOfCycles);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.PercentagePower returns a distinct object.
        /// </summary>
        public static unsafe string PercentagePowerString
        {
            get
            {

                return NativeTexts.PercentagePower == null ? null : new string(NativeTexts.PercentagePower);
            }
        }

        /// <summary>
        /// NativeTexts.TopasPowerAttenuationIndB pointing straight at a null character gives an
        /// empty string, not null.
        /// </summary>
        public static unsafe string TopasPowerAttenuationIndBString
        {
            get
            {

                return NativeTexts.TopasPowerAttenuationIndB == null ? null : new string(NativeTexts.TopasPowerAttenuationIndB);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TopasPulseLengthInMs never reach the
        /// result.
        /// </summary>
        public static unsafe string TopasPulseLengthInMsString
        {
            get
            {

                return NativeTexts.TopasPulseLengthInMs == null ? null : new string(NativeTexts.TopasPulseLengthInMs);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SampleWindow is a null pointer.
        /// </summary>
        public static unsafe string SampleWindowString
        {
            get
            {

                return NativeTexts.SampleWindow == null ? null : new string(NativeTexts.SampleWindow);
            }
        }

        /// <summary>
        /// NativeTexts.Angle is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string AngleString
        {
            get
            {

                return NativeTexts.Angle == null ? null : new string(NativeTexts.Angle);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Power at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string PowerString
        {
            get
            {

                return NativeTexts.Power == null ? null : new string(NativeTexts.Power);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.PowerAngle pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string PowerAngleString
        {
            get
            {

                return NativeTexts.PowerAngle == null ? null : new string(NativeTexts.PowerAngle);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Complex1Float16 on each read; nothing is cached.
        /// </summary>
        public static unsafe string Complex1Float16String
        {
            get
            {

                return NativeTexts.Complex1Float16 == null ? null : new string(NativeTexts.Complex1Float16);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Complex1Float32 returns a distinct object.
        /// </summary>
        public static unsafe string Complex1Float32String
        {
            get
            {

                return NativeTexts.Complex1Float32 == null ? null : new string(NativeTexts.Complex1Float32);
            }
        }

        /// <summary>
        /// NativeTexts.Complex2Float16 pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string Complex2Float16String
        {
            get
            {

                return NativeTexts.Complex2Float16 == null ? null : new string(NativeTexts.Complex2Float16);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Complex2Float32 never reach the result.
        /// </summary>
        public static unsafe string Complex2Float32String
        {
            get
            {

                return NativeTexts.Complex2Float32 == null ? null : new string(NativeTexts.Complex2Float32);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Complex3Float16 is a null pointer.
        /// </summary>
        public static unsafe string Complex3Float16String
        {
            get
            {

                return NativeTexts.Complex3Float16 == null ? null : new string(NativeTexts.Complex3Float16);
            }
        }

        /// <summary>
        /// NativeTexts.Complex3Float32 is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string Complex3Float32String
        {
            get
            {

                return NativeTexts.Complex3Float32 == null ? null : new string(NativeTexts.Complex3Float32);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Complex4Float16 at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string Complex4Float16String
        {
            get
            {

                return NativeTexts.Complex4Float16 == null ? null : new string(NativeTexts.Complex4Float16);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Complex4Float32 pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string Complex4Float32String
        {
            get
            {

                return NativeTexts.Complex4Float32 == null ? null : new string(NativeTexts.Complex4Float32);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ComplexVoltage on each read; nothing is cached.
        /// </summary>
        public static unsafe string ComplexVoltageString
        {
            get
            {

                return NativeTexts.ComplexVoltage == null ? null : new string(NativeTexts.ComplexVoltage);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.PosSystem returns a distinct object.
        /// </summary>
        public static unsafe string PosSystemString
        {
            get
            {

                return NativeTexts.PosSystem == null ? null : new string(NativeTexts.PosSystem);
            }
        }

        /// <summary>
        /// NativeTexts.Nation pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string NationString
        {
            get
            {

                return NativeTexts.Nation == null ? null : new string(NativeTexts.Nation);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Platform never reach the result.
        /// </summary>
        public static unsafe string PlatformString
        {
            get
            {

                return NativeTexts.Platform == null ? null : new string(NativeTexts.Platform);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Survey is a null pointer.
        /// </summary>
        public static unsafe string SurveyString
        {
            get
            {

                return NativeTexts.Survey == null ? null : new string(NativeTexts.Survey);
            }
        }

        /// <summary>
        /// NativeTexts.FilePath is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string FilePathString
        {
            get
            {

                return NativeTexts.FilePath == null ? null : new string(NativeTexts.FilePath);
            }
        }

        /// <summary>
        /// Example: NativeTexts.RawFileName at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string RawFileNameString
        {
            get
            {

                return NativeTexts.RawFileName == null ? null : new string(NativeTexts.RawFileName);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.RawFileNamePrefix pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string RawFileNamePrefixString
        {
            get
            {

                return NativeTexts.RawFileNamePrefix == null ? null : new string(NativeTexts.RawFileNamePrefix);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.RawFileSize on each read; nothing is cached.
        /// </summary>
        public static unsafe string RawFileSizeString
        {
            get
            {

                return NativeTexts.RawFileSize == null ? null : new string(NativeTexts.RawFileSize);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.LineNumber returns a distinct object.
        /// </summary>
        public static unsafe string LineNumberString
        {
            get
            {

                return NativeTexts.LineNumber == null ? null : new string(NativeTexts.LineNumber);
            }
        }

        /// <summary>
        /// NativeTexts.IncludeLineNumber pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string IncludeLineNumberString
        {
            get
            {

                return NativeTexts.IncludeLineNumber == null ? null : new string(NativeTexts.IncludeLineNumber);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.RawFileMaxSize never reach the result.
        /// </summary>
        public static unsafe string RawFileMaxSizeString
        {
            get
            {

                return NativeTexts.RawFileMaxSize == null ? null : new string(NativeTexts.RawFileMaxSize);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.RawFileMaxVesselDistance is a null
        /// pointer.
        /// </summary>
        public static unsafe string RawFileMaxVesselDistanceString
        {
            get
            {

                return NativeTexts.RawFileMaxVesselDistance == null ? null : new string(NativeTexts.RawFileMaxVesselDistance);
            }
        }

        /// <summary>
        /// NativeTexts.RawFileStartVesselDistance is read at call time, so later changes show on
        /// the next read.
        /// </summary>
        public static unsafe string RawFileStartVesselDistanceString
        {
            get
            {

                return NativeTexts.RawFileStartVesselDistance == null ? null : new string(NativeTexts.RawFileStartVesselDistance);
            }
        }

        /// <summary>
        /// Example: NativeTexts.HACFileMaxSize at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string HACFileMaxSizeString
        {
            get
            {

                return NativeTexts.HACFileMaxSize == null ? null : new string(NativeTexts.HACFileMaxSize);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SampleRange pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SampleRangeString
        {
            get
            {

                return NativeTexts.SampleRange == null ? null : new string(NativeTexts.SampleRange);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SampleOffset on each read; nothing is cached.
        /// </summary>
        public static unsafe string SampleOffsetString
        {
            get
            {

                return NativeTexts.SampleOffset == null ? null : new string(NativeTexts.SampleOffset);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SaveRawData returns a distinct object.
        /// </summary>
        public static unsafe string SaveRawDataString
        {
            get
            {

                return NativeTexts.SaveRawData == null ? null : new string(NativeTexts.SaveRawData);
            }
        }

        /// <summary>
        /// NativeTexts.SaveIndexFile pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string SaveIndexFileString
        {
            get
            {

                return NativeTexts.SaveIndexFile == null ? null : new string(NativeTexts.SaveIndexFile);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SaveVesselDistance never reach the result.
        /// </summary>
        public static unsafe string SaveVesselDistanceString
        {
            get
            {

                return NativeTexts.SaveVesselDistance == null ? null : new string(NativeTexts.SaveVesselDistance);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SaveEK500 is a null pointer.
        /// </summary>
        public static unsafe string SaveEK500String
        {
            get
            {

                return NativeTexts.SaveEK500 == null ? null : new string(NativeTexts.SaveEK500);
            }
        }

        /// <summary>
        /// NativeTexts.SaveHAC is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SaveHACString
        {
            get
            {

                return NativeTexts.SaveHAC == null ? null : new string(NativeTexts.SaveHAC);
            }
        }

        /// <summary>
        /// Example: NativeTexts.EnableHAC at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string EnableHACString
        {
            get
            {

                return NativeTexts.EnableHAC == null ? null : new string(NativeTexts.EnableHAC);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SampleDataFormat pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SampleDataFormatString
        {
            get
            {

                return NativeTexts.SampleDataFormat == null ? null : new string(NativeTexts.SampleDataFormat);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.MinFreeDiskSpace on each read; nothing is cached.
        /// </summary>
        public static unsafe string MinFreeDiskSpaceString
        {
            get
            {

                return NativeTexts.MinFreeDiskSpace == null ? null : new string(NativeTexts.MinFreeDiskSpace);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MaxRecordingQueueMB returns a distinct
        /// object.
        /// </summary>
        public static unsafe string MaxRecordingQueueMBString
        {
            get
            {

                return NativeTexts.MaxRecordingQueueMB == null ? null : new string(NativeTexts.MaxRecordingQueueMB);
            }
        }

        /// <summary>
        /// NativeTexts.EthernetOutput pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string EthernetOutputString
        {
            get
            {

                return NativeTexts.EthernetOutput == null ? null : new string(NativeTexts.EthernetOutput);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.HACOutput never reach the result.
        /// </summary>
        public static unsafe string HACOutputString
        {
            get
            {

                return NativeTexts.HACOutput == null ? null : new string(NativeTexts.HACOutput);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.DepthOutput is a null pointer.
        /// </summary>
        public static unsafe string DepthOutputString
        {
            get
            {

                return NativeTexts.DepthOutput == null ? null : new string(NativeTexts.DepthOutput);
            }
        }

        /// <summary>
        /// NativeTexts.SaveDepthDatagram is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string SaveDepthDatagramString
        {
            get
            {

                return NativeTexts.SaveDepthDatagram == null ? null : new string(NativeTexts.SaveDepthDatagram);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SaveEchogramDatagram at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string SaveEchogramDatagramString
        {
            get
            {

                return NativeTexts.SaveEchogramDatagram == null ? null : new string(NativeTexts.SaveEchogramDatagram);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SaveEchoTraceDatagram pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string SaveEchoTraceDatagramString
        {
            get
            {

                return NativeTexts.SaveEchoTraceDatagram == null ? null : new string(NativeTexts.SaveEchoTraceDatagram);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SaveMotionSensorDatagram on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string SaveMotionSensorDatagramString
        {
            get
            {

                return NativeTexts.SaveMotionSensorDatagram == null ? null : new string(NativeTexts.SaveMotionSensorDatagram);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SaveNavigationDatagram returns a distinct
        /// object.
        /// </summary>
        public static unsafe string SaveNavigationDatagramString
        {
            get
            {

                return NativeTexts.SaveNavigationDatagram == null ? null : new string(NativeTexts.SaveNavigationDatagram);
            }
        }

        /// <summary>
        /// NativeTexts.SavePositionTuple pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string SavePositionTupleString
        {
            get
            {

                return NativeTexts.SavePositionTuple == null ? null : new string(NativeTexts.SavePositionTuple);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SaveParameterDatagram never reach the
        /// result.
        /// </summary>
        public static unsafe string SaveParameterDatagramString
        {
            get
            {

                return NativeTexts.SaveParameterDatagram == null ? null : new string(NativeTexts.SaveParameterDatagram);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SaveSampleDataAngleDatagram is a
        /// null pointer.
        /// </summary>
        public static unsafe string SaveSampleDataAngleDatagramString
        {
            get
            {

                return NativeTexts.SaveSampleDataAngleDatagram == null ? null : new string(NativeTexts.SaveSampleDataAngleDatagram);
            }
        }

        /// <summary>
        /// NativeTexts.SaveSampleDataPowerDatagram is read at call time, so later changes show on
        /// the next read.
        /// </summary>
        public static unsafe string SaveSampleDataPowerDatagramString
        {
            get
            {

                return NativeTexts.SaveSampleDataPowerDatagram == null ? null : new string(NativeTexts.SaveSampleDataPowerDatagram);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SaveSampleDataComplexDatagram at X, Y, null gives the two-character
        /// string XY.
        /// </summary>
        public static unsafe string SaveSampleDataComplexDatagramString
        {
            get
            {

                return NativeTexts.SaveSampleDataComplexDatagram == null ? null : new string(NativeTexts.SaveSampleDataComplexDatagram);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SaveSampleDataSvDatagram pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string SaveSampleDataSvDatagramString
        {
            get
            {

                return NativeTexts.SaveSampleDataSvDatagram == null ? null : new string(NativeTexts.SaveSampleDataSvDatagram);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SaveSampleDataSpDatagram on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string SaveSampleDataSpDatagramString
        {
            get
            {

                return NativeTexts.SaveSampleDataSpDatagram == null ? null : new string(NativeTexts.SaveSampleDataSpDatagram);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SaveSingleTarget returns a distinct object.
        /// </summary>
        public static unsafe string SaveSingleTargetString
        {
            get
            {

                return NativeTexts.SaveSingleTarget == null ? null : new string(NativeTexts.SaveSingleTarget);
            }
        }

        /// <summary>
        /// NativeTexts.SaveVesselLogDatagram pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string SaveVesselLogDatagramString
        {
            get
            {

                return NativeTexts.SaveVesselLogDatagram == null ? null : new string(NativeTexts.SaveVesselLogDatagram);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.RangeSurface never reach the result.
        /// </summary>
        public static unsafe string RangeSurfaceString
        {
            get
            {

                return NativeTexts.RangeSurface == null ? null : new string(NativeTexts.RangeSurface);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.RangeSurfaceStart is a null pointer.
        /// </summary>
        public static unsafe string RangeSurfaceStartString
        {
            get
            {

                return NativeTexts.RangeSurfaceStart == null ? null : new string(NativeTexts.RangeSurfaceStart);
            }
        }

        /// <summary>
        /// NativeTexts.RangeBottom is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string RangeBottomString
        {
            get
            {

                return NativeTexts.RangeBottom == null ? null : new string(NativeTexts.RangeBottom);
            }
        }

        /// <summary>
        /// Example: NativeTexts.RangeBottomStart at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string RangeBottomStartString
        {
            get
            {

                return NativeTexts.RangeBottomStart == null ? null : new string(NativeTexts.RangeBottomStart);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.EchogramSurfaceCount pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string EchogramSurfaceCountString
        {
            get
            {

                return NativeTexts.EchogramSurfaceCount == null ? null : new string(NativeTexts.EchogramSurfaceCount);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.EchogramBottomCount on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string EchogramBottomCountString
        {
            get
            {

                return NativeTexts.EchogramBottomCount == null ? null : new string(NativeTexts.EchogramBottomCount);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.EchogramTVGType returns a distinct object.
        /// </summary>
        public static unsafe string EchogramTVGTypeString
        {
            get
            {

                return NativeTexts.EchogramTVGType == null ? null : new string(NativeTexts.EchogramTVGType);
            }
        }

        /// <summary>
        /// NativeTexts.EnableEK500EthernetOutput pointing straight at a null character gives an
        /// empty string, not null.
        /// </summary>
        public static unsafe string EnableEK500EthernetOutputString
        {
            get
            {

                return NativeTexts.EnableEK500EthernetOutput == null ? null : new string(NativeTexts.EnableEK500EthernetOutput);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.DepthTelegramFormat never reach the
        /// result.
        /// </summary>
        public static unsafe string DepthTelegramFormatString
        {
            get
            {

                return NativeTexts.DepthTelegramFormat == null ? null : new string(NativeTexts.DepthTelegramFormat);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.RecordProcessedData is a null
        /// pointer.
        /// </summary>
        public static unsafe string RecordProcessedDataString
        {
            get
            {

                return NativeTexts.RecordProcessedData == null ? null : new string(NativeTexts.RecordProcessedData);
            }
        }

        /// <summary>
        /// NativeTexts.SynchronizeWithRawDataRecording is read at call time, so later changes show
        /// on the next read.
        /// </summary>
        public static unsafe string SynchronizeWithRawDataRecordingString
        {
            get
            {

                return NativeTexts.SynchronizeWithRawDataRecording == null ? null : new string(NativeTexts.SynchronizeWithRawDataRecording);
            }
        }

        /// <summary>
        /// Example: NativeTexts.MarkersOutputActive at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string MarkersOutputActiveString
        {
            get
            {

                return NativeTexts.MarkersOutputActive == null ? null : new string(NativeTexts.MarkersOutputActive);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.DestPort pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string DestPortString
        {
            get
            {

                return NativeTexts.DestPort == null ? null : new string(NativeTexts.DestPort);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.DestIPAddress on each read; nothing is cached.
        /// </summary>
        public static unsafe string DestIPAddressString
        {
            get
            {

                return NativeTexts.DestIPAddress == null ? null : new string(NativeTexts.DestIPAddress);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.LocalIPAddress returns a distinct object.
        /// </summary>
        public static unsafe string LocalIPAddressString
        {
            get
            {

                return NativeTexts.LocalIPAddress == null ? null : new string(NativeTexts.LocalIPAddress);
            }
        }

        /// <summary>
        /// NativeTexts.RemoteIPAddress pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string RemoteIPAddressString
        {
            get
            {

                return NativeTexts.RemoteIPAddress == null ? null : new string(NativeTexts.RemoteIPAddress);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.AvailableIPAddresses never reach the
        /// result.
        /// </summary>
        public static unsafe string AvailableIPAddressesString
        {
            get
            {

                return NativeTexts.AvailableIPAddresses == null ? null : new string(NativeTexts.AvailableIPAddresses);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.CommunicationMode is a null pointer.
        /// </summary>
        public static unsafe string CommunicationModeString
        {
            get
            {

                return NativeTexts.CommunicationMode == null ? null : new string(NativeTexts.CommunicationMode);
            }
        }

        /// <summary>
        /// NativeTexts.ReinitializeCommunication is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string ReinitializeCommunicationString
        {
            get
            {

                return NativeTexts.ReinitializeCommunication == null ? null : new string(NativeTexts.ReinitializeCommunication);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ColorScaleChange at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ColorScaleChangeString
        {
            get
            {

                return NativeTexts.ColorScaleChange == null ? null : new string(NativeTexts.ColorScaleChange);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ColorMinTVG20 pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ColorMinTVG20String
        {
            get
            {

                return NativeTexts.ColorMinTVG20 == null ? null : new string(NativeTexts.ColorMinTVG20);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ColorMaxTVG20 on each read; nothing is cached.
        /// </summary>
        public static unsafe string ColorMaxTVG20String
        {
            get
            {

                return NativeTexts.ColorMaxTVG20 == null ? null : new string(NativeTexts.ColorMaxTVG20);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ColorMinTVG40 returns a distinct object.
        /// </summary>
        public static unsafe string ColorMinTVG40String
        {
            get
            {

                return NativeTexts.ColorMinTVG40 == null ? null : new string(NativeTexts.ColorMinTVG40);
            }
        }

        /// <summary>
        /// NativeTexts.ColorMaxTVG40 pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string ColorMaxTVG40String
        {
            get
            {

                return NativeTexts.ColorMaxTVG40 == null ? null : new string(NativeTexts.ColorMaxTVG40);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ColorMinNoTVG never reach the result.
        /// </summary>
        public static unsafe string ColorMinNoTVGString
        {
            get
            {

                return NativeTexts.ColorMinNoTVG == null ? null : new string(NativeTexts.ColorMinNoTVG);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ColorMaxNoTVG is a null pointer.
        /// </summary>
        public static unsafe string ColorMaxNoTVGString
        {
            get
            {

                return NativeTexts.ColorMaxNoTVG == null ? null : new string(NativeTexts.ColorMaxNoTVG);
            }
        }

        /// <summary>
        /// NativeTexts.ColorScaleMin is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ColorScaleMinString
        {
            get
            {

                return NativeTexts.ColorScaleMin == null ? null : new string(NativeTexts.ColorScaleMin);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ColorScaleMax at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ColorScaleMaxString
        {
            get
            {

                return NativeTexts.ColorScaleMax == null ? null : new string(NativeTexts.ColorScaleMax);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ColorMinUser pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ColorMinUserString
        {
            get
            {

                return NativeTexts.ColorMinUser == null ? null : new string(NativeTexts.ColorMinUser);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ColorScale on each read; nothing is cached.
        /// </summary>
        public static unsafe string ColorScaleString
        {
            get
            {

                return NativeTexts.ColorScale == null ? null : new string(NativeTexts.ColorScale);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.NoOfColors returns a distinct object.
        /// </summary>
        public static unsafe string NoOfColorsString
        {
            get
            {

                return NativeTexts.NoOfColors == null ? null : new string(NativeTexts.NoOfColors);
            }
        }

        /// <summary>
        /// NativeTexts.ColorSpan pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string ColorSpanString
        {
            get
            {

                return NativeTexts.ColorSpan == null ? null : new string(NativeTexts.ColorSpan);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.HorizontalAxis never reach the result.
        /// </summary>
        public static unsafe string HorizontalAxisString
        {
            get
            {

                return NativeTexts.HorizontalAxis == null ? null : new string(NativeTexts.HorizontalAxis);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TimeSpan is a null pointer.
        /// </summary>
        public static unsafe string TimeSpanString
        {
            get
            {

                return NativeTexts.TimeSpan == null ? null : new string(NativeTexts.TimeSpan);
            }
        }

        /// <summary>
        /// NativeTexts.PingSpan is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string PingSpanString
        {
            get
            {

                return NativeTexts.PingSpan == null ? null : new string(NativeTexts.PingSpan);
            }
        }

        /// <summary>
        /// Example: NativeTexts.DistanceSpan at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string DistanceSpanString
        {
            get
            {

                return NativeTexts.DistanceSpan == null ? null : new string(NativeTexts.DistanceSpan);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.AdvanceSpeed pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string AdvanceSpeedString
        {
            get
            {

                return NativeTexts.AdvanceSpeed == null ? null : new string(NativeTexts.AdvanceSpeed);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.AxisLabel on each read; nothing is cached.
        /// </summary>
        public static unsafe string AxisLabelString
        {
            get
            {

                return NativeTexts.AxisLabel == null ? null : new string(NativeTexts.AxisLabel);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.DistanceIntervalUnit returns a distinct
        /// object.
        /// </summary>
        public static unsafe string DistanceIntervalUnitString
        {
            get
            {

                return NativeTexts.DistanceIntervalUnit == null ? null : new string(NativeTexts.DistanceIntervalUnit);
            }
        }

        /// <summary>
        /// NativeTexts.TimeIntervalUnit pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string TimeIntervalUnitString
        {
            get
            {

                return NativeTexts.TimeIntervalUnit == null ? null : new string(NativeTexts.TimeIntervalUnit);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.AutomaticRefresh never reach the result.
        /// </summary>
        public static unsafe string AutomaticRefreshString
        {
            get
            {

                return NativeTexts.AutomaticRefresh == null ? null : new string(NativeTexts.AutomaticRefresh);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.DataStatus is a null pointer.
        /// </summary>
        public static unsafe string DataStatusString
        {
            get
            {

                return NativeTexts.DataStatus == null ? null : new string(NativeTexts.DataStatus);
            }
        }

        /// <summary>
        /// NativeTexts.CurrentChannel is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string CurrentChannelString
        {
            get
            {

                return NativeTexts.CurrentChannel == null ? null : new string(NativeTexts.CurrentChannel);
            }
        }

        /// <summary>
        /// Example: NativeTexts.PlatformName at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string PlatformNameString
        {
            get
            {

                return NativeTexts.PlatformName == null ? null : new string(NativeTexts.PlatformName);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.NationName pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string NationNameString
        {
            get
            {

                return NativeTexts.NationName == null ? null : new string(NativeTexts.NationName);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SurveyName on each read; nothing is cached.
        /// </summary>
        public static unsafe string SurveyNameString
        {
            get
            {

                return NativeTexts.SurveyName == null ? null : new string(NativeTexts.SurveyName);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SpeciesArea returns a distinct object.
        /// </summary>
        public static unsafe string SpeciesAreaString
        {
            get
            {

                return NativeTexts.SpeciesArea == null ? null : new string(NativeTexts.SpeciesArea);
            }
        }

        /// <summary>
        /// NativeTexts.SpeciesSortOrder pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string SpeciesSortOrderString
        {
            get
            {

                return NativeTexts.SpeciesSortOrder == null ? null : new string(NativeTexts.SpeciesSortOrder);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SurveyInfo never reach the result.
        /// </summary>
        public static unsafe string SurveyInfoString
        {
            get
            {

                return NativeTexts.SurveyInfo == null ? null : new string(NativeTexts.SurveyInfo);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SurveyPurpose is a null pointer.
        /// </summary>
        public static unsafe string SurveyPurposeString
        {
            get
            {

                return NativeTexts.SurveyPurpose == null ? null : new string(NativeTexts.SurveyPurpose);
            }
        }

        /// <summary>
        /// NativeTexts.SurveyInfoFile is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SurveyInfoFileString
        {
            get
            {

                return NativeTexts.SurveyInfoFile == null ? null : new string(NativeTexts.SurveyInfoFile);
            }
        }

        /// <summary>
        /// Example: NativeTexts.CurrentPingPosition at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string CurrentPingPositionString
        {
            get
            {

                return NativeTexts.CurrentPingPosition == null ? null : new string(NativeTexts.CurrentPingPosition);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.GridSetting pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string GridSettingString
        {
            get
            {

                return NativeTexts.GridSetting == null ? null : new string(NativeTexts.GridSetting);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.PelagicChannelThickness on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string PelagicChannelThicknessString
        {
            get
            {

                return NativeTexts.PelagicChannelThickness == null ? null : new string(NativeTexts.PelagicChannelThickness);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.BottomChannelThickness returns a distinct
        /// object.
        /// </summary>
        public static unsafe string BottomChannelThicknessString
        {
            get
            {

                return NativeTexts.BottomChannelThickness == null ? null : new string(NativeTexts.BottomChannelThickness);
            }
        }

        /// <summary>
        /// NativeTexts.PelagicChannelMax pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string PelagicChannelMaxString
        {
            get
            {

                return NativeTexts.PelagicChannelMax == null ? null : new string(NativeTexts.PelagicChannelMax);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BottomChannelMax never reach the result.
        /// </summary>
        public static unsafe string BottomChannelMaxString
        {
            get
            {

                return NativeTexts.BottomChannelMax == null ? null : new string(NativeTexts.BottomChannelMax);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SequenceStart is a null pointer.
        /// </summary>
        public static unsafe string SequenceStartString
        {
            get
            {

                return NativeTexts.SequenceStart == null ? null : new string(NativeTexts.SequenceStart);
            }
        }

        /// <summary>
        /// NativeTexts.SequenceStop is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SequenceStopString
        {
            get
            {

                return NativeTexts.SequenceStop == null ? null : new string(NativeTexts.SequenceStop);
            }
        }

        /// <summary>
        /// Example: NativeTexts.NextPingNumber at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string NextPingNumberString
        {
            get
            {

                return NativeTexts.NextPingNumber == null ? null : new string(NativeTexts.NextPingNumber);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.RightEdgeDistance pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string RightEdgeDistanceString
        {
            get
            {

                return NativeTexts.RightEdgeDistance == null ? null : new string(NativeTexts.RightEdgeDistance);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ScrollValue on each read; nothing is cached.
        /// </summary>
        public static unsafe string ScrollValueString
        {
            get
            {

                return NativeTexts.ScrollValue == null ? null : new string(NativeTexts.ScrollValue);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.FileNames returns a distinct object.
        /// </summary>
        public static unsafe string FileNamesString
        {
            get
            {

                return NativeTexts.FileNames == null ? null : new string(NativeTexts.FileNames);
            }
        }

        /// <summary>
        /// NativeTexts.RawDataFiles pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string RawDataFilesString
        {
            get
            {

                return NativeTexts.RawDataFiles == null ? null : new string(NativeTexts.RawDataFiles);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BiFileList never reach the result.
        /// </summary>
        public static unsafe string BiFileListString
        {
            get
            {

                return NativeTexts.BiFileList == null ? null : new string(NativeTexts.BiFileList);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.StartPosition is a null pointer.
        /// </summary>
        public static unsafe string StartPositionString
        {
            get
            {

                return NativeTexts.StartPosition == null ? null : new string(NativeTexts.StartPosition);
            }
        }

        /// <summary>
        /// NativeTexts.NewChannel is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string NewChannelString
        {
            get
            {

                return NativeTexts.NewChannel == null ? null : new string(NativeTexts.NewChannel);
            }
        }

        /// <summary>
        /// Example: NativeTexts.CloseSurvey at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string CloseSurveyString
        {
            get
            {

                return NativeTexts.CloseSurvey == null ? null : new string(NativeTexts.CloseSurvey);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.StoreDrawings pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string StoreDrawingsString
        {
            get
            {

                return NativeTexts.StoreDrawings == null ? null : new string(NativeTexts.StoreDrawings);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.MainFrequency on each read; nothing is cached.
        /// </summary>
        public static unsafe string MainFrequencyString
        {
            get
            {

                return NativeTexts.MainFrequency == null ? null : new string(NativeTexts.MainFrequency);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MainFrequencyActive returns a distinct
        /// object.
        /// </summary>
        public static unsafe string MainFrequencyActiveString
        {
            get
            {

                return NativeTexts.MainFrequencyActive == null ? null : new string(NativeTexts.MainFrequencyActive);
            }
        }

        /// <summary>
        /// NativeTexts.ViewSession pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string ViewSessionString
        {
            get
            {

                return NativeTexts.ViewSession == null ? null : new string(NativeTexts.ViewSession);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.DisplayGrid never reach the result.
        /// </summary>
        public static unsafe string DisplayGridString
        {
            get
            {

                return NativeTexts.DisplayGrid == null ? null : new string(NativeTexts.DisplayGrid);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ProgressIndicator is a null pointer.
        /// </summary>
        public static unsafe string ProgressIndicatorString
        {
            get
            {

                return NativeTexts.ProgressIndicator == null ? null : new string(NativeTexts.ProgressIndicator);
            }
        }

        /// <summary>
        /// NativeTexts.ViewSize is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ViewSizeString
        {
            get
            {

                return NativeTexts.ViewSize == null ? null : new string(NativeTexts.ViewSize);
            }
        }

        /// <summary>
        /// Example: NativeTexts.World2View at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string World2ViewString
        {
            get
            {

                return NativeTexts.World2View == null ? null : new string(NativeTexts.World2View);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.VerticalScrollSize pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string VerticalScrollSizeString
        {
            get
            {

                return NativeTexts.VerticalScrollSize == null ? null : new string(NativeTexts.VerticalScrollSize);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.VerticalScrollOffset on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string VerticalScrollOffsetString
        {
            get
            {

                return NativeTexts.VerticalScrollOffset == null ? null : new string(NativeTexts.VerticalScrollOffset);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Hidden returns a distinct object.
        /// </summary>
        public static unsafe string HiddenString
        {
            get
            {

                return NativeTexts.Hidden == null ? null : new string(NativeTexts.Hidden);
            }
        }

        /// <summary>
        /// NativeTexts.MenuId pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string MenuIdString
        {
            get
            {

                return NativeTexts.MenuId == null ? null : new string(NativeTexts.MenuId);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TooltipContent never reach the result.
        /// </summary>
        public static unsafe string TooltipContentString
        {
            get
            {

                return NativeTexts.TooltipContent == null ? null : new string(NativeTexts.TooltipContent);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ViewParameterChange is a null
        /// pointer.
        /// </summary>
        public static unsafe string ViewParameterChangeString
        {
            get
            {

                return NativeTexts.ViewParameterChange == null ? null : new string(NativeTexts.ViewParameterChange);
            }
        }

        /// <summary>
        /// NativeTexts.FrequencyResponse is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string FrequencyResponseString
        {
            get
            {

                return NativeTexts.FrequencyResponse == null ? null : new string(NativeTexts.FrequencyResponse);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Interpretation at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string InterpretationString
        {
            get
            {

                return NativeTexts.Interpretation == null ? null : new string(NativeTexts.Interpretation);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Numerical pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string NumericalString
        {
            get
            {

                return NativeTexts.Numerical == null ? null : new string(NativeTexts.Numerical);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TsDistribution on each read; nothing is cached.
        /// </summary>
        public static unsafe string TsDistributionString
        {
            get
            {

                return NativeTexts.TsDistribution == null ? null : new string(NativeTexts.TsDistribution);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SaDistribution returns a distinct object.
        /// </summary>
        public static unsafe string SaDistributionString
        {
            get
            {

                return NativeTexts.SaDistribution == null ? null : new string(NativeTexts.SaDistribution);
            }
        }

        /// <summary>
        /// NativeTexts.Session pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string SessionString
        {
            get
            {

                return NativeTexts.Session == null ? null : new string(NativeTexts.Session);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.UpwardLooking never reach the result.
        /// </summary>
        public static unsafe string UpwardLookingString
        {
            get
            {

                return NativeTexts.UpwardLooking == null ? null : new string(NativeTexts.UpwardLooking);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.FirstPingInView is a null pointer.
        /// </summary>
        public static unsafe string FirstPingInViewString
        {
            get
            {

                return NativeTexts.FirstPingInView == null ? null : new string(NativeTexts.FirstPingInView);
            }
        }

        /// <summary>
        /// NativeTexts.ZoomRefresh is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ZoomRefreshString
        {
            get
            {

                return NativeTexts.ZoomRefresh == null ? null : new string(NativeTexts.ZoomRefresh);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ZoomRectangle at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ZoomRectangleString
        {
            get
            {

                return NativeTexts.ZoomRectangle == null ? null : new string(NativeTexts.ZoomRectangle);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ZoomTerminating pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ZoomTerminatingString
        {
            get
            {

                return NativeTexts.ZoomTerminating == null ? null : new string(NativeTexts.ZoomTerminating);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ZoomParentChanged on each read; nothing is cached.
        /// </summary>
        public static unsafe string ZoomParentChangedString
        {
            get
            {

                return NativeTexts.ZoomParentChanged == null ? null : new string(NativeTexts.ZoomParentChanged);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.StartPing returns a distinct object.
        /// </summary>
        public static unsafe string StartPingString
        {
            get
            {

                return NativeTexts.StartPing == null ? null : new string(NativeTexts.StartPing);
            }
        }

        /// <summary>
        /// NativeTexts.StopPing pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string StopPingString
        {
            get
            {

                return NativeTexts.StopPing == null ? null : new string(NativeTexts.StopPing);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.UpperDepth never reach the result.
        /// </summary>
        public static unsafe string UpperDepthString
        {
            get
            {

                return NativeTexts.UpperDepth == null ? null : new string(NativeTexts.UpperDepth);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.LowerDepth is a null pointer.
        /// </summary>
        public static unsafe string LowerDepthString
        {
            get
            {

                return NativeTexts.LowerDepth == null ? null : new string(NativeTexts.LowerDepth);
            }
        }

        /// <summary>
        /// NativeTexts.AnnotationText is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string AnnotationTextString
        {
            get
            {

                return NativeTexts.AnnotationText == null ? null : new string(NativeTexts.AnnotationText);
            }
        }

        /// <summary>
        /// Example: NativeTexts.EventCounter at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string EventCounterString
        {
            get
            {

                return NativeTexts.EventCounter == null ? null : new string(NativeTexts.EventCounter);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.EventCounterDecrease pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string EventCounterDecreaseString
        {
            get
            {

                return NativeTexts.EventCounterDecrease == null ? null : new string(NativeTexts.EventCounterDecrease);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.EventCounterAddNumber on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string EventCounterAddNumberString
        {
            get
            {

                return NativeTexts.EventCounterAddNumber == null ? null : new string(NativeTexts.EventCounterAddNumber);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.EventCounterAddTime returns a distinct
        /// object.
        /// </summary>
        public static unsafe string EventCounterAddTimeString
        {
            get
            {

                return NativeTexts.EventCounterAddTime == null ? null : new string(NativeTexts.EventCounterAddTime);
            }
        }

        /// <summary>
        /// NativeTexts.EventCounterAddPosition pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string EventCounterAddPositionString
        {
            get
            {

                return NativeTexts.EventCounterAddPosition == null ? null : new string(NativeTexts.EventCounterAddPosition);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.EventCounterAddDistance never reach the
        /// result.
        /// </summary>
        public static unsafe string EventCounterAddDistanceString
        {
            get
            {

                return NativeTexts.EventCounterAddDistance == null ? null : new string(NativeTexts.EventCounterAddDistance);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.EventCounterAddText is a null
        /// pointer.
        /// </summary>
        public static unsafe string EventCounterAddTextString
        {
            get
            {

                return NativeTexts.EventCounterAddText == null ? null : new string(NativeTexts.EventCounterAddText);
            }
        }

        /// <summary>
        /// NativeTexts.EventCounterText is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string EventCounterTextString
        {
            get
            {

                return NativeTexts.EventCounterText == null ? null : new string(NativeTexts.EventCounterText);
            }
        }

        /// <summary>
        /// Example: NativeTexts.TimerInterval at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string TimerIntervalString
        {
            get
            {

                return NativeTexts.TimerInterval == null ? null : new string(NativeTexts.TimerInterval);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TimerActive pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TimerActiveString
        {
            get
            {

                return NativeTexts.TimerActive == null ? null : new string(NativeTexts.TimerActive);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.FishingGearType on each read; nothing is cached.
        /// </summary>
        public static unsafe string FishingGearTypeString
        {
            get
            {

                return NativeTexts.FishingGearType == null ? null : new string(NativeTexts.FishingGearType);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SensorLibraryFileName returns a distinct
        /// object.
        /// </summary>
        public static unsafe string SensorLibraryFileNameString
        {
            get
            {

                return NativeTexts.SensorLibraryFileName == null ? null : new string(NativeTexts.SensorLibraryFileName);
            }
        }

        /// <summary>
        /// NativeTexts.SensorStateXML pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string SensorStateXMLString
        {
            get
            {

                return NativeTexts.SensorStateXML == null ? null : new string(NativeTexts.SensorStateXML);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SensorStateModification never reach the
        /// result.
        /// </summary>
        public static unsafe string SensorStateModificationString
        {
            get
            {

                return NativeTexts.SensorStateModification == null ? null : new string(NativeTexts.SensorStateModification);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.AlarmModification is a null pointer.
        /// </summary>
        public static unsafe string AlarmModificationString
        {
            get
            {

                return NativeTexts.AlarmModification == null ? null : new string(NativeTexts.AlarmModification);
            }
        }

        /// <summary>
        /// NativeTexts.SensorLibraryFileXML is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string SensorLibraryFileXMLString
        {
            get
            {

                return NativeTexts.SensorLibraryFileXML == null ? null : new string(NativeTexts.SensorLibraryFileXML);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SensorValueList at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string SensorValueListString
        {
            get
            {

                return NativeTexts.SensorValueList == null ? null : new string(NativeTexts.SensorValueList);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SensorList pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SensorListString
        {
            get
            {

                return NativeTexts.SensorList == null ? null : new string(NativeTexts.SensorList);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SensorGroupType on each read; nothing is cached.
        /// </summary>
        public static unsafe string SensorGroupTypeString
        {
            get
            {

                return NativeTexts.SensorGroupType == null ? null : new string(NativeTexts.SensorGroupType);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MeasurementType returns a distinct object.
        /// </summary>
        public static unsafe string MeasurementTypeString
        {
            get
            {

                return NativeTexts.MeasurementType == null ? null : new string(NativeTexts.MeasurementType);
            }
        }

        /// <summary>
        /// NativeTexts.SensorType pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string SensorTypeString
        {
            get
            {

                return NativeTexts.SensorType == null ? null : new string(NativeTexts.SensorType);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SensorNameUser never reach the result.
        /// </summary>
        public static unsafe string SensorNameUserString
        {
            get
            {

                return NativeTexts.SensorNameUser == null ? null : new string(NativeTexts.SensorNameUser);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SensorName is a null pointer.
        /// </summary>
        public static unsafe string SensorNameString
        {
            get
            {

                return NativeTexts.SensorName == null ? null : new string(NativeTexts.SensorName);
            }
        }

        /// <summary>
        /// NativeTexts.DerivedSensorValueType is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string DerivedSensorValueTypeString
        {
            get
            {

                return NativeTexts.DerivedSensorValueType == null ? null : new string(NativeTexts.DerivedSensorValueType);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SensorNoName at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string SensorNoNameString
        {
            get
            {

                return NativeTexts.SensorNoName == null ? null : new string(NativeTexts.SensorNoName);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SensorValueNameUser pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string SensorValueNameUserString
        {
            get
            {

                return NativeTexts.SensorValueNameUser == null ? null : new string(NativeTexts.SensorValueNameUser);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SensorValueName on each read; nothing is cached.
        /// </summary>
        public static unsafe string SensorValueNameString
        {
            get
            {

                return NativeTexts.SensorValueName == null ? null : new string(NativeTexts.SensorValueName);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.HistoryFileTime returns a distinct object.
        /// </summary>
        public static unsafe string HistoryFileTimeString
        {
            get
            {

                return NativeTexts.HistoryFileTime == null ? null : new string(NativeTexts.HistoryFileTime);
            }
        }

        /// <summary>
        /// NativeTexts.MeasurementUnit pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string MeasurementUnitString
        {
            get
            {

                return NativeTexts.MeasurementUnit == null ? null : new string(NativeTexts.MeasurementUnit);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Unit never reach the result.
        /// </summary>
        public static unsafe string UnitString
        {
            get
            {

                return NativeTexts.Unit == null ? null : new string(NativeTexts.Unit);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SensorNo is a null pointer.
        /// </summary>
        public static unsafe string SensorNoString
        {
            get
            {

                return NativeTexts.SensorNo == null ? null : new string(NativeTexts.SensorNo);
            }
        }

        /// <summary>
        /// NativeTexts.SensorNumber is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SensorNumberString
        {
            get
            {

                return NativeTexts.SensorNumber == null ? null : new string(NativeTexts.SensorNumber);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SensorAlive at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string SensorAliveString
        {
            get
            {

                return NativeTexts.SensorAlive == null ? null : new string(NativeTexts.SensorAlive);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.DataUpdateRate pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string DataUpdateRateString
        {
            get
            {

                return NativeTexts.DataUpdateRate == null ? null : new string(NativeTexts.DataUpdateRate);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.MeasurementNo on each read; nothing is cached.
        /// </summary>
        public static unsafe string MeasurementNoString
        {
            get
            {

                return NativeTexts.MeasurementNo == null ? null : new string(NativeTexts.MeasurementNo);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Channel returns a distinct object.
        /// </summary>
        public static unsafe string ChannelString
        {
            get
            {

                return NativeTexts.Channel == null ? null : new string(NativeTexts.Channel);
            }
        }

        /// <summary>
        /// NativeTexts.SensorValue pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string SensorValueString
        {
            get
            {

                return NativeTexts.SensorValue == null ? null : new string(NativeTexts.SensorValue);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SensorValueNone never reach the result.
        /// </summary>
        public static unsafe string SensorValueNoneString
        {
            get
            {

                return NativeTexts.SensorValueNone == null ? null : new string(NativeTexts.SensorValueNone);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.HistoryValues is a null pointer.
        /// </summary>
        public static unsafe string HistoryValuesString
        {
            get
            {

                return NativeTexts.HistoryValues == null ? null : new string(NativeTexts.HistoryValues);
            }
        }

        /// <summary>
        /// NativeTexts.RateValue is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string RateValueString
        {
            get
            {

                return NativeTexts.RateValue == null ? null : new string(NativeTexts.RateValue);
            }
        }

        /// <summary>
        /// Example: NativeTexts.HistoryRateValues at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string HistoryRateValuesString
        {
            get
            {

                return NativeTexts.HistoryRateValues == null ? null : new string(NativeTexts.HistoryRateValues);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.StateTime pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string StateTimeString
        {
            get
            {

                return NativeTexts.StateTime == null ? null : new string(NativeTexts.StateTime);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Quality on each read; nothing is cached.
        /// </summary>
        public static unsafe string QualityString
        {
            get
            {

                return NativeTexts.Quality == null ? null : new string(NativeTexts.Quality);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.HistoryQualities returns a distinct object.
        /// </summary>
        public static unsafe string HistoryQualitiesString
        {
            get
            {

                return NativeTexts.HistoryQualities == null ? null : new string(NativeTexts.HistoryQualities);
            }
        }

        /// <summary>
        /// NativeTexts.Interference pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string InterferenceString
        {
            get
            {

                return NativeTexts.Interference == null ? null : new string(NativeTexts.Interference);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SignalLevel never reach the result.
        /// </summary>
        public static unsafe string SignalLevelString
        {
            get
            {

                return NativeTexts.SignalLevel == null ? null : new string(NativeTexts.SignalLevel);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.NoiseLevel is a null pointer.
        /// </summary>
        public static unsafe string NoiseLevelString
        {
            get
            {

                return NativeTexts.NoiseLevel == null ? null : new string(NativeTexts.NoiseLevel);
            }
        }

        /// <summary>
        /// NativeTexts.GainValue is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string GainValueString
        {
            get
            {

                return NativeTexts.GainValue == null ? null : new string(NativeTexts.GainValue);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Cable at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string CableString
        {
            get
            {

                return NativeTexts.Cable == null ? null : new string(NativeTexts.Cable);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Error pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ErrorString
        {
            get
            {

                return NativeTexts.Error == null ? null : new string(NativeTexts.Error);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Offset on each read; nothing is cached.
        /// </summary>
        public static unsafe string OffsetString
        {
            get
            {

                return NativeTexts.Offset == null ? null : new string(NativeTexts.Offset);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MaximumRange returns a distinct object.
        /// </summary>
        public static unsafe string MaximumRangeString
        {
            get
            {

                return NativeTexts.MaximumRange == null ? null : new string(NativeTexts.MaximumRange);
            }
        }

        /// <summary>
        /// NativeTexts.ReceiverDetectionThreshold pointing straight at a null character gives an
        /// empty string, not null.
        /// </summary>
        public static unsafe string ReceiverDetectionThresholdString
        {
            get
            {

                return NativeTexts.ReceiverDetectionThreshold == null ? null : new string(NativeTexts.ReceiverDetectionThreshold);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.MaxVesselSpeed never reach the result.
        /// </summary>
        public static unsafe string MaxVesselSpeedString
        {
            get
            {

                return NativeTexts.MaxVesselSpeed == null ? null : new string(NativeTexts.MaxVesselSpeed);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.AnalogFilter is a null pointer.
        /// </summary>
        public static unsafe string AnalogFilterString
        {
            get
            {

                return NativeTexts.AnalogFilter == null ? null : new string(NativeTexts.AnalogFilter);
            }
        }

        /// <summary>
        /// NativeTexts.DigitalFilter is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string DigitalFilterString
        {
            get
            {

                return NativeTexts.DigitalFilter == null ? null : new string(NativeTexts.DigitalFilter);
            }
        }

        /// <summary>
        /// Example: NativeTexts.UCVersionNumber at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string UCVersionNumberString
        {
            get
            {

                return NativeTexts.UCVersionNumber == null ? null : new string(NativeTexts.UCVersionNumber);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.DSPVersionNumber pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string DSPVersionNumberString
        {
            get
            {

                return NativeTexts.DSPVersionNumber == null ? null : new string(NativeTexts.DSPVersionNumber);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.CalibrationInitiate on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string CalibrationInitiateString
        {
            get
            {

                return NativeTexts.CalibrationInitiate == null ? null : new string(NativeTexts.CalibrationInitiate);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.FindSensorSequenceInitiate returns a distinct
        /// object.
        /// </summary>
        public static unsafe string FindSensorSequenceInitiateString
        {
            get
            {

                return NativeTexts.FindSensorSequenceInitiate == null ? null : new string(NativeTexts.FindSensorSequenceInitiate);
            }
        }

        /// <summary>
        /// NativeTexts.AGC pointing straight at a null character gives an empty string, not null.
        /// </summary>
        public static unsafe string AGCString
        {
            get
            {

                return NativeTexts.AGC == null ? null : new string(NativeTexts.AGC);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ManualGain never reach the result.
        /// </summary>
        public static unsafe string ManualGainString
        {
            get
            {

                return NativeTexts.ManualGain == null ? null : new string(NativeTexts.ManualGain);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.MultiPathFilter is a null pointer.
        /// </summary>
        public static unsafe string MultiPathFilterString
        {
            get
            {

                return NativeTexts.MultiPathFilter == null ? null : new string(NativeTexts.MultiPathFilter);
            }
        }

        /// <summary>
        /// NativeTexts.WaterType is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string WaterTypeString
        {
            get
            {

                return NativeTexts.WaterType == null ? null : new string(NativeTexts.WaterType);
            }
        }

        /// <summary>
        /// Example: NativeTexts.InterferenceFilter at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string InterferenceFilterString
        {
            get
            {

                return NativeTexts.InterferenceFilter == null ? null : new string(NativeTexts.InterferenceFilter);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.InterferenceFilterLevel pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string InterferenceFilterLevelString
        {
            get
            {

                return NativeTexts.InterferenceFilterLevel == null ? null : new string(NativeTexts.InterferenceFilterLevel);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SpectrumActive on each read; nothing is cached.
        /// </summary>
        public static unsafe string SpectrumActiveString
        {
            get
            {

                return NativeTexts.SpectrumActive == null ? null : new string(NativeTexts.SpectrumActive);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.BandWidthCode returns a distinct object.
        /// </summary>
        public static unsafe string BandWidthCodeString
        {
            get
            {

                return NativeTexts.BandWidthCode == null ? null : new string(NativeTexts.BandWidthCode);
            }
        }

        /// <summary>
        /// NativeTexts.BandWidthLow pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string BandWidthLowString
        {
            get
            {

                return NativeTexts.BandWidthLow == null ? null : new string(NativeTexts.BandWidthLow);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BandWidthHigh never reach the result.
        /// </summary>
        public static unsafe string BandWidthHighString
        {
            get
            {

                return NativeTexts.BandWidthHigh == null ? null : new string(NativeTexts.BandWidthHigh);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SpectrumPart is a null pointer.
        /// </summary>
        public static unsafe string SpectrumPartString
        {
            get
            {

                return NativeTexts.SpectrumPart == null ? null : new string(NativeTexts.SpectrumPart);
            }
        }

        /// <summary>
        /// NativeTexts.SpectrumChannelData is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string SpectrumChannelDataString
        {
            get
            {

                return NativeTexts.SpectrumChannelData == null ? null : new string(NativeTexts.SpectrumChannelData);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SensorNumber4TimeReset at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string SensorNumber4TimeResetString
        {
            get
            {

                return NativeTexts.SensorNumber4TimeReset == null ? null : new string(NativeTexts.SensorNumber4TimeReset);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SimulationLevel pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SimulationLevelString
        {
            get
            {

                return NativeTexts.SimulationLevel == null ? null : new string(NativeTexts.SimulationLevel);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.MaxRange on each read; nothing is cached.
        /// </summary>
        public static unsafe string MaxRangeString
        {
            get
            {

                return NativeTexts.MaxRange == null ? null : new string(NativeTexts.MaxRange);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MinRange returns a distinct object.
        /// </summary>
        public static unsafe string MinRangeString
        {
            get
            {

                return NativeTexts.MinRange == null ? null : new string(NativeTexts.MinRange);
            }
        }

        /// <summary>
        /// NativeTexts.RangeStep pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string RangeStepString
        {
            get
            {

                return NativeTexts.RangeStep == null ? null : new string(NativeTexts.RangeStep);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ExtSensorVal never reach the result.
        /// </summary>
        public static unsafe string ExtSensorValString
        {
            get
            {

                return NativeTexts.ExtSensorVal == null ? null : new string(NativeTexts.ExtSensorVal);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ManualValue is a null pointer.
        /// </summary>
        public static unsafe string ManualValueString
        {
            get
            {

                return NativeTexts.ManualValue == null ? null : new string(NativeTexts.ManualValue);
            }
        }

        /// <summary>
        /// NativeTexts.ExtSensorText is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ExtSensorTextString
        {
            get
            {

                return NativeTexts.ExtSensorText == null ? null : new string(NativeTexts.ExtSensorText);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ConnectionSensorIDs at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string ConnectionSensorIDsString
        {
            get
            {

                return NativeTexts.ConnectionSensorIDs == null ? null : new string(NativeTexts.ConnectionSensorIDs);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Calibration pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string CalibrationString
        {
            get
            {

                return NativeTexts.Calibration == null ? null : new string(NativeTexts.Calibration);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.LabelID on each read; nothing is cached.
        /// </summary>
        public static unsafe string LabelIDString
        {
            get
            {

                return NativeTexts.LabelID == null ? null : new string(NativeTexts.LabelID);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.AlarmLimitHi returns a distinct object.
        /// </summary>
        public static unsafe string AlarmLimitHiString
        {
            get
            {

                return NativeTexts.AlarmLimitHi == null ? null : new string(NativeTexts.AlarmLimitHi);
            }
        }

        /// <summary>
        /// NativeTexts.AlarmLimitLo pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string AlarmLimitLoString
        {
            get
            {

                return NativeTexts.AlarmLimitLo == null ? null : new string(NativeTexts.AlarmLimitLo);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.AlarmAudio never reach the result.
        /// </summary>
        public static unsafe string AlarmAudioString
        {
            get
            {

                return NativeTexts.AlarmAudio == null ? null : new string(NativeTexts.AlarmAudio);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.AlarmMessage is a null pointer.
        /// </summary>
        public static unsafe string AlarmMessageString
        {
            get
            {

                return NativeTexts.AlarmMessage == null ? null : new string(NativeTexts.AlarmMessage);
            }
        }

        /// <summary>
        /// NativeTexts.SensorViewVisible is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string SensorViewVisibleString
        {
            get
            {

                return NativeTexts.SensorViewVisible == null ? null : new string(NativeTexts.SensorViewVisible);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ManInput at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ManInputString
        {
            get
            {

                return NativeTexts.ManInput == null ? null : new string(NativeTexts.ManInput);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Formula pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string FormulaString
        {
            get
            {

                return NativeTexts.Formula == null ? null : new string(NativeTexts.Formula);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Derived on each read; nothing is cached.
        /// </summary>
        public static unsafe string DerivedString
        {
            get
            {

                return NativeTexts.Derived == null ? null : new string(NativeTexts.Derived);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.IntSensorVal returns a distinct object.
        /// </summary>
        public static unsafe string IntSensorValString
        {
            get
            {

                return NativeTexts.IntSensorVal == null ? null : new string(NativeTexts.IntSensorVal);
            }
        }

        /// <summary>
        /// NativeTexts.MaxSensors pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string MaxSensorsString
        {
            get
            {

                return NativeTexts.MaxSensors == null ? null : new string(NativeTexts.MaxSensors);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.MaxQueueSize never reach the result.
        /// </summary>
        public static unsafe string MaxQueueSizeString
        {
            get
            {

                return NativeTexts.MaxQueueSize == null ? null : new string(NativeTexts.MaxQueueSize);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.MinAvailableMemoryLimitMb is a null
        /// pointer.
        /// </summary>
        public static unsafe string MinAvailableMemoryLimitMbString
        {
            get
            {

                return NativeTexts.MinAvailableMemoryLimitMb == null ? null : new string(NativeTexts.MinAvailableMemoryLimitMb);
            }
        }

        /// <summary>
        /// NativeTexts.MaxSensorValues is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string MaxSensorValuesString
        {
            get
            {

                return NativeTexts.MaxSensorValues == null ? null : new string(NativeTexts.MaxSensorValues);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Digital at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string DigitalString
        {
            get
            {

                return NativeTexts.Digital == null ? null : new string(NativeTexts.Digital);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Analog pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string AnalogString
        {
            get
            {

                return NativeTexts.Analog == null ? null : new string(NativeTexts.Analog);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SensorDefinition on each read; nothing is cached.
        /// </summary>
        public static unsafe string SensorDefinitionString
        {
            get
            {

                return NativeTexts.SensorDefinition == null ? null : new string(NativeTexts.SensorDefinition);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.VersionXML returns a distinct object.
        /// </summary>
        public static unsafe string VersionXMLString
        {
            get
            {

                return NativeTexts.VersionXML == null ? null : new string(NativeTexts.VersionXML);
            }
        }

        /// <summary>
        /// NativeTexts.Description pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string DescriptionString
        {
            get
            {

                return NativeTexts.Description == null ? null : new string(NativeTexts.Description);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.NMEAFilterOutput never reach the result.
        /// </summary>
        public static unsafe string NMEAFilterOutputString
        {
            get
            {

                return NativeTexts.NMEAFilterOutput == null ? null : new string(NativeTexts.NMEAFilterOutput);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.CreateNewGearSensor is a null
        /// pointer.
        /// </summary>
        public static unsafe string CreateNewGearSensorString
        {
            get
            {

                return NativeTexts.CreateNewGearSensor == null ? null : new string(NativeTexts.CreateNewGearSensor);
            }
        }

        /// <summary>
        /// NativeTexts.SelectInstallationSide is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string SelectInstallationSideString
        {
            get
            {

                return NativeTexts.SelectInstallationSide == null ? null : new string(NativeTexts.SelectInstallationSide);
            }
        }

        /// <summary>
        /// Example: NativeTexts.InstallationSide at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string InstallationSideString
        {
            get
            {

                return NativeTexts.InstallationSide == null ? null : new string(NativeTexts.InstallationSide);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SSbp pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SSbpString
        {
            get
            {

                return NativeTexts.SSbp == null ? null : new string(NativeTexts.SSbp);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SSbpPtr on each read; nothing is cached.
        /// </summary>
        public static unsafe string SSbpPtrString
        {
            get
            {

                return NativeTexts.SSbpPtr == null ? null : new string(NativeTexts.SSbpPtr);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SProcessChain returns a distinct object.
        /// </summary>
        public static unsafe string SProcessChainString
        {
            get
            {

                return NativeTexts.SProcessChain == null ? null : new string(NativeTexts.SProcessChain);
            }
        }

        /// <summary>
        /// NativeTexts.SProcessChainPtr pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string SProcessChainPtrString
        {
            get
            {

                return NativeTexts.SProcessChainPtr == null ? null : new string(NativeTexts.SProcessChainPtr);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ProcessChain never reach the result.
        /// </summary>
        public static unsafe string ProcessChainString
        {
            get
            {

                return NativeTexts.ProcessChain == null ? null : new string(NativeTexts.ProcessChain);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SampleDataFunction is a null
        /// pointer.
        /// </summary>
        public static unsafe string SampleDataFunctionString
        {
            get
            {

                return NativeTexts.SampleDataFunction == null ? null : new string(NativeTexts.SampleDataFunction);
            }
        }

        /// <summary>
        /// NativeTexts.RealPart is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string RealPartString
        {
            get
            {

                return NativeTexts.RealPart == null ? null : new string(NativeTexts.RealPart);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Amplitude at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string AmplitudeString
        {
            get
            {

                return NativeTexts.Amplitude == null ? null : new string(NativeTexts.Amplitude);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ManualTVGTracking pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ManualTVGTrackingString
        {
            get
            {

                return NativeTexts.ManualTVGTracking == null ? null : new string(NativeTexts.ManualTVGTracking);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.Pr on each read; nothing is cached.
        /// </summary>
        public static unsafe string PrString
        {
            get
            {

                return NativeTexts.Pr == null ? null : new string(NativeTexts.Pr);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Sv returns a distinct object.
        /// </summary>
        public static unsafe string SvString
        {
            get
            {

                return NativeTexts.Sv == null ? null : new string(NativeTexts.Sv);
            }
        }

        /// <summary>
        /// NativeTexts.Sp pointing straight at a null character gives an empty string, not null.
        /// </summary>
        public static unsafe string SpString
        {
            get
            {

                return NativeTexts.Sp == null ? null : new string(NativeTexts.Sp);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TS never reach the result.
        /// </summary>
        public static unsafe string TSString
        {
            get
            {

                return NativeTexts.TS == null ? null : new string(NativeTexts.TS);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SpAndTS is a null pointer.
        /// </summary>
        public static unsafe string SpAndTSString
        {
            get
            {

                return NativeTexts.SpAndTS == null ? null : new string(NativeTexts.SpAndTS);
            }
        }

        /// <summary>
        /// NativeTexts.Ss is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SsString
        {
            get
            {

                return NativeTexts.Ss == null ? null : new string(NativeTexts.Ss);
            }
        }

        /// <summary>
        /// Example: NativeTexts.UserTVG at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string UserTVGString
        {
            get
            {

                return NativeTexts.UserTVG == null ? null : new string(NativeTexts.UserTVG);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TVGFunction pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TVGFunctionString
        {
            get
            {

                return NativeTexts.TVGFunction == null ? null : new string(NativeTexts.TVGFunction);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.PowerPtr on each read; nothing is cached.
        /// </summary>
        public static unsafe string PowerPtrString
        {
            get
            {

                return NativeTexts.PowerPtr == null ? null : new string(NativeTexts.PowerPtr);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.PowerData returns a distinct object.
        /// </summary>
        public static unsafe string PowerDataString
        {
            get
            {

                return NativeTexts.PowerData == null ? null : new string(NativeTexts.PowerData);
            }
        }

        /// <summary>
        /// NativeTexts.PowerPtrAndOffset pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string PowerPtrAndOffsetString
        {
            get
            {

                return NativeTexts.PowerPtrAndOffset == null ? null : new string(NativeTexts.PowerPtrAndOffset);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.AnglePtr never reach the result.
        /// </summary>
        public static unsafe string AnglePtrString
        {
            get
            {

                return NativeTexts.AnglePtr == null ? null : new string(NativeTexts.AnglePtr);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.AnglePtrAndOffset is a null pointer.
        /// </summary>
        public static unsafe string AnglePtrAndOffsetString
        {
            get
            {

                return NativeTexts.AnglePtrAndOffset == null ? null : new string(NativeTexts.AnglePtrAndOffset);
            }
        }

        /// <summary>
        /// NativeTexts.SVPtr is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string SVPtrString
        {
            get
            {

                return NativeTexts.SVPtr == null ? null : new string(NativeTexts.SVPtr);
            }
        }

        /// <summary>
        /// Example: NativeTexts.SvLinearPtr at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string SvLinearPtrString
        {
            get
            {

                return NativeTexts.SvLinearPtr == null ? null : new string(NativeTexts.SvLinearPtr);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TSPtr pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TSPtrString
        {
            get
            {

                return NativeTexts.TSPtr == null ? null : new string(NativeTexts.TSPtr);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SSPtr on each read; nothing is cached.
        /// </summary>
        public static unsafe string SSPtrString
        {
            get
            {

                return NativeTexts.SSPtr == null ? null : new string(NativeTexts.SSPtr);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SSBottomPtr returns a distinct object.
        /// </summary>
        public static unsafe string SSBottomPtrString
        {
            get
            {

                return NativeTexts.SSBottomPtr == null ? null : new string(NativeTexts.SSBottomPtr);
            }
        }

        /// <summary>
        /// NativeTexts.SSBottom pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string SSBottomString
        {
            get
            {

                return NativeTexts.SSBottom == null ? null : new string(NativeTexts.SSBottom);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TVGType never reach the result.
        /// </summary>
        public static unsafe string TVGTypeString
        {
            get
            {

                return NativeTexts.TVGType == null ? null : new string(NativeTexts.TVGType);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TVG20Ptr is a null pointer.
        /// </summary>
        public static unsafe string TVG20PtrString
        {
            get
            {

                return NativeTexts.TVG20Ptr == null ? null : new string(NativeTexts.TVG20Ptr);
            }
        }

        /// <summary>
        /// NativeTexts.TVG40 is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string TVG40String
        {
            get
            {

                return NativeTexts.TVG40 == null ? null : new string(NativeTexts.TVG40);
            }
        }

        /// <summary>
        /// Example: NativeTexts.TVG20 at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string TVG20String
        {
            get
            {

                return NativeTexts.TVG20 == null ? null : new string(NativeTexts.TVG20);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TVG40Ptr pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TVG40PtrString
        {
            get
            {

                return NativeTexts.TVG40Ptr == null ? null : new string(NativeTexts.TVG40Ptr);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SvTVGFunction on each read; nothing is cached.
        /// </summary>
        public static unsafe string SvTVGFunctionString
        {
            get
            {

                return NativeTexts.SvTVGFunction == null ? null : new string(NativeTexts.SvTVGFunction);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.XBeamCompensationPtr returns a distinct
        /// object.
        /// </summary>
        public static unsafe string XBeamCompensationPtrString
        {
            get
            {

                return NativeTexts.XBeamCompensationPtr == null ? null : new string(NativeTexts.XBeamCompensationPtr);
            }
        }

        /// <summary>
        /// NativeTexts.YBeamCompensationPtr pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string YBeamCompensationPtrString
        {
            get
            {

                return NativeTexts.YBeamCompensationPtr == null ? null : new string(NativeTexts.YBeamCompensationPtr);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ComplexVoltagePtr never reach the result.
        /// </summary>
        public static unsafe string ComplexVoltagePtrString
        {
            get
            {

                return NativeTexts.ComplexVoltagePtr == null ? null : new string(NativeTexts.ComplexVoltagePtr);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.MaxPowerSamples is a null pointer.
        /// </summary>
        public static unsafe string MaxPowerSamplesString
        {
            get
            {

                return NativeTexts.MaxPowerSamples == null ? null : new string(NativeTexts.MaxPowerSamples);
            }
        }

        /// <summary>
        /// NativeTexts.BottomDepth is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string BottomDepthString
        {
            get
            {

                return NativeTexts.BottomDepth == null ? null : new string(NativeTexts.BottomDepth);
            }
        }

        /// <summary>
        /// Example: NativeTexts.BottomDepthQuery at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string BottomDepthQueryString
        {
            get
            {

                return NativeTexts.BottomDepthQuery == null ? null : new string(NativeTexts.BottomDepthQuery);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.BottomReflectivity pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string BottomReflectivityString
        {
            get
            {

                return NativeTexts.BottomReflectivity == null ? null : new string(NativeTexts.BottomReflectivity);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.BottomQuality on each read; nothing is cached.
        /// </summary>
        public static unsafe string BottomQualityString
        {
            get
            {

                return NativeTexts.BottomQuality == null ? null : new string(NativeTexts.BottomQuality);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MaxPingRange returns a distinct object.
        /// </summary>
        public static unsafe string MaxPingRangeString
        {
            get
            {

                return NativeTexts.MaxPingRange == null ? null : new string(NativeTexts.MaxPingRange);
            }
        }

        /// <summary>
        /// NativeTexts.ScatterPtr pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string ScatterPtrString
        {
            get
            {

                return NativeTexts.ScatterPtr == null ? null : new string(NativeTexts.ScatterPtr);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ScatterLinearPtr never reach the result.
        /// </summary>
        public static unsafe string ScatterLinearPtrString
        {
            get
            {

                return NativeTexts.ScatterLinearPtr == null ? null : new string(NativeTexts.ScatterLinearPtr);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TSConst is a null pointer.
        /// </summary>
        public static unsafe string TSConstString
        {
            get
            {

                return NativeTexts.TSConst == null ? null : new string(NativeTexts.TSConst);
            }
        }

        /// <summary>
        /// NativeTexts.RequestIUnknownProcessingMgr is read at call time, so later changes show on
        /// the next read.
        /// </summary>
        public static unsafe string RequestIUnknownProcessingMgrString
        {
            get
            {

                return NativeTexts.RequestIUnknownProcessingMgr == null ? null : new string(NativeTexts.RequestIUnknownProcessingMgr);
            }
        }

        /// <summary>
        /// Example: NativeTexts.RequestRangeLower at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string RequestRangeLowerString
        {
            get
            {

                return NativeTexts.RequestRangeLower == null ? null : new string(NativeTexts.RequestRangeLower);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.LowerDetectorLimit pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string LowerDetectorLimitString
        {
            get
            {

                return NativeTexts.LowerDetectorLimit == null ? null : new string(NativeTexts.LowerDetectorLimit);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.UpperDetectorLimit on each read; nothing is cached.
        /// </summary>
        public static unsafe string UpperDetectorLimitString
        {
            get
            {

                return NativeTexts.UpperDetectorLimit == null ? null : new string(NativeTexts.UpperDetectorLimit);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.BottomBackstep returns a distinct object.
        /// </summary>
        public static unsafe string BottomBackstepString
        {
            get
            {

                return NativeTexts.BottomBackstep == null ? null : new string(NativeTexts.BottomBackstep);
            }
        }

        /// <summary>
        /// NativeTexts.DebugPowerAngleRequest pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string DebugPowerAngleRequestString
        {
            get
            {

                return NativeTexts.DebugPowerAngleRequest == null ? null : new string(NativeTexts.DebugPowerAngleRequest);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.DebugPower never reach the result.
        /// </summary>
        public static unsafe string DebugPowerString
        {
            get
            {

                return NativeTexts.DebugPower == null ? null : new string(NativeTexts.DebugPower);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.DebugAngleAlongship is a null
        /// pointer.
        /// </summary>
        public static unsafe string DebugAngleAlongshipString
        {
            get
            {

                return NativeTexts.DebugAngleAlongship == null ? null : new string(NativeTexts.DebugAngleAlongship);
            }
        }

        /// <summary>
        /// NativeTexts.DebugAngleAthwartship is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string DebugAngleAthwartshipString
        {
            get
            {

                return NativeTexts.DebugAngleAthwartship == null ? null : new string(NativeTexts.DebugAngleAthwartship);
            }
        }

        /// <summary>
        /// Example: NativeTexts.TransducerDepth at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string TransducerDepthString
        {
            get
            {

                return NativeTexts.TransducerDepth == null ? null : new string(NativeTexts.TransducerDepth);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ChannelID pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ChannelIDString
        {
            get
            {

                return NativeTexts.ChannelID == null ? null : new string(NativeTexts.ChannelID);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ChannelID1 on each read; nothing is cached.
        /// </summary>
        public static unsafe string ChannelID1String
        {
            get
            {

                return NativeTexts.ChannelID1 == null ? null : new string(NativeTexts.ChannelID1);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ChannelID2 returns a distinct object.
        /// </summary>
        public static unsafe string ChannelID2String
        {
            get
            {

                return NativeTexts.ChannelID2 == null ? null : new string(NativeTexts.ChannelID2);
            }
        }

        /// <summary>
        /// NativeTexts.Sampledata pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string SampledataString
        {
            get
            {

                return NativeTexts.Sampledata == null ? null : new string(NativeTexts.Sampledata);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Echogram never reach the result.
        /// </summary>
        public static unsafe string EchogramString
        {
            get
            {

                return NativeTexts.Echogram == null ? null : new string(NativeTexts.Echogram);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.UpdateEchogramParameters is a null
        /// pointer.
        /// </summary>
        public static unsafe string UpdateEchogramParametersString
        {
            get
            {

                return NativeTexts.UpdateEchogramParameters == null ? null : new string(NativeTexts.UpdateEchogramParameters);
            }
        }

        /// <summary>
        /// NativeTexts.TargetsEchogram is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string TargetsEchogramString
        {
            get
            {

                return NativeTexts.TargetsEchogram == null ? null : new string(NativeTexts.TargetsEchogram);
            }
        }

        /// <summary>
        /// Example: NativeTexts.CombiEchogram at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string CombiEchogramString
        {
            get
            {

                return NativeTexts.CombiEchogram == null ? null : new string(NativeTexts.CombiEchogram);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TSDetection pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TSDetectionString
        {
            get
            {

                return NativeTexts.TSDetection == null ? null : new string(NativeTexts.TSDetection);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TSDetectionChirp on each read; nothing is cached.
        /// </summary>
        public static unsafe string TSDetectionChirpString
        {
            get
            {

                return NativeTexts.TSDetectionChirp == null ? null : new string(NativeTexts.TSDetectionChirp);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.NoiseSpectrum returns a distinct object.
        /// </summary>
        public static unsafe string NoiseSpectrumString
        {
            get
            {

                return NativeTexts.NoiseSpectrum == null ? null : new string(NativeTexts.NoiseSpectrum);
            }
        }

        /// <summary>
        /// NativeTexts.TargetsIntegration pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string TargetsIntegrationString
        {
            get
            {

                return NativeTexts.TargetsIntegration == null ? null : new string(NativeTexts.TargetsIntegration);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Integration never reach the result.
        /// </summary>
        public static unsafe string IntegrationString
        {
            get
            {

                return NativeTexts.Integration == null ? null : new string(NativeTexts.Integration);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.IntegrationChirp is a null pointer.
        /// </summary>
        public static unsafe string IntegrationChirpString
        {
            get
            {

                return NativeTexts.IntegrationChirp == null ? null : new string(NativeTexts.IntegrationChirp);
            }
        }

        /// <summary>
        /// NativeTexts.IntegratorType is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string IntegratorTypeString
        {
            get
            {

                return NativeTexts.IntegratorType == null ? null : new string(NativeTexts.IntegratorType);
            }
        }

        /// <summary>
        /// Example: NativeTexts.CalculatedLayerLower at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string CalculatedLayerLowerString
        {
            get
            {

                return NativeTexts.CalculatedLayerLower == null ? null : new string(NativeTexts.CalculatedLayerLower);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.CalculatedLayerUpper pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string CalculatedLayerUpperString
        {
            get
            {

                return NativeTexts.CalculatedLayerUpper == null ? null : new string(NativeTexts.CalculatedLayerUpper);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.UpdateIntegratorParameters on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string UpdateIntegratorParametersString
        {
            get
            {

                return NativeTexts.UpdateIntegratorParameters == null ? null : new string(NativeTexts.UpdateIntegratorParameters);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.RequestIntegrator returns a distinct object.
        /// </summary>
        public static unsafe string RequestIntegratorString
        {
            get
            {

                return NativeTexts.RequestIntegrator == null ? null : new string(NativeTexts.RequestIntegrator);
            }
        }

        /// <summary>
        /// NativeTexts.Bottomdetection pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string BottomdetectionString
        {
            get
            {

                return NativeTexts.Bottomdetection == null ? null : new string(NativeTexts.Bottomdetection);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Surface never reach the result.
        /// </summary>
        public static unsafe string SurfaceString
        {
            get
            {

                return NativeTexts.Surface == null ? null : new string(NativeTexts.Surface);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Range is a null pointer.
        /// </summary>
        public static unsafe string RangeString
        {
            get
            {

                return NativeTexts.Range == null ? null : new string(NativeTexts.Range);
            }
        }

        /// <summary>
        /// NativeTexts.RangeStart is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string RangeStartString
        {
            get
            {

                return NativeTexts.RangeStart == null ? null : new string(NativeTexts.RangeStart);
            }
        }

        /// <summary>
        /// Example: NativeTexts.RangeAfterTarget at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string RangeAfterTargetString
        {
            get
            {

                return NativeTexts.RangeAfterTarget == null ? null : new string(NativeTexts.RangeAfterTarget);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.RangeBeforeTarget pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string RangeBeforeTargetString
        {
            get
            {

                return NativeTexts.RangeBeforeTarget == null ? null : new string(NativeTexts.RangeBeforeTarget);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.AutoRange on each read; nothing is cached.
        /// </summary>
        public static unsafe string AutoRangeString
        {
            get
            {

                return NativeTexts.AutoRange == null ? null : new string(NativeTexts.AutoRange);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.AutoRangeStart returns a distinct object.
        /// </summary>
        public static unsafe string AutoRangeStartString
        {
            get
            {

                return NativeTexts.AutoRangeStart == null ? null : new string(NativeTexts.AutoRangeStart);
            }
        }

        /// <summary>
        /// NativeTexts.ScatterType pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string ScatterTypeString
        {
            get
            {

                return NativeTexts.ScatterType == null ? null : new string(NativeTexts.ScatterType);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BottomTVGType never reach the result.
        /// </summary>
        public static unsafe string BottomTVGTypeString
        {
            get
            {

                return NativeTexts.BottomTVGType == null ? null : new string(NativeTexts.BottomTVGType);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.EchogramType is a null pointer.
        /// </summary>
        public static unsafe string EchogramTypeString
        {
            get
            {

                return NativeTexts.EchogramType == null ? null : new string(NativeTexts.EchogramType);
            }
        }

        /// <summary>
        /// NativeTexts.EchogramHeave is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string EchogramHeaveString
        {
            get
            {

                return NativeTexts.EchogramHeave == null ? null : new string(NativeTexts.EchogramHeave);
            }
        }

        /// <summary>
        /// Example: NativeTexts.EchogramTransducerDepth at X, Y, null gives the two-character
        /// string XY.
        /// </summary>
        public static unsafe string EchogramTransducerDepthString
        {
            get
            {

                return NativeTexts.EchogramTransducerDepth == null ? null : new string(NativeTexts.EchogramTransducerDepth);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.EchogramPingFilterState pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string EchogramPingFilterStateString
        {
            get
            {

                return NativeTexts.EchogramPingFilterState == null ? null : new string(NativeTexts.EchogramPingFilterState);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.EchogramMinPixelValue on each read; nothing is
        /// cached.
        /// </summary>
        public static unsafe string EchogramMinPixelValueString
        {
            get
            {

                return NativeTexts.EchogramMinPixelValue == null ? null : new string(NativeTexts.EchogramMinPixelValue);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.RequestEchogram returns a distinct object.
        /// </summary>
        public static unsafe string RequestEchogramString
        {
            get
            {

                return NativeTexts.RequestEchogram == null ? null : new string(NativeTexts.RequestEchogram);
            }
        }

        /// <summary>
        /// NativeTexts.EchogramDelay pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string EchogramDelayString
        {
            get
            {

                return NativeTexts.EchogramDelay == null ? null : new string(NativeTexts.EchogramDelay);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SampleDataHeave never reach the result.
        /// </summary>
        public static unsafe string SampleDataHeaveString
        {
            get
            {

                return NativeTexts.SampleDataHeave == null ? null : new string(NativeTexts.SampleDataHeave);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.SampleDataTransducerDepth is a null
        /// pointer.
        /// </summary>
        public static unsafe string SampleDataTransducerDepthString
        {
            get
            {

                return NativeTexts.SampleDataTransducerDepth == null ? null : new string(NativeTexts.SampleDataTransducerDepth);
            }
        }

        /// <summary>
        /// NativeTexts.SampleDataDelay is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string SampleDataDelayString
        {
            get
            {

                return NativeTexts.SampleDataDelay == null ? null : new string(NativeTexts.SampleDataDelay);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Bottom at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string BottomString
        {
            get
            {

                return NativeTexts.Bottom == null ? null : new string(NativeTexts.Bottom);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Trawl pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TrawlString
        {
            get
            {

                return NativeTexts.Trawl == null ? null : new string(NativeTexts.Trawl);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.State on each read; nothing is cached.
        /// </summary>
        public static unsafe string StateString
        {
            get
            {

                return NativeTexts.State == null ? null : new string(NativeTexts.State);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Start returns a distinct object.
        /// </summary>
        public static unsafe string StartString
        {
            get
            {

                return NativeTexts.Start == null ? null : new string(NativeTexts.Start);
            }
        }

        /// <summary>
        /// NativeTexts.Stop pointing straight at a null character gives an empty string, not null.
        /// </summary>
        public static unsafe string StopString
        {
            get
            {

                return NativeTexts.Stop == null ? null : new string(NativeTexts.Stop);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Update never reach the result.
        /// </summary>
        public static unsafe string UpdateString
        {
            get
            {

                return NativeTexts.Update == null ? null : new string(NativeTexts.Update);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.UpdatePing is a null pointer.
        /// </summary>
        public static unsafe string UpdatePingString
        {
            get
            {

                return NativeTexts.UpdatePing == null ? null : new string(NativeTexts.UpdatePing);
            }
        }

        /// <summary>
        /// NativeTexts.UpdateAccumulate is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string UpdateAccumulateString
        {
            get
            {

                return NativeTexts.UpdateAccumulate == null ? null : new string(NativeTexts.UpdateAccumulate);
            }
        }

        /// <summary>
        /// Example: NativeTexts.UpdateLastPing at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string UpdateLastPingString
        {
            get
            {

                return NativeTexts.UpdateLastPing == null ? null : new string(NativeTexts.UpdateLastPing);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.BiomassScaleFactor pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string BiomassScaleFactorString
        {
            get
            {

                return NativeTexts.BiomassScaleFactor == null ? null : new string(NativeTexts.BiomassScaleFactor);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.DepthMarkerEnabled on each read; nothing is cached.
        /// </summary>
        public static unsafe string DepthMarkerEnabledString
        {
            get
            {

                return NativeTexts.DepthMarkerEnabled == null ? null : new string(NativeTexts.DepthMarkerEnabled);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.OtherViewDisplay returns a distinct object.
        /// </summary>
        public static unsafe string OtherViewDisplayString
        {
            get
            {

                return NativeTexts.OtherViewDisplay == null ? null : new string(NativeTexts.OtherViewDisplay);
            }
        }

        /// <summary>
        /// NativeTexts.RangeScaleActive pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string RangeScaleActiveString
        {
            get
            {

                return NativeTexts.RangeScaleActive == null ? null : new string(NativeTexts.RangeScaleActive);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.RangeScaleNumber never reach the result.
        /// </summary>
        public static unsafe string RangeScaleNumberString
        {
            get
            {

                return NativeTexts.RangeScaleNumber == null ? null : new string(NativeTexts.RangeScaleNumber);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.AnnotationDisplay is a null pointer.
        /// </summary>
        public static unsafe string AnnotationDisplayString
        {
            get
            {

                return NativeTexts.AnnotationDisplay == null ? null : new string(NativeTexts.AnnotationDisplay);
            }
        }

        /// <summary>
        /// NativeTexts.TrawlDisplay is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string TrawlDisplayString
        {
            get
            {

                return NativeTexts.TrawlDisplay == null ? null : new string(NativeTexts.TrawlDisplay);
            }
        }

        /// <summary>
        /// Example: NativeTexts.LayerType at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string LayerTypeString
        {
            get
            {

                return NativeTexts.LayerType == null ? null : new string(NativeTexts.LayerType);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Pelagic pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string PelagicString
        {
            get
            {

                return NativeTexts.Pelagic == null ? null : new string(NativeTexts.Pelagic);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SideScan on each read; nothing is cached.
        /// </summary>
        public static unsafe string SideScanString
        {
            get
            {

                return NativeTexts.SideScan == null ? null : new string(NativeTexts.SideScan);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.SideScanSide returns a distinct object.
        /// </summary>
        public static unsafe string SideScanSideString
        {
            get
            {

                return NativeTexts.SideScanSide == null ? null : new string(NativeTexts.SideScanSide);
            }
        }

        /// <summary>
        /// NativeTexts.Margin pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string MarginString
        {
            get
            {

                return NativeTexts.Margin == null ? null : new string(NativeTexts.Margin);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.SvThreshold never reach the result.
        /// </summary>
        public static unsafe string SvThresholdString
        {
            get
            {

                return NativeTexts.SvThreshold == null ? null : new string(NativeTexts.SvThreshold);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.ThresholdIndex is a null pointer.
        /// </summary>
        public static unsafe string ThresholdIndexString
        {
            get
            {

                return NativeTexts.ThresholdIndex == null ? null : new string(NativeTexts.ThresholdIndex);
            }
        }

        /// <summary>
        /// NativeTexts.Normal is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string NormalString
        {
            get
            {

                return NativeTexts.Normal == null ? null : new string(NativeTexts.Normal);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ParameterType at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ParameterTypeString
        {
            get
            {

                return NativeTexts.ParameterType == null ? null : new string(NativeTexts.ParameterType);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.SampleDataType pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string SampleDataTypeString
        {
            get
            {

                return NativeTexts.SampleDataType == null ? null : new string(NativeTexts.SampleDataType);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.MinTSValue on each read; nothing is cached.
        /// </summary>
        public static unsafe string MinTSValueString
        {
            get
            {

                return NativeTexts.MinTSValue == null ? null : new string(NativeTexts.MinTSValue);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.MinEchoLength returns a distinct object.
        /// </summary>
        public static unsafe string MinEchoLengthString
        {
            get
            {

                return NativeTexts.MinEchoLength == null ? null : new string(NativeTexts.MinEchoLength);
            }
        }

        /// <summary>
        /// NativeTexts.MaxEchoLength pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string MaxEchoLengthString
        {
            get
            {

                return NativeTexts.MaxEchoLength == null ? null : new string(NativeTexts.MaxEchoLength);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.MaxGainCompensation never reach the
        /// result.
        /// </summary>
        public static unsafe string MaxGainCompensationString
        {
            get
            {

                return NativeTexts.MaxGainCompensation == null ? null : new string(NativeTexts.MaxGainCompensation);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.MaxPhaseDeviation is a null pointer.
        /// </summary>
        public static unsafe string MaxPhaseDeviationString
        {
            get
            {

                return NativeTexts.MaxPhaseDeviation == null ? null : new string(NativeTexts.MaxPhaseDeviation);
            }
        }

        /// <summary>
        /// NativeTexts.MaxSweepPhaseDeviation is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string MaxSweepPhaseDeviationString
        {
            get
            {

                return NativeTexts.MaxSweepPhaseDeviation == null ? null : new string(NativeTexts.MaxSweepPhaseDeviation);
            }
        }

        /// <summary>
        /// Example: NativeTexts.MinSpacing at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string MinSpacingString
        {
            get
            {

                return NativeTexts.MinSpacing == null ? null : new string(NativeTexts.MinSpacing);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Parameter pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string ParameterString
        {
            get
            {

                return NativeTexts.Parameter == null ? null : new string(NativeTexts.Parameter);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.PixelCount on each read; nothing is cached.
        /// </summary>
        public static unsafe string PixelCountString
        {
            get
            {

                return NativeTexts.PixelCount == null ? null : new string(NativeTexts.PixelCount);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.NoiseEstimate returns a distinct object.
        /// </summary>
        public static unsafe string NoiseEstimateString
        {
            get
            {

                return NativeTexts.NoiseEstimate == null ? null : new string(NativeTexts.NoiseEstimate);
            }
        }

        /// <summary>
        /// NativeTexts.EquivalentAmbientNoiseEstimate pointing straight at a null character gives
        /// an empty string, not null.
        /// </summary>
        public static unsafe string EquivalentAmbientNoiseEstimateString
        {
            get
            {

                return NativeTexts.EquivalentAmbientNoiseEstimate == null ? null : new string(NativeTexts.EquivalentAmbientNoiseEstimate);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ChannelProcessingCommon never reach the
        /// result.
        /// </summary>
        public static unsafe string ChannelProcessingCommonString
        {
            get
            {

                return NativeTexts.ChannelProcessingCommon == null ? null : new string(NativeTexts.ChannelProcessingCommon);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.BottomGain is a null pointer.
        /// </summary>
        public static unsafe string BottomGainString
        {
            get
            {

                return NativeTexts.BottomGain == null ? null : new string(NativeTexts.BottomGain);
            }
        }

        /// <summary>
        /// NativeTexts.WBTCwMatchFilter is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string WBTCwMatchFilterString
        {
            get
            {

                return NativeTexts.WBTCwMatchFilter == null ? null : new string(NativeTexts.WBTCwMatchFilter);
            }
        }

        /// <summary>
        /// Example: NativeTexts.EstimatedSystemDelay at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string EstimatedSystemDelayString
        {
            get
            {

                return NativeTexts.EstimatedSystemDelay == null ? null : new string(NativeTexts.EstimatedSystemDelay);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ChannelIndependent pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string ChannelIndependentString
        {
            get
            {

                return NativeTexts.ChannelIndependent == null ? null : new string(NativeTexts.ChannelIndependent);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.PingInfo on each read; nothing is cached.
        /// </summary>
        public static unsafe string PingInfoString
        {
            get
            {

                return NativeTexts.PingInfo == null ? null : new string(NativeTexts.PingInfo);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ConfigurationData returns a distinct object.
        /// </summary>
        public static unsafe string ConfigurationDataString
        {
            get
            {

                return NativeTexts.ConfigurationData == null ? null : new string(NativeTexts.ConfigurationData);
            }
        }

        /// <summary>
        /// NativeTexts.ExpansionType pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string ExpansionTypeString
        {
            get
            {

                return NativeTexts.ExpansionType == null ? null : new string(NativeTexts.ExpansionType);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.Interpolation never reach the result.
        /// </summary>
        public static unsafe string InterpolationString
        {
            get
            {

                return NativeTexts.Interpolation == null ? null : new string(NativeTexts.Interpolation);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Copy is a null pointer.
        /// </summary>
        public static unsafe string CopyString
        {
            get
            {

                return NativeTexts.Copy == null ? null : new string(NativeTexts.Copy);
            }
        }

        /// <summary>
        /// NativeTexts.CompressionType is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string CompressionTypeString
        {
            get
            {

                return NativeTexts.CompressionType == null ? null : new string(NativeTexts.CompressionType);
            }
        }

        /// <summary>
        /// Example: NativeTexts.Mean at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string MeanString
        {
            get
            {

                return NativeTexts.Mean == null ? null : new string(NativeTexts.Mean);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.Peak pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string PeakString
        {
            get
            {

                return NativeTexts.Peak == null ? null : new string(NativeTexts.Peak);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ChannelCount on each read; nothing is cached.
        /// </summary>
        public static unsafe string ChannelCountString
        {
            get
            {

                return NativeTexts.ChannelCount == null ? null : new string(NativeTexts.ChannelCount);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.OperationMode returns a distinct object.
        /// </summary>
        public static unsafe string OperationModeString
        {
            get
            {

                return NativeTexts.OperationMode == null ? null : new string(NativeTexts.OperationMode);
            }
        }

        /// <summary>
        /// NativeTexts.MainOperation pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string MainOperationString
        {
            get
            {

                return NativeTexts.MainOperation == null ? null : new string(NativeTexts.MainOperation);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.ActiveDataSource never reach the result.
        /// </summary>
        public static unsafe string ActiveDataSourceString
        {
            get
            {

                return NativeTexts.ActiveDataSource == null ? null : new string(NativeTexts.ActiveDataSource);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.DisplayedDistance is a null pointer.
        /// </summary>
        public static unsafe string DisplayedDistanceString
        {
            get
            {

                return NativeTexts.DisplayedDistance == null ? null : new string(NativeTexts.DisplayedDistance);
            }
        }

        /// <summary>
        /// NativeTexts.RegionManager is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string RegionManagerString
        {
            get
            {

                return NativeTexts.RegionManager == null ? null : new string(NativeTexts.RegionManager);
            }
        }

        /// <summary>
        /// Example: NativeTexts.RegionChange at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string RegionChangeString
        {
            get
            {

                return NativeTexts.RegionChange == null ? null : new string(NativeTexts.RegionChange);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.RegionListChange pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string RegionListChangeString
        {
            get
            {

                return NativeTexts.RegionListChange == null ? null : new string(NativeTexts.RegionListChange);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.BusyFlag on each read; nothing is cached.
        /// </summary>
        public static unsafe string BusyFlagString
        {
            get
            {

                return NativeTexts.BusyFlag == null ? null : new string(NativeTexts.BusyFlag);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ModifiedBottom returns a distinct object.
        /// </summary>
        public static unsafe string ModifiedBottomString
        {
            get
            {

                return NativeTexts.ModifiedBottom == null ? null : new string(NativeTexts.ModifiedBottom);
            }
        }

        /// <summary>
        /// NativeTexts.TsParamChanged pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string TsParamChangedString
        {
            get
            {

                return NativeTexts.TsParamChanged == null ? null : new string(NativeTexts.TsParamChanged);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.DefaultBottomLayer never reach the result.
        /// </summary>
        public static unsafe string DefaultBottomLayerString
        {
            get
            {

                return NativeTexts.DefaultBottomLayer == null ? null : new string(NativeTexts.DefaultBottomLayer);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.DefaultBottomLayerThickness is a
        /// null pointer.
        /// </summary>
        public static unsafe string DefaultBottomLayerThicknessString
        {
            get
            {

                return NativeTexts.DefaultBottomLayerThickness == null ? null : new string(NativeTexts.DefaultBottomLayerThickness);
            }
        }

        /// <summary>
        /// NativeTexts.BubbleLayerThickness is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string BubbleLayerThicknessString
        {
            get
            {

                return NativeTexts.BubbleLayerThickness == null ? null : new string(NativeTexts.BubbleLayerThickness);
            }
        }

        /// <summary>
        /// Example: NativeTexts.LineIntegrationDisplay at X, Y, null gives the two-character string
        /// XY.
        /// </summary>
        public static unsafe string LineIntegrationDisplayString
        {
            get
            {

                return NativeTexts.LineIntegrationDisplay == null ? null : new string(NativeTexts.LineIntegrationDisplay);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.BubbleCorrection pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string BubbleCorrectionString
        {
            get
            {

                return NativeTexts.BubbleCorrection == null ? null : new string(NativeTexts.BubbleCorrection);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.EchoDistribution on each read; nothing is cached.
        /// </summary>
        public static unsafe string EchoDistributionString
        {
            get
            {

                return NativeTexts.EchoDistribution == null ? null : new string(NativeTexts.EchoDistribution);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.ThresholdCurve returns a distinct object.
        /// </summary>
        public static unsafe string ThresholdCurveString
        {
            get
            {

                return NativeTexts.ThresholdCurve == null ? null : new string(NativeTexts.ThresholdCurve);
            }
        }

        /// <summary>
        /// NativeTexts.TraceSubscriber pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string TraceSubscriberString
        {
            get
            {

                return NativeTexts.TraceSubscriber == null ? null : new string(NativeTexts.TraceSubscriber);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TraceSubscriberId never reach the result.
        /// </summary>
        public static unsafe string TraceSubscriberIdString
        {
            get
            {

                return NativeTexts.TraceSubscriberId == null ? null : new string(NativeTexts.TraceSubscriberId);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.UndoEdit is a null pointer.
        /// </summary>
        public static unsafe string UndoEditString
        {
            get
            {

                return NativeTexts.UndoEdit == null ? null : new string(NativeTexts.UndoEdit);
            }
        }

        /// <summary>
        /// NativeTexts.ModifyButton is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string ModifyButtonString
        {
            get
            {

                return NativeTexts.ModifyButton == null ? null : new string(NativeTexts.ModifyButton);
            }
        }

        /// <summary>
        /// Example: NativeTexts.NewSchool at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string NewSchoolString
        {
            get
            {

                return NativeTexts.NewSchool == null ? null : new string(NativeTexts.NewSchool);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.NewLayer pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string NewLayerString
        {
            get
            {

                return NativeTexts.NewLayer == null ? null : new string(NativeTexts.NewLayer);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ViewBiomass on each read; nothing is cached.
        /// </summary>
        public static unsafe string ViewBiomassString
        {
            get
            {

                return NativeTexts.ViewBiomass == null ? null : new string(NativeTexts.ViewBiomass);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.Region returns a distinct object.
        /// </summary>
        public static unsafe string RegionString
        {
            get
            {

                return NativeTexts.Region == null ? null : new string(NativeTexts.Region);
            }
        }

        /// <summary>
        /// NativeTexts.TickStatus pointing straight at a null character gives an empty string, not
        /// null.
        /// </summary>
        public static unsafe string TickStatusString
        {
            get
            {

                return NativeTexts.TickStatus == null ? null : new string(NativeTexts.TickStatus);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.TickPingNumber never reach the result.
        /// </summary>
        public static unsafe string TickPingNumberString
        {
            get
            {

                return NativeTexts.TickPingNumber == null ? null : new string(NativeTexts.TickPingNumber);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TickTimeNumber is a null pointer.
        /// </summary>
        public static unsafe string TickTimeNumberString
        {
            get
            {

                return NativeTexts.TickTimeNumber == null ? null : new string(NativeTexts.TickTimeNumber);
            }
        }

        /// <summary>
        /// NativeTexts.TickDistanceNumber is read at call time, so later changes show on the next
        /// read.
        /// </summary>
        public static unsafe string TickDistanceNumberString
        {
            get
            {

                return NativeTexts.TickDistanceNumber == null ? null : new string(NativeTexts.TickDistanceNumber);
            }
        }

        /// <summary>
        /// Example: NativeTexts.BottomLine at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string BottomLineString
        {
            get
            {

                return NativeTexts.BottomLine == null ? null : new string(NativeTexts.BottomLine);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.VerticalScale pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string VerticalScaleString
        {
            get
            {

                return NativeTexts.VerticalScale == null ? null : new string(NativeTexts.VerticalScale);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.TrawlLines on each read; nothing is cached.
        /// </summary>
        public static unsafe string TrawlLinesString
        {
            get
            {

                return NativeTexts.TrawlLines == null ? null : new string(NativeTexts.TrawlLines);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.BottomLineMargin returns a distinct object.
        /// </summary>
        public static unsafe string BottomLineMarginString
        {
            get
            {

                return NativeTexts.BottomLineMargin == null ? null : new string(NativeTexts.BottomLineMargin);
            }
        }

        /// <summary>
        /// NativeTexts.BottomLineClear pointing straight at a null character gives an empty string,
        /// not null.
        /// </summary>
        public static unsafe string BottomLineClearString
        {
            get
            {

                return NativeTexts.BottomLineClear == null ? null : new string(NativeTexts.BottomLineClear);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.PageDistanceSpan never reach the result.
        /// </summary>
        public static unsafe string PageDistanceSpanString
        {
            get
            {

                return NativeTexts.PageDistanceSpan == null ? null : new string(NativeTexts.PageDistanceSpan);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.TSHistogramPercent is a null
        /// pointer.
        /// </summary>
        public static unsafe string TSHistogramPercentString
        {
            get
            {

                return NativeTexts.TSHistogramPercent == null ? null : new string(NativeTexts.TSHistogramPercent);
            }
        }

        /// <summary>
        /// NativeTexts.TSHistogramResolution is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string TSHistogramResolutionString
        {
            get
            {

                return NativeTexts.TSHistogramResolution == null ? null : new string(NativeTexts.TSHistogramResolution);
            }
        }

        /// <summary>
        /// Example: NativeTexts.TSUpperLimit at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string TSUpperLimitString
        {
            get
            {

                return NativeTexts.TSUpperLimit == null ? null : new string(NativeTexts.TSUpperLimit);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.TSLowerLimit pointer; else a copy up to its terminator.
        /// </summary>
        public static unsafe string TSLowerLimitString
        {
            get
            {

                return NativeTexts.TSLowerLimit == null ? null : new string(NativeTexts.TSLowerLimit);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.SingleTargets on each read; nothing is cached.
        /// </summary>
        public static unsafe string SingleTargetsString
        {
            get
            {

                return NativeTexts.SingleTargets == null ? null : new string(NativeTexts.SingleTargets);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.HeaveSlant returns a distinct object.
        /// </summary>
        public static unsafe string HeaveSlantString
        {
            get
            {

                return NativeTexts.HeaveSlant == null ? null : new string(NativeTexts.HeaveSlant);
            }
        }

        /// <summary>
        /// NativeTexts.TransducerDepthSlant pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string TransducerDepthSlantString
        {
            get
            {

                return NativeTexts.TransducerDepthSlant == null ? null : new string(NativeTexts.TransducerDepthSlant);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.WBTMaxFrequencyPhaseStepDeviation never
        /// reach the result.
        /// </summary>
        public static unsafe string WBTMaxFrequencyPhaseStepDeviationString
        {
            get
            {

                return NativeTexts.WBTMaxFrequencyPhaseStepDeviation == null ? null : new string(NativeTexts.WBTMaxFrequencyPhaseStepDeviation);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.WBTDistanceBeforeTracePeak is a null
        /// pointer.
        /// </summary>
        public static unsafe string WBTDistanceBeforeTracePeakString
        {
            get
            {

                return NativeTexts.WBTDistanceBeforeTracePeak == null ? null : new string(NativeTexts.WBTDistanceBeforeTracePeak);
            }
        }

        /// <summary>
        /// NativeTexts.WBTDistanceAfterTracePeak is read at call time, so later changes show on the
        /// next read.
        /// </summary>
        public static unsafe string WBTDistanceAfterTracePeakString
        {
            get
            {

                return NativeTexts.WBTDistanceAfterTracePeak == null ? null : new string(NativeTexts.WBTDistanceAfterTracePeak);
            }
        }

        /// <summary>
        /// Example: NativeTexts.WBTThresholdRelativePeakDB at X, Y, null gives the two-character
        /// string XY.
        /// </summary>
        public static unsafe string WBTThresholdRelativePeakDBString
        {
            get
            {

                return NativeTexts.WBTThresholdRelativePeakDB == null ? null : new string(NativeTexts.WBTThresholdRelativePeakDB);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.WBTNominalFrequency pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string WBTNominalFrequencyString
        {
            get
            {

                return NativeTexts.WBTNominalFrequency == null ? null : new string(NativeTexts.WBTNominalFrequency);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.WBTCenterFrequency on each read; nothing is cached.
        /// </summary>
        public static unsafe string WBTCenterFrequencyString
        {
            get
            {

                return NativeTexts.WBTCenterFrequency == null ? null : new string(NativeTexts.WBTCenterFrequency);
            }
        }

        /// <summary>
        /// Compare by value; each read of NativeTexts.WBTPulseLengthEffective returns a distinct
        /// object.
        /// </summary>
        public static unsafe string WBTPulseLengthEffectiveString
        {
            get
            {

                return NativeTexts.WBTPulseLengthEffective == null ? null : new string(NativeTexts.WBTPulseLengthEffective);
            }
        }

        /// <summary>
        /// NativeTexts.EchogramApplyToAll pointing straight at a null character gives an empty
        /// string, not null.
        /// </summary>
        public static unsafe string EchogramApplyToAllString
        {
            get
            {

                return NativeTexts.EchogramApplyToAll == null ? null : new string(NativeTexts.EchogramApplyToAll);
            }
        }

        /// <summary>
        /// Characters past the first null in NativeTexts.BottomDetectorApplyToAll never reach the
        /// result.
        /// </summary>
        public static unsafe string BottomDetectorApplyToAllString
        {
            get
            {

                return NativeTexts.BottomDetectorApplyToAll == null ? null : new string(NativeTexts.BottomDetectorApplyToAll);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when NativeTexts.Wiggle is a null pointer.
        /// </summary>
        public static unsafe string WiggleString
        {
            get
            {

                return NativeTexts.Wiggle == null ? null : new string(NativeTexts.Wiggle);
            }
        }

        /// <summary>
        /// NativeTexts.TimeInfo is read at call time, so later changes show on the next read.
        /// </summary>
        public static unsafe string TimeInfoString
        {
            get
            {

                return NativeTexts.TimeInfo == null ? null : new string(NativeTexts.TimeInfo);
            }
        }

        /// <summary>
        /// Example: NativeTexts.ChannelModeActive at X, Y, null gives the two-character string XY.
        /// </summary>
        public static unsafe string ChannelModeActiveString
        {
            get
            {

                return NativeTexts.ChannelModeActive == null ? null : new string(NativeTexts.ChannelModeActive);
            }
        }

        /// <summary>
        /// Null for a null NativeTexts.ChannelModePassive pointer; else a copy up to its
        /// terminator.
        /// </summary>
        public static unsafe string ChannelModePassiveString
        {
            get
            {

                return NativeTexts.ChannelModePassive == null ? null : new string(NativeTexts.ChannelModePassive);
            }
        }

        /// <summary>
        /// Builds a new string from NativeTexts.ChannelModeTest on each read; nothing is cached.
        /// </summary>
        public static unsafe string ChannelModeTestString
        {
            get
            {

                return NativeTexts.ChannelModeTest == null ? null : new string(NativeTexts.ChannelModeTest);
            }
        }
    }
}
