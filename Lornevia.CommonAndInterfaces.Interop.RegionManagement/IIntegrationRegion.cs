using Lornevia.CommonAndInterfaces.Interop.OutputShared;

namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// An integration region: its sA, its extent and the share of its sA assigned to each species.
    /// </summary>
    public interface IIntegrationRegion
    {
        RegionType RegionType { get; }

        /// <summary>
        /// A float[2, n]: species codes in row 0, their percent of the region's sA in row 1.
        /// </summary>
        object SpeciesAssignment { get; set; }

        object GetChannelData(uint field, object channel);

        void GetSaValue(ref double sa, int channel, int layer, EchoIntegrationOutputConstants.SA_CATEGORY category);

        void GetExtension(uint axis, ref object start, ref object end, ref double upper, ref double lower);
    }
}
