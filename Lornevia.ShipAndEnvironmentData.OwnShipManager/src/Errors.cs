namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Result codes of the value derivations: 0 or above is a value delivered, below 0 none.
    /// </summary>
    public enum Errors
    {
        NoError = 0,
        SecondaryValueUsed = 1,
        NullPointer = -1,
        NoSourceForValue = -2,
        NoValidAvailable = -3
    }
}
