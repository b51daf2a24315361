using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.EchoSounderProcessing.Calibration;
using Lornevia.EchoSounderProcessing.SphereCalculationsMgr;
using Lornevia.EchoSounderProcessing.WBTFilterMgr;
using Lornevia.EchoSounderProcessing.WBTFilterMgr.IppWrappers;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Sphere list and TS (052), WBT filter verification (060) and WBT calibration (059). The native
    /// calculation libraries are stand-ins (stubs/NativeCalculations): where they decide the numbers, the
    /// tests follow the managed steps (list, file, selection, verification rule).
    /// </summary>
    public class CalibrationFilterTests
    {
        /// <summary>
        /// The parameter attribute names come from the native text table, whose symbols stay null here;
        /// as in ParameterTests, each symbol the parameters read gets a distinct opaque key (no text).
        /// </summary>
        static CalibrationFilterTests()
        {
            ParameterAttributeKeys.Supply();
        }

        /// <summary>A sphere manager configured with the sphere file ConfigSettings\Spheres.xml under the folder.</summary>
        private static SphereCalculationsManager LoadSphereManager(TempFolder folder)
        {
            ApplicationProperties.ApplicationDataRootPath = folder.Path;
            Directory.CreateDirectory(folder.File("ConfigSettings"));
            var manager = new SphereCalculationsManager();
            Assert.True(manager.LoadConfiguration((IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<SphereCalculationsManager SphereFileName=\"Spheres.xml\"/>")));
            return manager;
        }

        [Fact]
        public void TheSphereListIsSavedAndLoadedAndATsFrequencyResponseIsComputedThroughTheManager()
        {
            using (var folder = new TempFolder())
            {
                ISphere sphere = new Sphere { Name = "WC38.1", Diameter = 0.0381, LongitudinalSoundSpeed = 6853.0, TransversalSoundSpeed = 4171.0, Density = 14900.0 };
                using (SphereCalculationsManager manager = LoadSphereManager(folder))
                {
                    // No sphere file yet: the list starts empty.
                    Assert.Empty(manager.GetListOfSphereNames());
                    Assert.True(manager.AddNewSphere(sphere));
                    manager.CalculateFrequencyResponse(sphere, 1494.0, 90000, 170000);
                    Assert.True(manager.SaveConfiguration());
                }

                // The TS values over the range, which is stored with them; their spacing (100 Hz) and values
                // are the stand-in's (geometric TS of the 38.1 mm sphere).
                Assert.Equal(801, sphere.FrequencyResponse.Length);
                Assert.Equal(90000.0, sphere.FrequencyResponseStartFrequency);
                Assert.Equal(170000.0, sphere.FrequencyResponseEndFrequency);
                Assert.Equal(10.0 * Math.Log10(0.01905 * 0.01905 / 4.0), sphere.FrequencyResponse[400], 9);
                Assert.True(File.Exists(folder.File(Path.Combine("ConfigSettings", "Spheres.xml"))));

                using (SphereCalculationsManager manager = LoadSphereManager(folder))
                {
                    Assert.Equal(new[] { "WC38.1" }, manager.GetListOfSphereNames());
                    ISphere loaded = manager.GetSphere("WC38.1");
                    Assert.Equal(0.0381, loaded.Diameter);
                    Assert.Equal(4171.0, loaded.TransversalSoundSpeed);
                    Assert.Equal(170000.0, loaded.FrequencyResponseEndFrequency);
                    Assert.Equal(801, loaded.FrequencyResponse.Length);
                    Assert.Equal(sphere.FrequencyResponse[123], loaded.FrequencyResponse[123], 9);
                }
            }
        }

        [Fact]
        public void TheSphereFileHoldsExactlyTheSpheresOfTheListAfterEachSave()
        {
            using (var folder = new TempFolder())
            {
                using (SphereCalculationsManager manager = LoadSphereManager(folder))
                {
                    ISphere measured = manager.CreateSphereFromFrequencyResponse(100000.0, 120000.0, new[] { -41.5, -41.0, -40.5 });
                    measured.Name = "Measured";
                    Assert.True(manager.AddNewSphere(new Sphere { Name = "Cu60", Diameter = 0.06 }));
                    Assert.True(manager.AddNewSphere(measured));
                    Assert.True(manager.SaveConfiguration());

                    // The removed sphere must not linger in the file, and the children are numbered anew.
                    Assert.True(manager.RemoveSphere("Cu60"));
                    Assert.False(manager.RemoveSphere("Cu60"));
                    Assert.True(manager.SaveConfiguration());
                }

                var document = new XmlDocument();
                document.Load(folder.File(Path.Combine("ConfigSettings", "Spheres.xml")));
                Assert.Equal(new[] { "Sphere1" }, document.DocumentElement.ChildNodes.OfType<XmlElement>().Select(e => e.Name).ToArray());

                using (SphereCalculationsManager manager = LoadSphereManager(folder))
                {
                    Assert.Equal(new[] { "Measured" }, manager.GetListOfSphereNames());
                    ISphere loaded = manager.GetSphere("Measured");
                    Assert.Equal(new[] { -41.5, -41.0, -40.5 }, loaded.FrequencyResponse);
                    Assert.Equal(100000.0, loaded.FrequencyResponseStartFrequency);
                    Assert.Equal(120000.0, loaded.FrequencyResponseEndFrequency);
                }
            }
        }

        // 8-tap boxcar of stage 2 (re/im pairs) and a single-tap, flat FPGA stage
        private static readonly float[] BoxcarPc = Enumerable.Range(0, 16).Select(i => (i % 2 == 0) ? 0.125f : 0.0f).ToArray();
        private static readonly float[] FlatFpga = { 0.25f, 0.0f };

        [Fact]
        public void AWbtFilterIsVerifiedFromTheFftOfAKnownFirFilter()
        {
            // The FFT (power of two) and the DFT (other lengths) of the boxcar: |H(k)| = |sin(pi k 8 / N) / sin(pi k / N)|.
            using (var fft = new Ipps_FFT_32fc())
            {
                foreach (int length in new[] { 64, 60 })
                {
                    using (var vector = new Ipp32fcVector(length))
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            vector.SetValue(i, 1.0f, 0.0f);
                        }
                        Assert.True(fft.FFTInPlace(vector));
                        Assert.Equal(8.0, vector.AbsValue(0), 3);
                        Assert.Equal(Math.Abs(Math.Sin(Math.PI * 3 * 8 / length) / Math.Sin(Math.PI * 3 / length)), vector.AbsValue(3), 3);
                        Assert.Equal(Math.Abs(Math.Sin(Math.PI * 5 * 8 / length) / Math.Sin(Math.PI * 5 / length)), vector.AbsValue(length - 5), 3);
                    }
                }
            }

            // Fs_adc 1.5 MHz, FPGA decimation 4: the boxcar runs at 375 kHz, -3 dB near 20.8 kHz, first null at 46.875 kHz.
            using (var manager = new WBTFilterManager())
            {
                Assert.True(manager.PerformFilterVerification(1500000.0, 200000.0, 4, 2, FlatFpga, BoxcarPc, new[] { 200000.0f }, 0, 0));
                Assert.True(manager.PerformFilterVerification(1500000.0, 200000.0, 4, 2, FlatFpga, BoxcarPc, new[] { 180000.0f, 220000.0f }, 1, 0));
            }
        }

        [Fact]
        public void AFilterFailsVerificationOutsideItsPassBandOrWhenItsFpgaCoefficientsOverflow()
        {
            using (var manager = new WBTFilterManager())
            {
                // CW at the boxcar's first null, and an FM band reaching past its -3 dB edge.
                Assert.False(manager.PerformFilterVerification(1500000.0, 200000.0, 4, 2, FlatFpga, BoxcarPc, new[] { 246875.0f }, 0, 0));
                Assert.False(manager.PerformFilterVerification(1500000.0, 200000.0, 4, 2, FlatFpga, BoxcarPc, new[] { 170000.0f, 230000.0f }, 1, 0));

                // 0.5 scaled by 100000 (default unit) overflows 16 bits; scaled by 10000 (type 1) it does not.
                float[] strongFpga = { 0.5f, 0.0f };
                Assert.False(manager.PerformFilterVerification(1500000.0, 200000.0, 4, 2, strongFpga, BoxcarPc, new[] { 200000.0f }, 0, 0));
                Assert.True(manager.PerformFilterVerification(1500000.0, 200000.0, 4, 2, strongFpga, BoxcarPc, new[] { 200000.0f }, 0, 1));
            }
        }

        private sealed class Progress : ICalculationProgressObserver
        {
            public readonly List<int> Reported = new List<int>();

            public void NotifyCalculationProgressObserver(int progress)
            {
                Reported.Add(progress);
            }
        }

        internal sealed class Target : ISingleTargetData
        {
            public ulong RawTime { get; set; }
            public string PingTime { get { return ""; } }
            public int Number { get; set; }
            public double Range { get; set; }
            public double TsComp { get; set; }
            public double TsUncomp { get; set; }
            public double Along { get; set; }
            public double Athwart { get; set; }
            public double SaValue { get; set; }
            public bool IsSuspended { get; set; }
            public bool FrequencyResponseAvailable { get; set; }
            public float FrequencyMin { get; set; }
            public float FrequencyMax { get; set; }
            public float[] CompensatedFrequencyResponse { get; set; }
            public float[] UncompensatedFrequencyResponse { get; set; }
            public int[] WithinMaxBeamCompensation { get; set; }
            public int[] CalibrateOnFrequencies { get; set; }
        }

        // sphere TS rising linearly from -42 dB at 90 kHz to -40 dB at 170 kHz
        private static double SphereTs(double frequency)
        {
            return -42.0 + 2.0 * (frequency - 90000.0) / 80000.0;
        }

        // FM target, 81 points at 1 kHz from 90 to 170 kHz, the sphere's TS shifted by offset
        internal static Target FmTarget(double offset)
        {
            float[] response = Enumerable.Range(0, 81).Select(i => (float)(SphereTs(90000.0 + 1000.0 * i) + offset)).ToArray();
            return new Target { FrequencyResponseAvailable = true, FrequencyMin = 90000.0f, FrequencyMax = 170000.0f,
                UncompensatedFrequencyResponse = response, CompensatedFrequencyResponse = response };
        }

        [Fact]
        public void ACalibrationRunThroughIWbtCalibrationGivesOneResultPerSelectedFrequency()
        {
            ISphere sphere;
            using (var sphereManager = new SphereCalculationsManager())
            {
                sphere = sphereManager.CreateSphereFromFrequencyResponse(90000.0, 170000.0, new[] { -42.0, -40.0 });
            }
            var progress = new Progress();
            Target suspended = FmTarget(20.0);
            suspended.IsSuspended = true;
            var targets = new List<ISingleTargetData> { FmTarget(-1.0), FmTarget(-2.0), FmTarget(-3.0), suspended };

            using (var wbtCalibration = new WBTCalibration(sphere, 1, progress, 5.0))
            {
                IWBTCalibration calibration = wbtCalibration;

                // 10 kHz spacing over 1 kHz points: every 10th point, 90 to 170 kHz.
                List<WBTCalibrationResult> results = calibration.PerformCalibration(targets, 7.0, 7.1, 0.1, -0.2, 10000.0, -21.0);
                Assert.Equal(Enumerable.Range(0, 9).Select(i => 10 * i).ToArray(), results.Select(r => r.FrequencyIndex).ToArray());
                Assert.Equal(100000.0, results[1].Frequency, 3);

                // The on-axis targets get the beam compensation of the offsets (0.024 dB): the mean TS
                // error is -1.976 dB, so the gain is adjusted by -0.988 dB, with sqrt(2/3) dB RMS error
                // around the mean.
                Assert.All(results, r => Assert.Equal(-0.98799, r.GainAdjust, 4));
                Assert.All(results, r => Assert.Equal(Math.Sqrt(2.0 / 3.0), r.TsRmsError, 4));
                Assert.Equal(7.1, results[4].AthwartBeamwidth);
                Assert.Equal(100, progress.Reported.Last());

                Assert.True(calibration.VerifyDeviation(FmTarget(-1.0), 1.5));
                Assert.False(calibration.VerifyDeviation(FmTarget(-3.0), 1.5));
            }
        }
    }
}
