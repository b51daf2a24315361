using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
	#region class MarkersCollector
	/// <summary>
	/// This class is used to collect Markers.
	/// </summary>
	internal class MarkersCollector : BaseCollector
	{
		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public MarkersCollector()
		{
			DataTypeName = "MarkersOutput";
			Name = "MarkersOutput";
			EnumType = typeof (EnumMarkersType);
		}
		#endregion

		#region overrides of BaseCollector Methods

		/// <summary>
		/// Create a new instance of MarkerOutput
		/// </summary>
		/// <param name="outputTypeString"></param>
		/// <returns></returns>
		public override IBaseOutput CreateNewOutputDestination(string outputTypeString)
		{
			IBaseOutput returnInstance = new MarkerOutput();

			SetOutputTypeName(returnInstance, outputTypeString);

			return returnInstance;
		}
		#endregion

		/// <summary>
		/// This method sends the marker string to all ports.
		/// </summary>
		/// <param name="time">Timestamp in EkDateTime.UTCtime format, is only valid if datagram is file write type</param>
		/// <param name="markerText">Marker text</param>
	    public void SendMarkerString(ulong time, string markerText)
		{
			try
			{
				// A null text sends nothing; an empty text still sends a bare newline.
				if (markerText == null)
				{
					return;
				}

				markerText = markerText + Environment.NewLine;

				// ASCII encoding turns every non-ASCII character into '?'.
				var buffer = System.Text.Encoding.ASCII.GetBytes(markerText);
                SendBufferToOutput(buffer, time);
			}
			catch (Exception ex)
			{
				// Exceptions thrown by an output are reported here and not passed on to the
				// caller.
				ShowExceptionMessage(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
			}
		}

        /// <summary>
        /// This method sends a buffer to all output destinations
        /// </summary>
        /// <param name="buf">buffer to be sent</param>
        /// <param name="pingTime">time of ping from iDatagram interface</param>
        internal void SendBufferToOutput(byte[] buf, ulong pingTime)
        {
            foreach (var dest in ListOfOutputDestinations)
            {
                if (dest == null)
                {
                    continue;
                }

                var dataBuffer = dest.Output;
                // Outputs with a null Output are skipped, and the rest still receive the buffer.
                dataBuffer?.WriteBufferToOutput(buf, pingTime, true);
            }
        }
	}
	#endregion class MarkersCollector
}
