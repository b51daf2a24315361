namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Basic element
    /// </summary>
    public interface IBasicMorseElement
    {
        /// <summary>
        /// TokenTypes
        /// </summary>
        MorseTokenTypes TokenTypes { get; }


        /// <summary>
        /// Represents the element level (short or long).
        /// </summary>
        MorseElementLevels ElementLevel { get; }
    }
}
