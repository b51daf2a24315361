/*
 * States for a plus/minus control, coded 0 to 13, with each name on its own value.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PlusMinusState
    {
        Enabled = 0,
        MinusDisabled = 1,
        MinusPressed = 2,
        PlusDisabled = 3,
        PlusPressed = 4,

        // The states the menu buttons (031, 032) set.
        Neither = 5,
        Active = 6,
        PlusActive = 7,
        MinusActive = 8,
        PlusMinus = 9,
        TopReached = 10,
        BottomReached = 11,
        /// <summary>
        /// ON and OFF are plain states here, not flags that combine with the others.
        /// </summary>
        ON = 12,
        OFF = 13,
    }
}
