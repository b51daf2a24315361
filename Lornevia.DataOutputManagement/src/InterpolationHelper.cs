/*
 * Declares a byte-packed record of two doubles and an unsigned 64-bit integer, in declared order.
 */
using System;

namespace Lornevia.DataOutputManagement
{
	internal class InterpolationHelper
	{
		/// <summary>
		/// With no padding between fields, the struct spans 8 + 8 + 8 = 24 bytes.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
		struct PosRec
		{
			public double dLatitude;
			public double dLongitude;
			public UInt64 pTime;
		}

	}


}
