namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Define data output type.
    /// </summary>
    public enum EnumOutputType
    {
        /// <summary>
        /// XTF
        /// </summary>
        XTF = 0,

        /// <summary>
        /// SEGY (Seismic format)
        /// </summary>
        SEGY = 1,

        /// <summary>
        /// XYZ
        /// </summary>
        XYZ = 2,

        /// <summary>
        /// Echogram
        /// </summary>
        Echogram = 3,

        /// <summary>
        /// This is greyed out and obsolete.
        /// Use Echogram enumeration.
        /// </summary>
        EA400 = 4,

        /// <summary>
        /// EK 500
        /// </summary>
        EK500 = 5,

        /// <summary>
        /// Use Export enumeration.
        /// 
        /// Specifica as OutputType for Silas output.
        /// </summary>
        Silas = 6
    }
}
