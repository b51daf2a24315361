/*
 * Shared status fields, embedded as the Common member of FixedGainInfo; being a struct, each
 * FixedGainInfo holds its own copy.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    [ComVisible(true)]
    [Guid("6B35B5F2-4E26-4A26-8DE2-C8B6F11F62B0")]
    [DataContract]
    public struct CommonInfo
    {
        [DataMember]
        public Boolean Enabled;
        [DataMember]
        public Int32 Order;
        [DataMember]
        public Boolean Active;
    }
}
