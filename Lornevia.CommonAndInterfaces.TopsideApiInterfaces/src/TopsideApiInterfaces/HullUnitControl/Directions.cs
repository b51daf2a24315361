namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    /// <summary>
    /// Movement direction indication
    /// </summary>
    public enum Directions
    {
        /// <summary>
        /// Invalid comes first, so a default value of zero reads as Invalid rather than a real
        /// direction.
        /// </summary>
        Invalid,
        NoMovement,
        Up,
        Down
    }


}
