/*
 * Copies one scatter-frequency response message into per-depth-band arrays and a per-frequency
 * mean across those bands, capped at 100 bands and 100 frequencies.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer
{
    /// <summary>
    /// Mutable struct: the constructor sets its fields through array indexing, which writes into
    /// the array element itself.
    /// </summary>
    public struct ResponseData
    {
        public float UpperLimit { get; set; }
        public float LowerLimit { get; set; }
        public float[] FrequencyData { get; set; }
    }

    public class SvfHistorySet
    {
        public ResponseData[] DepthBandResponses;
        private ulong _pingTime;

        public SvfHistorySet(long pingNo, StructSvFrequencyResponses indata)
        {
            PingNo = pingNo;
            _pingTime = indata.SvFrequencyHeader.Time;
            SvFrequencies = new float[100];
            DepthBandResponses = new ResponseData[100];
            // The cap keeps the count within the fixed arrays; with zero bands SvFrequencies stays
            // all zeros and no FrequencyData is allocated.
            ValidResponses = Math.Min(100, (int)indata.SvFrequencyHeader.ValidResponses);

            if (ValidResponses == 0)
                return;

            for (var resp = 0; resp < ValidResponses; resp++)
            {
                DepthBandResponses[resp].FrequencyData = new float[100];
                DepthBandResponses[resp].UpperLimit = indata.Responses[resp].UpperLimit;
                DepthBandResponses[resp].LowerLimit = indata.Responses[resp].LowerLimit;
            }

            for (var freq = 0; freq < 100; freq++)
            {
                SvFrequencies[freq] = 0;

                for (var valResp = 0; valResp < ValidResponses; valResp++)
                {
                    DepthBandResponses[valResp].FrequencyData[freq] = indata.Responses[valResp].SvFrequencies[freq];
                    SvFrequencies[freq] += DepthBandResponses[valResp].FrequencyData[freq];
                }
                // Plain linear mean over the valid bands, e.g. values 0.01 and 0.03 at one
                // frequency give 0.02.
                SvFrequencies[freq] = SvFrequencies[freq] / ValidResponses;
            }
        }

        public float[] SvFrequencies { get; private set; }
        public long PingNo { get; private set; }
        public int ValidResponses { get; private set; }
    }
}
