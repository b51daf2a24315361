using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lornevia.Calibration.CalibrationEK80;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.EchoSounderProcessing.SphereCalculationsMgr;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The EK80 calibration page (005) as the menu's LorneviaForm hosts it: targets in, report and
    /// transducer calibration file out.
    /// </summary>
    public class CalibrationDialogTests
    {
        private sealed class Services : IServiceProvider
        {
            public ISphereCalculations Spheres;

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(ISphereCalculations) ? Spheres : null;
            }
        }

        /// <summary>
        /// The single targets come from the core's processing through the target subscriber's events;
        /// here they are raised as the core would.
        /// </summary>
        private static void Raise(TargetSubscriber subscriber, string eventName, params object[] arguments)
        {
            var handler = (Delegate)typeof(TargetSubscriber).GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(subscriber);
            handler.DynamicInvoke(arguments);
        }

        // FM target, 5 points from 90 to 170 kHz, the sphere's TS (-42 to -40 dB) shifted by offset
        private static SingleTargetData Target(int number, double offset)
        {
            double[] response = Enumerable.Range(0, 5).Select(i => -42.0 + 0.5 * i + offset).ToArray();
            return new SingleTargetData { Number = number, RawTime = 131000000000000000, Range = 10.0, TsComp = -41.0 + offset, FrequencyResponseAvailable = true,
                FrequencyMin = 90000, FrequencyMax = 170000, CompensatedFrequencyResponse = response, UncompensatedFrequencyResponse = response, WithinMaxBeamCompensation = new[] { 1, 1, 1, 1, 1 } };
        }

        [Fact]
        public void TheCalibrationPageCalibratesTheCollectedTargetsIntoTheReportAndTheCalibrationFile()
        {
            Lornevia.SonarCoreStandIns.ParameterAttributeKeys.Supply();
            using (var folder = new TempFolder())
            using (var spheres = new SphereCalculationsManager())
            {
                ApplicationProperties.ApplicationDataRootPath = folder.Path;
                Directory.CreateDirectory(folder.File("ConfigSettings"));
                Assert.True(spheres.LoadConfiguration((IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<SphereCalculationsManager SphereFileName=\"Spheres.xml\"/>")));
                ISphere sphere = spheres.CreateSphereFromFrequencyResponse(90000.0, 170000.0, new[] { -42.0, -40.0 });
                sphere.Name = "WC38.1";
                spheres.AddNewSphere(sphere);

                var page = new CalibrationFormControlViewModel(null);
                page.AcquireServices(new Services { Spheres = spheres }, null);
                Assert.Equal(new[] { "WC38.1" }, page.SphereNames);
                page.ChannelId = "WBT 1-1 ES120-7C";
                page.FileName = "Calibration-test.xml";
                page.CalibrationFrequencySpacing = 20000.0;
                page.Parameters.TransducerName = "ES120-7C";
                page.Parameters.TransducerSerialNo = "117";
                page.Parameters.PulseForm = 1;
                page.Parameters.NominalGainArray = new[] { 26.0, 26.5, 27.0, 27.5, 28.0 };
                page.Parameters.BeamWidthAlongshipArray = new[] { 7.0 };
                page.Parameters.BeamWidthAthwartshipArray = new[] { 7.1 };
                page.Parameters.BeamOffsetAlongshipArray = new[] { 0.0 };
                page.Parameters.BeamOffsetAthwartshipArray = new[] { 0.0 };
                page.SelectedSphere = "WC38.1";

                Raise(page.TargetSubscriber, "NewPingStarted", page.TargetSubscriber, EventArgs.Empty);
                foreach (var target in new[] { Target(1, -1.0), Target(2, -2.0), Target(3, -3.0) })
                {
                    Raise(page.TargetSubscriber, "NewSingleTarget", target);
                }
                Assert.Equal(new[] { 1, 2, 3 }, page.Targets.Select(t => t.Number));
                // The sphere, its two deviation limits and one curve a target.
                Assert.Equal(6, page.SampleDataSets.SampleSets.Count);

                Assert.True(page.AcceptChanges());

                // The mean TS error is -2 dB at each point: the gains go down by 1 dB.
                var report = new XmlDocument();
                report.Load(folder.File("Calibration/Calibration-test.xml"));
                Assert.Equal(3, report.SelectNodes("Root/Calibration/TargetHits/HitData").Count);
                Assert.Equal("25.00;25.50;26.00;26.50;27.00", report.SelectSingleNode("Root/Calibration/CalibrationResults/" + EKText.GainString).InnerText);
                Assert.Equal(100, page.Progress);

                var file = new XmlDocument();
                file.Load(folder.File("ConfigSettings/TrList_calibration.xml"));
                XmlNode transducer = file.SelectSingleNode("Root/TransducerData/" + EKText.TransducerString);
                Assert.Equal("ES120-7C", transducer.Attributes[EKText.TransducerNameString].Value);
                Assert.Equal(new[] { "90000=25.00", "110000=25.50", "130000=26.00", "150000=26.50", "170000=27.00" },
                    transducer.SelectNodes("FrequencyPar").Cast<XmlNode>().Select(e => e.Attributes[EKText.FrequencyString].Value + "=" + e.Attributes[EKText.GainString].Value));
                Assert.Equal("Calibration-test.xml", file.SelectSingleNode("Root/CalibrationReferences/CalibrationReference").Attributes["File"].Value);
            }
        }
    }
}
