namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Nautical mile is 0, so it is the default value.
    /// </summary>
    public enum enumDistanceUnit
    {
        DistanceNauticalMile,
        DistanceMeter,
        // The calculation interval form's names (its unit list in this order).
        NmUnit = DistanceNauticalMile,
        meterUnit = DistanceMeter,
    }
}
