using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
	/// <summary>
	/// Class keeping information about an echogram output.
	/// </summary>
	[DataContract( Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement" )]
	public class EchogramOutputConfiguration : SpecificOutputConfigurationBase
	{
		/// <summary>
		/// Get and set the TVG type of the echogram.
		/// </summary>
		[DataMember]
		public string TVG { get; set; }
		/// <summary>
		/// Get and set the number of bottom echogram values.
		/// </summary>
		[DataMember]
		public int EchogramBottomCount { get; set; }
		/// <summary>
		/// Get and set the number of surface echogram values.
		/// </summary>
		[DataMember]
		public int EchogramSurfaceCount { get; set; }
		/// <summary>
		/// Get and set the bottom range in meters.
		/// </summary>
		[DataMember]
		public double RangeBottom { get; set; }
		/// <summary>
		/// Get and set the bottom start range in meters.
		/// </summary>
		[DataMember]
		public double RangeBottomStart { get; set; }
		/// <summary>
		/// Get and set the surface range in meters.
		/// </summary>
		[DataMember]
		public double RangeSurface { get; set; }
		/// <summary>
		/// Get and set the surface start range in meters.
		/// </summary>
		[DataMember]
		public double RangeSurfaceStart { get; set; }
	}

	/// <summary>
	/// Class keeping information about an EK 500 output.
	/// </summary>
	[DataContract( Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement" )]
	public class EK500OutputConfiguration : EchogramOutputConfiguration
	{
		/// <summary>
		/// Get and set include parameter output.
		/// </summary>
		[DataMember]
		public Boolean Parameter { get; set; }
		/// <summary>
		/// Get and set vessel log log output.
		/// </summary>
		[DataMember]
		public Boolean VesselLog { get; set; }

		/// <summary>
		/// Get and set include navigation output.
		/// </summary>
		[DataMember]
		public Boolean Navigation { get; set; }
		/// <summary>
		/// Get and set include motion sensor output.
		/// </summary>
		[DataMember]
		public Boolean MotionSensor { get; set; }
		/// <summary>
		/// Get and set include depth output.
		/// </summary>
		[DataMember]
		public Boolean Depth { get; set; }

		/// <summary>
		/// True if echogram output is enabled.
		/// </summary>
		[DataMember]
		public Boolean Echogram { get; set; }
		/// <summary>
		/// True if echo trace output is enabled.
		/// </summary>
		[DataMember]
		public Boolean EchoTrace { get; set; }
        /// <summary>
        /// True if Angle output is enabled.
        /// </summary>
        [DataMember]
        public Boolean Angle { get; set; }
        /// <summary>
        /// True if Power output is enabled.
        /// </summary>
        [DataMember]
        public Boolean Power { get; set; }
        /// <summary>
        /// True if Sv (sample volume backscatter; dB re 1m-1) output is enabled.
        /// </summary>
        [DataMember]
        public Boolean Sv { get; set; }
        /// <summary>
        /// True if Ts (target strength dB re 1m²) output is enabled.
        /// </summary>
        [DataMember]
        public Boolean TS { get; set; }

		/// <summary>
		/// Get and set TS range min value in dB
		/// </summary>
		[DataMember]
		public double EchoTraceMinTsValue { get; set; }
		/// <summary>
		/// Get and set false fish min length in meters
		/// </summary>
		[DataMember]
		public double EchoTraceMinEchoLength { get; set; }
		/// <summary>
		/// Get and set false fish max length in meters
		/// </summary>
		[DataMember]
		public double EchoTraceMaxEchoLength { get; set; }
		/// <summary>
		/// Get and set gain comp max deviation in dB
		/// </summary>
		[DataMember]
		public double EchoTraceMaxGainComp { get; set; }
		/// <summary>
		/// Get and set phase max deviation
		/// </summary>
		[DataMember]
		public double EchoTraceMaxPhaseDev { get; set; }
		/// <summary>
		/// Get and set minumum spacing in raised degrees
		/// </summary>
		[DataMember]
		public double EchoTraceMinSpacing { get; set; }
		/// <summary>
		/// Get and set EchoTrace echo type.
		///
		/// Only used with Lormemex Maritime Channel type.
		/// </summary>        
        [DataMember]
        public string EchoTraceType { get; set; }
	}

	/// <summary>
	/// Class keeping information about an audit output.
	/// </summary>
	[DataContract( Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement" )]
	public class AuditOutputConfiguration : SpecificOutputConfigurationBase
	{
		/// <summary>
		/// Channel parameter
		/// </summary>
		[DataMember]
		public AuditParameter[] ChannelParameters { get; set; }

		/// <summary>
		/// Transducer parameter
		/// </summary>
		[DataMember]
		public AuditParameter[] TransducerParameters { get; set; }

		/// <summary>
		/// Sensor parameter
		/// </summary>
		[DataMember]
		public AuditParameter[] SensorParameters { get; set; }

		/// <summary>
		/// Environment parameter
		/// </summary>
		[DataMember]
		public AuditParameter[] EnvironmentParameters { get; set; }
	}
}
