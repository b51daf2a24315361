namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum MorseTokenTypes
    {
        MorseDot = 0,
        MorseDash,
        MorsePause
    };
}
