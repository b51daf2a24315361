/*
 * Indexes spectrum telegram fields; the eight channel bins occupy 6 through 13, so ChannelBinN
 * sits at N+6, and NoOfMessages is 15.
 */
namespace Lornevia.EquipmentManagement
  {
  public enum SpectrumTelegram
    {
    SpectrumActive = 0,
    BandWidthCode,
    BandWidthLow,
    BandWidthHigh,
    Gain,
    SpectrumPart,
    ChannelBin0,
    ChannelBin1,
    ChannelBin2,
    ChannelBin3,
    ChannelBin4,
    ChannelBin5,
    ChannelBin6,
    ChannelBin7,
    NMEAString,
    NoOfMessages
    }
  }
