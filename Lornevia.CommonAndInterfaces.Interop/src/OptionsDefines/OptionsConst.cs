/*
 * Holds fixed numbers as static read-only properties: OptionsConst gives licence string sizes,
 * option and channel limits and the Licence32Bits values, and WBTTypeParameters gives start and
 * stop frequency, power and channel count per WBT variant. There is no state, and every getter
 * returns a literal. Because these are properties and not const fields, they cannot be used as
 * case labels or attribute arguments, and callers read them at run time instead of compiling the
 * numbers in.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
  public static class OptionsConst
  {
    /// <summary>
    /// Same value as Licence32BitsSWOptions, but the two are separate literals, so changing one
    /// leaves the other at 12.
    /// </summary>
    public static int MaxNrSWOptions
    {
      get
      {
        return 12;
      }
    }

    /// <summary>
    /// Equals the largest ChannelNumber in WBTTypeParameters: Standard, Mini and Tube give 4, and
    /// LF and HP give 2.
    /// </summary>
    public static int MAX_WBT_CHANNELS
    {
      get
      {
        return 4;
      }
    }

    public static int LICENCE16_STR_SIZE
    {
      get
      {
        return 16;
      }
    }

    public static int LICENCE32_STR_SIZE
    {
      get
      {
        return 32;
      }
    }

    public static int CHECKSUM_STR_SIZE
    {
      get
      {
        return 2;
      }
    }

    /// <summary>
    /// The twelve Licence32Bits values sum to 74: 20+3+3+3+4+3+10+1+12+1+9+5.
    /// </summary>
    public static int Licence32BitsHWID
    {
      get
      {
        return 20;
      }
    }

    public static int Licence32BitsMarketSegment
    {
      get
      {
        return 3;
      }
    }

    public static int Licence32BitsSystemtype
    {
      get
      {
        return 3;
      }
    }

    public static int Licence32BitsBeamType
    {
      get
      {
        return 3;
      }
    }

    public static int Licence32BitsQValue
    {
      get
      {
        return 4;
      }
    }

    public static int Licence32BitsPower
    {
      get
      {
        return 3;
      }
    }

    public static int Licence32BitsFrequencyMantisse
    {
      get
      {
        return 10;
      }
    }

    public static int Licence32BitsFrequencyExponent
    {
      get
      {
        return 1;
      }
    }

    public static int Licence32BitsSWOptions
    {
      get
      {
        return 12;
      }
    }

    public static int Licence32BitsTimeLimitEnable
    {
      get
      {
        return 1;
      }
    }

    public static int Licence32BitsTimeLimitMonths
    {
      get
      {
        return 9;
      }
    }

    public static int Licence32BitsWBTType
    {
      get
      {
        return 5;
      }
    }

  }

  /// <summary>
  /// Five groups of four, named after the enumWBTType members in the same order (Standard, LF, HP,
  /// Mini, Tube) with the enumWBTTypeParameter suffixes. All values are short, and in every group
  /// StartFreq is below StopFreq, for example 1 to 10 for LF and 10 to 50 for HP, which has the
  /// highest power at 2000.
  /// </summary>
  public static class WBTTypeParameters
  {
    public static short WBTType_StandardWBT_StartFreq
    {
      get
      {
        return 10;
      }
    }

    public static short WBTType_StandardWBT_StopFreq
    {
      get
      {
        return 500;
      }
    }

    public static short WBTType_StandardWBT_Power
    {
      get
      {
        return 500;
      }
    }

    public static short WBTType_StandardWBT_ChannelNumber
    {
      get
      {
        return 4;
      }
    }

    public static short WBTType_LFWBT_StartFreq
    {
      get
      {
        return 1;
      }
    }

    public static short WBTType_LFWBT_StopFreq
    {
      get
      {
        return 10;
      }
    }

    public static short WBTType_LFWBT_Power
    {
      get
      {
        return 10;
      }
    }

    public static short WBTType_LFWBT_ChannelNumber
    {
      get
      {
        return 2;
      }
    }

    public static short WBTType_HPWBT_StartFreq
    {
      get
      {
        return 10;
      }
    }

    public static short WBTType_HPWBT_StopFreq
    {
      get
      {
        return 50;
      }
    }

    public static short WBTType_HPWBT_Power
    {
      get
      {
        return 2000;
      }
    }

    public static short WBTType_HPWBT_ChannelNumber
    {
      get
      {
        return 2;
      }
    }

    public static short WBTType_MiniWBT_StartFreq
    {
      get
      {
        return 10;
      }
    }

    public static short WBTType_MiniWBT_StopFreq
    {
      get
      {
        return 500;
      }
    }

    public static short WBTType_MiniWBT_Power
    {
      get
      {
        return 250;
      }
    }

    public static short WBTType_MiniWBT_ChannelNumber
    {
      get
      {
        return 4;
      }
    }

    /// <summary>
    /// The Tube group repeats the Mini group exactly: 10 to 500, power 250 and 4 channels.
    /// </summary>
    public static short WBTType_TubeWBT_StartFreq
    {
      get
      {
        return 10;
      }
    }

    public static short WBTType_TubeWBT_StopFreq
    {
      get
      {
        return 500;
      }
    }

    public static short WBTType_TubeWBT_Power
    {
      get
      {
        return 250;
      }
    }

    public static short WBTType_TubeWBT_ChannelNumber
    {
      get
      {
        return 4;
      }
    }

  }
}
