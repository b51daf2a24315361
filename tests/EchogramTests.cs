using System;
using Lornevia.EchoSounderViews.WpfEchogram;
using Lornevia.EchoSounderViews.WpfEchogram.Forms;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The parts of the echogram (WpfEchogram) that load without WPF: the ping rows the echogram
    /// draws from the processed echo data, and the scattering volume and TS response pages.
    /// </summary>
    public class EchogramTests
    {
        /// <summary>No services: the pages run on the echogram they are given.</summary>
        private sealed class NoServices : IServiceProvider
        {
            public object GetService(Type serviceType) { return null; }
        }

        /// <summary>An echogram's colour-scale limits, as EchogramView keeps them.</summary>
        private sealed class Echogram : IEchogramConfiguration
        {
            public double ScatteringVolumeUpperLimit { get; set; }
            public double ScatteringVolumeLowerLimit { get; set; }
            public bool ScatteringVolumeLimitsGain { get; set; }
            public double TsResponseUpperLimit { get; set; }
            public double TsResponseLowerLimit { get; set; }
            public bool TsResponseLimitsGain { get; set; }
            public event NotifyLimitsChanged NotifyScatteringVolumeLimitsChanged;
            public event NotifyLimitsChanged NotifyTsResponseLimitsChanged;

            public void RaiseScatteringVolume(double upper, double lower) { NotifyScatteringVolumeLimitsChanged(upper, lower); }
            public void RaiseTsResponse(double upper, double lower) { NotifyTsResponseLimitsChanged(upper, lower); }
        }

        // Samples in the core's units (about 85 a dB): one strong echo (0 dB) in a weak row.
        private const short Weak = -8504;
        private const short Strong = 0;
        // The colour scale minimum of -70 dB (in sample units) and a 36 dB span.
        private const int ColorMin = 5953;
        private const int Span = 36;

        private static PingInfo PingWithEchoAt(int echoIndex)
        {
            // An 11-sample row over 0 to 10 m, delivered in two chunks as the echo subscription does.
            var ping = new PingInfo(1000, 20.0) { StartRange = 0, Range = 10 };
            var first = new short[6];
            var second = new short[5];
            for (int i = 0; i < 6; i++) first[i] = i == echoIndex ? Strong : Weak;
            for (int i = 0; i < 5; i++) second[i] = i + 6 == echoIndex ? Strong : Weak;
            ping.SetDataEx(11, first, 6, 0);
            ping.SetDataEx(11, second, 5, 6);
            return ping;
        }

        [Fact]
        public void EchoRowGivesPaletteIndexPerDepth()
        {
            PingInfo ping = PingWithEchoAt(5);

            Assert.Equal(64, ping.GetPixelValue(5.0, ColorMin, 0, Span));   // the echo, top of the scale
            Assert.Equal(0, ping.GetPixelValue(2.0, ColorMin, 0, Span));    // below the colour scale
            Assert.Equal(0, ping.GetPixelValue(20.0, ColorMin, 0, Span));   // beyond the range
            Assert.Equal(0.0, ping.GetValue(5.0), 6);
        }

        [Fact]
        public void ChunkMissingFromRowStaysEmpty()
        {
            // Only the first chunk arrives: the rest of the row stays below any colour scale.
            var ping = new PingInfo(1000, 20.0) { StartRange = 0, Range = 10 };
            var first = new short[6];
            ping.SetDataEx(11, first, 6, 0);

            Assert.Equal(64, ping.GetPixelValue(3.0, ColorMin, 0, Span));
            Assert.Equal(0, ping.GetPixelValue(8.0, ColorMin, 0, Span));
        }

        [Fact]
        public void RowLongerThanItsLengthKeepsItsSamplesAndANullRowLeavesThePingEmpty()
        {
            var ping = new PingInfo(1000, 20.0) { StartRange = 0, Range = 10 };
            var data = new short[20];
            for (int i = 0; i < data.Length; i++) data[i] = i == 5 ? Strong : Weak;
            ping.SetData(11, data);
            Assert.Equal(64, ping.GetPixelValue(5.0, ColorMin, 0, Span));
            Assert.Equal(0, ping.GetPixelValue(2.0, ColorMin, 0, Span));

            ping.SetData(11, null);
            Assert.Equal(0, ping.GetPixelValue(5.0, ColorMin, 0, Span));
        }

        [Fact]
        public void PeakPixelKeepsThinEchoBetweenPixels()
        {
            // One pixel spans samples 4 to 6: the plain pixel misses the echo at 5, the peak keeps it.
            PingInfo ping = PingWithEchoAt(5);

            Assert.Equal(0, ping.GetPixelValue(6.0, ColorMin, 0, Span));
            Assert.Equal(64, ping.GetPeakPixelValue(6.0, 3.0, ColorMin, 0, Span));
        }

        [Fact]
        public void ScatteringVolumePageEditsTheEchogramLimits()
        {
            var echogram = new Echogram { ScatteringVolumeLowerLimit = -70, ScatteringVolumeUpperLimit = -30, ScatteringVolumeLimitsGain = true };
            var page = new ScatteringVolumeFormControlViewModel(null);
            page.AcquireServices(new NoServices(), new object[] { echogram });

            Assert.Equal(-70, page.LowerLimit);
            Assert.Equal(-30, page.UpperLimit);
            Assert.True(page.FollowGain);
            Assert.False(page.HasChanges);

            page.UpperLimit = -20;
            page.FollowGain = false;
            Assert.True(page.HasChanges);
            Assert.True(page.AcceptChanges());
            Assert.Equal(-20, echogram.ScatteringVolumeUpperLimit);
            Assert.Equal(-70, echogram.ScatteringVolumeLowerLimit);
            Assert.False(echogram.ScatteringVolumeLimitsGain);
        }

        [Fact]
        public void ScatteringVolumeLimitsKeepOneDecibelApart()
        {
            var page = new ScatteringVolumeFormControlViewModel(null);
            page.AcquireServices(new NoServices(), new object[] { new Echogram { ScatteringVolumeLowerLimit = -70, ScatteringVolumeUpperLimit = -30 } });

            page.LowerLimit = -30.5;   // within 1 dB of the upper limit: refused
            Assert.Equal(-70, page.LowerLimit);
        }

        [Fact]
        public void TsResponsePageFollowsLimitChangesOfTheEchogram()
        {
            var echogram = new Echogram { TsResponseLowerLimit = -60, TsResponseUpperLimit = -20 };
            var page = new TsResponseFormControlViewModel(null);
            page.AcquireServices(new NoServices(), new object[] { echogram });

            // The echogram's limits move with the 40 log colour scale: the page shows them unedited.
            echogram.RaiseTsResponse(-10, -50);
            Assert.Equal(-10, page.UpperLimit);
            Assert.Equal(-50, page.LowerLimit);
            Assert.False(page.HasChanges);

            // A new pair wholly below the shown one: the upper limit is not refused against the old lower.
            echogram.RaiseTsResponse(-60, -90);
            Assert.Equal(-60, page.UpperLimit);
            Assert.Equal(-90, page.LowerLimit);

            page.ReleaseServices();
        }
    }
}
