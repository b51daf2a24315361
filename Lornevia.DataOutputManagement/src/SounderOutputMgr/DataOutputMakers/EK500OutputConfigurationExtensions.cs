/*
 * Extension methods that copy and persist EK500 output settings. CopyBaseConfiguration copies TVG
 * and the echogram range and count fields from any EchogramOutputConfiguration. CopyConfiguration
 * builds on it and also copies the telegram selection flags and the echo trace limits. LoadState
 * and SaveState store only those flags and limits under matching key names, and they leave out the
 * echogram ranges and TVG.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    public static class EK500OutputConfigurationExtensions
    {
        /// <summary>
        /// A null source returns early and leaves the destination unchanged. A null destination
        /// throws on the first assignment.
        /// </summary>
        public static void CopyBaseConfiguration(this EK500OutputConfiguration dstConfig, EchogramOutputConfiguration srcConfig)
        {
            if (srcConfig == null)
                return;

            dstConfig.TVG = srcConfig.TVG;
            dstConfig.EchogramBottomCount = srcConfig.EchogramBottomCount;
            dstConfig.EchogramSurfaceCount = srcConfig.EchogramSurfaceCount;
            dstConfig.RangeBottom = srcConfig.RangeBottom;
            dstConfig.RangeBottomStart = srcConfig.RangeBottomStart;
            dstConfig.RangeSurface = srcConfig.RangeSurface;
            dstConfig.RangeSurfaceStart = srcConfig.RangeSurfaceStart;
        }

        /// <summary>
        /// It accepts only another EK500OutputConfiguration, while CopyBaseConfiguration accepts
        /// the wider echogram configuration type.
        /// </summary>
        public static void CopyConfiguration(this EK500OutputConfiguration dstConfig, EK500OutputConfiguration srcConfig)
        {
            if (srcConfig == null)
                return;

            // The shared echogram fields are copied first, then the EK500-only fields below.
            dstConfig.CopyBaseConfiguration(srcConfig);

            dstConfig.Parameter = srcConfig.Parameter;
            dstConfig.VesselLog = srcConfig.VesselLog;
            dstConfig.Navigation = srcConfig.Navigation;
            dstConfig.MotionSensor = srcConfig.MotionSensor;
            dstConfig.Depth = srcConfig.Depth;
            dstConfig.Echogram = srcConfig.Echogram;
            dstConfig.EchoTrace = srcConfig.EchoTrace;
            dstConfig.Angle = srcConfig.Angle;
            dstConfig.Power = srcConfig.Power;
            dstConfig.Sv = srcConfig.Sv;
            dstConfig.TS = srcConfig.TS;

            dstConfig.EchoTraceMinTsValue = srcConfig.EchoTraceMinTsValue;
            dstConfig.EchoTraceMinEchoLength = srcConfig.EchoTraceMinEchoLength;
            dstConfig.EchoTraceMaxEchoLength = srcConfig.EchoTraceMaxEchoLength;
            dstConfig.EchoTraceMaxGainComp = srcConfig.EchoTraceMaxGainComp;
            dstConfig.EchoTraceMaxPhaseDev = srcConfig.EchoTraceMaxPhaseDev;
            dstConfig.EchoTraceMinSpacing = srcConfig.EchoTraceMinSpacing;
            dstConfig.EchoTraceType = srcConfig.EchoTraceType;
        }

        /// <summary>
        /// Each key falls back to its default when it is not in storage. The flags default to
        /// false, the echo trace limits to 0.0 and EchoTraceType to "EK500". Renaming a key here
        /// without renaming it in SaveState makes old saved values load as these defaults.
        /// </summary>
        public static void LoadState(this EK500OutputConfiguration config, IHierarchicalParameterStg2 stateStorage)
        {
            if (stateStorage == null)
                return;

            config.Parameter = stateStorage.GetValue("Parameter", false);
            config.VesselLog = stateStorage.GetValue("VesselLog", false);
            config.Navigation = stateStorage.GetValue("Navigation", false);
            config.MotionSensor = stateStorage.GetValue("MotionSensor", false);
            config.Depth = stateStorage.GetValue("Depth", false);
            config.Echogram = stateStorage.GetValue("Echogram", false);
            config.EchoTrace = stateStorage.GetValue("EchoTrace", false);
            config.Angle = stateStorage.GetValue("Angle", false);
            config.Power = stateStorage.GetValue("Power", false);
            config.Sv = stateStorage.GetValue("Sv", false);
            config.TS = stateStorage.GetValue("TS", false);

            config.EchoTraceMinTsValue = stateStorage.GetValue("EchoTraceMinTsValue", 0.0);
            config.EchoTraceMinEchoLength = stateStorage.GetValue("EchoTraceMinEchoLength", 0.0);
            config.EchoTraceMaxEchoLength = stateStorage.GetValue("EchoTraceMaxEchoLength", 0.0);
            config.EchoTraceMaxGainComp = stateStorage.GetValue("EchoTraceMaxGainComp", 0.0);
            config.EchoTraceMaxPhaseDev = stateStorage.GetValue("EchoTraceMaxPhaseDev", 0.0);
            config.EchoTraceMinSpacing = stateStorage.GetValue("EchoTraceMinSpacing", 0.0);
            config.EchoTraceType = stateStorage.GetValue("EchoTraceType", "EK500");
        }

        /// <summary>
        /// Writes the same keys that LoadState reads. A null storage writes nothing.
        /// </summary>
        public static void SaveState(this EK500OutputConfiguration config, IHierarchicalParameterStg2 stateStorage)
        {
            if (stateStorage == null)
                return;

            stateStorage.SetValue("Parameter", config.Parameter);
            stateStorage.SetValue("VesselLog", config.VesselLog);
            stateStorage.SetValue("Navigation", config.Navigation);
            stateStorage.SetValue("MotionSensor", config.MotionSensor);
            stateStorage.SetValue("Depth", config.Depth);
            stateStorage.SetValue("Echogram", config.Echogram);
            stateStorage.SetValue("EchoTrace", config.EchoTrace);
            stateStorage.SetValue("Angle", config.Angle);
            stateStorage.SetValue("Power", config.Power);
            stateStorage.SetValue("Sv", config.Sv);
            stateStorage.SetValue("TS", config.TS);

            stateStorage.SetValue("EchoTraceMinTsValue", config.EchoTraceMinTsValue);
            stateStorage.SetValue("EchoTraceMinEchoLength", config.EchoTraceMinEchoLength);
            stateStorage.SetValue("EchoTraceMaxEchoLength", config.EchoTraceMaxEchoLength);
            stateStorage.SetValue("EchoTraceMaxGainComp", config.EchoTraceMaxGainComp);
            stateStorage.SetValue("EchoTraceMaxPhaseDev", config.EchoTraceMaxPhaseDev);
            stateStorage.SetValue("EchoTraceMinSpacing", config.EchoTraceMinSpacing);
            stateStorage.SetValue("EchoTraceType", config.EchoTraceType);
        }
    }
}
