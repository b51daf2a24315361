/*
 * Holds a direction as three doubles stored exactly as passed, with no normalization, for COM
 * interop and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Sequential layout with Pack = 1 keeps the three fields as 24 contiguous bytes in X, Y, Z
    /// order.
    /// </summary>
    [Guid("DABD3079-D26E-4520-9E3C-2A115D62257E"), StructLayout(LayoutKind.Sequential, Pack = 1), ComVisible(true), DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct DirectionHcs
    {
        public DirectionHcs(Double x, Double y, Double z)
        {
            DirectionX = x;
            DirectionY = y;
            DirectionZ = z;
        }

        [DataMember] public Double DirectionX;
        [DataMember] public Double DirectionY;
        [DataMember] public Double DirectionZ;
    }
}
