namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Output destination type.
    /// </summary>
    public enum EnumOutputDestination
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Port.
        /// </summary>
        Port = 1,
        /// <summary>
        /// File.
        /// </summary>
        File = 2
    }
}
