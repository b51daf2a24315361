namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Pre information type.
    /// </summary>
	public enum EnumPreInformation
	{
        /// <summary>
        /// Pre information.
        /// </summary>
		PreInformation = 0
	}
}
