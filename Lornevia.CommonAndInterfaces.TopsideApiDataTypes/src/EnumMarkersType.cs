namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Markers type enum.
    /// </summary>
	public enum EnumMarkersType
	{
        /// <summary>
        /// Markers enum value.
        /// </summary>
		Markers = 0
	}
}
