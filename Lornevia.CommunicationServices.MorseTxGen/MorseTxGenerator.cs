using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommunicationServices.MorseTxGen
{
    /// <summary>
    /// Sends a Morse sentence on its own thread, token by token in order: a dot keys the output for one unit,
    /// a dash for three; a pause keeps it off for one unit inside a letter, three between letters and seven
    /// between words and after the sentence. The unit length (ms) is the UnitLength value of the
    /// configuration node (default 100 ms, 12 words a minute). The keyed output is the console's beep.
    /// </summary>
    public class MorseTxGenerator : IMorseTransmitter, IComponentRunControl
    {
        private const int DefaultUnitLength = 100;
        private const int ToneFrequency = 800;

        private int _unitLength = DefaultUnitLength;
        private Thread _thread;
        private volatile bool _abort;

        public event MorseTransmissionProgressChanged MorseTransmissionProgressChanged;
        public event MorseTransmissionEnabledChanged MorseTransmissionEnabledChanged;

        #region IComponentRunControl

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg != null)
                _unitLength = stg.GetValue("UnitLength", DefaultUnitLength);
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            return true;
        }

        public bool Start()
        {
            return true;
        }

        /// <summary>
        /// Ends a transmission in progress after its current token.
        /// </summary>
        public bool Stop()
        {
            return AbortMorseTransmission();
        }

        public bool ReleaseServices()
        {
            return true;
        }

        #endregion

        #region IMorseTransmitter

        /// <summary>
        /// Starts sending the sentence's tokens on a thread of its own; false while another sentence is sent.
        /// </summary>
        public bool TransmitMorse(IMorseSentence morseCode)
        {
            if (_thread != null && _thread.IsAlive)
                return false;
            _abort = false;
            _thread = new Thread(() => Transmit(morseCode)) { IsBackground = true, Name = "MorseTxGenerator" };
            _thread.Start();
            return true;
        }

        /// <summary>
        /// Stops the transmission after the current token and returns when it has stopped.
        /// </summary>
        public bool AbortMorseTransmission()
        {
            _abort = true;
            if (_thread != null)
                _thread.Join();
            return true;
        }

        #endregion

        private void Transmit(IMorseSentence sentence)
        {
            IList<IBasicMorseElement> tokens = sentence.GetAllTokens();
            int totalUnits = 0;
            foreach (IBasicMorseElement token in tokens)
                totalUnits += Units(token);
            TimeSpan total = TimeSpan.FromMilliseconds(totalUnits * _unitLength);

            RaiseEnabled(false);
            int units = 0;
            RaiseProgress(units, total, 0, tokens.Count, sentence);
            int index;
            for (index = 0; index < tokens.Count && !_abort; index++)
            {
                int duration = Units(tokens[index]) * _unitLength;
                if (tokens[index].TokenTypes == MorseTokenTypes.MorsePause)
                    Thread.Sleep(duration);
                else
                    Key(duration);
                units += Units(tokens[index]);
                RaiseProgress(units, total, index + 1, tokens.Count, sentence);
            }
            // An aborted sentence ends as a sent one does, at its total time, so the dialog swaps Abort back to
            // Transmit.
            if (index < tokens.Count)
                RaiseProgress(totalUnits, total, index, tokens.Count, sentence);
            RaiseEnabled(true);
        }

        /// <summary>
        /// Keys the output for the duration. The beep returns at once where the console does not hold it
        /// (under Mono it only writes the bell), so the rest of the duration is waited here.
        /// </summary>
        private static void Key(int duration)
        {
            Stopwatch keyed = Stopwatch.StartNew();
            Console.Beep(ToneFrequency, duration);
            int rest = duration - (int)keyed.ElapsedMilliseconds;
            if (rest > 0)
                Thread.Sleep(rest);
        }

        private static int Units(IBasicMorseElement token)
        {
            switch (token.TokenTypes)
            {
                case MorseTokenTypes.MorseDot:
                    return 1;
                case MorseTokenTypes.MorseDash:
                    return 3;
            }
            switch (token.ElementLevel)
            {
                case MorseElementLevels.MorseToken:
                    return 1;
                case MorseElementLevels.MorseSymbol:
                    return 3;
                default:
                    return 7;
            }
        }

        private void RaiseProgress(int units, TimeSpan total, int symbol, int symbols, IMorseSentence sentence)
        {
            var handler = MorseTransmissionProgressChanged;
            if (handler != null)
                handler(this, new MorseProgressEventArgs(TimeSpan.FromMilliseconds(units * _unitLength), total, symbol, symbols, sentence));
        }

        private void RaiseEnabled(bool enabled)
        {
            var handler = MorseTransmissionEnabledChanged;
            if (handler != null)
                handler(this, enabled);
        }
    }
}
