/*
 * Event argument tying a depth reading to a ping number and a quality value. It can be cloned so a
 * handler can keep its own copy.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class DepthUpdateEventArgs : EventArgs, ICloneable
    {
        public DepthUpdateEventArgs(long pingNumber, double depth, int quality)
        {
            PingNumber = pingNumber;
            Depth = depth;
            Quality = quality;
        }

        public double Depth { get; private set; }

        public long PingNumber { get; private set; }

        public int Quality { get; private set; }
      
        /// <summary>
        /// MemberwiseClone is shallow, but all three members are value types, so the clone shares
        /// nothing with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
