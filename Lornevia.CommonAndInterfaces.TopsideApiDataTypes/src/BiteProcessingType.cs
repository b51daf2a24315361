namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Selection of special BITE processing on transceiver
    /// </summary>
    public enum BiteProcessingType
    {
        /// <summary>
        /// No BITE data processing, normal operation
        /// </summary>
        Normal = 0,

        /// <summary>
        /// BITE only operation
        /// </summary>
        BiteOnly = 1,

        /// <summary>
        /// Both normal and BITE operation
        /// </summary>
        NormalAndBite = 2
    }
}
