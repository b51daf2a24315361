/*
 * Holds a beamformer's name and IP address, built either from the two parts or from one
 * "address:name" string.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class BeamformerInfo : IBeamformerInfo
    {
        public BeamformerInfo(string ipAddress, string name)
        {
            IpAddress = ipAddress;
            Name = name;
        }

        /// <summary>
        /// Only a split into exactly two parts fills the properties. A string with no colon, or
        /// with two or more colons, leaves both null, and a null string throws.
        /// </summary>
        public BeamformerInfo(string info)
        {
            var split = info.Split(':');
            if (split.Length == 2)
            {
                Name = split[1];
                IpAddress = split[0];
            }
        }

        public string Name { get; internal set; }
        public string IpAddress { get; internal set; }
    }
}
