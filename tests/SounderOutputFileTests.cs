using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.Interop.SounderStorageManagement;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.DataOutputManagement.SounderOutputMgr;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the core's sounder storage manager (a host) as far as the file outputs read
    /// it: the data folder (its configuration's FilePath), the file size limit and the raw and HAC
    /// recording switches.
    /// </summary>
    public class StorageManagerStandIn : ParameterProviderComponent, ISounderStorageManager
    {
        /// <summary>
        /// Loaded from the configuration and then overwritten by Run with the temporary folder's
        /// path.
        /// </summary>
        public readonly StringParameter FilePath = new StringParameter();
        /// <summary>
        /// Raw recording switch as an int: the tests write 1 to start recording and 0 to stop it,
        /// and the processed-data files follow it.
        /// </summary>
        public readonly IntParameter SaveRawData = new IntParameter();
        /// <summary>
        /// HAC recording switch: true opens the HAC file, and false closes it so that the
        /// end-of-file tuple is written.
        /// </summary>
        public readonly BoolParameter SaveHAC = new BoolParameter();

        /// <summary>
        /// Each parameter is registered under the key the file outputs look up, so the outputs can
        /// find it by name.
        /// </summary>
        public StorageManagerStandIn()
        {
            ParameterAttributeKeys.Supply();
            Add(FilePath.Initialize(EKText.FilePathString, "Data folder", ""));
            // A limit of 0 is the starting value; the split test raises it to 1000 bytes.
            Add(new IntParameter().Initialize(EKText.RawFileMaxSizeString, "Max file size [bytes]", 0));
            // The split test sets this to "R.raw", and the processed files take their base name
            // from it ("R.dg", "R-1.dg").
            Add(new StringParameter().Initialize(EKText.RawFileNameString, "Raw file name", ""));
            Add(new StringParameter().Initialize(EKText.RawFileNamePrefixString, "File name prefix", ""));
            Add(SaveRawData.Initialize(EKText.SaveRawDataString, "Raw recording", 0));
            Add(SaveHAC.Initialize(EKText.SaveHACString, "HAC recording", false));
        }

        protected override bool OnLoadConfiguration()
        {
            // The configuration element has no FilePath attribute, so this yields "" until Run
            // updates it.
            FilePath.Set(ConfigStg.GetValue("FilePath", ""));
            return true;
        }
    }

    /// <summary>
    /// The transceiver manager stand-in with what the file outputs read of it: the ping number and
    /// the channels, each a sub-object with its parameters.
    /// </summary>
    public class PingTransceiverStandIn : TransceiverChannelsStandIn, ITransceiverManager
    {
        public readonly IntParameter PingNumber = new IntParameter();
        /// <summary>
        /// Caches one ChannelStandIn per channel id, so each enumeration returns the same object
        /// for a given id. Ids dropped from the list stay in the cache but are no longer returned.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, ChannelStandIn> _channels = new System.Collections.Generic.Dictionary<string, ChannelStandIn>();

        public PingTransceiverStandIn()
        {
            ParameterAttributeKeys.Supply();
            Add(PingNumber.Initialize(EKText.PingNumberString, "Ping number", 0));
        }

        /// <summary> The channel objects of the channels now in the list </summary>
        protected override System.Collections.IEnumerable GetChildren()
        {
            // ToArray makes the enumeration eager, so the result is a snapshot of the channel list
            // taken at call time. A new id creates and caches its channel object on first sight.
            return ((string[])Channels.GetValue()).Select(id => _channels.ContainsKey(id) ? _channels[id] : _channels[id] = new ChannelStandIn(id)).ToArray();
        }

        public void EnumChannels(out object ppIUnkEnum)
        {
            // Hands out the same channel objects that GetChildren yields, wrapped for the interop
            // enumeration interface.
            ppIUnkEnum = new ObjectEnumerator(GetChildren().Cast<object>().ToArray());
        }
    }

    /// <summary>
    /// A transceiver channel of the core (a host): its id, the transducer it drives (named as the
    /// channel, serial number 1) and the settings of a 38 kHz channel.
    /// </summary>
    public class ChannelStandIn : ParameterProviderComponent, IChannel, IChannelParameters
    {
        public ChannelStandIn(string id)
        {
            // All three id properties below return this name, so "CH1" serves as the long, normal
            // and short id alike.
            ComponentName = id;
            // The transducer is named like the channel; this matches the own ship configuration's
            // Transducer entry "CH1" with serial number 1.
            Add(new StringParameter().Initialize(EKText.TransducerNameString, "Transducer", id));
            Add(new DoubleParameter().Initialize(EKText.FrequencyString, "Frequency [Hz]", 38000.0));
            Add(new DoubleParameter().Initialize(EKText.GainString, "Gain [dB]", 26.5));
            Add(new DoubleParameter().Initialize(EKText.SampleIntervalString, "Sample interval [s]", 0.000256));
            Add(new DoubleParameter().Initialize(EKText.PulseLengthString, "Pulse length [s]", 0.001024));
            Add(new DoubleParameter().Initialize(EKText.AbsorptionCoefficientString, "Absorption [dB/m]", 0.0098));
        }

        public string ChannelIdLong { get { return ComponentName; } }
        public string ChannelId { get { return ComponentName; } }
        public string ChannelIdShort { get { return ComponentName; } }
        public int TransducerSerialNumber { get { return 1; } }
    }

    /// <summary>
    /// The sounder output manager's (050) file outputs from the server start: HAC recording and
    /// the processed-data files, fed by the processing-manager stand-in.
    /// </summary>
    public class SounderOutputFileTests
    {
        /// <summary>
        /// A timestamp in 100 ns ticks, the same unit as the ping spacing of 10000000 used below
        /// for one second. The file names and the XYZ date and time that the tests expect are
        /// derived from it.
        /// </summary>
        internal const ulong PingTime = 131000000000000000UL;

        /// <summary> One ping of 16-bit sample data as the processing manager publishes it </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct SamplePing
        {
            /// <summary>
            /// With Pack = 1 and sequential layout the struct marshals to 8 bytes of time followed
            /// by 500 × 2 = 1000 sample bytes, 1008 bytes in all.
            /// </summary>
            public ulong Time;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
            public short[] Samples;
        }

        /// <summary>
        /// The outputs argument finishes the output manager's opening tag and may add child
        /// elements, e.g. "HACOutput=\"1\"&gt;". The Ethernet and serial outputs are always
        /// switched off.
        /// </summary>
        private static string Config(string outputs)
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<" + EKText.OwnShipString + " Type=\"OwnShipManager.dll;Lornevia.ShipAndEnvironmentData.OwnShipManager.OwnShipManager\" StartOrder=\"5\"/>" +
            "<" + EKText.SounderStorageManagerString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.StorageManagerStandIn\" StartOrder=\"6\"/>" +
            "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.PingTransceiverStandIn\" StartOrder=\"6\"/>" +
            "<ProcessingMgr Type=\"Lornevia.Tests.dll;Lornevia.Tests.ProcessedDataPublisherStandIn\" StartOrder=\"7\"/>" +
            "<" + EKText.SounderOutputManagerString + " Type=\"SounderOutputMgr.dll;Lornevia.DataOutputManagement.SounderOutputMgr.SounderOutputManager\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<" + EKText.OwnShipString + " ApplyInducedHeave=\"0\" PositionSource=\"Auto\" SpeedSource=\"Auto\" VesselDepthSource=\"Auto\" " +
            "EchoDepthSource=\"Auto\" DistanceLogEnabled=\"false\" RememberManualVesselDepth=\"false\">" +
            "<Vessel Name=\"MyVessel\"><ViaPoints><TransducerOrigo Name=\"TransducerOrigo\"/></ViaPoints></Vessel><Telegrams/>" +
            "<PhysicalConfigurationPublisher PublishOwnShip=\"true\" ReplayPhysicalConfig=\"true\"/>" +
            "<Navigation/><Transducers><Transducer TransducerName=\"CH1\" TransducerSerialNumber=\"1\" TransducerOrientation=\"BottomSideScan\"/></Transducers><SoundVelocityProfile/><Environment CurrentSVPFile=\"\" UseCmsCtdReceiver=\"false\"/>" +
            "<MotionData/><RemoteControl RemoteControlSource=\"Auto\"/><CableCounter/><WaterLevel/><DropKeel/></" + EKText.OwnShipString + ">" +
            "<" + EKText.SounderStorageManagerString + "/><" + EKText.TransceiverMgrString + "/><ProcessingMgr/>" +
            "<" + EKText.SounderOutputManagerString + " EthernetOutput=\"0\" SerialOutput=\"0\" " + outputs + "</" + EKText.SounderOutputManagerString + ">" +
            "</ApplicationConfiguration>";
        }

        /// <summary>
        /// Launches the configuration, points the storage manager at a temporary folder and lets
        /// the test run against the launched components.
        /// </summary>
        internal static void Run(string outputs, Action<ComponentManager, StorageManagerStandIn, PingTransceiverStandIn, ProcessedDataPublisherStandIn> test)
        {
            // The configuration names components by their keys, so the attribute keys are supplied
            // before launching.
            ParameterAttributeKeys.Supply();
            // Resets the message log before the launch and again in the finally block, so no test
            // inherits another's logger.
            MsgLog.Initialize(null);
            using (var folder = new TempFolder())
            {
                var manager = new ComponentManager();
                manager.InstallationRootCatalog = Path.GetTempPath();
                // As the launcher fills it: the program's name and the configuration root's values
                // (the HAC file's signature reads AppName and Version).
                manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration AppName=\"SonarServer\" Version=\"1.0\"/>");
                manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config(outputs));
                try
                {
                    // A failed launch stops the test here, before any component is touched.
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    var storage = (StorageManagerStandIn)manager.GetService(typeof(StorageManagerStandIn));
                    // Set only after the launch, because OnLoadConfiguration has already loaded ""
                    // from the configuration.
                    storage.FilePath.Update(folder.Path);
                    test(manager,
                        storage,
                        (PingTransceiverStandIn)manager.GetService(typeof(PingTransceiverStandIn)),
                        (ProcessedDataPublisherStandIn)manager.GetService(typeof(ProcessedDataPublisherStandIn)));
                }
                finally
                {
                    // Shutdown runs even when an assertion fails, which closes the components'
                    // files and sockets before the temporary folder is disposed.
                    manager.ShutdownComponents();
                    MsgLog.Initialize(null);
                }
            }
        }

        [Fact]
        public void HacRecordingWritesTheHeaderTuplesEachPingAndTheEndOfFile()
        {
            // The HAC output is the only output enabled; the processed-data element is absent.
            Run("HACOutput=\"1\">", (manager, storage, transceiver, publisher) =>
            {
                var outputManager = (SounderOutputManager)manager.GetService(typeof(IOutputManager));
                // The channels are set before the operation starts, so the HAC output sees CH1
                // when it starts.
                transceiver.Channels.Update(new[] { "CH1" });
                outputManager.StartOperation(false, "");
                // As the HAC datagram dialog sets it: Sv sample data on.
                outputManager.ListOfOutputComponents.OfType<HACOutput>().Single().SetParameter(EKText.SaveSampleDataSvDatagramString, true);

                storage.SaveHAC.Set(true);
                // Ping number 7 is in place before the ping is published, so the ping tuple is
                // written with it.
                transceiver.PingNumber.Update(7);
                publisher.Publish(EKText.SampledataString, new SamplePing { Time = PingTime, Samples = new short[500] });
                // Switching recording off closes the file and writes the end-of-file tuple that
                // the loop below expects last.
                storage.SaveHAC.Set(false);

                // The leading 172, then tuples of TupleSize + 10 bytes, each closed by that size.
                byte[] hac = File.ReadAllBytes(Path.Combine(Environment.CurrentDirectory, "D20160215-T085320.hac"));
                // The file opens with a 4-byte value of 172, which is why the tuple walk below
                // starts at position 4.
                Assert.Equal(172, BitConverter.ToInt32(hac, 0));
                var types = new System.Collections.Generic.List<int>();
                // Each tuple's first int is its TupleSize; the next tuple starts TupleSize + 10
                // bytes further on. A wrong size would desynchronise the walk and fail the trailer
                // check or read past the end.
                for (int position = 4; position < hac.Length; position += BitConverter.ToInt32(hac, position) + 10)
                {
                    int size = BitConverter.ToInt32(hac, position) + 10;
                    // The tuple type is the ushort that follows the size field.
                    types.Add(BitConverter.ToUInt16(hac, position + 4));
                    // The tuple's last int repeats its full length (TupleSize + 10), so the
                    // trailer check validates each boundary.
                    Assert.Equal(size, BitConverter.ToInt32(hac, position + size - 4));
                }
                // Signature, echo sounder, the Sv channel, one ping of 500 samples, end of file.
                Assert.Equal(new[] { 0xffff, 0xd2, 2100, 10030, 0xfffe }, types);
                // 4 + 24 (signature) + 68 (echo sounder) + 268 (Sv channel) + 2032 (ping: 32 bytes
                // plus 500 samples × 4 bytes) + 24 (end of file) = 2420 bytes.
                Assert.Equal(4 + 24 + 68 + 268 + (32 + 500 * 4) + 24, hac.Length);
            });
        }

        [Fact]
        public void ProcessedDataFilesAreWrittenWhileRawDataIsRecorded()
        {
            // The processed-data element switches on the echogram, XTF, XYZ and EA400 files; HAC
            // stays off.
            Run("HACOutput=\"0\"><ProcessedData Enabled=\"1\" Echogram=\"1\" XTF=\"1\" XYZ=\"1\" EA400=\"1\"/>", (manager, storage, transceiver, publisher) =>
            {
                var outputManager = (IOutputManager)manager.GetService(typeof(IOutputManager));
                foreach (EnumOutputType type in new[] { EnumOutputType.Echogram, EnumOutputType.XTF, EnumOutputType.XYZ, EnumOutputType.EA400 })
                {
                    // The file outputs are added before the operation starts.
                    AddFileOutput(outputManager, type);
                }
                ((IOperationControlObserver)outputManager).StartOperation(false, "");
                // Unlike the HAC test, the channels are set after the start; the outputs pick them
                // up when the echogram view reports CH1 ready.
                transceiver.Channels.Update(new[] { "CH1" });
                // Processed data follows raw recording; the echogram view then reports its channel.
                storage.SaveRawData.Update(1);
                ((INotifyChannelEvents)outputManager).NotifyOneChannelReady("CH1");

                var ownShip = (IOwnShipManager)manager.GetService(typeof(IOwnShipManagerM));
                // Three pings one second apart; each publishes the bottom depth, the samples and
                // the echogram, then a navigation fix.
                for (ulong ping = 0; ping < 3; ping++)
                {
                    ulong time = PingTime + ping * 10000000UL;
                    var samples = new SamplePing { Time = time, Samples = new short[500] };
                    publisher.Publish(EKText.BottomdetectionString, new StructBottomDepth { Time = time, BottomDepth = 20.0, Reflectivity = -30.0 });
                    publisher.Publish(EKText.SampledataString, samples);
                    publisher.Publish(EKText.EchogramString, samples);
                    // A position and heading half a second after the ping.
                    ownShip.SetPingInfo(new SPingInfo { PingTime = time + 5000000UL, Latitude = 60.5 + ping, Longitude = 5.25, Heading = 90.0 + ping });
                }
                // Stopping raw recording closes the files; the third ping has no later navigation
                // and is not written to XTF or XYZ.
                storage.SaveRawData.Update(0);

                string name = Path.Combine(Environment.CurrentDirectory, "D20160215-T085320.");
                // The echogram goes out at once, every ping: "Q1," + time, 500 surface and 150 bottom samples.
                byte[] echogram = File.ReadAllBytes(name + "dg");
                Assert.Equal("Q1,085320", System.Text.Encoding.ASCII.GetString(echogram, 0, 9));
                // Each ping writes 44 header bytes, 500 × 2 surface-sample bytes and 150 × 2
                // bottom-sample bytes, 1344 in all; three pings give 4032 bytes.
                Assert.Equal(3 * (44 + 1000 + 300), echogram.Length);

                // XTF and XYZ wait for the navigation after the ping: the last ping is still held.
                byte[] xtf = File.ReadAllBytes(name + "XTF");
                // The XTF file header is read from offset 0, the channel info block from offset
                // 256, and ping records start at 1024.
                var header = (XTFFILEHEADER)RawSerializing.Deserialize(xtf, typeof(XTFFILEHEADER));
                Assert.Equal(1, header.NumberOfSonarChannels);
                var block = (CHANINFO)RawSerializing.Deserialize(xtf.Skip(256).ToArray(), typeof(CHANINFO));
                Assert.Equal("CH1", block.ChannelName);
                var ping0 = (XTFPINGHEADER)RawSerializing.Deserialize(xtf.Skip(1024).ToArray(), typeof(XTFPINGHEADER));
                Assert.Equal(0xFACE, ping0.MagicNumber);
                Assert.Equal(1, ping0.NumChansToFollow);
                // One ping record is 256 (ping header) + 64 (channel header) + 1000 (500 two-byte
                // samples) = 1320 bytes.
                Assert.Equal(256 + 64 + 1000, ping0.NumBytesThisRecord1);
                // Only two of the three pings are present, because the last one is still waiting
                // for navigation.
                Assert.Equal(1024 + 2 * 1320, xtf.Length);
                string[] xyz = File.ReadAllLines(name + "XYZ");
                Assert.Equal(2, xyz.Length);
                // The 20.00 depth comes from the published BottomDepth of 20.0.
                Assert.EndsWith(" 20.00 15022016 085320.00 0.000", xyz[0]);

                // The raw file opens with its configuration datagram.
                byte[] raw = File.ReadAllBytes(name + "EA400");
                Assert.Equal("CON0", System.Text.Encoding.ASCII.GetString(raw, 0, 4));
                // Then, each ping, the depth telegram and the power samples.
                Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(System.Text.Encoding.ASCII.GetString(raw), "RAW0").Count);
            });
        }

        /// <summary>
        /// Named after the raw recording, an echogram file split at the size limit goes on in a
        /// part of its own.
        /// </summary>
        [Fact]
        public void AFileNamedAfterTheRawRecordingIsSplitIntoNumberedParts()
        {
            Run("HACOutput=\"0\"><ProcessedData Enabled=\"1\" Echogram=\"1\"/>", (manager, storage, transceiver, publisher) =>
            {
                var outputManager = (IOutputManager)manager.GetService(typeof(IOutputManager));
                AddFileOutput(outputManager, EnumOutputType.Echogram);
                ((IOperationControlObserver)outputManager).StartOperation(false, "");
                transceiver.Channels.Update(new[] { "CH1" });
                // 1000 bytes is below one echogram ping of 1344 bytes, so the second ping cannot
                // join the first part and starts a new one.
                storage.SetParameter(EKText.RawFileMaxSizeString, 1000);
                storage.SetParameter(EKText.RawFileNameString, "R.raw");
                // Raw recording starts after the name and limit are set, so the file outputs take
                // them when they open.
                storage.SaveRawData.Update(1);
                ((INotifyChannelEvents)outputManager).NotifyOneChannelReady("CH1");
                for (ulong ping = 0; ping < 2; ping++)
                {
                    ulong time = PingTime + ping * 10000000UL;
                    publisher.Publish(EKText.BottomdetectionString, new StructBottomDepth { Time = time, BottomDepth = 20.0, Reflectivity = -30.0 });
                    publisher.Publish(EKText.SampledataString, new SamplePing { Time = time, Samples = new short[500] });
                    publisher.Publish(EKText.EchogramString, new SamplePing { Time = time, Samples = new short[500] });
                }
                storage.SaveRawData.Update(0);
                // Both parts hold exactly one ping of 1344 bytes. The first takes the raw file's
                // base name, and the second adds "-1".
                Assert.Equal(new long[] { 44 + 1000 + 300, 44 + 1000 + 300 }, new[] { "R.dg", "R-1.dg" }.Select(file => new FileInfo(file).Length));
            });
        }

        /// <summary>
        /// Adds a file output of the given type on channel CH1.
        /// </summary>
        private static void AddFileOutput(IOutputManager outputManager, EnumOutputType type)
        {
            // The type's enum name selects the default configuration the output manager builds for
            // it.
            BaseOutputConfiguration configuration = outputManager.CreateDefaultBaseOutputConfiguration(type.ToString());
            configuration.OutputDestination = EnumOutputDestination.File;
            configuration.SelectedChannel = "CH1";
            configuration.SelectedChannels = new System.Collections.Generic.List<string> { "CH1" };
            // A null result means the output was refused, so the assertion catches a type the
            // manager does not accept.
            Assert.NotNull(outputManager.AddNewOutputDestination(configuration));
        }
    }
}
