namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Audit file types.
    /// </summary>
    public enum EnumAuditOutputType
    {
        /// <summary>
        /// HTML
        /// </summary>
        HTML = 0,
        /// <summary>
        /// CSV
        /// </summary>
        CSV = 1
    }
}
