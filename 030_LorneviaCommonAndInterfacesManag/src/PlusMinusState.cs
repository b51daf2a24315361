namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PlusMinusState
    {
        /// <summary>
        /// Values are exclusive states, not flags.
        /// </summary>
        Enabled = 0,
        MinusDisabled = 1,
        MinusPressed = 2,
        PlusDisabled = 3,
        PlusPressed = 4,
    }
}
