/*
 * Two sides, 0 and 1; every other member is an alias of one of them.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumSideScanSide
    {
        PortSide,
        StarboardSide,
        // The echogram's (063) names of the two sides.
        ScanSidePort = PortSide,
        ScanSideStarboard = StarboardSide,
        eSss_Port = PortSide,
        enumSideScanSideRight = StarboardSide,
        /// <summary>
        /// These equal PortSide and StarboardSide, so a switch cannot list both an alias and its
        /// target as cases.
        /// </summary>
        sideScanSideAthwartship = PortSide,
        sideScanSideAlongship = StarboardSide,
    }
}
