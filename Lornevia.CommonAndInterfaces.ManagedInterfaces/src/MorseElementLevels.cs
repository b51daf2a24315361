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
        MorseSentence,
        // The pause levels of 008's Morse dialog, shortest (inside a letter) to longest.
        LetterLevel = MorseToken,
        WordLevel = MorseSymbol,
        SymbolLevel = MorseWord,
        SentenceLevel = MorseSentence
    };
}
