using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	#region IRefractionManagerForCOM interface
	/// <summary>
	/// Provides an interface needed for refraction computation 
	/// </summary>
	[ComVisible(true),
	Guid("71B316F7-DE98-4fa4-92D0-E30729B28C41"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IRefractionManagerForCOM
	{
		/// <return> Refraction Instance for a specified channel</return>
	    object FindChannelData(string channel);

        /// <return> Refraction Instance for a fan and beam</return>
        object FindFanChannelData(string fan, int beamNo);

        /// <summary>
        /// Sample position relative to the transducer for one beam of a fan; result reports whether
        /// the position could be computed.
        /// </summary>
        IVector3 RelativePosition(string fan, int beamNo, int sample, int pingNo, out int result);

    }
	#endregion
}
