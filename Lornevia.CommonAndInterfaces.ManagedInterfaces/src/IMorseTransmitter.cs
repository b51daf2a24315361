namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  //Main interface for all Morse outputs
  public interface IMorseTransmitter
  {
    //Will execute IBasicMorseElement list completly on another thread
    //for timebased audio/light transmission
    bool TransmitMorse(IMorseSentence moresCode);

    //Aborts current transmission and not execute rest of elements
    bool AbortMorseTransmission();

    /// <summary>
    /// Progress is reported through this event because transmission runs on another thread and
    /// returns at once.
    /// </summary>
    event MorseTransmissionProgressChanged MorseTransmissionProgressChanged;
    event MorseTransmissionEnabledChanged MorseTransmissionEnabledChanged;
  }
}
