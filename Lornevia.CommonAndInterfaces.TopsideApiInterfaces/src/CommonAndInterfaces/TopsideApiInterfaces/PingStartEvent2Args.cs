using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Ping start args. Class containing new fields so as not to disturb/change existing event.
    /// </summary>
    public class PingStartEvent2Args : EventArgs, ICloneable
    {
        /// <summary>
        /// Constructor for ping start args
        /// </summary>
        /// <param name="pingTime">Ping time</param>
        /// <param name="pingNumber">Ping number</param>
        /// <param name="pingInfo">PingInfo</param>
        /// <param name="configuration">Configuration</param>
        public PingStartEvent2Args(ulong pingTime, int pingNumber, PingInfoData pingInfo, ConfigurationData configuration)
        {
            // PingRange is left null here; callers may set it later, so readers must allow for a
            // missing value.
            PingTime = pingTime;
            PingNumber = pingNumber;
            PingInfo = pingInfo;
            Configuration = configuration;
        }

        /// <summary>
        /// Ping time
        /// </summary>
        public ulong PingTime { get; private set; }

        /// <summary>
        /// Ping number
        /// </summary>
        public int PingNumber { get; private set; }

        /// <summary>
        /// Ping Range. Optional since it is not available when this event is fired. Set it asynchronously
        /// </summary>
        public double? PingRange { get; set; }

        /// <summary>
        /// Ping Info
        /// </summary>
        public PingInfoData PingInfo { get; internal set; }

        /// <summary>
        /// Configuration
        /// </summary>
        public ConfigurationData Configuration { get; internal set; }

        /// <summary>
        /// Clone by Shallow Copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This copy shares PingInfo and Configuration with the original, and PingRange is
            // copied as it stands at the time of the call.
            return MemberwiseClone();
        }

        /// <summary>
        /// Deep Copy
        /// </summary>
        /// <returns></returns>
        public PingStartEvent2Args DeepCopy()
        {
            // MemberwiseClone already copies every field. PingInfo and Configuration are structs
            // and copied with it, but the configuration's fan list and each fan's beam list are
            // arrays, which the copy gets of its own below.
            var res = (PingStartEvent2Args) MemberwiseClone();

            // Value types
            res.PingTime = this.PingTime;
            // Reference types
            res.PingInfo = this.PingInfo;
            var configuration = this.Configuration;
            if (configuration.Fans != null)
            {
                configuration.Fans = (FanData[])configuration.Fans.Clone();
                for (int i = 0; i < configuration.Fans.Length; i++)
                {
                    if (configuration.Fans[i].Beams != null)
                    {
                        configuration.Fans[i].Beams = (RxBeamConfig[])configuration.Fans[i].Beams.Clone();
                    }
                }
            }
            res.Configuration = configuration;
            
            return res;
        }
    }
}
