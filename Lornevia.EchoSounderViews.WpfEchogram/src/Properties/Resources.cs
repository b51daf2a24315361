/*
 * Each property returns a fixed English literal on every get, so these labels come straight from
 * the code rather than from a resource file or the current culture.
 */
namespace Lornevia.EchoSounderViews.WpfEchogram.Properties
{
    /// <summary>
    /// The texts of the echogram's tooltip and scope view.
    /// </summary>
    public static class Resources
    {
        public static string RangeRelativeSurface { get { return "Range rel. surface"; } }

        public static string RangeRelativeBottom { get { return "Range rel. bottom"; } }

        public static string DepthRelativeTrawl { get { return "Depth rel. trawl"; } }

        public static string ScatterValue { get { return "Scatter value"; } }

        public static string BeamDiameter { get { return "Beam diameter"; } }

        /// <summary>
        /// The along and athwart diameters get their own labels, next to the plain beam diameter
        /// above.
        /// </summary>
        public static string BeamDiameterAlong { get { return "Beam diameter along"; } }

        public static string BeamDiameterAthwart { get { return "Beam diameter athwart"; } }
    }
}
