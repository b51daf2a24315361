/*
 * Turns the native texts for own-ship parameters into managed strings. These cover motion and
 * heading, position and speed, depth and draft, vessel distance, body environment and voltages,
 * and the GGA, GLL and RMC texts. Every static getter reads a single NativeTexts pointer into a
 * local, returns null if it is null and otherwise decodes the bytes up to the first zero byte with
 * Encoding.Default into a new string. The getters share no state and cache nothing, so they may be
 * read in any order and each read allocates again.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	/// <summary>
	/// Static-only class; each getter's name is the NativeTexts member name with String appended.
	/// </summary>
	public class OwnShipParam
	{
		/// <summary>
		/// The roll and pitch alarm texts come from two separate members; a null for one says
		/// nothing about the other.
		/// </summary>
		public static unsafe string AlarmLevelRollString
		{
			get
			{
				// The member is read once into the local, so the null test and the decode see the
				// same pointer.
				sbyte* pointer = NativeTexts.AlarmLevelRoll;
				// Bytes 65, 66, 0 decode to "AB"; a first byte of zero yields "", which is not
				// null.
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string AlarmLevelPitchString
		{
			get
			{
				sbyte* pointer = NativeTexts.AlarmLevelPitch;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Alignment is decoded the same way; the getter checks nothing about the text's content.
		/// </summary>
		public static unsafe string AlignmentString
		{
			get
			{
				sbyte* pointer = NativeTexts.Alignment;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Altitude and AltitudeDelayed are separate texts; this code does not derive one from the
		/// other.
		/// </summary>
		public static unsafe string AltitudeString
		{
			get
			{
				sbyte* pointer = NativeTexts.Altitude;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string AltitudeDelayedString
		{
			get
			{
				sbyte* pointer = NativeTexts.AltitudeDelayed;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// AutoCourse here and NavalAutoCourse further down read different members.
		/// </summary>
		public static unsafe string AutoCourseString
		{
			get
			{
				sbyte* pointer = NativeTexts.AutoCourse;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string AutoSpeedString
		{
			get
			{
				sbyte* pointer = NativeTexts.AutoSpeed;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string AzimuthString
		{
			get
			{
				sbyte* pointer = NativeTexts.Azimuth;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// AzimuthCorrected is its own member; this getter does not build it from Azimuth.
		/// </summary>
		public static unsafe string AzimuthCorrectedString
		{
			get
			{
				sbyte* pointer = NativeTexts.AzimuthCorrected;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// CableLength, like every getter here, yields null rather than throwing when its pointer
		/// is null.
		/// </summary>
		public static unsafe string CableLengthString
		{
			get
			{
				sbyte* pointer = NativeTexts.CableLength;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Course and AutoCourse are separate texts, so a change to one leaves the other as it was.
		/// </summary>
		public static unsafe string CourseString
		{
			get
			{
				sbyte* pointer = NativeTexts.Course;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// The two spellings, DeadReckoning and DeadReckon, follow the members exactly; each getter
		/// must use its member's name.
		/// </summary>
		public static unsafe string DeadReckoningModeString
		{
			get
			{
				sbyte* pointer = NativeTexts.DeadReckoningMode;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string DeadReckonPositionString
		{
			get
			{
				sbyte* pointer = NativeTexts.DeadReckonPosition;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Depth, DepthBsArray and DepthTowedBodyArray are three distinct texts.
		/// </summary>
		public static unsafe string DepthString
		{
			get
			{
				sbyte* pointer = NativeTexts.Depth;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string DepthBsArrayString
		{
			get
			{
				sbyte* pointer = NativeTexts.DepthBsArray;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string DepthTowedBodyArrayString
		{
			get
			{
				sbyte* pointer = NativeTexts.DepthTowedBodyArray;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// EchoDepth and EchoDepthTd, just below, read separate members.
		/// </summary>
		public static unsafe string EchoDepthString
		{
			get
			{
				sbyte* pointer = NativeTexts.EchoDepth;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string EchoDepthTdString
		{
			get
			{
				sbyte* pointer = NativeTexts.EchoDepthTd;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// EnvironmentData is one member; the getter does not combine the humidity or temperature
		/// texts into it.
		/// </summary>
		public static unsafe string EnvironmentDataString
		{
			get
			{
				sbyte* pointer = NativeTexts.EnvironmentData;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// The getter only reads and decodes the GPSFilterOff text; it neither reads nor sets any
		/// filter value.
		/// </summary>
		public static unsafe string GPSFilterOffString
		{
			get
			{
				sbyte* pointer = NativeTexts.GPSFilterOff;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Heading, HeadingConfigured, HeadingQuickCalibration, MRUHeading and the HeadingToBeUsed
		/// trio each read a separate member.
		/// </summary>
		public static unsafe string HeadingString
		{
			get
			{
				sbyte* pointer = NativeTexts.Heading;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string HeadingConfiguredString
		{
			get
			{
				sbyte* pointer = NativeTexts.HeadingConfigured;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string HeadingQuickCalibrationString
		{
			get
			{
				sbyte* pointer = NativeTexts.HeadingQuickCalibration;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Heave, Roll and Pitch are separate motion texts; Motion and MotionData are two more.
		/// </summary>
		public static unsafe string HeaveString
		{
			get
			{
				sbyte* pointer = NativeTexts.Heave;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// HumidityInBody and TemperatureInBody are separate texts, as is TransceiverTemperature
		/// further down.
		/// </summary>
		public static unsafe string HumidityInBodyString
		{
			get
			{
				sbyte* pointer = NativeTexts.HumidityInBody;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string LeakString
		{
			get
			{
				sbyte* pointer = NativeTexts.Leak;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MRUHeadingString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUHeading;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MotionString
		{
			get
			{
				sbyte* pointer = NativeTexts.Motion;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// MotionData and Motion read different members, so one can be null while the other is not.
		/// </summary>
		public static unsafe string MotionDataString
		{
			get
			{
				sbyte* pointer = NativeTexts.MotionData;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string NavalAutoCourseString
		{
			get
			{
				sbyte* pointer = NativeTexts.NavalAutoCourse;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// NavalVRU reads its own member, independent of the motion texts above.
		/// </summary>
		public static unsafe string NavalVRUString
		{
			get
			{
				sbyte* pointer = NativeTexts.NavalVRU;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// OperationMode has two value texts, OperationModeNormal and OperationModeReplay, read by
		/// the next two getters.
		/// </summary>
		public static unsafe string OperationModeString
		{
			get
			{
				sbyte* pointer = NativeTexts.OperationMode;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string OperationModeNormalString
		{
			get
			{
				sbyte* pointer = NativeTexts.OperationModeNormal;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string OperationModeReplayString
		{
			get
			{
				sbyte* pointer = NativeTexts.OperationModeReplay;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string PitchString
		{
			get
			{
				sbyte* pointer = NativeTexts.Pitch;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Position, PositionLat and PositionLong form one set;
		/// PositionTransducerLatitude/Longitude and TransducerPositionLat/Long are two further,
		/// separate pairs.
		/// </summary>
		public static unsafe string PositionString
		{
			get
			{
				sbyte* pointer = NativeTexts.Position;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string PositionLatString
		{
			get
			{
				sbyte* pointer = NativeTexts.PositionLat;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string PositionLongString
		{
			get
			{
				sbyte* pointer = NativeTexts.PositionLong;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string PositionTransducerLatitudeString
		{
			get
			{
				sbyte* pointer = NativeTexts.PositionTransducerLatitude;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string PositionTransducerLongitudeString
		{
			get
			{
				sbyte* pointer = NativeTexts.PositionTransducerLongitude;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// There is no caching: two reads give equal but not necessarily identical string objects,
		/// so compare with string equality rather than ReferenceEquals.
		/// </summary>
		public static unsafe string RollString
		{
			get
			{
				sbyte* pointer = NativeTexts.Roll;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Speed, SpeedConfigured and the Along, Athwart and Vertical components each read their
		/// own member.
		/// </summary>
		public static unsafe string SpeedString
		{
			get
			{
				sbyte* pointer = NativeTexts.Speed;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string SpeedConfiguredString
		{
			get
			{
				sbyte* pointer = NativeTexts.SpeedConfigured;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string SpeedAlongString
		{
			get
			{
				sbyte* pointer = NativeTexts.SpeedAlong;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string SpeedAthwartString
		{
			get
			{
				sbyte* pointer = NativeTexts.SpeedAthwart;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string SpeedVerticalString
		{
			get
			{
				sbyte* pointer = NativeTexts.SpeedVertical;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string ST200TransducerString
		{
			get
			{
				sbyte* pointer = NativeTexts.ST200Transducer;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TemperatureInBodyString
		{
			get
			{
				sbyte* pointer = NativeTexts.TemperatureInBody;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Time and PingTime, further down, are separate texts.
		/// </summary>
		public static unsafe string TimeString
		{
			get
			{
				sbyte* pointer = NativeTexts.Time;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// TrackLine is decoded the same way; its text is returned as the native side gives it.
		/// </summary>
		public static unsafe string TrackLineString
		{
			get
			{
				sbyte* pointer = NativeTexts.TrackLine;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Transceiver, TransceiverMgr and TransceiverTemperature read three separate members.
		/// </summary>
		public static unsafe string TransceiverString
		{
			get
			{
				sbyte* pointer = NativeTexts.Transceiver;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransducerPositionString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransducerPosition;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransducerPositionLatString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransducerPositionLat;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransducerPositionLongString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransducerPositionLong;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// VesselDistance has Port, Source, Sentence and Input variants plus VesseDistanceHardware,
		/// and each reads a separate member.
		/// </summary>
		public static unsafe string VesselDistanceString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDistance;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string VesselDistancePortString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDistancePort;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string VesselDistanceSourceString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDistanceSource;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string VesselDistanceSentenceString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDistanceSentence;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// VesselDepth and VesselDraft are distinct from the Depth and WaterLevelDraft texts; each
		/// getter reads only its own member.
		/// </summary>
		public static unsafe string VesselDepthString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDepth;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string VesselDraftString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDraft;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string VesselSpeedString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselSpeed;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Reads NativeTexts.Voltage, the same member that PowerControl.VoltageString reads, so
		/// both return equal text.
		/// </summary>
		public static unsafe string VoltageString
		{
			get
			{
				sbyte* pointer = NativeTexts.Voltage;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// The four numbered voltage texts are independent; one being null leaves the others
		/// unaffected.
		/// </summary>
		public static unsafe string Voltage175String
		{
			get
			{
				sbyte* pointer = NativeTexts.Voltage175;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string Voltage12String
		{
			get
			{
				sbyte* pointer = NativeTexts.Voltage12;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string Voltage6String
		{
			get
			{
				sbyte* pointer = NativeTexts.Voltage6;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string Voltage5String
		{
			get
			{
				sbyte* pointer = NativeTexts.Voltage5;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string WindDirectionString
		{
			get
			{
				sbyte* pointer = NativeTexts.WindDirection;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string WindSpeedString
		{
			get
			{
				sbyte* pointer = NativeTexts.WindSpeed;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// GGA, GLL and RMC each return their own text, and PositionSentence below reads yet
		/// another member.
		/// </summary>
		public static unsafe string GGAString
		{
			get
			{
				sbyte* pointer = NativeTexts.GGA;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string GLLString
		{
			get
			{
				sbyte* pointer = NativeTexts.GLL;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string RMCString
		{
			get
			{
				sbyte* pointer = NativeTexts.RMC;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string PositionSentenceString
		{
			get
			{
				sbyte* pointer = NativeTexts.PositionSentence;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// The getter mirrors the member spelling VesseDistanceHardware, so renaming the
		/// NativeTexts member means changing this read as well.
		/// </summary>
		public static unsafe string VesseDistanceHardwareString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesseDistanceHardware;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string VesselDistanceInputString
		{
			get
			{
				sbyte* pointer = NativeTexts.VesselDistanceInput;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// PingTime is separate from Time; each getter reads only its own member.
		/// </summary>
		public static unsafe string PingTimeString
		{
			get
			{
				sbyte* pointer = NativeTexts.PingTime;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransceiverMgrString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransceiverMgr;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransceiverTemperatureString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransceiverTemperature;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Reads NativeTexts.Offset, a member apart from the axis-specific offsets that
		/// InstrumentPosition reads.
		/// </summary>
		public static unsafe string OffsetString
		{
			get
			{
				sbyte* pointer = NativeTexts.Offset;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// HeadingToBeUsed and its OwnShip and TowBody variants below read three separate members.
		/// </summary>
		public static unsafe string HeadingToBeUsedString
		{
			get
			{
				sbyte* pointer = NativeTexts.HeadingToBeUsed;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string HeadingToBeUsedOwnShipString
		{
			get
			{
				sbyte* pointer = NativeTexts.HeadingToBeUsedOwnShip;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string HeadingToBeUsedTowBodyString
		{
			get
			{
				sbyte* pointer = NativeTexts.HeadingToBeUsedTowBody;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// WaterLevel and WaterLevelDraft differ from VesselDraft above; each getter reads its own
		/// member.
		/// </summary>
		public static unsafe string WaterLevelString
		{
			get
			{
				sbyte* pointer = NativeTexts.WaterLevel;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string WaterLevelDraftString
		{
			get
			{
				sbyte* pointer = NativeTexts.WaterLevelDraft;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// DropKeel and DropKeelOffset are separate texts.
		/// </summary>
		public static unsafe string DropKeelString
		{
			get
			{
				sbyte* pointer = NativeTexts.DropKeel;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string DropKeelOffsetString
		{
			get
			{
				sbyte* pointer = NativeTexts.DropKeelOffset;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// SheaveDistance closes the class; like the rest, it returns null for a null pointer.
		/// </summary>
		public static unsafe string SheaveDistanceString
		{
			get
			{
				sbyte* pointer = NativeTexts.SheaveDistance;
				return (pointer == null) ? null : new string(pointer);
			}
		}
	}
}
