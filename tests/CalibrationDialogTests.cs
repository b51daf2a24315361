using System;
using System.IO;
using System.Linq;
using System.Xml;
using Lornevia.Calibration.CalibrationEK80;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the core's transceiver manager (a host) as far as the calibration page reads it: the
    /// parameters of an FM channel and of a CW channel.
    /// </summary>
    public class CalibrationTransceiverStandIn : ParameterProviderComponent
    {
        public CalibrationTransceiverStandIn()
        {
            AddChannel(CalibrationDialogTests.FmChannel, "ES120-7C", (int)enumPulseForm.FM);
            AddChannel(CalibrationDialogTests.CwChannel, "ES38-7", (int)enumPulseForm.CW);
        }

        private void AddChannel(string channel, string transducer, int pulseForm)
        {
            channel += "/";
            Add(new StringParameter().Initialize(channel + EKText.TransducerNameString, "Transducer", transducer));
            Add(new IntParameter().Initialize(channel + EKText.TransducerString + EKText.SerialNumberString, "Transducer serial number", 117));
            Add(new IntParameter().Initialize(channel + EKText.PulseFormString, "Pulse form", pulseForm));
            Add(new DoubleParameter().Initialize(channel + EKText.GainString, "Gain [dB]", 26.0));
            Add(new DoubleParameter().Initialize(channel + EKText.BeamWidthAlongshipString, "Beam width alongship [deg]", 7.0));
            Add(new DoubleParameter().Initialize(channel + EKText.BeamWidthAthwartshipString, "Beam width athwartship [deg]", 7.1));
            Add(new DoubleParameter().Initialize(channel + EKText.AngleOffsetAlongshipString, "Angle offset alongship [deg]", 0.0));
            Add(new DoubleParameter().Initialize(channel + EKText.AngleOffsetAthwartshipString, "Angle offset athwartship [deg]", 0.0));
            Add(new DoubleParameter().Initialize(channel + EKText.EquivalentBeamAngleString, "Equivalent beam angle [dB]", -20.7));
        }
    }

    /// <summary>
    /// The EK80 calibration page (005) as the menu's LorneviaForm hosts it, with the operator's services: the
    /// spheres of the operator's sphere calculations manager (052), the channel's parameters and single targets
    /// from the core (the transceiver manager and the processing manager, played here) in, report and transducer
    /// calibration file out.
    /// </summary>
    public class CalibrationDialogTests
    {
        internal const string FmChannel = "WBT 1-1 ES120-7C";
        internal const string CwChannel = "WBT 1-2 ES38-7";

        /// <summary>
        /// The operator's start with the sphere file in its data root, the core's transceiver manager and
        /// processing manager played by the test; the page acquires the operator's services.
        /// </summary>
        private static void WithPage(Action<CalibrationFormControlViewModel, ProcessedDataPublisherStandIn, IServiceProvider, string> test)
        {
            ParameterAttributeKeys.Supply();
            string dataRoot = null;
            OperatorWindowTests.WithOperatorStart((launcher, services) =>
            {
                var page = new CalibrationFormControlViewModel(null);
                page.AcquireServices(services, null);
                test(page, (ProcessedDataPublisherStandIn)services.GetService(typeof(ProcessedDataPublisherStandIn)), services, dataRoot);
            },
            (configuration, root) =>
            {
                dataRoot = root;
                XmlNode components = configuration.SelectSingleNode("/ApplicationConfiguration/Components");
                ((XmlElement)components.SelectSingleNode(EKText.TransceiverMgrString)).SetAttribute("Type", "Lornevia.Tests.dll;Lornevia.Tests.CalibrationTransceiverStandIn");
                XmlElement processing = configuration.CreateElement("ProcessingMgr");
                processing.SetAttribute("Type", "Lornevia.Tests.dll;Lornevia.Tests.ProcessedDataPublisherStandIn");
                processing.SetAttribute("StartOrder", "46");
                components.AppendChild(processing);
                Directory.CreateDirectory(Path.Combine(root, "ConfigSettings"));
                File.Copy(ShippedSpheres, Path.Combine(root, "ConfigSettings", "CalibrationSpheres.xml"));
            });
        }

        private static readonly string ShippedSpheres = Path.Combine(ApplicationProperties.ApplicationBinPath, "..", "SonarOperator_Settings", "CalibrationSpheres.xml");

        /// <summary>
        /// One ping's wide band targets from 90 to 170 kHz in 1000 points, each the shipped sphere's TS (its
        /// response from 90 to 170 kHz, between points on a line) shifted by its offset, on the beam axis.
        /// </summary>
        private static StructTSDataWBT WideBandPing(params double[] offsets)
        {
            var sphere = new XmlDocument();
            sphere.Load(ShippedSpheres);
            double[] ts = sphere.SelectSingleNode("Root/Sphere1/@FrequencyResponse").Value.Split(';').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Func<int, double> sphereTs = n =>
            {
                double position = n * (ts.Length - 1) / 999.0;
                int lower = Math.Min((int)position, ts.Length - 2);
                return ts[lower] + (position - lower) * (ts[lower + 1] - ts[lower]);
            };
            var ping = new StructTSDataWBT { Time = 131000000000000000, NoOfEchoTraces = (ushort)offsets.Length, EchoTraceElement = new StructEchoTraceWBT[100] };
            for (int i = 0; i < ping.EchoTraceElement.Length; i++)
            {
                double offset = i < offsets.Length ? offsets[i] : 0.0;
                float[] response = Enumerable.Range(0, 1000).Select(n => (float)(sphereTs(n) + offset)).ToArray();
                ping.EchoTraceElement[i] = new StructEchoTraceWBT { Depth = 10.0, TSComp = -41.0 + offset, frequencyLimits = new float[] { 90000, 170000 },
                    uncompensatedFrequencyResponse = response, compensatedFrequencyResponse = response, withinMaxBeamCompensation = Enumerable.Repeat(1, 1000).ToArray() };
            }
            return ping;
        }

        [Fact]
        public void TheCalibrationPageCalibratesTheChannelsTargetsIntoTheReportAndTheCalibrationFile()
        {
            WithPage((page, processing, services, dataRoot) =>
            {
                Assert.Equal(new[] { "WC38.1" }, page.SphereNames);
                page.SelectedSphere = "WC38.1";
                page.ChannelId = FmChannel;
                page.FileName = "Calibration-test.xml";
                page.CalibrationFrequencySpacing = 20000.0;
                Assert.Equal(EKText.TSDetectionChirpString + "," + EKText.ChannelIDString + "=" + FmChannel, Assert.Single(processing.Subscriptions.Values));

                processing.Publish(EKText.TSDetectionChirpString, WideBandPing(-1.0, -2.0, -3.0));
                Assert.Equal(new[] { 1, 2, 3 }, page.Targets.Select(t => t.Number));
                // The sphere, its two deviation limits and one curve a target.
                Assert.Equal(6, page.SampleDataSets.SampleSets.Count);

                Assert.True(page.AcceptChanges());

                // The mean TS error is -2 dB at each point: the gain goes down by 1 dB.
                var report = new XmlDocument();
                report.Load(Path.Combine(dataRoot, "Calibration", "Calibration-test.xml"));
                Assert.Equal(3, report.SelectNodes("Root/Calibration/TargetHits/HitData").Count);
                Assert.Equal("25.00;25.00;25.00;25.00;25.00", report.SelectSingleNode("Root/Calibration/CalibrationResults/" + EKText.GainString).InnerText);
                Assert.Equal(100, page.Progress);

                var file = new XmlDocument();
                file.Load(Path.Combine(dataRoot, "ConfigSettings", "TrList_calibration.xml"));
                XmlNode transducer = file.SelectSingleNode("Root/TransducerData/" + EKText.TransducerString);
                Assert.Equal("ES120-7C", transducer.Attributes[EKText.TransducerNameString].Value);
                Assert.Equal("117", transducer.Attributes["TransducerSerialNumber"].Value);
                Assert.Equal(new[] { "90000=25.00", "110020=25.00", "130040=25.00", "149980=25.00", "170000=25.00" },
                    transducer.SelectNodes("FrequencyPar").Cast<XmlNode>().Select(e => e.Attributes[EKText.FrequencyString].Value + "=" + e.Attributes[EKText.GainString].Value));
                Assert.Equal("Calibration-test.xml", file.SelectSingleNode("Root/CalibrationReferences/CalibrationReference").Attributes["File"].Value);

                page.ReleaseServices();
                Assert.Empty(processing.Subscriptions);
            });
        }

        /// <summary>
        /// A CW channel's targets come from the narrow band detection, without frequency response; a channel id
        /// of no channel gives no parameters and no subscription, and OK logs the failed calibration.
        /// </summary>
        [Fact]
        public void TheChannelsPulseFormChoosesTheDetectionAndNoChannelLeavesThePageWithoutParameters()
        {
            WithPage((page, processing, services, dataRoot) =>
            {
                page.ChannelId = CwChannel;
                Assert.Equal(EKText.TSDetectionString + "," + EKText.ChannelIDString + "=" + CwChannel, Assert.Single(processing.Subscriptions.Values));
                var ping = new StructTSData { NoOfEchoTraces = 1, EchoTraceElement = new StructEchoTrace[100] };
                ping.EchoTraceElement[0].TSComp = -33.5;
                processing.Publish(EKText.TSDetectionString, ping);
                SingleTargetData target = Assert.Single(page.Targets);
                Assert.Equal(-33.5, target.TsComp);
                Assert.False(target.FrequencyResponseAvailable);

                page.ReleaseServices();

                var other = new CalibrationFormControlViewModel(null);
                other.AcquireServices(services, null);
                other.ChannelId = "WBT 9-9 none";
                Assert.Empty(processing.Subscriptions);
                Assert.Null(other.Parameters.TransducerName);
                Assert.Null(other.Parameters.BeamWidthAlongshipArray);
                Assert.True(other.AcceptChanges());
                object messages;
                ((IStatusMessageLogger)services.GetService(typeof(IStatusMessageLogger))).EnumMessages((uint)MessageType.Error, null, out messages);
                Assert.Contains(new ComEnumUnknown(messages).Cast<IStatusMessage>(), m => m.MessageText.StartsWith("Calibration failed"));
            });
        }
    }
}
