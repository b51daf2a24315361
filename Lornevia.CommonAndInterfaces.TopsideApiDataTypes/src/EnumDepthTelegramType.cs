namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Depth telegram types
    /// </summary>
	public enum EnumDepthTelegramType
	{
        /// <summary>
        /// Depth below surface
        /// </summary>
        DBS = 0,

        /// <summary>
        /// Depth below transducer
        /// </summary>
        DBT = 1,

        /// <summary>
        /// Depth
        /// </summary>
        DPT = 2,

        /// <summary>
        /// Lornevia telegram - ASCII
        /// </summary>
        LorneviaAscii = 3,

        /// <summary>
        /// Lornevia telegram - binary
        /// </summary>
        LorneviaBinary = 4,

        /// <summary>
        /// Atlas
        /// </summary>
        Atlas = 5,

        /// <summary>
        /// Hymas
        /// </summary>
        Hymas = 6,

        /// <summary>
        /// PSIMDHB
        /// </summary>
        PSIMDHB = 7
	}
}
