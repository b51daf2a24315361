/*
 * Computes how the beams in a fan are spread and how wide each one opens. Both spacing methods
 * take a beam count, offset, centre beam width, surfaceSV and a frequency array, and return
 * steering angles, beam centres and openings as out arrays. The linear method also takes a fixed
 * spacing.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IBeamSpacingConfiguration
    {
        /// <summary>
        /// Because these are out parameters, the implementation supplies all three arrays and
        /// callers pass no buffers in.
        /// </summary>
        void SpaceBeamsLinear(int noOfBeamsInFan, 
                            double offset,
                            double spacing,
                            double centreBeamWidth,
                            float surfaceSV,
                            float[] frequencyArray,
                            out float[] steeringArray,
                            out float[] beamCentreArray,
                            out float[] beamyOpeningArray);

        void SpaceBeamsOptimized(int noOfBeamsInFan,
                                 double offset,
                                 double centreBeamWidth,
                                 float surfaceSV,
                                 float[] frequencyArray,
                                 out float[] steeringArray,
                                 out float[] beamCentreArray,
                                 out float[] beamyOpeningArray);

        /// <summary>
        /// Unlike the spacing methods, this takes steering angles as input and returns only the
        /// openings.
        /// </summary>
        void CalculateBeamOpening(int noOfBeams,
                                  float[] steeringArray,
                                  float BeamWidth_0,
                                  float surfaceSV,
                                  float[] frequencyArray,
                                  out float[] beamOpeningArray);
    }
}
