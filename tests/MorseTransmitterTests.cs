using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The Morse transmitter (MorseTxGen.dll) as 008's Morse dialog creates, runs and closes it when no
    /// transmitter is served; the dialog itself is WPF.
    /// </summary>
    public class MorseTransmitterTests
    {
        /// <summary>What the dialog's handlers receive: progress (with the time it came) and the enabled changes.</summary>
        private sealed class Recorder
        {
            public readonly List<MorseProgressEventArgs> Progress = new List<MorseProgressEventArgs>();
            public readonly List<long> Times = new List<long>();
            public readonly List<bool> Enabled = new List<bool>();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            private readonly Stopwatch _clock = Stopwatch.StartNew();

            public Recorder(IMorseTransmitter transmitter)
            {
                transmitter.MorseTransmissionProgressChanged += (sender, args) =>
                {
                    lock (this)
                    {
                        Progress.Add(args);
                        Times.Add(_clock.ElapsedMilliseconds);
                    }
                };
                transmitter.MorseTransmissionEnabledChanged += (sender, enabled) =>
                {
                    lock (this)
                        Enabled.Add(enabled);
                    if (enabled)
                        Done.Set();
                };
            }

            public int Count
            {
                get { lock (this) return Progress.Count; }
            }
        }

        /// <summary>
        /// MorseDialogViewModel.AcquireServices without a served transmitter: the same Instantiator call in the
        /// operator's current folder (bin), then LoadConfiguration, AcquireServices and Start.
        /// </summary>
        private static IMorseTransmitter CreateAsTheDialogDoes(string configuration)
        {
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = ApplicationProperties.ApplicationBinPath;
            try
            {
                var transmitter = Instantiator.CreateInstance<IMorseTransmitter>("MorseTxGen.dll", "Lornevia.CommunicationServices.MorseTxGen.MorseTxGenerator");
                var runControl = Assert.IsAssignableFrom<IComponentRunControl>(transmitter);
                Assert.True(runControl.LoadConfiguration((IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(configuration)));
                Assert.True(runControl.AcquireServices(null));
                Assert.True(runControl.Start());
                return transmitter;
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }

        /// <summary>"SOS" as the dialog's alphabet makes it.</summary>
        private static MorseSentence Sos()
        {
            return new MorseSentence(new[] { new MorseWordElement(new[] { new MorseSymbolElement("..."), new MorseSymbolElement("---"), new MorseSymbolElement("...") }) });
        }

        [Fact]
        public void SosIsSentTokenByTokenForItsDurationsUpToOneHundredPerCent()
        {
            IMorseTransmitter transmitter = CreateAsTheDialogDoes("<MorseTxGenerator UnitLength=\"20\"/>");
            var recorder = new Recorder(transmitter);

            Assert.True(transmitter.TransmitMorse(Sos()));
            Assert.True(recorder.Done.Wait(10000));

            // S, letter pause, O, letter pause, S and the sentence's closing pause, in units of 20 ms.
            int[] units = { 1, 1, 1, 1, 1, 3, 3, 1, 3, 1, 3, 3, 1, 1, 1, 1, 1, 7 };
            Assert.Equal(new[] { false, true }, recorder.Enabled);
            Assert.Equal(units.Length + 1, recorder.Progress.Count);
            Assert.Equal(TimeSpan.Zero, recorder.Progress[0].ElapsedTime);
            for (int i = 0; i < units.Length; i++)
            {
                MorseProgressEventArgs after = recorder.Progress[i + 1];
                Assert.Equal(i + 1, after.CurrentSymbol);
                Assert.Equal(units.Length, after.TotalSymbols);
                Assert.Equal(units[i] * 20, (after.ElapsedTime - recorder.Progress[i].ElapsedTime).TotalMilliseconds);
                Assert.True(recorder.Times[i + 1] - recorder.Times[i] >= units[i] * 20 - 2, "token " + i + " was not held");
            }
            MorseProgressEventArgs last = recorder.Progress.Last();
            Assert.Equal(TimeSpan.FromMilliseconds(34 * 20), last.TotalTime);
            Assert.Equal(last.TotalTime, last.ElapsedTime);
            // The dialog's percentage, which swaps Abort back to Transmit at 100 or more.
            Assert.True(100 * last.ElapsedTime.TotalSeconds / last.TotalTime.TotalSeconds >= 100);
        }

        [Fact]
        public void AbortAndTheDialogsCloseEndTheSentenceAfterTheCurrentToken()
        {
            IMorseTransmitter transmitter = CreateAsTheDialogDoes("<MorseTxGenerator UnitLength=\"20\"/>");
            var recorder = new Recorder(transmitter);

            Assert.True(transmitter.TransmitMorse(Sos()));
            Assert.True(SpinWait.SpinUntil(() => recorder.Count >= 3, 5000));
            // Abort returns when the transmission has stopped.
            Assert.True(transmitter.AbortMorseTransmission());
            int sent = recorder.Count;
            Assert.Equal(new[] { false, true }, recorder.Enabled);
            // The last step is at the total time: the dialog's percentage reaches 100, which swaps Abort back to Transmit.
            MorseProgressEventArgs last = recorder.Progress.Last();
            Assert.True(last.CurrentSymbol < last.TotalSymbols);
            Assert.Equal(last.TotalTime, last.ElapsedTime);

            // The dialog's ReleaseServices on the transmitter it made: Stop, then ReleaseServices.
            Assert.True(transmitter.TransmitMorse(Sos()));
            Assert.True(SpinWait.SpinUntil(() => recorder.Count >= sent + 3, 5000));
            Assert.True(((IComponentRunControl)transmitter).Stop());
            Assert.True(((IComponentRunControl)transmitter).ReleaseServices());
            Assert.Equal(new[] { false, true, false, true }, recorder.Enabled);
            Assert.True(recorder.Progress.Last().CurrentSymbol < recorder.Progress.Last().TotalSymbols);
            int stopped = recorder.Count;
            Thread.Sleep(100);
            Assert.Equal(stopped, recorder.Count);
        }
    }
}
