/*
 * Tests the element BITE viewer end to end, and its UDP reception on its own. The first test
 * builds a ComponentManager configuration in XML that binds BiteActivator to a free loopback port.
 * It launches the components and calls StartDebug to open the ElementViewManager form, then
 * switches the form to element amplitudes. It sends one ESA datagram per element until sampled
 * pixels of the matrix bitmap match the expected palette levels. The second test subscribes a
 * FrameCollector directly to an ElementDataReception and waits for a first frame. It then sends
 * bad datagrams ahead of a valid two-element frame and checks that only that frame is published.
 * Both tests poll through WaitFor and never assume the socket is already bound.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.DebugComponent;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.PerformancePrediction.TdElementInfo;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// 054's transducer-element BITE viewer: BiteActivator launched by ComponentManager opens
    /// ElementViewManager; ESA datagrams reach ElementDataReception over UDP on 127.0.0.1.
    /// </summary>
    public class ElementBiteTests
    {
        /// <summary>
        /// Each Type attribute is an assembly file and a full type name, separated by a semicolon;
        /// these entries take StartOrder 0 to 2, below the 10 given to BiteActivator.
        /// </summary>
        private const string Core =
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>";

        private const string BiteActivatorEntry =
            "<BiteActivator Type=\"TdElementInfo.dll;Lornevia.PerformancePrediction.TdElementInfo.BiteActivator\" StartOrder=\"10\"/>";

        /// <summary>
        /// The high bit of the flags word: Esa sets it on the datagram that ends a frame, and the
        /// tests expect a frame to be published only when it arrives.
        /// </summary>
        private const uint LastDatagramFlag = 0x80000000;

        /// <summary>
        /// Keeps a copy of each published amplitude frame (the reception reuses its own).
        /// </summary>
        private sealed class FrameCollector : IBiteCommunication
        {
            /// <summary>
            /// Both lists are written only under the lock on Frames, because DataReceived is called
            /// from the reception while the test thread reads Count.
            /// </summary>
            public readonly List<ElementAmplitudeData> Frames = new List<ElementAmplitudeData>();
            public readonly List<int> ElementsReceived = new List<int>();

            public void DataReceived(object DataSource)
            {
                var frame = (ElementAmplitudeData)DataSource;
                lock (Frames)
                {
                    // The element count is taken from each frame as delivered, so the test can
                    // check how many elements made up the published frame.
                    ElementsReceived.Add(frame.ElementsReceived);
                    Frames.Add(new ElementAmplitudeData(frame));
                }
            }

            public int Count
            {
                get { lock (Frames) { return Frames.Count; } }
            }
        }

        /// <summary>
        /// An 'ESA' datagram: the 44-byte header (size, id, group, element in group, elements per
        /// group, first sample index, sample count, flags, first element sample, decimation factor,
        /// unused) and one float per sample; size is the datagram's length unless given.
        /// </summary>
        private static byte[] Esa(int group, int elementInGroup, int elementsPerGroup, bool last, float[] samples, int size = -1)
        {
            var bytes = new List<byte>();
            // The size field defaults to the 44 header bytes plus 4 per float, so one sample gives
            // 48; a test passes its own size to make the field disagree with the payload.
            bytes.AddRange(BitConverter.GetBytes(size >= 0 ? size : 44 + 4 * samples.Length));
            bytes.AddRange(new byte[] { (byte)'E', (byte)'S', (byte)'A', 0 });
            bytes.AddRange(BitConverter.GetBytes(group));
            bytes.AddRange(BitConverter.GetBytes(elementInGroup));
            bytes.AddRange(BitConverter.GetBytes(elementsPerGroup));
            // First sample index is 0; the sample count follows.
            bytes.AddRange(BitConverter.GetBytes(0));
            bytes.AddRange(BitConverter.GetBytes(samples.Length));
            bytes.AddRange(BitConverter.GetBytes(last ? LastDatagramFlag : 0u));
            // First element sample 100, decimation factor 1, then the unused word written as 0.
            bytes.AddRange(BitConverter.GetBytes(100));
            bytes.AddRange(BitConverter.GetBytes(1));
            bytes.AddRange(BitConverter.GetBytes(0));
            foreach (float sample in samples)
            {
                bytes.AddRange(BitConverter.GetBytes(sample));
            }
            return bytes.ToArray();
        }

        private static int FreeUdpPort()
        {
            // Binding to port 0 makes the OS pick a free loopback port, which is released again
            // when the probe is disposed so that the receiver can bind it.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }

        /// <summary>
        /// Recursive pre-order walk that yields every control at any depth, so the MatrixView can
        /// be found wherever it is nested in the viewer.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Runs each between checks until the condition holds or 20 seconds pass; it never throws
        /// on timeout, so callers assert the condition afterwards.
        /// </summary>
        private static void WaitFor(Func<bool> condition, Action each)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                each();
            }
        }

        [Fact]
        public void StartDebugOpensTheViewerAndBiteDatagramsToTheConfiguredPortFillTheMatrix()
        {
            int port = FreeUdpPort();
            const int elements = 800;
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            // The global storage is an empty configuration; every component entry and the
            // BiteActivator receive address come from the configuration storage.
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" + Core + BiteActivatorEntry + "</Components>" +
                "<BiteActivator BITEReceiveIP=\"127.0.0.1\" BITEReceivePort=\"" + port + "\"/></ApplicationConfiguration>");
            ElementViewManager viewer = null;
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                var activator = (IDebugComponent)manager.GetService(typeof(BiteActivator));

                // StartDebug opens the viewer; Single below requires exactly one
                // ElementViewManager among the open forms.
                activator.StartDebug();

                viewer = Application.OpenForms.OfType<ElementViewManager>().Single();
                Assert.True(viewer.Visible);
                // The operator asks the matrix for element amplitudes.
                ((ComboBox)viewer.Controls.Find("biteModeBox", true).Single()).SelectedItem = BITEModeType.ElementAmplitude;
                MatrixView matrix = Descendants(viewer).OfType<MatrixView>().Single();
                PictureBox picture = matrix.Controls.OfType<PictureBox>().Single();

                // Element n carries (n + 1) / 800, one datagram each; the last one ends the frame.
                float[] values = Enumerable.Range(0, elements).Select(n => (n + 1) / (float)elements).ToArray();
                // Expected palette index per value: a logarithmic scale of 256 levels between the
                // smallest value, 1/800 = 0.00125, and the largest, 1.0.
                var converter = new Double2LevelConverter(Double2LevelConverter.ScaleMethodType.Logarithmic, 256, values[0], values[elements - 1]);
                // Columns of 15 pixels hold 20 elements each, element 0 at the bottom left.
                Func<int, Point> cell = n => new Point((n / 20) * 15 + 7, picture.Height - 1 - (n % 20) * 30 - 15);
                Func<int, bool> shows = n =>
                {
                    var bitmap = picture.BackgroundImage as Bitmap;
                    // False while there is no Bitmap background yet; otherwise the pixel must
                    // equal the palette entry for that element's level.
                    return bitmap != null && bitmap.GetPixel(cell(n).X, cell(n).Y) == bitmap.Palette.Entries[converter.Level(values[n])];
                };
                using (var sender = new UdpClient())
                {
                    // The receiver binds on its own thread: frames are sent until one is drawn.
                    WaitFor(() => shows(0) && shows(21) && shows(781), () =>
                    {
                        for (int n = 0; n < elements; n++)
                        {
                            // Group 0, element n of 800, one sample each; only element 799 carries
                            // the last flag.
                            byte[] datagram = Esa(0, n, elements, n == elements - 1, new[] { values[n] });
                            sender.Send(datagram, datagram.Length, "127.0.0.1", port);
                        }
                        for (int i = 0; i < 20; i++)
                        {
                            // Pumping the message loop between rounds lets the form process the
                            // received frame and repaint before the pixels are checked again.
                            Application.DoEvents();
                            Thread.Sleep(10);
                        }
                    });
                }

                Assert.True(shows(0));
                Assert.True(shows(21));
                Assert.True(shows(781));
                // Element 0 (0.00125) and element 781 (0.9775) must map to different colours, so a
                // bitmap filled with a single colour cannot pass.
                Assert.NotEqual(((Bitmap)picture.BackgroundImage).GetPixel(cell(0).X, cell(0).Y),
                    ((Bitmap)picture.BackgroundImage).GetPixel(cell(781).X, cell(781).Y));
            }
            finally
            {
                if (viewer != null)
                {
                    viewer.Close();
                }
                // Shutting down and resetting MsgLog in the finally block leaves no components or
                // logger state behind for later tests, even when an assertion fails.
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        [Fact]
        public void ShortAndMalformedBiteDatagramsAreDroppedAndTheNextFrameIsPublishedAlone()
        {
            int port = FreeUdpPort();
            // No service provider is given; the reception is configured only through the
            // subscriber, the IP and the port set below.
            var reception = new ElementDataReception(null);
            var collector = new FrameCollector();
            reception.Subscribe(collector);
            reception.BITEReceiveIP = "127.0.0.1";
            reception.BITEReceivePort = port;
            try
            {
                using (var sender = new UdpClient())
                {
                    Action<byte[]> send = datagram => sender.Send(datagram, datagram.Length, "127.0.0.1", port);
                    // A one-element frame until the receiver is bound and has published one.
                    WaitFor(() => collector.Count > 0, () =>
                    {
                        // A complete one-element frame, repeated every 100 ms until the first
                        // publication proves the receiver is bound.
                        send(Esa(0, 0, 1, true, new[] { 0.5f }));
                        Thread.Sleep(100);
                    });
                    Assert.True(collector.Count > 0);
                    // Late frames from the polling loop are allowed to arrive before the baseline
                    // count is taken.
                    Thread.Sleep(200);
                    int published = collector.Count;

                    // Shorter than the header; a size field that disagrees with the samples carried;
                    // an element number outside the array; each with the last flag that would publish.
                    send(new byte[20]);
                    // The size field says 52 bytes (two samples) but only one sample is carried,
                    // so the datagram is 48 bytes long; its value 99 must not reach element 5.
                    send(Esa(0, 5, 2, true, new[] { 99f }, 44 + 8));
                    // Group 1 with 800 elements per group places this element at 800, one past the
                    // last index, 799.
                    send(Esa(1, 0, 800, true, new[] { 77f }));
                    // A valid two-element frame: element 0 holds 1.5 without the last flag, and
                    // element 1 holds 2.5 and ends the frame.
                    send(Esa(0, 0, 2, false, new[] { 1.5f }));
                    send(Esa(0, 1, 2, true, new[] { 2.5f }));
                    WaitFor(() => collector.Count > published, () => Thread.Sleep(50));
                    // Extra time so that any publication caused by the bad datagrams would show in
                    // the count checked next.
                    Thread.Sleep(300);

                    // Exactly one new frame: none of the malformed datagrams published, despite
                    // their last flags.
                    Assert.Equal(published + 1, collector.Count);
                    ElementAmplitudeData frame = collector.Frames.Last();
                    Assert.Equal(2, collector.ElementsReceived.Last());
                    Assert.Equal(1, frame.NoOfSamples);
                    Assert.Equal(1.5f, frame.f[0, 0]);
                    Assert.Equal(2.5f, frame.f[1, 0]);
                    // Element 5 stays 0, so the sample from the mismatched datagram was dropped;
                    // element 799 stays 0 even though the frame had only two elements.
                    Assert.Equal(0f, frame.f[5, 0]);
                    Assert.Equal(0f, frame.f[799, 0]);
                }
            }
            finally
            {
                reception.Stop();
            }
        }
    }
}
