/*
 * Checks transceiver-unit messages and Morse output. TruMessages parses "id,sub,text" lines and
 * selects by their first two fields, and event args are built from the current selection. A Morse
 * sentence flattens into dots, dashes and pauses, which Describe turns into one character each. A
 * ping-start DeepCopy must keep its nested fan and beam arrays apart from the original.
 */
using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiDataTypes.OnOff;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Transceiver-unit messages (030 TruMessages) and the Morse element tree (030 MorseCodeInterfaces).
    /// </summary>
    public class TopsideInterfacesTests
    {
        [Fact]
        public void TruMessagesParseIdSubTextAndSelectByTheId()
        {
            var messages = new TruMessages();
            // The line is split at commas into the identifier "100,1" and the text, and the
            // TruState is stored with them.
            messages.Add("100,1,Transceiver ready", TruState.Ready);
            messages.Add("200,7,Fan failure", TruState.NotReady);

            Assert.Equal(2, messages.NumberOfMessages);
            Assert.Null(messages.SelectedMessage);

            // Only "id,sub" picks the message: the text after them is not compared.
            Assert.True(messages.Select("200,7,some other text"));
            TruMessage selected = messages.SelectedMessage;
            // Index is the position in add order, so the second message added is 1.
            Assert.Equal(1, selected.Index);
            Assert.Equal("200,7", selected.MessageId);
            Assert.Equal("Fan failure", selected.MessageText);
            Assert.Equal(TruState.NotReady, selected.StateOfTru);

            // Selecting the same message again, or an unknown id, changes nothing.
            Assert.False(messages.Select("200,7"));
            Assert.False(messages.Select("300,1,Unknown"));
            Assert.False(messages.Select(null));
            Assert.Same(selected, messages.SelectedMessage);

            // The args take id and text from the selected message and expose every message as
            // Values, 2 here.
            var args = new TruMessageEventArgs(messages, TruMessageType.State);
            Assert.Equal("200,7", args.MessageId);
            Assert.Equal("Fan failure", args.Text);
            Assert.Equal(2, args.Values.Count);
        }

        [Fact]
        public void TruMessagesRejectALineWithoutThreeFields()
        {
            var messages = new TruMessages();

            // A line with two fields or one throws, and nothing is added.
            Assert.Throws<ArgumentException>(() => messages.Add("100,1", TruState.Ready));
            Assert.Throws<ArgumentException>(() => messages.Add("Transceiver ready", TruState.Ready));
            Assert.Equal(0, messages.NumberOfMessages);
        }

        [Fact]
        public void MorseSentenceTurnsDotDashStringsIntoTokensAndPauses()
        {
            // Two words: "A N" as ".-" "-." and "E" as ".".
            var sentence = new MorseSentence(new[]
            {
                new MorseWordElement(new[] { new MorseSymbolElement(".-"), new MorseSymbolElement("-.") }),
                new MorseWordElement(new[] { new MorseSymbolElement(".") })
            });

            // Trace: ".-" gives dot, t, dash; s separates it from "-.", which gives dash, t, dot;
            // w ends the first word; the lone "." needs no inner pause; S closes the sentence.
            string written = string.Concat(sentence.GetAllTokens().Select(Describe));

            // Dots and dashes, pauses t(oken), s(ymbol), w(ord) and the closing S(entence) pause.
            Assert.Equal(".t-s-t.w.S", written);
        }

        [Fact]
        public void MorseSymbolSkipsCharactersOtherThanDotAndDash()
        {
            // The space and underscore are dropped, leaving ".-".
            var symbol = new MorseSymbolElement(". _-");

            Assert.Equal(".t-", string.Concat(symbol.GetAllTokens().Select(Describe)));
            // An empty string yields no tokens, not even a pause.
            Assert.Empty(new MorseSymbolElement("").GetAllTokens());
        }

        [Fact]
        public void PingStartDeepCopyHasFansAndBeamsOfItsOwn()
        {
            var configuration = new ConfigurationData
            {
                NumberOfFans = 1,
                Fans = new[] { new FanData { FanName = "Fan", Range = 100, Beams = new[] { new RxBeamConfig { BeamName = "Beam", SteeringX = 0.1f } } } }
            };
            var original = new PingStartEvent2Args(1, 2, new PingInfoData { SoundSpeed = 1500 }, configuration);

            PingStartEvent2Args copy = original.DeepCopy();
            // The copy's fan and beam are changed here. The original must keep 100 and 0.1, so
            // DeepCopy cannot share these arrays or their elements.
            copy.Configuration.Fans[0].Range = 200;
            copy.Configuration.Fans[0].Beams[0].SteeringX = 0.2f;

            Assert.Equal(100, original.Configuration.Fans[0].Range);
            Assert.Equal(0.1f, original.Configuration.Fans[0].Beams[0].SteeringX);
            Assert.Equal(1500, copy.PingInfo.SoundSpeed);
        }

        private static string Describe(IBasicMorseElement element)
        {
            // Dots and dashes are told by token type first. Anything else is a pause named by its
            // level, and any level other than token, symbol or word shows as "S".
            switch (element.TokenTypes)
            {
                case MorseTokenTypes.MorseDot:
                    return ".";
                case MorseTokenTypes.MorseDash:
                    return "-";
            }

            switch (element.ElementLevel)
            {
                case MorseElementLevels.MorseToken:
                    return "t";
                case MorseElementLevels.MorseSymbol:
                    return "s";
                case MorseElementLevels.MorseWord:
                    return "w";
                default:
                    return "S";
            }
        }
    }
}
