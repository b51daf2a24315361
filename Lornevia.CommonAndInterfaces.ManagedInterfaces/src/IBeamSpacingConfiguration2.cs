/*
 * Adds an optimized-spacing overload that also reports, through an integer out parameter, whether
 * the configuration was modified. That extra out int is what distinguishes it from the inherited
 * method.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IBeamSpacingConfiguration2:IBeamSpacingConfiguration
    {
        void SpaceBeamsOptimized(int noOfBeams,
                                 double offset,
                                 double centreBeamWidth,
                                 float surfaceSV,
                                 float[] frequencyArray,
                                 out float[] steeringArray,
                                 out float[] beamCentreArray,
                                 out float[] beamyOpeningArray,
                                 out int configurationModified);
    }
}
