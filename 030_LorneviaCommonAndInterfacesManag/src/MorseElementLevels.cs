namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum MorseElementLevels
    {
        /// <summary>
        /// Levels nest in increasing order from token to sentence.
        /// </summary>
        MorseToken = 0,
        MorseSymbol,
        MorseWord,
        MorseSentence
    };
}
