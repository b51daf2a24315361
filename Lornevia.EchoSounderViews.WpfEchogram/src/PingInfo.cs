/*
 * Holds one echosounder ping: a row of raw short samples spread evenly from StartRange over Range,
 * plus the ping's time, depths, position and other per-ping values. SetData fills the row in one
 * call and SetDataEx fills it in pieces. Both set dataLength, which every lookup uses to map a
 * depth to a sample index. GetPixelValue and GetPeakPixelValue turn samples into levels from 0 to
 * 64 for drawing, GetValue returns one scaled sample, and Integrate sums thresholded samples over
 * a depth band. WorldPos keeps the latest position, and GetPositionAsString formats it as degrees
 * and minutes.
 */
using System;
using System.Globalization;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
/// <summary>
/// Stores data for one ping
/// </summary>
    public class PingInfo
    {
        /// <summary>
        /// The number of samples the row is taken to hold; every depth-to-index mapping scales by
        /// it.
        /// </summary>
        private int dataLength;
        private short[] pingData;
        /// <summary>
        /// Created once per ping and updated in place by SetPosition; PingPosition returns this
        /// same instance.
        /// </summary>
        private WorldPos pingPosition = new WorldPos();

        public PingInfo(ulong inTime, double inDepth, int quality = 0)
        {
            PingTime = inTime;
            Depth = inDepth;
            Quality = quality;
        }

        public long TimeSince(ulong newTime)
        {
            // The time difference is divided by 10000 using integer division, so a difference of
            // 25000 gives 2.
            return (long)((newTime - PingTime) / 10000);
        }

        public bool IsThisPing(ulong newTime)
        {
            if (newTime==PingTime)
            {
                return true;
            }
            return false;
        }
        
        public void SetData(int length, short[] inData)
        {
            try
            {
                // The old row is dropped before the null check, so a null inData leaves the ping
                // without data. In that case dataLength is reset to 0.
                pingData = null;
                if (inData==null)
                {
                    dataLength = 0;
                    return;
                }
                // A negative length makes the allocation below throw; the handler logs it, leaving
                // pingData null while dataLength keeps the negative length.
                dataLength = length;
                // length sets the buffer size. At most length samples are copied from inData.
                pingData = new short[length];
                Array.Copy(inData, 0, pingData, 0, Math.Min(length, inData.Length));
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("EchogramView:Exception in SetData, " + ex.Message);
            }
        }
        /// <summary>
        /// Multiple calls to build up data row for new echogram
        /// </summary>
        /// <param name="totalLength">total number of data points in row</param>
        /// <param name="inData">data points in this call</param>
        /// <param name="length">number of data points in this call</param>
        /// <param name="index">index to start of this data appending</param>
        public void SetDataEx(int totalLength, short[] inData, int length, int index)
        {
            try
            {
                if (inData==null)
                {
                    return;
                }
                // The buffer is only reallocated when totalLength changes, so later calls with the
                // same totalLength add to the pieces already stored instead of clearing them.
                if (totalLength != dataLength)
                {
                    pingData = null;
                    dataLength = totalLength;
                    pingData = new short[totalLength];
                    //fill with some negative numbers, last from server may be cut-off
                    for (int i = 0; i < totalLength; i++)
                    {
                        pingData[i] = -20000;
                    }
                }
                //fill in new data from latest call
                length = Math.Min(length, totalLength - index);
                if (length > 0)
                {
                    Array.Copy(inData, 0, pingData, index, length);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("EchogramView:Exception in SetDataEx, " + ex.Message);
            }
        }

        internal void SetPosition(double longitude, double latitude)
        {
            // The depth argument of -300 is below the -200 cutoff in WorldPos.Update, so only
            // longitude and latitude change here.
            pingPosition.Update(longitude, latitude, -300);
        }


        public byte GetPixelValue(double depth, int colorMin, int threshold, int span)
        {
            //find interval between 2 measured depths
            int interval = (int)((depth - StartRange) * (dataLength - 1) / Range);
            if (interval >= dataLength || interval < 0)
            {
                return 0;
            }
            // Adds colorMin to the sample, scales it and divides by span into 64 steps. After the
            // +1 below, values under threshold give 0, values above 63 give 64, and depths outside
            // the row also give 0.
            int spanValue = (int)((pingData[interval] + colorMin) * EchogramConstDefines.EK2DBWCONVERSION * 64 / span);
            if (spanValue < threshold)
            {
                spanValue = -1;
            }
            if (spanValue > 63)
            {
                spanValue = 63;
            }
            return (byte)(spanValue + 1);
        }

        public byte GetPeakPixelValue(double depth, double prevDepth, int colorMin, int threshold, int span)
        {
            int prevInterval = (int)((prevDepth - StartRange) * (dataLength - 1) / Range);
            int currInterval = (int)((depth - StartRange) * (dataLength - 1) / Range);
            if (currInterval >= dataLength || currInterval < 0)
            {
                //should not happen
                return 0;
            }
            // If the previous depth maps at or past the current sample, or before sample 0, only
            // the current sample is used.
            if (prevInterval >= currInterval || prevInterval < 0)
            {
                prevInterval = currInterval;
            }
            int maxValue = -1;
            // A gap of fewer than two samples uses the current sample alone. A wider gap takes the
            // maximum of samples prevInterval+1 through currInterval (prevInterval 10 and
            // currInterval 14 scans 11 to 14), so the strongest sample between two drawn depths is
            // kept.
            if (currInterval - prevInterval < 2)
            {
                maxValue = (int)((pingData[currInterval] + colorMin) * EchogramConstDefines.EK2DBWCONVERSION * 64 / span);
            }
            else
            {
                for (int i = prevInterval + 1; i <= currInterval; i++)
                {
                    int spanValue = (int)((pingData[i] + colorMin) * EchogramConstDefines.EK2DBWCONVERSION * 64 / span);
                    if (spanValue > maxValue)
                    {
                        maxValue = spanValue;
                    }
                }
            }
            if (maxValue < threshold)
            {
                maxValue = -1;
            }
            if (maxValue > 63)
            {
                maxValue = 63;
            }
            return (byte)(maxValue + 1);
        }
  
        public double GetValue(double depth)
        {
            //find interval between 2 measured depths
            int interval = (int)((depth - StartRange) * dataLength / Range);
            if (interval >= dataLength || interval < 0)
            {
                return 0;
            }
            double db = (pingData[interval]) * EchogramConstDefines.EK2DBWCONVERSION;
                return db;
           
        }
 
        internal string GetPositionAsString()
        {
            //converting double into a string containing DDMM.xxxx(n/s)
            var latAsString = "N";
            double latValue = Pos2Deg(pingPosition.Latitude);
            if (latValue < 0)
            {
                latAsString = "S";
                latValue = -latValue;
            }
            var lonAsString = "E";
            double lonValue = Pos2Deg(pingPosition.Longitude);
            if (lonValue < 0)
            {
                lonAsString = "W";
                lonValue = -lonValue;
            }
            return latValue.ToString("0000.0000", CultureInfo.InvariantCulture) + "," + latAsString + "," +
                   lonValue.ToString("00000.0000", CultureInfo.InvariantCulture) + "," + lonAsString;
        }

        //just patching, cannot handle the 180 degree borders
        private double Pos2Deg(double pos)
        {
            // Returns whole degrees times 100 plus minutes, so 59.25 gives 5900 + 15 = 5915. The
            // cast truncates toward zero, so for negative input both parts stay negative.
            var dMinutes = 60.0*(pos - (int) (pos));
            return 100*((int) (pos)) + dMinutes;
        }

        /// <summary>
        /// Integrate echosounder data from start to stop depth
        /// </summary>
        internal double Integrate(double upperDepth, double lowerDepth, int threshold, string tvg, 
            double beamAngEtc, double absoptionTerm, double userTvg)
        {
            // A non-negative upper depth is raised to at least MinIntegrationStart. A negative one
            // is limited from below by MinIntegrationStart - Depth.
            if (upperDepth<MinIntegrationStart && upperDepth >= 0)
            {
                upperDepth = MinIntegrationStart;
            }
            if (upperDepth < 0)
            {
                upperDepth = Math.Max(upperDepth, MinIntegrationStart - Depth);
            }
            // Index spacing is Range / dataLength per sample, and the sum starts one sample past
            // the upper index and stops before lowerEx. With StartRange 0, Range 100, dataLength
            // 200, upper 10 and lower 20, samples 21 through 39 are summed.
            int upperEx = Math.Max((int)((upperDepth - StartRange) * dataLength / Range), 0) + 1;
            if (upperEx >= dataLength)
            {
                return 0;
            }
            int lowerEx = Math.Min((int)((lowerDepth - StartRange) * dataLength / Range),dataLength);
            if (lowerEx <= 0)
            {
                return 0;
            }
            double sumEi = 0;
            // The threshold is converted back to raw sample units so samples are compared without
            // scaling. Only samples strictly above it are added.
            var thresholdInput = (short)(threshold/EchogramConstDefines.EK2DBWCONVERSION);
            // The tvg string selects one of four weightings, and any other value returns 0. Each
            // branch multiplies its sum by the sample spacing Range / dataLength.
            if (tvg == EKText.SvString || tvg == "School")
            {
                for (int i = upperEx; i < lowerEx; i++)
                {
                    if (pingData[i] > thresholdInput)
                    {
                        sumEi += Math.Exp((pingData[i]) * 0.002707606175);
                    }
                }
                return sumEi * Range / dataLength;
            }
            if (tvg == EKText.SpString || tvg == "Fish")
            {
               var dStartRange = StartRange;
                // A negative StartRange is shifted by Depth before the per-sample range used in
                // the log term is computed.
                if (dStartRange < 0)
                {
                    dStartRange += Depth;
                }
                for (int i = upperEx; i < lowerEx; i++) 
                {
                    if (pingData[i] > thresholdInput)
                    {
                        double TVG = 20 * Math.Log10(dStartRange + i * Range / dataLength);
                        sumEi += Math.Exp(pingData[i] * 0.002707606175
                            - (beamAngEtc + TVG) * 0.2302585093);
                    }
                }
                return sumEi * Range / dataLength;
            }   
            if (tvg == EKText.PrString || tvg == "No")
            {
               var dStartRange = StartRange;
                if (dStartRange < 0)
                {
                    dStartRange += Depth;
                }
                for (int i = upperEx; i < lowerEx; i++) 
                {
                    if (pingData[i] > thresholdInput)
                    {
                        double TVG = 20 * Math.Log10(dStartRange + i * Range / dataLength);
                        double alpha = absoptionTerm * (dStartRange + i * Range / dataLength);
                        sumEi += Math.Exp(pingData[i] * 0.002707606175
                            - (beamAngEtc - TVG - alpha) * 0.2302585093);
                    }
                }
                return sumEi * Range / dataLength;
            }
            if (tvg == "User")
            {
                // A userTvg within 0.1 of 20 sums the samples as the first branch does, with no
                // range term. Otherwise the log term uses userTvg - 20 as its factor.
                if (Math.Abs(userTvg-20)<0.1)
                {
                    //no correction should be done
                    for (int i = upperEx; i < lowerEx; i++) 
                    {
                        if (pingData[i] > thresholdInput)
                        {
                            sumEi += Math.Exp((pingData[i]) * 0.002707606175);
                        }
                    }
                    return sumEi * Range / dataLength;
                }
                for (int i = upperEx; i < lowerEx; i++) 
                {
                    if (pingData[i] > thresholdInput)
                    {
                        double TVG = (userTvg-20) * Math.Log10((StartRange < 0 ? StartRange + Depth : StartRange) + i * Range / dataLength);
                        sumEi += Math.Exp(pingData[i] * 0.002707606175
                            - TVG  * 0.2302585093);
                    }
                }
                return sumEi * Range / dataLength;
            }
            return 0;
        }

        public double Depth { get; set; }

        public int Quality { get; set; }

        public double TrawlDepth { get; set; }

        public ulong PingTime { get; set; }

        public double LogDistance { get; set; }

        public double Reflectivity { get; set; }

        public double IntDistance { get; set; }

        public double DeltaDistance { get; set; }

        public double Sa { get; set; }

        public double DeltaSa { get; set; }

        public double StartRange { get; set; }

        public double Range { get; set; }

        public double PulseLength { get; set; }

        public double MinIntegrationStart { get; set; }

        public short[] PingData
        {
            get { return pingData; }
        }

        public int PingWidth { get; set; }

        public double StartFrequency { get; set; }
        public double EndFrequency { get; set; }
        public double TransmitPower { get; set; }
        public WorldPos PingPosition
        {
            get { return pingPosition; }
        }

        public double NoiseEstimate { get; set; }
        public double EquivalentNoise { get; set; }


    }

    public class WorldPos
    {
        private double longitude;
        private double latitude;
        private double depth;

        internal double Latitude
        {
            get { return latitude; }
        }

        internal double Longitude
        {
            get { return longitude; }
        }

        public void Update(double _longitude, double _latitude, double _depth)
        {
            // A value not greater than -200 leaves the stored one unchanged, so callers can update
            // some fields and skip others.
            if (_longitude > -200)
            {
                longitude = _longitude;
            }
            if (_latitude > -200)
            {
                latitude = _latitude;
            }
            if (_depth > -200)
            {
                depth = _depth;
            }
        }
    }
}
