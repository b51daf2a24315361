namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    /// <summary>
    /// Position of hullunit   
    /// </summary>
    public enum HullUnitPosition
    {
        /// <summary>
        /// Undefined is the zero value, used until a real position is known.
        /// </summary>
        Undefined,
        Up,
        Middle,
        Down
    }
}
