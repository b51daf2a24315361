namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.Annotations
{
    using System;

    /// <summary>
    /// The <see cref="ImplicitUseTargetFlags"/>
    /// is the enumerated value type describing sources for implicit use
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equals Itself, which is 1.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// Equals 1 | 2 = 3, covering the entity and its members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
