namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum MorseTokenTypes
    {
        MorseDot = 0,
        MorseDash,
        MorsePause,
        // The names 008's Morse dialog reads.
        Dot = MorseDot,
        Dash = MorseDash,
        Pause = MorsePause
    };
}
