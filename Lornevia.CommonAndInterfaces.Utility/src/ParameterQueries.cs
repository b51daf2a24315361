using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Parameter path names. Entries containing {0} are format strings to be filled with a name,
    /// e.g. string.Format(SteeringRxX, "P1") gives "PingModeManager/P1/SteeringRxX".
    /// </summary>
    public static class ParameterQueries
    {
        // Name of query to use to get Dataset for selected pings
        public static readonly string Dataset4DisplayArray = "PingModeManager/Dataset4DisplayArray";
        public static readonly string DatasetNames4DisplayArray = "PingModeManager/DatasetNames4DisplayArray";
        public static readonly string TranceiverPingChannels = "TransceiverMgr/Channels";

        /// <summary>
        /// The vertical viewrange in true onboard till this bottom.
        /// valueType: "double[2]" Output from GetParameter
        /// </summary>
        public static readonly string ViewRange = "SonarProcessingMgr/ViewRange";
        public static readonly string RequestedViewRange = "SonarProcessingMgr/RequestedRange";

        /// <summary>
        /// Transducer tilt to use as possible offset to pitch and roll, usually default 0.
        /// </summary>
        public static readonly string Tilt = "PingModeManager/SelectedPing_Tilt"; //Common for all apps.

        // Name of query to use to get state of workspace window structure
        public static readonly string WorkspaceState = "WindowManager/WorkspaceState";

        // Name of parameter to query to get current zoom view object or null if zoom view is minimized or closed.
        public static readonly string WorkspaceZoomViewParameter = "WindowManager/WorkspaceZoomView";

        // Name of parameter to query to get current vertical slice view object or null if vertical slice view is minimized or closed.
        public static readonly string WorkspaceVerticalSiceViewParameter = "WindowManager/WorkspaceVerticalSliceView";

        // Name of subscriber to subscribe to to get operation
        public static readonly string Operation = "OperationControl/MainOperation";

        public static readonly string BeamsBaseQuery = "PingModeManager/{0}";

        public static readonly string SteeringRxX = "PingModeManager/{0}/SteeringRxX";
        public static readonly string SteeringRxY = "PingModeManager/{0}/SteeringRxY";
        public static readonly string SteeringTxX = "PingModeManager/{0}/SteeringTxX";
        public static readonly string SteeringTxY = "PingModeManager/{0}/SteeringTxY";
        public static readonly string SelectedPingName = "PingModeManager/SelectedPing_Name";
        public static readonly string OpeningAngleRxX = "PingModeManager/{0}/OpeningRxX";
        public static readonly string OpeningAngleRxY = "PingModeManager/{0}/OpeningRxY";
        public static readonly string NumberOfBeamsRx = "PingModeManager/{0}/NoOfBeamsRx";
        public static readonly string BeamWidthY = "PingModeManager/{0}/OpeningTxY";
        public static readonly string BeamWidthX = "PingModeManager/{0}/OpeningTxX";

        public static readonly string SelectedPingCombLength ="PingModeManager/SelectedPing_CombLength";
        public static readonly string SelectedPingParentArray ="PingModeManager/SelectedPing_ParentArray";
        public static readonly string PingList = "PingModeManager/{0}/PingList";
        public static readonly string MainPingList = "PingModeManager/PingList";
        public static readonly string PingArray = "PingModeManager/{0}/PingArray";

        public static readonly string GlobalPingPingFilter = "WorkspaceDataModel/GlobalPingPingFilter";  
        public static readonly string AudioBearing = "PingModeManager/AudioBearing";  
        public static readonly string AudioBearingInHMI = "PingModeManager/AudioBearingInHMI";  
        public static readonly string AudioBearingHcs = "PingModeManager/PmmHcsInterface/AudioBearingHcs";  
        public static readonly string TxBearingHcs = "PingModeManager/PmmHcsInterface/TxBearingHcs";  
        public static readonly string TxBearingHcsInHmi = "PingModeManager/PmmHcsInterface/TxBearingHcsInHmi";

        public static readonly string AudioTilt = "PingModeManager/AudioTilt";  
        public static readonly string TiltHcs = "PingModeManager/PmmHcsInterface/TiltHcs";

        //present common HMI values
        public static readonly string PingNumber = "SonarProcessingMgr/PingNumber";
        public static readonly string PingVesselPosition = "SonarProcessingMgr/Position";
        public static readonly string VesselSpeed = "SonarProcessingMgr/Speed";
        public static readonly string PingVesselDepth = "SonarProcessingMgr/VesselDepth";
        public static readonly string VesselMruHeading = "SonarProcessingMgr/MRUHeading";
        public static readonly string VesselHeave = "SonarProcessingMgr/Heave";
        public static readonly string VesselRoll = "SonarProcessingMgr/Roll";
        public static readonly string VesselPitch = "SonarProcessingMgr/Pitch";
        public static readonly string PVSBearing = "PingModeManager/SHH/PVS/Bearing";
        public static readonly string PVSBearingHcs = "PingModeManager/SHH/PVS/BearingHcs";
        public static readonly string PingExecuted = "TransceiverMgr/PingTime";

        /// <summary>
        /// The bearing of the selected ping in degrees. (Beam center + Parent Array Orientation) IT COULD BE OUTSIDE THE VIEW-RANGE
        /// </summary>
        public static readonly string SelectedPingBearing = "PingModeManager/SelectedPing_Bearing";
        public static readonly string SelectedPingSonarRange = "PingModeManager/SelectedPing_Range";

        /// <summary>
        /// To determine if profiles have been put into SA storage.
        /// valueType: "UINT32" Output from GetParameter
        /// </summary>
        public static readonly string BottomProfileProfiles = "SaBottomProfileManager/Profiles";

        public static readonly string DisplayViewRange = "WindowManager/ViewManager/ActiveViewController/ViewRange";
    }

    /// <summary>
    /// Wraps a parameter provider so that every failure becomes a default value instead of an
    /// exception.
    /// </summary>
    public class ParamProv
    {
        private InteropInterfaces.IParameterProvider provider;

        public ParamProv(object p)
        {
            // An object that is not a provider leaves provider null. Check IsProviderOK, otherwise
            // every call fails inside its try and returns the default.
            this.provider = p as InteropInterfaces.IParameterProvider;

        }

        public bool IsProviderOK()
        {
            return this.provider != null;
        }

        public string GetStringParameter(string name)
        {
            try
            {
                // A value that is not a string gives null, the same as a failed call.
                return this.provider.GetParameter(name) as string;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public int GetIntParameter(string name)
        {
            try
            {
                // The value is parsed from its ToString text, so "42" and a boxed 42 both give 42.
                // Null, unparsable or out-of-range input gives 0, which cannot be told apart from
                // a stored zero.
                object ret = this.provider.GetParameter(name);
                if (ret != null)
                    return Int32.Parse(ret.ToString());
                return 0;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        public float GetFloatParameter(string name)
        {
            try
            {
                object ret = this.provider.GetParameter(name);
                // Parsing uses the current culture, so the same text can read differently on
                // machines with a different decimal separator. On failure the result is 0.
                if (ret != null)
                    return float.Parse(ret.ToString());
                return 0.0F;
            }
            catch (Exception e)
            {
                return 0.0F;
            }
        }

        public double GetDoubleParameter(string name)
        {
            try
            {
                object ret = this.provider.GetParameter(name);
                if (ret != null)
                    return Double.Parse(ret.ToString());
                return 0.0;
            }
            catch (Exception e)
            {
                return 0.0;
            }
        }

        public void SetStringParameter(string name, string val)
        {
            try
            {
                // Errors while setting are discarded, so the caller cannot tell whether the value
                // was written.
                this.provider.SetParameter(name, val);
            }
            catch (Exception e)
            { }
        }

        public object GetParameter(string name)
        {
            try
            {
                // Returns the raw value without conversion, or null on any failure.
                return this.provider.GetParameter(name);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public void SetParameter(string name, object o)
        {
            try
            {
                this.provider.SetParameter(name, o);
            }
            catch (Exception e)
            { }
        }
    }
}
