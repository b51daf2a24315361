/*
 * Extension methods that copy and persist the echogram settings. CopyBaseConfiguration copies only
 * the configuration type id. CopyConfiguration does that and then copies the seven echogram
 * settings. LoadState and SaveState read and write the same seven keys in a parameter store. A
 * null source or store leaves the destination unchanged.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    public static class EchogramOutputConfigurationExtensions
    {
        /// <summary>
        /// Copies only ConfigurationTypeId; the echogram settings are left as they are.
        /// </summary>
        public static void CopyBaseConfiguration(this EchogramOutputConfiguration dstConfig,
            SpecificOutputConfigurationBase srcConfig)
        {
            if (srcConfig == null)
                return;
            dstConfig.ConfigurationTypeId = srcConfig.ConfigurationTypeId;
        }

        public static void CopyConfiguration(
            this EchogramOutputConfiguration dstConfig,
            EchogramOutputConfiguration srcConfig)
        {
            if (srcConfig == null)
                return;
            if (dstConfig == null)
                return;
            // The type id is copied first, then each echogram setting field by field.
            dstConfig.CopyBaseConfiguration(srcConfig);
            dstConfig.TVG = srcConfig.TVG;
            dstConfig.EchogramBottomCount = srcConfig.EchogramBottomCount;
            dstConfig.EchogramSurfaceCount = srcConfig.EchogramSurfaceCount;
            dstConfig.RangeBottom = srcConfig.RangeBottom;
            dstConfig.RangeBottomStart = srcConfig.RangeBottomStart;
            dstConfig.RangeSurface = srcConfig.RangeSurface;
            dstConfig.RangeSurfaceStart = srcConfig.RangeSurfaceStart;
        }

        public static void LoadState (this EchogramOutputConfiguration config, IHierarchicalParameterStg2 stateStorage)
        {
            if (stateStorage == null)
                return;
            // A missing TVG key becomes an empty string.
            config.TVG = stateStorage.GetValue("TVG", "");

            // Ranges are read as doubles, matching what SaveState writes; missing keys
            // become 0, replacing the constructor defaults.
            config.RangeBottom = stateStorage.GetValue("RangeBottom", (double)0);
            config.RangeBottomStart = stateStorage.GetValue("RangeBottomStart", (double)0);
            config.RangeSurface = stateStorage.GetValue("RangeSurface", (double)0);
            config.RangeSurfaceStart = stateStorage.GetValue("RangeSurfaceStart", (double)0);
            // Missing counts become 0, so WriteEchogramDatagram then reserves no sample bytes for
            // that part.
            config.EchogramBottomCount = stateStorage.GetValue("EchogramBottomCount", 0);
            config.EchogramSurfaceCount = stateStorage.GetValue("EchogramSurfaceCount", 0);
        }

        /// <summary>
        /// Writes under the same keys LoadState reads, so a saved configuration reloads unchanged.
        /// </summary>
        public static void SaveState(this EchogramOutputConfiguration dstConfig,  IHierarchicalParameterStg2 stateStorage)
        {
            if (stateStorage == null)
                return;
            stateStorage.SetValue("TVG", dstConfig.TVG);
            stateStorage.SetValue("RangeBottom", dstConfig.RangeBottom);
            stateStorage.SetValue("RangeBottomStart", dstConfig.RangeBottomStart);
            stateStorage.SetValue("RangeSurface", dstConfig.RangeSurface);
            stateStorage.SetValue("RangeSurfaceStart", dstConfig.RangeSurfaceStart);
            stateStorage.SetValue("EchogramBottomCount", dstConfig.EchogramBottomCount);
            stateStorage.SetValue("EchogramSurfaceCount", dstConfig.EchogramSurfaceCount);
        }
    }
}
