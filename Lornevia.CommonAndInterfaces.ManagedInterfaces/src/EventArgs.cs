using System;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Holds the caller's array itself, not a copy, so later changes to that array are seen by
	/// handlers.
	/// </summary>
	public class PaletteEventArgs : EventArgs
	{
		readonly Color[] _colors;
		public PaletteEventArgs(Color[] color)
		{
			_colors = color;
		}

		public Color[] Colors
		{
			get { return _colors; }
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Arguments for DepthChanged event
	/// </summary>
	public class DepthChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Create DepthChangedEventArgs instance
		/// </summary>
		public DepthChangedEventArgs(double depth)
		{
			Depth = depth;
		}

		/// <summary>
		/// Min depth of the actual depth layer being added or moved (non-extraordinary) or removed (extraordinary)
		/// </summary>
		public double Depth { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class LatitudeEventArgs : EventArgs, ILatitudeEventArgs
	{
		public LatitudeEventArgs(double latitude)
		{
			Latitude = latitude;
		}

		/// <summary>
		/// The latitude in degrees
		/// </summary>
		public double Latitude { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class LongitudeEventArgs : EventArgs, ILongitudeEventArgs
	{
		public LongitudeEventArgs(double longitude)
		{
			Longitude = longitude;
		}

		/// <summary>
		/// The longitude in degrees
		/// </summary>
		public double Longitude { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class DepthEventArgs : EventArgs, IDepthEventArgs
	{
		public DepthEventArgs(ulong time, double depth)
		{
			Time = time;
			Depth = depth;
		}

		public ulong Time { get; private set; }

		/// <summary>
		/// The depth in meters
		/// </summary>
		public double Depth { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class CommandEventArgs : EventArgs, ICommandEventArgs
	{
		public CommandEventArgs(ulong time, string command)
		{
			Time = time;
			Command = command;
		}

		public ulong Time { get; private set; }

		/// <summary>
		/// The NMEA Nh* Command.
		/// </summary>
		public string Command { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class LatLongEventArgs : EventArgs, ILatLongEventArgs
	{
		public LatLongEventArgs(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class MotionDataEventArgs : EventArgs, IMotionDataEventArgs
	{
		public MotionDataEventArgs(ulong time, double roll, double pitch, double heave, double heading)
		{
			Time = time;
			Roll = roll;
			Pitch = pitch;
			Heave = heave;
			Heading = heading;
		}

		public ulong Time { get; private set; }

		/// <summary>
		/// Roll angle from AHRS.
		/// </summary>
		public double Roll { get; set; }

		/// <summary>
		/// Pitch angle from AHRS.
		/// </summary>
		public double Pitch { get; set; }

		public double Heave { get; private set; }

		/// <summary>
		/// Heading from AHRS.
		/// </summary>
		public double Heading { get; set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class PositionUpdateEventArgs : EventArgs
	{
		public PositionUpdateEventArgs(double latitudeDeg, double longitudeDeg, ulong timetag)
		{
			LatitudeDeg = latitudeDeg;
			LongitudeDeg = longitudeDeg;
			TimeTag = timetag;
		}

		public double LatitudeDeg
		{
			get;
			set;
		}
		public double LongitudeDeg
		{
			get;
			set;
		}
		public ulong TimeTag
		{
			get;
			set;
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class PointEventArgs : EventArgs, IPointEventArgs
	{
		public PointEventArgs(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>
		/// The x-coordinate measured in a coordinate system defined by arguments in the procedure that raised the event.
		/// </summary>
		public double X { get; private set; }

		/// <summary>
		/// The y-coordinate measured in a coordinate system defined by arguments in the procedure that raised the event.
		/// </summary>
		public double Y { get; private set; }

		/// <summary>
		/// The z-coordinate measured in a coordinate system defined by arguments in the procedure that raised the event.
		/// </summary>
		public double Z { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class LengthEventArgs : EventArgs, IValueEventArgs
	{
		public LengthEventArgs(ulong time, double value)
		{
			Time = time;
			Value = value;
		}

		public ulong Time { get; private set; }

		/// <summary>
		/// The value
		/// </summary>
		public double Value { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class DistanceEventArgs : EventArgs, IValueEventArgs
	{
		public DistanceEventArgs(ulong time, double value)
		{
			Time = time;
			Value = value;
		}

		public ulong Time { get; private set; }

		/// <summary>
		/// The value
		/// </summary>
		public double Value { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class TransformationEventArgs : EventArgs, ITransformationEventArgs
	{
		public TransformationEventArgs(ulong time, double xOffset, double yOffset, double zOffset,
			double xRotation, double yRotation, double zRotation)
		{
			Time = time;
			XOffset = xOffset;
			YOffset = yOffset;
			ZOffset = zOffset;
			XRotation = xRotation;
			YRotation = yRotation;
			ZRotation = zRotation;
		}

		public ulong Time { get; private set; }

		/// <summary>
		/// X offset of transducer
		/// </summary>
		public double XOffset { get; private set; }

		/// <summary>
		/// Y offset of transducer
		/// </summary>
		public double YOffset { get; private set; }

		/// <summary>
		/// Z offset of transducer
		/// </summary>
		public double ZOffset { get; private set; }

		/// <summary>
		/// X rotation of transducer 
		/// </summary>
		public double XRotation { get; private set; }

		/// <summary>
		/// Y rotation of transducer
		/// </summary>
		public double YRotation { get; private set; }

		/// <summary>
		/// Z rotation of transducer
		/// </summary>
		public double ZRotation { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class SoundVelocityProfileEventArgs : EventArgs, ISoundVelocityProfileEventArgs
	{
		/// <summary>
		/// Create a SoundVelocityProfileEventArgs instance
		/// </summary>
		public SoundVelocityProfileEventArgs(ulong time, double[] profile)
		{
			Time = time;
			Profile = profile;
		}

		public ulong Time { get; private set; }

		public double[] Profile { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	#region PingInfoEventArgs
	/// <summary>
	/// The debugger display turns the radian latitude and longitude into degrees, using 3.1415926
	/// for pi.
	/// </summary>
	[DebuggerDisplay("Latitude = {VesselLatitude * 180/3.1415926}, Longitude = {VesselLongitude * 180/3.1415926}")]
	public class PingInfoEventArgs : EventArgs, ICloneable
	{
		public PingInfoEventArgs(int pingNumber, ulong pingTime)
		{
			PingNumber = pingNumber;
			PingTime = pingTime;
		}

		public int PingNumber { get; private set; }
		public ulong PingTime { get; private set; }

		/// <summary>
		/// Max range for this ping (in meters)
		/// </summary>
		public double SonarRange { get; set; }
		public double AmplifierGain { get; set; }

		/// <summary>
		/// In Radians!!
		/// </summary>
		public double VesselLatitude { get; set; }

		/// <summary>
		/// In Radians!!
		/// </summary>
		public double VesselLongitude { get; set; }
		public double VesselDepth { get; set; }
		public double VesselHeading { get; set; }
		public double VesselPitch { get; set; }
		public double VesselRoll { get; set; }
		public double SoundVelocity { get; set; }
		public IVector3 TransducerOffset { get; set; }
		public double RelativeTransducerHeading { get; set; }
		public double MaximumSignalValue { get; set; }
		public double AudioBearing { get; set; }

		/// <summary>
		/// A shallow copy: TransducerOffset is shared with the source.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// MemberwiseClone already copies every field, so the assignments below add nothing to the
		/// copy. TransducerOffset stays shared.
		/// </summary>
		public PingInfoEventArgs DeepCopy()
		{
			var copy = (PingInfoEventArgs)MemberwiseClone();
			copy.PingNumber = PingNumber;
			copy.SonarRange = SonarRange;
			copy.AmplifierGain = AmplifierGain;
			copy.VesselLatitude = VesselLatitude;
			copy.VesselLongitude = VesselLongitude;
			copy.VesselDepth = VesselDepth;
			copy.VesselHeading = VesselHeading;
			copy.VesselPitch = VesselPitch;
			copy.VesselRoll = VesselRoll;
			copy.TransducerOffset = TransducerOffset;
			copy.RelativeTransducerHeading = RelativeTransducerHeading;
			copy.MaximumSignalValue = MaximumSignalValue;
			return copy;
		}
	}
	#endregion
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	#region PingStartEventArgs
	/// <summary>
	/// Event data for the start of a ping. PingInfo and DatasetGroup can only be set from within
	/// this assembly.
	/// </summary>
	public class PingStartEventArgs : EventArgs, ICloneable
	{
		public PingStartEventArgs(ulong pingTime, int pingNumber, SPingInfo pingInfo, IDatasetGroup datasetGroup, double audioBearing)
		{
			PingTime = pingTime;
			PingNumber = pingNumber;
			PingInfo = pingInfo;
			DatasetGroup = datasetGroup;
			AudioBearing = audioBearing;
		}

		public ulong PingTime { get; private set; }
		public int PingNumber { get; private set; }
		public double? PingRange { get; set; }

		/// <summary>
		/// Audio Bearing
		/// </summary>
		public double AudioBearing { get; set; }

		/// <summary>
		/// Ping info (passed to NewPingHandler too) 
		/// </summary>
		public SPingInfo PingInfo { get; internal set; }

		public IDatasetGroup DatasetGroup { get; internal set; }

		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// As with PingInfoEventArgs, MemberwiseClone has already copied these fields, and
		/// DatasetGroup stays the same reference.
		/// </summary>
		public PingStartEventArgs DeepCopy()
		{
			var copy = (PingStartEventArgs)MemberwiseClone();
			copy.PingTime = PingTime;
			copy.PingInfo = PingInfo;
			copy.DatasetGroup = DatasetGroup;
			return copy;
		}
	}
	#endregion
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Attribute for serializing fields
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeAttribute : Attribute
	{
		/// <summary>
		/// Identifies the field holding the size of an array (use field name)
		/// </summary>
		public string SizeField = null;

		/// <summary>
		/// The size of the array for this field 
		/// If &lt;0, nothing will be auto serialized (also if SizeField is specified)
		/// </summary>
		public int ArraySize = -1;

		/// <summary>
		/// Serialize this?
		/// </summary>
		public bool Serialize = true;
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Carries the requested visibility for position objects. The value is fixed once the object is
	/// built.
	/// </summary>
	public class ShowOrHidePositionObjectsEventArgs : EventArgs
	{
		private PositionObjectVisibility _positionObjectVisibility;
		public PositionObjectVisibility PositionObjectVisibility
		{
			get { return _positionObjectVisibility; }
			private set { _positionObjectVisibility = value; }
		}

		public ShowOrHidePositionObjectsEventArgs(PositionObjectVisibility positionObjectVisibility)
		{
			_positionObjectVisibility = positionObjectVisibility;
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Public mutable fields, so any handler can change what later handlers see.
	/// </summary>
	public class LayerSelectionChangedEventArgs : EventArgs
	{
		public bool Selected;
		public IDepthLayer SelectedLayer;

		public LayerSelectionChangedEventArgs(bool selected, IDepthLayer selectedLayer)
		{
			Selected = selected;
			SelectedLayer = selectedLayer;
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Only the ping number is set by the constructor. IntervalAxis and AxisChanged start as 0 and
	/// false until a caller assigns them.
	/// </summary>
	public class LogIntervalEventArgs : EventArgs
	{
		public int PingNumber;
		public int IntervalAxis;
		public bool AxisChanged;

		public LogIntervalEventArgs(int pingNumber)
		{
			PingNumber = pingNumber;
		}

		/// <summary>
		/// An axis change (041 sets AxisChanged and IntervalAxis): ping number 0.
		/// </summary>
		public LogIntervalEventArgs()
		{
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Contains data for single Target
	/// </summary>
	public class SingleTarget
	{
		public ulong Time;
		public int Ping;
		public double Depth;
		public double TSComp;
		public double TSUncomp;
		public double AlongshipAngle;
		public double AthwartshipAngle;
		public double sa;

		/// <summary>
		/// TSComp starts at -100 instead of 0 so that a target built without data is
		/// distinguishable. All other fields stay 0.
		/// </summary>
		public SingleTarget()
		{
			TSComp = -100;
		}

		public SingleTarget(ulong time, int ping, StructEchoTrace inData)
		{
			Time = time;
			Ping = ping;
			Depth = inData.Depth;
			TSComp = inData.TSComp;
			TSUncomp = inData.TSUncomp;
			AlongshipAngle = inData.AlongshipAngle;
			AthwartshipAngle = inData.AthwartshipAngle;
			sa = inData.sa;
		}

		/// <summary>
		/// A shallow copy. Every field is a value type, so the copy shares nothing with the source.
		/// </summary>
		public SingleTarget Copy()
		{
			return (SingleTarget)MemberwiseClone();
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// TSDataWBTChanged EventArgs extended with StructTSDataWBT object
	/// </summary>
	public class StructTSDataWBTChangedEventArgs : EventArgs
	{
		/// <summary>
		/// TS data instance
		/// </summary>
		public StructTSDataWBT StructTSData;

		/// <summary>
		/// Construct TSDataWBTChanged EventArgs extended with StructTSDataWBT object
		/// </summary>
		public StructTSDataWBTChangedEventArgs(StructTSDataWBT structTSData)
		{
			StructTSData = structTSData;
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Integration WBT changed EventArgs extended with StructIntegrationDataWBT object
	/// </summary>
	public class StructIntegrationDataWBTChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Integration data instance
		/// </summary>
		public StructIntegrationDataWBT StructIntegrationDataWBT;

		/// <summary>
		/// Construct Integration WBT changed EventArgs extended with StructIntegrationDataWBT object
		/// </summary>
		public StructIntegrationDataWBTChangedEventArgs(StructIntegrationDataWBT structIntegrationDataWBT)
		{
			StructIntegrationDataWBT = structIntegrationDataWBT;
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Event data carrying decimated Sv values and the frequency band they cover.
	/// </summary>
	public class DecimatedSvfChangedEventArgs : EventArgs
	{
		public float[] FrequencyLimits;
		public float[] SvFrequencies;
		/// <summary>
		/// Construct DecimatedSvfChanged EventArgs extended with FrequencyFilteredSv values
		/// </summary>
		/// <param name="svValues">Sv values</param>
		/// <param name="limits">Each ping can have internal frequency band overrides. In multibeamformer mode, this is used to identify the range of frequencies used for the SV values</param>
		public DecimatedSvfChangedEventArgs(float[] svValues, float[] limits)
		{
			// When svValues is null, SvFrequencies stays null. Otherwise the array is always 100
			// long and any entries beyond the input stay 0. An input longer than 100 throws
			// ArgumentException.
			if (svValues != null)
			{
				SvFrequencies = new float[100];
				svValues.CopyTo(SvFrequencies, 0);
			}
			// Only the first two limits are kept. limits must be non-null and hold at least two
			// entries, or this throws.
			FrequencyLimits = new[] { limits[0], limits[1] };
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// EventArgs for Noise Spectrum changed
	/// </summary>
	public class NoiseSpectrumChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Create NoiseSpectrumChangedEventArgs instance
		/// </summary>
		public NoiseSpectrumChangedEventArgs(StructNoiseSpectrumData noiseSpectrum, bool closing)
		{
			NoiseSpectrum = noiseSpectrum;
			Closing = closing;
		}

		/// <summary>
		/// The noise spectrum values
		/// </summary>
		public StructNoiseSpectrumData NoiseSpectrum { get; private set; }

		public bool Closing { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class LayerTypeEventArgs : EventArgs
	{
		public LayerTypeEventArgs(string layerType)
		{
			LayerType = layerType;
		}

		/// <summary>
		/// The layer type.
		/// </summary>
		public string LayerType { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class BottomMarginEventArgs : EventArgs
	{
		public BottomMarginEventArgs(double bottomMargin)
		{
			BottomMargin = bottomMargin;
		}

		/// <summary>
		/// The bottom margin
		/// </summary>
		public double BottomMargin { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class SvThresholdEventArgs : EventArgs
	{
		public SvThresholdEventArgs(double svThreshold)
		{
			SvThreshold = svThreshold;
		}

		/// <summary>
		/// The Sv threshold.
		/// </summary>
		public double SvThreshold { get; private set; }
	}
}
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class OptionEnabledEventArgs : EventArgs
	{
		public OptionEnabledEventArgs(bool enabled)
		{
			OptionEnabled = enabled;
		}

		/// <summary>
		/// Enable the option.
		/// </summary>
		public bool OptionEnabled { get; private set; }
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class MenuEventArgs : EventArgs
	{
		/// <summary>
		/// The Right default is always overwritten by the constructor.
		/// </summary>
		private readonly MenuPosition _menuPosition = MenuPosition.Right;

		public MenuEventArgs(MenuPosition menuPosition)
		{
			_menuPosition = menuPosition;
		}

		public MenuPosition Position
		{
			get { return _menuPosition; }
		}

	}
}
